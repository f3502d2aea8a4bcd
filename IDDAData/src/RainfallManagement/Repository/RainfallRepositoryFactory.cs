using Autodesk.Civil.IDDA.Data.RainfallManagement.Storage;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement.Repository
{
    public static class RainfallRepositoryFactory
    {
        /// <summary>
        /// Create a rainfall source repository with the default storage
        /// </summary>
        /// <returns></returns>
        public static IRainfallRepository Create()
        {
            // The repository is given the default storage, so it reads and writes rainfall data
            // through whatever RainfallStorageFactory returns.
            IRainfallStorage dbStorage = RainfallStorageFactory.Create();
            return new RainfallRepository(dbStorage);
        }
    }
}
