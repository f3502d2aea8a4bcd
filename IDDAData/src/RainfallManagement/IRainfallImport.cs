/*
 * Imports rainfall sets from a string, with an overwriteData flag.
 */
namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public interface IRainfallImport
    {
        void ImportRainfallSets(string rainfallData, bool overwriteData);
    }
}
