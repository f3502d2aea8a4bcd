/*
 * Declares one migration step that turns a rainfall data string into a RainfallMigrationResult.
 */
namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public interface IRainfallMigrationOperation
    {
        RainfallMigrationResult Migrate(string rainfallData);
    }
}
