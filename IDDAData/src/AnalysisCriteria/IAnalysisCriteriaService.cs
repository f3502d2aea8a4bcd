using Autodesk.Civil.IDDA.Data.DataApi;

namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria
{
    /// <summary>
    /// Adds no members; it gives the analysis-criteria operations their own service type.
    /// </summary>
    public interface IAnalysisCriteriaService : IApiService<AnalysisCriteriaApiOperation>
    {
    }
}
