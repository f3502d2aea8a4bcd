/*
 * Lists four distribution members, I, IA, II and III, valued 0 to 3.
 */
namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public enum DistributionEnum
    {
        I,
        IA,
        II,
        III
    }
}
