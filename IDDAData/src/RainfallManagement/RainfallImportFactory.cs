/*
 * Builds a RainfallImport wired to the repository from RainfallRepositoryFactory.
 */
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

public static class RainfallImportFactory
{
    public static IRainfallImport Create()
    {
        return new RainfallImport(RainfallRepositoryFactory.Create());
    }
}
