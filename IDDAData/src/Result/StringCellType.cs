/*
 * Names two string cell kinds; NetworkName is value zero, the default.
 */
namespace Autodesk.Civil.IDDA.Data.Result
{
    public enum StringCellType
    {
        NetworkName,
        Connection,
    }
}
