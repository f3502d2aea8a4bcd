/*
 * Names the operations an analysis criteria request can select.
 */
namespace Autodesk.Civil.IDDA.Data.AnalysisCriteria
{
    public enum AnalysisCriteriaApiOperation
    {
        UpsertRainfallSelection,
        GetRainfallSelection
    }
}
