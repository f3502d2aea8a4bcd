/*
 * Maps rainfall set, rainfall event and temporal pattern inputs to storage records and back,
 * running each public operation inside DatabaseUtils.WithTransaction or WithTransactionVoid. A set
 * is stored as a RainfallOverview that carries the ids of its events and their largest runtime.
 * Each event is stored twice, as a full RainfallEvent and as a RainfallEventOverview summary built
 * from its storm detail. Public event methods first load the set overview and hand it to private
 * overloads, which write the events and then store that overview again with new eventIds, updated
 * time and maxRuntime. Deletes remove events and event overviews before the set or pattern rows,
 * and each temporal pattern is stored alongside an overview whose duration is the latest time in
 * the pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Storage;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement.Repository
{
    /// <summary>
    /// Implements IRainfallRepository over one IRainfallStorage; apart from that reference the
    /// class keeps no state between calls.
    /// </summary>
    public class RainfallRepository : IRainfallRepository
    {
        /// <summary>
        /// Set once by the constructor; every read and write the repository makes goes through it.
        /// </summary>
        private IRainfallStorage _rainfallStorage;
        public RainfallRepository(IRainfallStorage rainfallStorage)
        {
            _rainfallStorage = rainfallStorage;
        }

        /// <summary>
        /// Stores one RainfallOverview per input in a single call, then creates the events of each
        /// input that has any. The overviews are written before the events, and the event step then
        /// updates each set overview again with its eventIds and maxRuntime.
        /// </summary>
        public void CreateRainfallSets(IEnumerable<RainfallSetInput> rainfallSetInputList)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                var newRainfallOverviews = new List<RainfallOverview>();
                foreach (var rainfallSetInput in rainfallSetInputList)
                {
                    // Only id, label and type come from the input here; eventIds and maxRuntime
                    // are filled in later by CreateRainfallEvents, and only for sets that have
                    // events.
                    var rainfallOverview = new RainfallOverview()
                    {
                        id = rainfallSetInput.id,
                        rainfallLabel = rainfallSetInput.rainfallLabel,
                        rainfallType = rainfallSetInput.rainfallType,
                        created = DateTime.Now,
                        updated = DateTime.Now
                    };
                    newRainfallOverviews.Add(rainfallOverview);
                }
                _rainfallStorage.CreateRainfallOverviews(newRainfallOverviews);
                // The index pairs each input with the overview built from it in the loop above,
                // which is in the same order. Sets with an empty event list are skipped, so their
                // overview keeps the values it was created with. Each remaining set's events go to
                // CreateRainfallEvents with a clone of its overview, which that method changes and
                // stores.
                rainfallSetInputList
                    .Select((rainfallSetInput, index) => (rainfallSetInput, index, newRainfallOverviews[index].Clone()))
                    .Where(x => x.Item1.rainfallEvents.Count != 0)
                    .ToList()
                    .ForEach(x =>
                    {
                        CreateRainfallEvents(x.Item1.rainfallEvents, x.Item1.id, x.Item3);
                    });
            });
        }

        /// <summary>
        /// Reads every set overview and expands each into a set with its full events; a null read
        /// gives an empty list.
        /// </summary>
        public IEnumerable<RainfallSetOutput> GetRainfallSets()
        {
            return DatabaseUtils.WithTransaction(() =>
            {
                var allRainfallOverviews = _rainfallStorage.ReadAllRainfallOverviews() ?? Array.Empty<RainfallOverview>();
                // ToList has to run inside the transaction because GetRainfallSetOutput is lazy
                // and reads each set's events from storage only when enumerated.
                return GetRainfallSetOutput(allRainfallOverviews).ToList();
            });
        }

        /// <summary>
        /// Works like the parameterless overload, but only the overviews returned for rainfallIds
        /// are expanded.
        /// </summary>
        public IEnumerable<RainfallSetOutput> GetRainfallSets(IEnumerable<string> rainfallIds)
        {
            return DatabaseUtils.WithTransaction(() =>
            {
                var allRainfallOverviews = _rainfallStorage.ReadRainfallOverviewsFromId(rainfallIds) ?? Array.Empty<RainfallOverview>();
                return GetRainfallSetOutput(allRainfallOverviews).ToList();
            });
        }

        /// <summary>
        /// Builds the lighter form of each set: stored fields, maxRuntime and event summaries,
        /// without reading full events. ToList forces the per-set event overview reads to happen
        /// inside the transaction.
        /// </summary>
        public IEnumerable<RainfallSetOverviewOutput> GetRainfallSetsOverviews()
        {
            return DatabaseUtils.WithTransaction(() =>
            {
                return (_rainfallStorage.ReadAllRainfallOverviews() ?? Array.Empty<RainfallOverview>()).Select(GetRainfallOverviewOutput).ToList();
            });
        }

        /// <summary>
        /// Works like the parameterless overload, limited to the overviews returned for
        /// rainfallIds.
        /// </summary>
        public IEnumerable<RainfallSetOverviewOutput> GetRainfallSetsOverviews(IEnumerable<string> rainfallIds)
        {
            return DatabaseUtils.WithTransaction(() =>
            {
                var rainfallOverviews = _rainfallStorage.ReadRainfallOverviewsFromId(rainfallIds) ?? Array.Empty<RainfallOverview>();
                return rainfallOverviews
                        .Select(GetRainfallOverviewOutput).ToList();
            });
        }

        /// <summary>
        /// Rewrites the label and type of each set and, for inputs that carry events, syncs those
        /// events; all inputs share one update time. An input with an empty event list leaves that
        /// set's stored events as they are, whereas the public UpdateRainfallEvents given an empty
        /// list deletes them all.
        /// </summary>
        public void UpdateRainfallSets(IEnumerable<RainfallSetInput> rainfallSetInputList)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                var updateTime = DateTime.Now;
                var ids = rainfallSetInputList.Select(x => x.id).ToList();
                var updatedRainfallOverviews = new List<RainfallOverview>();
                var existingRainfallOverviews = _rainfallStorage.ReadRainfallOverviewsFromId(ids);

                // The lookup fails only when none of the ids match. A partial match goes on to the
                // pairing by id below.
                if (existingRainfallOverviews == null || existingRainfallOverviews.Count() == 0)
                {
                    throw new Exception("Rainfall Sets not found");
                }

                rainfallSetInputList
                    .Select((rainfallSetInput, index) => (rainfallSetInput, index))
                    .ToList()
                    .ForEach(x =>
                    {
                        // This pairs each input with the stored overview of the same id, whatever
                        // order ReadRainfallOverviewsFromId returns the rows in. If an id is not
                        // stored, First throws and the transaction is abandoned.
                        var existingRainfallOverview = existingRainfallOverviews.First(overview => overview.id == x.rainfallSetInput.id);
                        existingRainfallOverview.rainfallLabel = x.rainfallSetInput.rainfallLabel;
                        existingRainfallOverview.updated = updateTime;
                        existingRainfallOverview.rainfallType = x.rainfallSetInput.rainfallType;
                        updatedRainfallOverviews.Add(existingRainfallOverview);
                        // The label, type and time are stored whether or not events follow.
                        _rainfallStorage.UpdateRainfallOverviews([existingRainfallOverview]);
                        if (x.rainfallSetInput.rainfallEvents.Count != 0)
                        {
                            // The event sync works on a clone, so its changes to eventIds and
                            // maxRuntime stay separate from the overview in
                            // updatedRainfallOverviews; it stores the clone again.
                            UpdateRainfallEvents(x.rainfallSetInput.rainfallEvents, x.rainfallSetInput.id, existingRainfallOverview.Clone());
                        }
                    });
            });
        }

        /// <summary>
        /// Removes the sets together with their events and event overviews inside one transaction.
        /// </summary>
        public void DeleteRainfallSets(IEnumerable<string> rainfallIds)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                DeleteRainfallSetsFromRainfallIds(rainfallIds);
            });
        }

        /// <summary>
        /// Shared by DeleteRainfallSets and DeleteTemporalPatternWithEvents, so it opens no
        /// transaction of its own. It throws when no id matches, and each set's stored eventIds
        /// decide which events are removed.
        /// </summary>
        private void DeleteRainfallSetsFromRainfallIds(IEnumerable<string> rainfallIds)
        {
            var rainfallOverviews = _rainfallStorage.ReadRainfallOverviewsFromId(rainfallIds);

            if (rainfallOverviews == null || rainfallOverviews.Count() == 0)
            {
                throw new Exception("Rainfall Sets not found");
            }

            rainfallIds
                .Select((rainfallId, index) => (rainfallId, index))
                .ToList()
                .ForEach(x =>
                {
                    // This pairs each id with the overview of the same id, the same way
                    // UpdateRainfallSets does. Each set's events and event overviews are removed
                    // before the set rows themselves.
                    _rainfallStorage.DeleteRainfallEvents(rainfallOverviews.First(overview => overview.id == x.rainfallId).eventIds, x.rainfallId);
                    _rainfallStorage.DeleteRainfallEventOverviews(rainfallOverviews.First(overview => overview.id == x.rainfallId).eventIds, x.rainfallId);
                });
            // The set rows go last, in one call for all ids, after the events and event overviews
            // of every set are gone.
            _rainfallStorage.DeleteRainfallOverviews(rainfallIds);
        }

        /// <summary>
        /// Loads the set overview, throwing if the set is not stored, and adds the events through
        /// the private overload, which appends their ids to the set and raises maxRuntime when a
        /// new event runs longer.
        /// </summary>
        public void CreateRainfallEvents(IEnumerable<RainfallEventInput> rainfallEventInputList, string rainfallId)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                var rainfallSetOverview = _rainfallStorage.ReadRainfallOverviewsFromId([rainfallId])?.FirstOrDefault()
                    ?? throw new Exception("Rainfall Set not found");
                CreateRainfallEvents(rainfallEventInputList, rainfallId, rainfallSetOverview);
            });
        }

        /// <summary>
        /// Looks the event up by its own id within the given set and maps it to output, throwing
        /// when storage returns null.
        /// </summary>
        public RainfallEventOutput GetRainfallEvent(string eventId, string rainfallId)
        {
            return DatabaseUtils.WithTransaction(() =>
            {
                return GetRainfallEventOutput(_rainfallStorage.ReadRainfallEventFromRainfallId(eventId, rainfallId) ?? throw new Exception("Rainfall Event not found"));
            });
        }

        /// <summary>
        /// Makes the set's events match the input list: ids already in the set are rewritten, new
        /// ids are created, and stored ids missing from the list are deleted. An empty list
        /// therefore deletes every event of the set.
        /// </summary>
        public void UpdateRainfallEvents(IEnumerable<RainfallEventInput> rainfallEventInputList, string rainfallId)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                var rainfallSetOverview = _rainfallStorage.ReadRainfallOverviewsFromId([rainfallId])?.FirstOrDefault()
                   ?? throw new Exception("Rainfall Set not found");
                UpdateRainfallEvents(rainfallEventInputList, rainfallId, rainfallSetOverview);
            });
        }

        public void DeleteRainfallEvents(IEnumerable<string> rainfallEventsIds, string rainfallId)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                DeleteRainfallEventsFromRainfallId(rainfallEventsIds, rainfallId);
            });
        }

        /// <summary>
        /// Used by DeleteRainfallEvents and DeleteTemporalPatternWithEvents; it loads the set
        /// overview so that the three-argument overload can update eventIds and maxRuntime on it.
        /// </summary>
        private void DeleteRainfallEventsFromRainfallId(IEnumerable<string> rainfallEventsIds, string rainfallId)
        {
            var rainfallOverviews = _rainfallStorage.ReadRainfallOverviewsFromId([rainfallId]);

            if (rainfallOverviews == null || rainfallOverviews.Count() == 0)
            {
                throw new Exception("Rainfall Set not found");
            }

            var rainfallOverview = rainfallOverviews.First();
            DeleteRainfallEventsFromRainfallId(rainfallEventsIds, rainfallId, rainfallOverview);
        }

        /// <summary>
        /// Deletes events of one set and then brings the passed overview in line with storage. It
        /// opens no transaction itself, because UpdateRainfallEvents also calls it in the middle of
        /// a sync.
        /// </summary>
        private void DeleteRainfallEventsFromRainfallId(IEnumerable<string> rainfallEventsIds, string rainfallId, RainfallOverview rainfallOverview)
        {
            // The two loops only check that every id has both a stored event and a stored event
            // overview in the set; the first one missing throws before any delete is issued.
            var rainfallEventToDeletes = new List<RainfallEvent>();
            foreach (var rainfallEventToDelete in rainfallEventsIds)
            {
                var rainfallEvent = _rainfallStorage.ReadRainfallEventFromRainfallId(rainfallEventToDelete, rainfallId);
                if (rainfallEvent == null)
                {
                    throw new Exception("Rainfall Event not found");
                }
                rainfallEventToDeletes.Add(rainfallEvent);
            }
            var rainfallEventOverviewToDeletes = new List<RainfallEventOverview>();
            foreach (var rainfallEventToDelete in rainfallEventsIds)
            {
                var rainfallEventOverview = _rainfallStorage.ReadRainfallEventOverviewFromRainfallId(rainfallEventToDelete, rainfallId);
                if (rainfallEventOverview == null)
                {
                    throw new Exception("Rainfall Event Overview not found");
                }
                rainfallEventOverviewToDeletes.Add(rainfallEventOverview);
            }
            // Events and their overviews are each deleted in one call covering all ids.
            _rainfallStorage.DeleteRainfallEvents(rainfallEventsIds, rainfallId);
            _rainfallStorage.DeleteRainfallEventOverviews(rainfallEventsIds, rainfallId);
            // Except drops the deleted ids and also collapses any duplicate ids left in the list.
            rainfallOverview.eventIds = rainfallOverview.eventIds.Except(rainfallEventsIds).ToList();
            rainfallOverview.updated = DateTime.Now;
            // maxRuntime is recomputed from the event overviews still in storage, because the
            // longest event may be among those deleted; with no ids left it becomes 0. Example:
            // runtimes 30, 45 and 60 with the 60 deleted give 45.
            rainfallOverview.maxRuntime = rainfallOverview.eventIds.Any() ? _rainfallStorage.ReadAllRainfallEventOverviewsFromRainfallId(rainfallId).Max(x => x.runtime) : 0;
            _rainfallStorage.UpdateRainfallOverviews([rainfallOverview]);
        }

        /// <summary>
        /// Builds one TemporalPatternOverview per pattern, then stores all overviews and after them
        /// all patterns.
        /// </summary>
        public void CreateTemporalPatterns(IEnumerable<TemporalPattern> temporalPatterns)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                var temporalPatternOverviews = new List<TemporalPatternOverview>();
                foreach (var temporalPattern in temporalPatterns)
                {
                    // duration is the largest Time in timeRains, or 0 for an empty list; times 0,
                    // 15 and 30 give 30.
                    double maxDuration = temporalPattern.timeRains.Select(x => x.Time).DefaultIfEmpty(0).Max();
                    temporalPatternOverviews.Add(new TemporalPatternOverview()
                    {
                        id = temporalPattern.id,
                        label = temporalPattern.label,
                        profileType = temporalPattern.profileType,
                        rainfall = temporalPattern.rainfall,
                        duration = maxDuration
                    });
                }
                _rainfallStorage.CreateTemporalPatternOverviews(temporalPatternOverviews);
                _rainfallStorage.CreateTemporalPatterns(temporalPatterns.ToList());
            });
        }

        /// <summary>
        /// Throws rather than returning null when the pattern is not stored.
        /// </summary>
        public TemporalPattern GetTemporalPattern(string temporalPatternId)
        {
            return DatabaseUtils.WithTransaction(() =>
            {
                return _rainfallStorage.ReadTemporalPattern(temporalPatternId) ?? throw new Exception("Temporal Pattern not found");
            });
        }

        /// <summary>
        /// Unlike GetAllTemporalPatternOverviews, a null read here raises an exception instead of
        /// yielding an empty list.
        /// </summary>
        public IEnumerable<TemporalPattern> GetAllTemporalPatterns()
        {
            return DatabaseUtils.WithTransaction(() =>
            {
                return _rainfallStorage.ReadAllTemporalPatterns() ?? throw new Exception("Temporal Pattern not found");
            });
        }

        public IEnumerable<TemporalPatternOverview> GetAllTemporalPatternOverviews()
        {
            return DatabaseUtils.WithTransaction(() => _rainfallStorage.ReadAllTemporalPatternOverviews() ?? Array.Empty<TemporalPatternOverview>());
        }

        /// <summary>
        /// Recomputes each overview from its pattern the same way CreateTemporalPatterns does, so
        /// the stored duration follows the new timeRains.
        /// </summary>
        public void UpdateTemporalPatterns(IEnumerable<TemporalPattern> temporalPatterns)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                var temporalPatternOverviews = new List<TemporalPatternOverview>();
                foreach (var temporalPattern in temporalPatterns)
                {
                    double maxDuration = temporalPattern.timeRains.Select(x => x.Time).DefaultIfEmpty(0).Max();
                    temporalPatternOverviews.Add(new TemporalPatternOverview()
                    {
                        id = temporalPattern.id,
                        label = temporalPattern.label,
                        profileType = temporalPattern.profileType,
                        rainfall = temporalPattern.rainfall,
                        duration = maxDuration
                    });
                }
                _rainfallStorage.UpdateTemporalPatternOverviews(temporalPatternOverviews);
                _rainfallStorage.UpdateTemporalPatterns(temporalPatterns);
            });
        }

        /// <summary>
        /// Overviews are deleted before the patterns, for the same ids.
        /// </summary>
        public void DeleteTemporalPatterns(IEnumerable<string> TemporalPatternIds)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                _rainfallStorage.DeleteTemporalPatternOverviews(TemporalPatternIds);
                _rainfallStorage.DeleteTemporalPatterns(TemporalPatternIds);
            });
        }

        /// <summary>
        /// Removes what goes with a temporal pattern and then the pattern itself: first the whole
        /// sets in rainfallIds, then the chosen events of other sets, then the pattern overview and
        /// the pattern. A null or empty argument skips its step.
        /// </summary>
        public void DeleteTemporalPatternWithEvents(IEnumerable<RainfallWithEventsToRemove> rainfallEventsToRemove, IEnumerable<string> rainfallIds, string temporalPatternId)
        {
            DatabaseUtils.WithTransactionVoid(() =>
            {
                if (rainfallIds != null && rainfallIds.Count() != 0)
                {
                    DeleteRainfallSetsFromRainfallIds(rainfallIds);
                }
                if (rainfallEventsToRemove != null && rainfallEventsToRemove.Count() != 0)
                {
                    foreach (var setEvent in rainfallEventsToRemove)
                    {
                        var rainfallOverviews = _rainfallStorage.ReadRainfallOverviewsFromId([setEvent.rainfallId]) ?? Array.Empty<RainfallOverview>();
                        // GetRainfallSetOutput reads the set's full events; First throws
                        // InvalidOperationException when the set is not stored, which ends the
                        // whole call with an exception.
                        var rainfallEvents = GetRainfallSetOutput(rainfallOverviews)
                            .ToList()
                            .First()
                            .rainfallEvents;
                        // The ids in setEvent.eventIds are compared with each event's storm detail
                        // Guid, not with the event id; the matching events' own ids are the ones
                        // that get deleted.
                        string[] eventIds = rainfallEvents
                            .Where(rainfallEvent => setEvent.eventIds.Contains(rainfallEvent.stormDetail.stormDetail.Guid))
                            .Select(rainfallEvent => rainfallEvent.id)
                            .ToArray();
                        // An empty array still passes the checks, so the set's updated time and
                        // maxRuntime are written again.
                        DeleteRainfallEventsFromRainfallId(eventIds, setEvent.rainfallId);
                    }
                }

                // The pattern overview and pattern go last, after the set and event deletes above.
                _rainfallStorage.DeleteTemporalPatternOverviews([temporalPatternId]);
                _rainfallStorage.DeleteTemporalPatterns([temporalPatternId]);
            });
        }

        /// <summary>
        /// Lazy: each set's events are read from storage only when the result is enumerated, which
        /// is why every caller calls ToList inside its transaction.
        /// </summary>
        private IEnumerable<RainfallSetOutput> GetRainfallSetOutput(IEnumerable<RainfallOverview> allRainfallOverviews)
        {
            return allRainfallOverviews.Select((rainfall) =>
            {
                var events = GetAllRainfallEventsInSet(rainfall.id);
                return new RainfallSetOutput()
                {
                    id = rainfall.id,
                    rainfallLabel = rainfall.rainfallLabel,
                    rainfallType = rainfall.rainfallType,
                    created = rainfall.created,
                    updated = rainfall.updated,
                    rainfallEvents = events
                };
            });
        }

        /// <summary>
        /// Combines the set's stored fields and maxRuntime with its event overviews read from
        /// storage.
        /// </summary>
        private RainfallSetOverviewOutput GetRainfallOverviewOutput(RainfallOverview rainfall)
        {
            var events = GetAllRainfallEventOverviewsInSet(rainfall.id);
            return new RainfallSetOverviewOutput()
            {
                rainfallId = rainfall.id,
                rainfallLabel = rainfall.rainfallLabel,
                rainfallType = rainfall.rainfallType,
                eventsOverviews = events,
                maxRuntime = rainfall.maxRuntime,
            };

        }

        /// <summary>
        /// Converts stored event overviews to output by runtime type. For known and
        /// distribution-based events the output eventId is the storm detail's Guid held in stormId,
        /// while the default branch uses the overview's eventId and carries no duration.
        /// </summary>
        private IEnumerable<RainfallEventOverviewOutput> GetAllRainfallEventOverviewsInSet(string rainfallId)
        {
            var storedRainfallEventOverviews = _rainfallStorage.ReadAllRainfallEventOverviewsFromRainfallId(rainfallId) ?? Array.Empty<RainfallEventOverview>();
            var rainfallEventOverviewsList = new List<RainfallEventOverviewOutput>();
            foreach (var eventOverview in storedRainfallEventOverviews)
            {
                switch (eventOverview)
                {
                    case KnownRainfallEventOverview knownEvents:
                        var knownRainfallEventOverviewOutput = new KnownRainfallEventOverviewOutput()
                        {
                            eventLabel = knownEvents.eventLabel,
                            eventId = knownEvents.stormId,
                            duration = knownEvents.duration,
                            runtime = knownEvents.runtime,
                            useInAnalysis = knownEvents.useInAnalysis
                        };
                        rainfallEventOverviewsList.Add(knownRainfallEventOverviewOutput);
                        continue;
                    // The profile type is cast by underlying value, so each output holds the
                    // DistributionEnum member with the same number as the stored profile type.
                    case DistributionBasedRainfallEventOverview distributionEvents:
                        var distributionRainfallEventOverviewOutput = new DistributionBasedRainfallEventOverviewOutput()
                        {
                            eventLabel = distributionEvents.eventLabel,
                            eventId = distributionEvents.stormId,
                            runtime = distributionEvents.runtime,
                            useInAnalysis = distributionEvents.useInAnalysis,
                            duration = distributionEvents.duration,
                            distribution = (DistributionEnum?)distributionEvents.profileType,
                            distributionReference = distributionEvents.temporalPatternRef,
                        };
                        rainfallEventOverviewsList.Add(distributionRainfallEventOverviewOutput);
                        continue;
                    default:
                        var rainfallEventOverviewOutput = new RainfallEventOverviewOutput()
                        {
                            eventLabel = eventOverview.eventLabel,
                            eventId = eventOverview.eventId,
                            runtime = eventOverview.runtime,
                            useInAnalysis = eventOverview.useInAnalysis
                        };
                        rainfallEventOverviewsList.Add(rainfallEventOverviewOutput);
                        continue;
                }
            }
            return rainfallEventOverviewsList;
        }

        /// <summary>
        /// A null read gives an empty sequence; each stored event is mapped one to one by
        /// GetRainfallEventOutput.
        /// </summary>
        private IEnumerable<RainfallEventOutput> GetAllRainfallEventsInSet(string rainfallId)
        {
            var storedRainfallEvents = _rainfallStorage.ReadAllRainfallEventsFromRainfallId(rainfallId) ?? Array.Empty<RainfallEvent>();

            return storedRainfallEvents.Select(GetRainfallEventOutput);
        }

        /// <summary>
        /// Builds an event for an update: fields come from the input with a fresh updated time, and
        /// created is copied from the stored event, which must exist in the set or this throws.
        /// </summary>
        private RainfallEvent GetRainfallEvent(RainfallEventInput rainfallEventInput, string rainfallId)
        {
            var rainfallEvent = GetRainfallEvent(rainfallEventInput);
            var storedRainfallEvent = _rainfallStorage.ReadRainfallEventFromRainfallId(rainfallEventInput.id, rainfallId)
                                        ?? throw new Exception("Rainfall Event not found");
            rainfallEvent.created = storedRainfallEvent.created;
            return rainfallEvent;
        }

        /// <summary>
        /// created and updated are both set to now; the update path overwrites created afterwards
        /// with the stored value.
        /// </summary>
        private static RainfallEvent GetRainfallEvent(RainfallEventInput rainfallEventInput)
        {

            return new RainfallEvent()
            {
                id = rainfallEventInput.id,
                eventLabel = rainfallEventInput.eventLabel,
                storm = rainfallEventInput.stormDetail,
                increaseRainfall = rainfallEventInput.increaseRainfall,
                created = DateTime.Now,
                updated = DateTime.Now
            };
        }

        /// <summary>
        /// Copies the stored fields one to one, passing the storm object through as stormDetail.
        /// </summary>
        private static RainfallEventOutput GetRainfallEventOutput(RainfallEvent storageEvent)
        {
            return new RainfallEventOutput()
            {
                id = storageEvent.id,
                eventLabel = storageEvent.eventLabel,
                stormDetail = storageEvent.storm,
                increaseRainfall = storageEvent.increaseRainfall,
                created = storageEvent.created,
                updated = storageEvent.updated
            };
        }

        /// <summary>
        /// Builds the summary from the concrete storm detail type; any other type throws, which
        /// stops the create or update that needed the summary.
        /// </summary>
        private RainfallEventOverview GetRainfallEventOverview(RainfallEvent rainfallEventOrigin)
        {
            switch (rainfallEventOrigin.storm.stormDetail)
            {
                // duration is the largest Time in TimeDepths, or 0 when there are none; times 0,
                // 30 and 60 give 60.
                case Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0 knownRainfall:
                    return new KnownRainfallEventOverview()
                    {
                        eventId = rainfallEventOrigin.id,
                        eventLabel = rainfallEventOrigin.eventLabel,
                        stormId = rainfallEventOrigin.storm.stormDetail.Guid,
                        runtime = knownRainfall.RunTime,
                        duration = knownRainfall.TimeDepths.Select(x => x.Time).DefaultIfEmpty(0).Max(),
                        useInAnalysis = rainfallEventOrigin.storm.useInAnalysis
                    };
                // temporalPatternRef is null when the detail has no TemporalPatternRef, and
                // profileType is cast from Distribution by underlying value.
                case Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0 distributionBasedRainfall:
                    var distributionBasedRainfallEventOverview = new DistributionBasedRainfallEventOverview()
                    {
                        eventId = rainfallEventOrigin.id,
                        eventLabel = rainfallEventOrigin.eventLabel,
                        runtime = distributionBasedRainfall.RunTime,
                        useInAnalysis = rainfallEventOrigin.storm.useInAnalysis,
                        duration = distributionBasedRainfall.Duration,
                        profileType = (global::Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0ProfileType?)distributionBasedRainfall.Distribution,
                        temporalPatternRef = distributionBasedRainfall.TemporalPatternRef?.ObjectId.Id,
                        stormId = rainfallEventOrigin.storm.stormDetail.Guid
                    };
                    return distributionBasedRainfallEventOverview;
                default:
                    throw new Exception("This storm details it not yet supported");
            }
        }

        /// <summary>
        /// Syncs a set's events with the input in three steps that share rainfallOverview: rewrite
        /// events whose id is already in eventIds, create the rest, then delete stored ids missing
        /// from the input. Example: stored a, b and c with input b, c and d rewrite b and c, create
        /// d and delete a.
        /// </summary>
        private void UpdateRainfallEvents(IEnumerable<RainfallEventInput> rainfallEventInputList, string rainfallId, RainfallOverview rainfallOverview)
        {
            var rainfallEvents = new List<RainfallEvent>();
            var rainfallEventOverviews = new List<RainfallEventOverview>();
            var rainfallEventIds = new List<string>();
            var updateTime = DateTime.Now;
            var rainfallEventInputIds = new HashSet<string>(rainfallEventInputList.Select(e => e.id));
            var existingEventsIdsMap = new HashSet<string>(rainfallOverview.eventIds);

            // GroupBy splits the inputs by whether the id is already in the set; FirstOrDefault on
            // the true group gives those inputs, or an empty list when none match.
            var eventsToUpsert = rainfallEventInputList.GroupBy((input) => existingEventsIdsMap.Contains(input.id))
                    .FirstOrDefault(g => g.Key)?.ToList() ?? new List<RainfallEventInput>();
            foreach (var rainfallEventInput in eventsToUpsert)
            {
                rainfallEventIds.Add(rainfallEventInput.id);
                var rainfallEvent = GetRainfallEvent(rainfallEventInput, rainfallId);
                rainfallEvents.Add(rainfallEvent);
                rainfallEventOverviews.Add(GetRainfallEventOverview(rainfallEvent));
            }

            if (eventsToUpsert.Any())
            {
                _rainfallStorage.UpdateRainfallEvents(rainfallEventIds, rainfallEvents, rainfallId);
                _rainfallStorage.UpdateRainfallEventOverviews(rainfallEventIds, rainfallEventOverviews, rainfallId);

                rainfallOverview.updated = updateTime;
                // This Max covers only the rewritten events; the create step below can only raise
                // it and the delete step recomputes it from storage. Example: rewritten runtimes
                // 20 and 50 give 50, a created 70 raises it to 70, and deleting an old event then
                // recomputes from what is stored.
                rainfallOverview.maxRuntime = rainfallEventOverviews.Select(x => x.runtime).Max();
                _rainfallStorage.UpdateRainfallOverviews([rainfallOverview]);
            }

            // The false group holds ids not yet in the set; they go to CreateRainfallEvents with
            // the same overview, so their ids are appended to it.
            var eventsToCreate = rainfallEventInputList.GroupBy((input) => existingEventsIdsMap.Contains(input.id))
                .FirstOrDefault(g => !g.Key)?.ToList() ?? new List<RainfallEventInput>();
            if (eventsToCreate.Any())
            {
                CreateRainfallEvents(eventsToCreate, rainfallId, rainfallOverview);
            }

            // existingEventsIdsMap was copied before the create step appended ids, so newly
            // created events never count as removed.
            var removedEventIds = existingEventsIdsMap.Except(rainfallEventInputIds);
            if (removedEventIds.Any())
            {
                var eventIdsToDelete = new List<string>();
                eventIdsToDelete.AddRange(removedEventIds);
                DeleteRainfallEventsFromRainfallId(eventIdsToDelete, rainfallId, rainfallOverview);
            }
        }

        /// <summary>
        /// Creates the events and their overviews in storage, appends the new ids to the set's
        /// eventIds and stores the set overview. maxRuntime can only grow here: an old value of 40
        /// with new runtimes 25 and 55 gives 55.
        /// </summary>
        private void CreateRainfallEvents(IEnumerable<RainfallEventInput> rainfallEventInputList, string rainfallId, RainfallOverview rainfallSetOverview)
        {
            var rainfallEvents = new List<RainfallEvent>();
            var rainfallEventOverviews = new List<RainfallEventOverview>();
            var updateTime = DateTime.Now;
            foreach (var rainfallEventInput in rainfallEventInputList)
            {
                var rainfallEvent = GetRainfallEvent(rainfallEventInput);
                rainfallEventOverviews.Add(GetRainfallEventOverview(rainfallEvent));
                rainfallEvents.Add(rainfallEvent);
            }
            _rainfallStorage.CreateRainfallEvents(rainfallEvents, rainfallId);
            _rainfallStorage.CreateRainfallEventOverviews(rainfallEventOverviews, rainfallId);
            foreach (var rainfallEvent in rainfallEvents)
            {
                rainfallSetOverview.eventIds.Add(rainfallEvent.id);
            }
            rainfallSetOverview.updated = updateTime;
            // Max over the new overviews throws on an empty list; CreateRainfallSets and
            // UpdateRainfallEvents check that there are events before they call this.
            rainfallSetOverview.maxRuntime = Math.Max(rainfallSetOverview.maxRuntime, rainfallEventOverviews.Select(x => x.runtime).Max());
            _rainfallStorage.UpdateRainfallOverviews([rainfallSetOverview]);

        }
    }
}
