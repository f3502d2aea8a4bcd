/*
 * Wires RainfallMigration with fresh storage keys and with the export and import components from
 * their factories.
 */
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

public static class RainfallMigrationFactory
{
    public static IRainfallMigration Create()
    {
        var storageKeys = new StorageKeys();
        var rainfallExport = RainfallExportFactory.Create();
        var rainfallImport = RainfallImportFactory.Create();
        return new RainfallMigration(rainfallExport, rainfallImport, storageKeys);
    }
}
