/*
 * Names the operations a rainfall API request can select. These are create, update, remove and
 * read for rainfall sets, rainfall events and temporal patterns, plus a batch write of sets and
 * removal of a temporal pattern with its events.
 */
namespace Autodesk.Civil.IDDA.Data.RainfallManagement.Service
{
    public enum RainfallApiOperation
    {
        CreateRainfallSets,
        UpdateRainfallSets,
        BatchWriteRainfallSets,
        RemoveRainfallSets,
        GetAllRainfallSetsOverviews,
        GetRainfallSet,
        CreateRainfallEvents,
        UpdateRainfallEvents,
        RemoveRainfallEvents,
        GetRainfallEvent,
        CreateTemporalPatterns,
        UpdateTemporalPatterns,
        RemoveTemporalPatterns,
        GetTemporalPattern,
        GetAllTemporalPatterns,
        GetAllTemporalPatternOverviews,
        RemoveTemporalPatternWithEvents
    }
}
