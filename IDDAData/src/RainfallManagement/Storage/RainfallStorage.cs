/*
 * Stores rainfall data through DatabaseUtils, using keys from StorageKeys. Events and event
 * overviews are kept as one list per rainfall id, rainfall overviews and temporal pattern
 * overviews as one shared list each, and each temporal pattern under its own key. Every list
 * operation loads the whole stored list, changes it in memory, and writes the whole list back, so
 * a missing list means nothing has been stored under that key yet. Temporal patterns and their
 * overview list are written by separate methods, and no method here changes both.
 */
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement.Storage;

public class RainfallStorage : IRainfallStorage
{
    /// <summary>
    /// Every key used by this class comes from this object, so two instances sharing equal keys
    /// read and write the same stored data.
    /// </summary>
    private readonly StorageKeys storageKeys;

    public RainfallStorage(StorageKeys storageKeys)
    {
        this.storageKeys = storageKeys;
    }

    /// <summary>
    /// Appends the given events to the list stored for rainfallId without checking ids, so creating
    /// an event whose id already exists leaves two entries with that id. When nothing is stored
    /// yet, the input becomes the whole list.
    /// </summary>
    public void CreateRainfallEvents(IEnumerable<RainfallEvent> newRainfallEvents, string rainfallId)
    {
        var rainfallEventKey = storageKeys.GetRainfallEventKey(rainfallId);
        var rainfallEvents = DatabaseUtils.LoadDataFromNod<List<RainfallEvent>>(rainfallEventKey);
        if (rainfallEvents != null)
        {
            rainfallEvents.AddRange(newRainfallEvents);
        }
        else
        {
            rainfallEvents = newRainfallEvents.ToList();
        }

        // The whole list is written back under the same key and replaces what was stored there.
        DatabaseUtils.SaveDataToNod(rainfallEvents, rainfallEventKey);
    }

    /// <summary>
    /// Returns null rather than an empty sequence when nothing is stored for rainfallId. A stored
    /// empty list is returned as is.
    /// </summary>
    public IEnumerable<RainfallEvent>? ReadAllRainfallEventsFromRainfallId(string rainfallId)
    {
        var allRainfallEvents = DatabaseUtils.LoadDataFromNod<List<RainfallEvent>>(storageKeys.GetRainfallEventKey(rainfallId));
        if (allRainfallEvents != null)
        {
            return allRainfallEvents;
        }

        return null;
    }

    /// <summary>
    /// Returns the first stored event whose id equals id. It returns null both when no list is
    /// stored and when no entry matches.
    /// </summary>
    public RainfallEvent? ReadRainfallEventFromRainfallId(string id, string rainfallId)
    {
        var allRainfallEvents = DatabaseUtils.LoadDataFromNod<List<RainfallEvent>>(storageKeys.GetRainfallEventKey(rainfallId));
        if (allRainfallEvents != null)
        {
            return allRainfallEvents
                .Where(rainfallEvent => rainfallEvent.id == id)
                .FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// Pairs ids and newRainfallEvents by position. For example, with ids ["a","b"] and events
    /// [E1,E2], E1 replaces the stored "a" and E2 replaces "b". If "a" is not stored, E1 is dropped
    /// and E2 still pairs with "b".
    /// </summary>
    public void UpdateRainfallEvents(IEnumerable<string> ids, IEnumerable<RainfallEvent> newRainfallEvents, string rainfallId)
    {
        var rainfallEventKey = storageKeys.GetRainfallEventKey(rainfallId);
        var rainfallEvents = DatabaseUtils.LoadDataFromNod<List<RainfallEvent>>(rainfallEventKey);
        // With no stored list the call does nothing and saves nothing, and an update never adds an
        // entry.
        if (rainfallEvents != null)
        {
            var idsList = ids.ToList();
            var count = 0;
            foreach (var newRainfallEvent in newRainfallEvents)
            {
                // count indexes idsList, so ids must hold at least as many entries as
                // newRainfallEvents. Only the first stored entry with a matching id is replaced.
                var index = rainfallEvents.FindIndex(rainfallEvent => rainfallEvent.id == idsList[count]);
                if (index != -1)
                {
                    rainfallEvents[index] = newRainfallEvent;
                }
                // The counter advances even when no match was found, which keeps later events
                // paired with their own ids.
                count += 1;
            }

            DatabaseUtils.SaveDataToNod(rainfallEvents, rainfallEventKey);
        }
    }

    /// <summary>
    /// Removes only the first stored match for each id. For example, stored [a,a,b] with ids [a]
    /// leaves [a,b], and ids [a,a] leaves [b]. Ids that match nothing are skipped.
    /// </summary>
    public void DeleteRainfallEvents(IEnumerable<string> ids, string rainfallId)
    {
        var rainfallEventKey = storageKeys.GetRainfallEventKey(rainfallId);
        var rainfallEvents = DatabaseUtils.LoadDataFromNod<List<RainfallEvent>>(rainfallEventKey);
        if (rainfallEvents != null)
        {
            foreach (var id in ids)
            {
                var index = rainfallEvents.FindIndex(rainfallEvent => rainfallEvent.id == id);
                if (index != -1)
                {
                    rainfallEvents.RemoveAt(index);
                }
            }

            DatabaseUtils.SaveDataToNod(rainfallEvents, rainfallEventKey);
        }
    }

    /// <summary>
    /// Works like CreateRainfallEvents, but on the single overview list shared by all rainfalls. No
    /// duplicate-id check is made.
    /// </summary>
    public void CreateRainfallOverviews(IEnumerable<RainfallOverview> newRainfallOverviews)
    {
        var rainfallOverviewKey = storageKeys.GetRainfallOverviewKey();
        var rainfallOverviews =
            DatabaseUtils.LoadDataFromNod<List<RainfallOverview>>(rainfallOverviewKey);
        if (rainfallOverviews != null)
        {
            rainfallOverviews.AddRange(newRainfallOverviews);
        }
        else
        {
            rainfallOverviews = newRainfallOverviews.ToList();
        }

        DatabaseUtils.SaveDataToNod(rainfallOverviews, rainfallOverviewKey);
    }

    /// <summary>
    /// Unlike ReadAllRainfallEventsFromRainfallId, this returns an empty array rather than null
    /// when nothing is stored.
    /// </summary>
    public IEnumerable<RainfallOverview> ReadAllRainfallOverviews()
    {
        var rainfallOverviews = DatabaseUtils.LoadDataFromNod<List<RainfallOverview>>(storageKeys.GetRainfallOverviewKey());
        if (rainfallOverviews != null)
        {
            return rainfallOverviews;
        }

        return Array.Empty<RainfallOverview>();
    }

    /// <summary>
    /// Returns the stored overviews whose id appears in ids, in stored order, or null when nothing
    /// is stored. ids is searched once per stored overview, so a lazy sequence is enumerated again
    /// each time.
    /// </summary>
    public IEnumerable<RainfallOverview>? ReadRainfallOverviewsFromId(IEnumerable<string> ids)
    {
        var rainfallOverviews = DatabaseUtils.LoadDataFromNod<List<RainfallOverview>>(storageKeys.GetRainfallOverviewKey());
        if (rainfallOverviews != null)
        {
            return rainfallOverviews
                .Where(overview => ids.Contains(overview.id))
                .ToList();
        }

        return null;
    }

    /// <summary>
    /// Each given overview replaces the stored entry with the same id. Overviews whose id is not
    /// stored are dropped rather than added.
    /// </summary>
    public void UpdateRainfallOverviews(IEnumerable<RainfallOverview> newRainfallOverviews)
    {
        var rainfallOverviewKey = storageKeys.GetRainfallOverviewKey();
        var rainfallOverviews =
            DatabaseUtils.LoadDataFromNod<List<RainfallOverview>>(rainfallOverviewKey);
        if (rainfallOverviews != null)
        {
            foreach (var rainfallOverview in newRainfallOverviews)
            {
                var index = rainfallOverviews.FindIndex(rainfall => rainfall.id == rainfallOverview.id);
                if (index != -1)
                {
                    rainfallOverviews[index] = rainfallOverview;
                }
            }

            DatabaseUtils.SaveDataToNod(rainfallOverviews, rainfallOverviewKey);
        }
    }

    /// <summary>
    /// Removes the first stored overview for each id. Only this shared list changes, and the events
    /// and event overviews stored under those rainfall ids stay in place.
    /// </summary>
    public void DeleteRainfallOverviews(IEnumerable<string> rainfallIds)
    {
        var rainfallOverviewKey = storageKeys.GetRainfallOverviewKey();
        var rainfallOverviews =
            DatabaseUtils.LoadDataFromNod<List<RainfallOverview>>(rainfallOverviewKey);
        if (rainfallOverviews != null)
        {
            foreach (var id in rainfallIds)
            {
                var index = rainfallOverviews.FindIndex(rainfall => rainfall.id == id);
                if (index != -1)
                {
                    rainfallOverviews.RemoveAt(index);
                }
            }

            DatabaseUtils.SaveDataToNod(rainfallOverviews, rainfallOverviewKey);
        }
    }

    /// <summary>
    /// Event overviews are kept in a list per rainfall, like events, and are appended without any
    /// duplicate check.
    /// </summary>
    public void CreateRainfallEventOverviews(IEnumerable<RainfallEventOverview> newRainfallEventOverviews, string rainfallId)
    {
        var rainfallEventOverviewKey = storageKeys.GetRainfallEventOverviewKey(rainfallId);
        var rainfallEventOverviews = DatabaseUtils.LoadDataFromNod<List<RainfallEventOverview>>(rainfallEventOverviewKey);
        if (rainfallEventOverviews != null)
        {
            rainfallEventOverviews.AddRange(newRainfallEventOverviews);
        }
        else
        {
            rainfallEventOverviews = newRainfallEventOverviews.ToList();
        }

        DatabaseUtils.SaveDataToNod(rainfallEventOverviews, rainfallEventOverviewKey);
    }

    /// <summary>
    /// Returns an empty array rather than null when nothing is stored for rainfallId.
    /// </summary>
    public IEnumerable<RainfallEventOverview> ReadAllRainfallEventOverviewsFromRainfallId(string rainfallId)
    {
        var allRainfallEventOverviews = DatabaseUtils.LoadDataFromNod<List<RainfallEventOverview>>(storageKeys.GetRainfallEventOverviewKey(rainfallId));
        if (allRainfallEventOverviews != null)
        {
            return allRainfallEventOverviews;
        }

        return Array.Empty<RainfallEventOverview>();
    }

    /// <summary>
    /// Matches on eventId, not id, and returns the first match, or null when there is no list or no
    /// match.
    /// </summary>
    public RainfallEventOverview? ReadRainfallEventOverviewFromRainfallId(string eventId, string rainfallId)
    {
        var allRainfallEventOverviews = DatabaseUtils.LoadDataFromNod<List<RainfallEventOverview>>(storageKeys.GetRainfallEventOverviewKey(rainfallId));
        if (allRainfallEventOverviews != null)
        {
            return allRainfallEventOverviews
                .Where(rainfallEventOverview => rainfallEventOverview.eventId == eventId)
                .FirstOrDefault();
        }

        return null;
    }

    /// <summary>
    /// Uses the same positional pairing as UpdateRainfallEvents, but matches stored entries by
    /// eventId. eventIds must be at least as long as newRainfallEventOverviews.
    /// </summary>
    public void UpdateRainfallEventOverviews(IEnumerable<string> eventIds, IEnumerable<RainfallEventOverview> newRainfallEventOverviews, string rainfallId)
    {
        var rainfallEventOverviewKey = storageKeys.GetRainfallEventOverviewKey(rainfallId);
        var rainfallEventOverviews = DatabaseUtils.LoadDataFromNod<List<RainfallEventOverview>>(rainfallEventOverviewKey);
        if (rainfallEventOverviews != null)
        {
            var eventIdsList = eventIds.ToList();
            var count = 0;
            foreach (var newRainfallEventOverview in newRainfallEventOverviews)
            {
                var index = rainfallEventOverviews.FindIndex(rainfallEventOverview => rainfallEventOverview.eventId == eventIdsList[count]);
                if (index != -1)
                {
                    rainfallEventOverviews[index] = newRainfallEventOverview;
                }
                count += 1;
            }

            DatabaseUtils.SaveDataToNod(rainfallEventOverviews, rainfallEventOverviewKey);
        }
    }

    /// <summary>
    /// Removes the first stored entry per eventId and leaves the stored events themselves
    /// unchanged.
    /// </summary>
    public void DeleteRainfallEventOverviews(IEnumerable<string> eventIds, string rainfallId)
    {
        var rainfallEventOverviewKey = storageKeys.GetRainfallEventOverviewKey(rainfallId);
        var rainfallEventOverviews = DatabaseUtils.LoadDataFromNod<List<RainfallEventOverview>>(rainfallEventOverviewKey);
        if (rainfallEventOverviews != null)
        {
            foreach (var eventId in eventIds)
            {
                var index = rainfallEventOverviews.FindIndex(rainfallEventOverview => rainfallEventOverview.eventId == eventId);
                if (index != -1)
                {
                    rainfallEventOverviews.RemoveAt(index);
                }
            }

            DatabaseUtils.SaveDataToNod(rainfallEventOverviews, rainfallEventOverviewKey);
        }
    }

    /// <summary>
    /// Appends to the shared temporal pattern overview list, or starts it from the input when none
    /// is stored.
    /// </summary>
    public void CreateTemporalPatternOverviews(IEnumerable<TemporalPatternOverview> newTemporalPatternOverviews)
    {
        var temporalPatternOverviewsKey = storageKeys.GetTemporalPatternOverviewsKey();
        var temporalPatternOverviews = DatabaseUtils.LoadDataFromNod<List<TemporalPatternOverview>>(temporalPatternOverviewsKey);
        if (temporalPatternOverviews != null)
        {
            temporalPatternOverviews.AddRange(newTemporalPatternOverviews);
        }
        else
        {
            temporalPatternOverviews = newTemporalPatternOverviews.ToList();
        }

        DatabaseUtils.SaveDataToNod(temporalPatternOverviews, temporalPatternOverviewsKey);
    }

    /// <summary>
    /// Saves each pattern under its own key built from its id, overwriting any pattern already
    /// stored there. The overview list is not touched.
    /// </summary>
    public void CreateTemporalPatterns(IEnumerable<TemporalPattern> temporalPatterns)
    {
        foreach (var temporalPattern in temporalPatterns)
        {
            var temporalPatternKey = storageKeys.GetTemporalPatternsKey(temporalPattern.id);
            DatabaseUtils.SaveDataToNod(temporalPattern, temporalPatternKey);
        }
    }

    /// <summary>
    /// Returns null both when nothing is stored and when the stored list is empty, so callers see
    /// no difference between the two.
    /// </summary>
    public IEnumerable<TemporalPatternOverview>? ReadAllTemporalPatternOverviews()
    {
        var temporalPatternOverviews = DatabaseUtils.LoadDataFromNod<List<TemporalPatternOverview>>(storageKeys.GetTemporalPatternOverviewsKey());
        if (temporalPatternOverviews != null && temporalPatternOverviews.Count > 0)
        {
            return temporalPatternOverviews;
        }

        return null;
    }

    /// <summary>
    /// Loads a single pattern from the key built from its id, or returns null when that key holds
    /// nothing.
    /// </summary>
    public TemporalPattern? ReadTemporalPattern(string temporalPatternId)
    {
        var temporalPattern = DatabaseUtils.LoadDataFromNod<TemporalPattern>(storageKeys.GetTemporalPatternsKey(temporalPatternId));
        if (temporalPattern != null)
        {
            return temporalPattern;
        }

        return null;
    }

    /// <summary>
    /// The overview list decides which patterns are read. A pattern stored without an overview
    /// entry is never returned, and an overview whose key holds no pattern is skipped. Returns an
    /// empty list when no overview list is stored.
    /// </summary>
    public IEnumerable<TemporalPattern> ReadAllTemporalPatterns()
    {
        var temporalPatternsList = new List<TemporalPattern>();
        var temporalPatternOverviews = DatabaseUtils.LoadDataFromNod<List<TemporalPatternOverview>>(storageKeys.GetTemporalPatternOverviewsKey());
        if (temporalPatternOverviews == null)
        {
            return temporalPatternsList;
        }

        foreach (var temporalPatternOverview in temporalPatternOverviews)
        {
            var temporalPattern =
                DatabaseUtils.LoadDataFromNod<TemporalPattern>(storageKeys.GetTemporalPatternsKey(temporalPatternOverview.id));
            if (temporalPattern != null)
            {
                temporalPatternsList.Add(temporalPattern);
            }
        }

        return temporalPatternsList;
    }

    /// <summary>
    /// Each given overview replaces the stored entry with the same id. Unmatched overviews are
    /// dropped, and nothing is saved when no list is stored.
    /// </summary>
    public void UpdateTemporalPatternOverviews(IEnumerable<TemporalPatternOverview> temporalPatternOverviews)
    {
        var temporalPatternOverviewsKey = storageKeys.GetTemporalPatternOverviewsKey();
        var temporalPatternOverviewsList =
            DatabaseUtils.LoadDataFromNod<List<TemporalPatternOverview>>(temporalPatternOverviewsKey);
        if (temporalPatternOverviewsList != null)
        {
            foreach (var temporalPatternOverview in temporalPatternOverviews)
            {
                var index = temporalPatternOverviewsList.FindIndex(tp => tp.id == temporalPatternOverview.id);
                if (index != -1)
                {
                    temporalPatternOverviewsList[index] = temporalPatternOverview;
                }
            }

            DatabaseUtils.SaveDataToNod(temporalPatternOverviewsList, temporalPatternOverviewsKey);
        }
    }

    /// <summary>
    /// Overwrites a pattern only when one is already stored under its key, so this method never
    /// creates a pattern. Each pattern costs one load before the save.
    /// </summary>
    public void UpdateTemporalPatterns(IEnumerable<TemporalPattern> temporalPatterns)
    {
        foreach (var temporalPattern in temporalPatterns)
        {
            var temporalPatternKey = storageKeys.GetTemporalPatternsKey(temporalPattern.id);
            var existingTemporalPattern =
                DatabaseUtils.LoadDataFromNod<TemporalPattern>(
                    temporalPatternKey);
            if (existingTemporalPattern != null)
            {
                DatabaseUtils.SaveDataToNod(temporalPattern, temporalPatternKey);
            }
        }
    }

    public void DeleteTemporalPatternOverviews(IEnumerable<string> temporalPatternIds)
    {
        var temporalPatternOverviewsKey = storageKeys.GetTemporalPatternOverviewsKey();
        var temporalPatternOverviews =
            DatabaseUtils.LoadDataFromNod<List<TemporalPatternOverview>>(temporalPatternOverviewsKey);
        if (temporalPatternOverviews != null)
        {
            foreach (var id in temporalPatternIds)
            {
                var index = temporalPatternOverviews.FindIndex(tp => tp.id == id);
                if (index != -1)
                {
                    temporalPatternOverviews.RemoveAt(index);
                }
            }

            DatabaseUtils.SaveDataToNod(temporalPatternOverviews, temporalPatternOverviewsKey);
        }
    }

    /// <summary>
    /// Clears the key of each id that currently holds a pattern. Ids with nothing stored are
    /// skipped, and the overview list is left unchanged.
    /// </summary>
    public void DeleteTemporalPatterns(IEnumerable<string> temporalPatternIds)
    {
        foreach (var id in temporalPatternIds)
        {
            var temporalPatternKey = storageKeys.GetTemporalPatternsKey(id);
            var temporalPattern = DatabaseUtils.LoadDataFromNod<TemporalPattern>(temporalPatternKey);
            if (temporalPattern != null)
            {
                DatabaseUtils.DeleteDataInNod(temporalPatternKey);
            }
        }
    }
}
