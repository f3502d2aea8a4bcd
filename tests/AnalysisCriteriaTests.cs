/*
 * Checks that the criteria service saves and reads the rainfall selection in a new, empty drawing.
 * The rainfall library is filled first through the set helpers of RainfallLibraryTests. Requests
 * go in as JSON of the form {operation, data}, and each test gets its own drawing.
 */
using System;
using System.Linq;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using HostStandIn;
using Newtonsoft.Json;
using Xunit;
using static Tests.RainfallLibraryTests;

namespace Tests
{
    [Collection("Host")]
    public class AnalysisCriteriaTests : IDisposable
    {
        public AnalysisCriteriaTests()
        {
            HostSession.NewDrawing();
        }

        public void Dispose()
        {
            HostSession.CloseAll();
        }

        private static Autodesk.Civil.IDDA.Data.DataApi.ApiResponse Criteria(string operation, object data = null)
        {
            // A new service comes from the factory on each call, so the selection read back must
            // come from the drawing and not from the service object. Omitted data is sent as null.
            return AnalysisCriteriaServiceFactory.Create().HandleRequest(JsonConvert.SerializeObject(new { operation, data }));
        }

        [Fact]
        public void TheRainfallSelectionIsSavedAndRead()
        {
            Rainfall("CreateRainfallSets", new[] { KnownSet("A", "Set A", KnownEvent("e1", "Event 1")), KnownSet("B", "Set B", KnownEvent("e2", "Event 2")), KnownSet("C", "Set C") });

            var upsert = Criteria("UpsertRainfallSelection", new[] { "A" });
            Assert.True(upsert.Meta.IsMutation);

            var selection = ((AnalysisCriteriaOutput)Criteria("GetRainfallSelection").Data).rainfallSelection;
            // Set C, which has no events, is missing from the list. Set B still reports one event
            // though it is not selected.
            Assert.Equal(new[] { ("A", true, 1), ("B", false, 1) }, selection.Select(s => (s.rainfallId, s.isSelected, s.selectedEventsCount)));
        }
    }
}
