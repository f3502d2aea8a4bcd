/*
 * Lists four flood states; OK is value zero, so it is the enum's default.
 */
namespace Autodesk.Civil.IDDA.Data.Result
{
    public enum FloodStatus
    {
        OK,
        Flood,
        Risk,
        Surcharged
    }
}
