/*
 * Drives the rainfall library through the service's JSON entry point: each request is an operation
 * name plus a data object, and the ApiResponse's Data is cast to the output type that operation
 * returns. The tests cover creating, updating, reading and removing rainfall sets, events and
 * temporal patterns, and the refusal of bad payloads. They also cover a library exported from one
 * drawing and imported into another, the refusal of a file from a newer data version, and the
 * migration of legacy analysis criteria held in the drawing's named object dictionary. Every test
 * runs against a new drawing that Dispose closes again.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Service;
using Autodesk.Civil.IDDA.Data.Utils;
using HostStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using RainfallUnit = Autodesk.Civil.IDDA.Data.AnalysisCriteria.Rainfall;

namespace Tests
{
    /// <summary>
    /// xUnit runs the test classes of one named collection one after another, not in parallel,
    /// which matters because HostSession is reached only through static calls.
    /// </summary>
    [Collection("Host")]
    public class RainfallLibraryTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with its own empty
        /// drawing.
        /// </summary>
        public RainfallLibraryTests()
        {
            HostSession.NewDrawing();
        }

        public void Dispose()
        {
            HostSession.CloseAll();
        }

        /// <summary>
        /// The anonymous object serializes to {"operation": ..., "data": ...}; when no data is
        /// given, data is sent as JSON null.
        /// </summary>
        internal static ApiResponse Rainfall(string operation, object data = null)
        {
            return RainfallServiceFactory.Create().HandleRequest(JsonConvert.SerializeObject(new { operation, data }));
        }

        /// <summary>
        /// The storm detail is nested twice, and only the outer level carries useInAnalysis; the
        /// last time-depth point has depth 5.5, which the first test reads back after an update.
        /// </summary>
        internal static object KnownEvent(string id, string label) => new
        {
            id,
            eventLabel = label,
            stormDetail = new
            {
                useInAnalysis = true,
                stormDetail = new { guid = "S" + id, runTime = 60, startDate = 20000101, startTime = 0, timeDepths = new[] { new { time = 0, depth = 0.0 }, new { time = 30, depth = 5.5 } } }
            },
            increaseRainfall = new { useInAnalysis = false, increaseRainfall = new { guid = "I" + id, increaseRainfallValue = 0.0 } }
        };

        /// <summary>
        /// The rainfallType string selects the known-rainfall schema, so each event's storm detail
        /// reads back as the known-rainfall storm detail type.
        /// </summary>
        internal static object KnownSet(string id, string label, params object[] events) =>
            new { id, rainfallLabel = label, rainfallType = "autodesk.aec.water:rainfall.knownRainfall-1.0.0", rainfallEvents = events };

        private static RainfallSetOutput GetSet(string id) => (RainfallSetOutput)Rainfall("GetRainfallSet", id).Data;

        [Fact]
        public void RainfallSetsAndEventsAreStoredAndReadBack()
        {
            // Set B is created with no events, so events can be added to it later through the
            // event operations.
            var created = Rainfall("CreateRainfallSets", new[] { KnownSet("A", "Set A", KnownEvent("e1", "Event 1")), KnownSet("B", "Set B") });
            Assert.Equal(IPCCode.Success, created.Code);
            Assert.True(created.Meta.IsMutation);

            // Reads report IsMutation as false and writes report it as true; overviews come back
            // in the order the sets were created.
            var overviews = Rainfall("GetAllRainfallSetsOverviews");
            Assert.False(overviews.Meta.IsMutation);
            Assert.Equal(new[] { "A", "B" }, ((System.Collections.Generic.IEnumerable<RainfallSetOverviewOutput>)overviews.Data).Select(o => o.rainfallId));

            // An update replaces the set's event list: e1 is relabelled and e2 is added.
            Rainfall("UpdateRainfallSets", new[] { KnownSet("A", "Set A2", KnownEvent("e1", "Event 1b"), KnownEvent("e2", "Event 2")) });
            var setA = GetSet("A");
            Assert.Equal("Set A2", setA.rainfallLabel);
            Assert.Equal(new[] { "Event 1b", "Event 2" }, setA.rainfallEvents.Select(e => e.eventLabel));
            var storm = Assert.IsType<Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0>(setA.rainfallEvents.First().stormDetail.stormDetail);
            Assert.Equal(5.5, storm.TimeDepths.Last().Depth);

            // Event operations name their set with a RainfallId field inside an object, while set
            // operations send a bare array of sets.
            Rainfall("CreateRainfallEvents", new { RainfallId = "B", RainfallEvents = new[] { KnownEvent("e3", "Event 3") } });
            Rainfall("UpdateRainfallEvents", new { RainfallId = "B", RainfallEvents = new[] { KnownEvent("e3", "Event 3b") } });
            var event3 = (RainfallEventOutput)Rainfall("GetRainfallEvent", new { EventId = "e3", RainfallId = "B" }).Data;
            Assert.Equal("Event 3b", event3.eventLabel);
            // A new label sent with no events is stored; the set keeps its events.
            Rainfall("UpdateRainfallSets", new[] { KnownSet("B", "Set B2") });
            Assert.Equal(("Set B2", "e3"), (GetSet("B").rainfallLabel, Assert.Single(GetSet("B").rainfallEvents).id));
            // Sets sent in another order than they are stored in are each matched by id.
            Rainfall("UpdateRainfallSets", new[] { KnownSet("B", "Set B3"), KnownSet("A", "Set A3") });
            Assert.Equal(("Set A3", "Set B3"), (GetSet("A").rainfallLabel, GetSet("B").rainfallLabel));

            // Removing e1 from set A leaves e2 as its only event.
            Rainfall("RemoveRainfallEvents", new { RainfallId = "A", RainfallEventsIds = new[] { "e1" } });
            Assert.Equal(new[] { "e2" }, GetSet("A").rainfallEvents.Select(e => e.id));

            Rainfall("RemoveRainfallSets", new[] { "B" });
            Assert.Equal(new[] { "A" }, ((System.Collections.Generic.IEnumerable<RainfallSetOverviewOutput>)Rainfall("GetAllRainfallSetsOverviews").Data).Select(o => o.rainfallId));
        }

        [Fact]
        public void TemporalPatternsAreStoredAndReadBack()
        {
            // Every pattern has the id P1, so the update and the remove that follow act on the one
            // pattern created here.
            object Pattern(string label) => new { id = "P1", label, rainfall = "Percentage", profileType = 4, timeRains = new[] { new { time = 0, rain = 0 }, new { time = 60, rain = 100 } } };

            Rainfall("CreateTemporalPatterns", new[] { Pattern("Pattern") });
            var overview = Assert.Single((System.Collections.Generic.IEnumerable<TemporalPatternOverview>)Rainfall("GetAllTemporalPatternOverviews").Data);
            // The overview's duration equals the time of the last point, 60.
            Assert.Equal(60, overview.duration);

            // Unlike create, which sends a bare array, update wraps the patterns in a
            // TemporalPatterns field; an empty object sent to this operation is refused in the
            // next test.
            Rainfall("UpdateTemporalPatterns", new { TemporalPatterns = new[] { Pattern("Pattern b") } });
            var pattern = (TemporalPattern)Rainfall("GetTemporalPattern", "P1").Data;
            Assert.Equal("Pattern b", pattern.label);
            Assert.Equal(100, pattern.timeRains.Last().Rain);

            Rainfall("RemoveTemporalPatterns", new[] { "P1" });
            Assert.Empty((System.Collections.Generic.IEnumerable<TemporalPattern>)Rainfall("GetAllTemporalPatterns").Data);
        }

        /// <summary>
        /// Each case must be refused with InvalidParameter: an empty pattern id, a missing pattern
        /// list, an unknown operation, an empty list of ids to remove, and a batch that removes and
        /// upserts the same id.
        /// </summary>
        [Theory]
        [InlineData("RemoveTemporalPatternWithEvents", "{\"temporalPatternId\":\"\"}", "Invalid request payload")]
        [InlineData("UpdateTemporalPatterns", "{}", "Invalid request payload")]
        [InlineData("NoSuchOperation", "null", "Invalid request payload")]
        [InlineData("RemoveRainfallSets", "[]", "Invalid request payload")]
        [InlineData("BatchWriteRainfallSets", "{\"Remove\":[\"A\"],\"Upsert\":[{\"id\":\"A\",\"rainfallLabel\":\"A\",\"rainfallType\":\"t\",\"rainfallEvents\":[]}]}", "Cannot remove and update the same item")]
        public void AnInvalidPayloadIsRefused(string operation, string data, string message)
        {
            // The request is joined by hand so the data text is sent exactly as written, including
            // literal JSON such as null and {}.
            var response = RainfallServiceFactory.Create().HandleRequest("{\"operation\":\"" + operation + "\",\"data\":" + data + "}");

            Assert.Equal(IPCCode.InvalidParameter, response.Code);
            Assert.Equal(message, response.Message);
        }

        [Fact]
        public void AnExportedLibraryImportedIntoAnotherDrawingGivesTheSameSets()
        {
            // Migration is run on each drawing before its library is used, here and again after
            // the second drawing is opened.
            RainfallMigrationFactory.Create().MigrateRainfallData();
            Rainfall("CreateRainfallSets", new[] { KnownSet("A", "Set A", KnownEvent("e1", "Event 1"), KnownEvent("e2", "Event 2")) });
            Rainfall("CreateTemporalPatterns", new[] { new { id = "P1", label = "Pattern", rainfall = "Depth", profileType = 4, timeRains = new[] { new { time = 0, rain = 0 }, new { time = 30, rain = 12 } } } });
            // The "N" format gives 32 hex digits with no hyphens, so the temporary file name is
            // unique for each run.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rain");
            File.WriteAllText(path, JsonConvert.SerializeObject(RainfallExportFactory.Create().ExportRainfallSets()));
            // Set A is read from the first drawing before the switch, so it can be compared with
            // what the second drawing imports.
            var exported = GetSet("A");

            HostSession.NewDrawing();
            RainfallMigrationFactory.Create().MigrateRainfallData();
            RainfallImportFactory.Create().ImportRainfallSets(File.ReadAllText(path), false);
            File.Delete(path);

            var imported = GetSet("A");
            Assert.Equal(exported.rainfallLabel, imported.rainfallLabel);
            Assert.Equal(exported.rainfallType, imported.rainfallType);
            // Events are compared as their label joined to their serialized storm detail, so both
            // the order and the content of the events must match.
            Assert.Equal(exported.rainfallEvents.Select(e => e.eventLabel + JsonConvert.SerializeObject(e.stormDetail)),
                imported.rainfallEvents.Select(e => e.eventLabel + JsonConvert.SerializeObject(e.stormDetail)));
            var pattern = (TemporalPattern)Rainfall("GetTemporalPattern", "P1").Data;
            // The pattern's "Depth" string comes back as the Depth value of the rainfall unit
            // enum.
            Assert.Equal(("Pattern", RainfallUnit.Depth, 12.0), (pattern.label, pattern.rainfall, pattern.timeRains.Last().Rain));
        }

        [Fact]
        public void AFileFromANewerDataVersionIsRefused()
        {
            RainfallMigrationFactory.Create().MigrateRainfallData();
            // The export is edited as a JObject so that only metadata.nodVersion changes, set to a
            // version above the current data version, which makes the import throw.
            var file = JObject.FromObject(RainfallExportFactory.Create().ExportRainfallSets());
            file["metadata"]["nodVersion"] = "2099.1.1.0";

            Assert.Throws<RainfallMigrationException>(() => RainfallImportFactory.Create().ImportRainfallSets(file.ToString(), false));
        }

        // With more than one increase value, the storm detail still gives one event.
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void ADrawingHoldingOnlyTheLegacyCriteriaIsMigrated(int increases)
        {
            // One legacy known rainfall with one storm and the given number of increase values, 0,
            // 10 and so on, built in the old criteria model.
            var legacy = new AnalysisCriteria();
            legacy.rainfalls.Add(new KnownRainfall
            {
                guid = "R1",
                label = "Legacy",
                stormDetails = { new KnownStormDetails { guid = "S1", label = "Storm", runTime = 60, timeDepths = { new TimeDepth { time = 0, depth = 0 }, new TimeDepth { time = 60, depth = 8 } } } },
                increaseRainfalls = Enumerable.Range(0, increases).Select(i => new IncreaseRainfall { guid = "I" + i, increaseRainfallValue = 10 * i }).ToList()
            });
            // Saving the criteria into the drawing's dictionary must succeed, because the
            // migration reads them from there.
            Assert.True(DatabaseUtils.SaveAnalysisCriteriaToNod(HostApplicationServices.WorkingDatabase, legacy));

            RainfallMigrationFactory.Create().MigrateRainfallData();

            var set = GetSet("R1");
            Assert.Equal("Legacy", set.rainfallLabel);
            // Even with two increase values, the single storm becomes one event labelled "Storm
            // 0", and the set keeps the legacy rainfall's guid R1 as its id.
            Assert.Equal("Storm 0", Assert.Single(set.rainfallEvents).eventLabel);
            // After migration the legacy criteria are gone from the dictionary, so loading them
            // returns null.
            Assert.Null(DatabaseUtils.LoadAnalysisCriteriaFromNod());
        }
    }
}
