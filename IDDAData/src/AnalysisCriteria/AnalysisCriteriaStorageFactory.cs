/*
 * Creates the storage with a fresh StorageKeys instance and returns it through the storage
 * interface.
 */
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria;

public static class AnalysisCriteriaStorageFactory
{
    public static IAnalysisCriteriaStorage Create()
    {
        return new AnalysisCriteriaStorage(new StorageKeys());
    }
}
