/*
 * Migrates rainfall data, either from a given string returning a string, or with no input.
 */
namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public interface IRainfallMigration
    {
        string MigrateRainfallData(string rainfallData);
        void MigrateRainfallData();
    }
}
