/*
 * Builds an analysis-criteria repository on top of a storage from AnalysisCriteriaStorageFactory.
 */
namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria;

public static class AnalysisCriteriaRepositoryFactory
{
    public static AnalysisCriteriaRepository Create()
    {
        return new AnalysisCriteriaRepository(AnalysisCriteriaStorageFactory.Create());
    }
}
