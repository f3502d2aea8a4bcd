/*
 * Declares storage for five record kinds, each with its own create, read, update and delete calls.
 * Rainfall overviews are keyed by rainfall id. Full rainfall events and their event overviews are
 * both scoped to one rainfall id. Temporal patterns and their overviews are stored with no
 * rainfall id. Full records and their overviews are written through separate calls.
 */
using System.Collections.Generic;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement.Storage
{
    public interface IRainfallStorage
    {
        //Rainfall Events
        void CreateRainfallEvents(IEnumerable<RainfallEvent> newRainfallEvents, string rainfallId);
        /// <summary>
        /// Reads every event stored under one rainfall id, whereas the next method returns a single
        /// event by its id within that set.
        /// </summary>
        IEnumerable<RainfallEvent> ReadAllRainfallEventsFromRainfallId(string rainfallId);
        RainfallEvent ReadRainfallEventFromRainfallId(string id, string rainfallId);
        /// <summary>
        /// Takes the event ids as a sequence separate from the new events, along with the rainfall
        /// id that scopes both.
        /// </summary>
        void UpdateRainfallEvents(IEnumerable<string> ids, IEnumerable<RainfallEvent> newRainfallEvents, string rainfallId);
        void DeleteRainfallEvents(IEnumerable<string> ids, string rainfallId);

        //Rainfall Overviews
        void CreateRainfallOverviews(IEnumerable<RainfallOverview> newRainfallOverviews);
        IEnumerable<RainfallOverview> ReadAllRainfallOverviews();
        /// <summary>
        /// Unlike the event reads, overview reads need no parent id and accept several rainfall ids
        /// at once.
        /// </summary>
        IEnumerable<RainfallOverview> ReadRainfallOverviewsFromId(IEnumerable<string> ids);
        void UpdateRainfallOverviews(IEnumerable<RainfallOverview> newRainfallOverviews);
        void DeleteRainfallOverviews(IEnumerable<string> rainfallIds);

        //Rainfall Event Overviews
        void CreateRainfallEventOverviews(IEnumerable<RainfallEventOverview> newRainfallEventOverviews, string rainfallId);
        IEnumerable<RainfallEventOverview> ReadAllRainfallEventOverviewsFromRainfallId(string rainfallId);
        RainfallEventOverview ReadRainfallEventOverviewFromRainfallId(string eventId, string rainfallId);
        /// <summary>
        /// Mirrors UpdateRainfallEvents: ids and replacement overviews come as separate sequences
        /// within one rainfall id.
        /// </summary>
        void UpdateRainfallEventOverviews(IEnumerable<string> eventIds, IEnumerable<RainfallEventOverview> newRainfallEventOverviews, string rainfallId);
        void DeleteRainfallEventOverviews(IEnumerable<string> eventIds, string rainfallId);

        //Temporal Pattern Overviews
        void CreateTemporalPatternOverviews(IEnumerable<TemporalPatternOverview> newTemporalPatternOverviews);
        /// <summary>
        /// Temporal pattern updates take the patterns themselves rather than a separate id list.
        /// </summary>
        void CreateTemporalPatterns(IEnumerable<TemporalPattern> temporalPatterns);
        void DeleteTemporalPatternOverviews(IEnumerable<string> temporalPatternIds);
        void DeleteTemporalPatterns(IEnumerable<string> temporalPatternIds);
        void UpdateTemporalPatternOverviews(IEnumerable<TemporalPatternOverview> temporalPatternOverviews);
        void UpdateTemporalPatterns(IEnumerable<TemporalPattern> temporalPatterns);
        IEnumerable<TemporalPatternOverview> ReadAllTemporalPatternOverviews();
        TemporalPattern ReadTemporalPattern(string temporalPatternId);
        IEnumerable<TemporalPattern> ReadAllTemporalPatterns();
    }
}
