/*
 * Wires an analysis-criteria service to new repositories from the analysis-criteria and rainfall
 * repository factories.
 */
using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria;

public static class AnalysisCriteriaServiceFactory
{
    public static IAnalysisCriteriaService Create()
    {
        return new AnalysisCriteriaService(AnalysisCriteriaRepositoryFactory.Create(), RainfallRepositoryFactory.Create());
    }
}
