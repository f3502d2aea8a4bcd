/*
 * Enumerates three rainfall members, with default values 0 to 2.
 */
namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria
{
    public enum Rainfall
    {
        Percentage,
        Depth,
        Intensity
    }
}
