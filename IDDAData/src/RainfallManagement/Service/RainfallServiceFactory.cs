/*
 * Builds a rainfall service by creating a repository through RainfallRepositoryFactory and passing
 * it into a new RainfallService, so each call returns a distinct service object.
 */
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement.Service
{
    public static class RainfallServiceFactory
    {
        public static IRainfallService Create()
        {
            var rainfallRepository = RainfallRepositoryFactory.Create();
            return new RainfallService(rainfallRepository);
        }
    }
}
