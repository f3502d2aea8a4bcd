/*
 * Holds two enums for result export: string cell types and flood statuses.
 */
namespace Autodesk.Civil.IDDA.Data.Result.Exporters
{
    public enum StringCellType
    {
        NetworkName,
        Connection
    }

    public enum FloodStatus
    {
        OK,
        Flood,
        Risk,
        Surcharged
    }
}
