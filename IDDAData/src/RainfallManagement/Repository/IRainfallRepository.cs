/*
 * Declares the repository contract for rainfall sets, their events and temporal patterns, split
 * into mutators and accessors. Mutators take input models or ids. Events are always addressed
 * together with the id of the rainfall set that holds them. Accessors return output models, with
 * overloads that read everything or only the listed rainfall ids.
 */
using System.Collections.Generic;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement.Repository
{
    public interface IRainfallRepository
    {
        #region Mutators

        void CreateRainfallSets(IEnumerable<RainfallSetInput> rainfallSetInputList);
        void CreateRainfallEvents(IEnumerable<RainfallEventInput> rainfallEventInputList, string rainfallId);
        void DeleteRainfallEvents(IEnumerable<string> rainfallEventsIds, string rainfallId);
        void DeleteRainfallSets(IEnumerable<string> rainfallIds);
        void UpdateRainfallEvents(IEnumerable<RainfallEventInput> rainfallEventInputList, string rainfallId);
        void UpdateRainfallSets(IEnumerable<RainfallSetInput> rainfallSetsInput);
        void CreateTemporalPatterns(IEnumerable<TemporalPattern> temporalPatterns);
        void DeleteTemporalPatterns(IEnumerable<string> temporalPatternIds);
        void UpdateTemporalPatterns(IEnumerable<TemporalPattern> temporalPatterns);
        /// <summary>
        /// Combines, in one call, a temporal pattern id, the events to remove and the rainfall ids
        /// they belong to.
        /// </summary>
        void DeleteTemporalPatternWithEvents(IEnumerable<RainfallWithEventsToRemove> rainfallEventsToRemove, IEnumerable<string> rainfallIds, string temporalPatternId);

        #endregion

        #region Accessors

        /// <summary>
        /// The parameterless overload covers every rainfall set, while the overload below covers
        /// only the given ids.
        /// </summary>
        IEnumerable<RainfallSetOverviewOutput> GetRainfallSetsOverviews();
        IEnumerable<RainfallSetOverviewOutput> GetRainfallSetsOverviews(IEnumerable<string> rainfallIds);

        IEnumerable<RainfallSetOutput> GetRainfallSets();
        IEnumerable<RainfallSetOutput> GetRainfallSets(IEnumerable<string> rainfallIds);

        /// <summary>
        /// A single event needs both its own id and its rainfall set id.
        /// </summary>
        RainfallEventOutput GetRainfallEvent(string eventId, string rainfallId);

        TemporalPattern GetTemporalPattern(string temporalPatternId);
        IEnumerable<TemporalPattern> GetAllTemporalPatterns();
        IEnumerable<TemporalPatternOverview> GetAllTemporalPatternOverviews();

        #endregion
    }
}
