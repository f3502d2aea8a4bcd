/*
 * Exception type with no extra members, signalling a failed rainfall import.
 */
namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public class RainfallImportException : Exception
    {
    }
}
