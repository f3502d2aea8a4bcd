/*
 * Builds a RainfallStorage with a new StorageKeys and returns it behind the IRainfallStorage
 * interface.
 */
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement.Storage;

public static class RainfallStorageFactory
{
    public static IRainfallStorage Create()
    {
        var storageKeys = new StorageKeys();
        return new RainfallStorage(storageKeys);
    }
}
