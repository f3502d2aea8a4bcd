/*
 * Checks ResultExportData.Export, which is deserialized from a JSON payload of result tables and
 * writes them to an .xlsx workbook. Each table has rows, ordered fields, column headers and
 * optional column visibility, and shared maps translate statuses and placeholder cells. A sheet is
 * written only for a table that has rows, and a column only for a field that has a header and is
 * not hidden. The Row helper here is also used, through a static import, by the input-data export
 * tests.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Civil.IDDA.Data.Result.Exporters;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    // Result export (ExportResults): the page's result tables of the sample network, as JSON, to an .xlsx.
    public class ResultExportTests
    {
        // The page's tables built from the analysis service's result summary of the sample network
        // (grade lines per structure and connection, keyed by element).
        const string SamplePayload = @"{
          ""network"": { ""name"": ""Network"", ""result"": [ { ""name"": null, ""maxInflow"": 0.12, ""rainfallVolume"": 35.5 } ],
            ""settings"": { ""orderedFields"": [ ""name"", ""maxInflow"", ""rainfallVolume"" ], ""columnVisibilityModel"": { ""rainfallVolume"": false } },
            ""columnHeaders"": { ""name"": ""Network"", ""maxInflow"": ""Max Inflow (m³/s)"", ""rainfallVolume"": ""Rainfall Volume (m³)"" } },
          ""inflows"": { ""name"": ""Inflows"", ""result"": [], ""settings"": { ""orderedFields"": [ ""name"" ] }, ""columnHeaders"": { ""name"": ""Name"" } },
          ""connections"": { ""name"": ""Connections"",
            ""result"": [ { ""name"": ""Pipe - (1)"", ""status"": ""Surcharged"", ""upstream"": ""MH-1"", ""downstream"": ""MH-2"", ""upstreamHydraulicGradeLine"": 100.5, ""diameterHeight"": null },
                          { ""name"": ""Pipe - (2)"", ""status"": ""OK"", ""upstream"": ""MH-2"", ""downstream"": null, ""upstreamHydraulicGradeLine"": 99.75, ""diameterHeight"": 0.3 } ],
            ""settings"": { ""orderedFields"": [ ""name"", ""status"", ""upstream"", ""downstream"", ""upstreamHydraulicGradeLine"", ""diameterHeight"", ""maxFlow"" ] },
            ""columnHeaders"": { ""name"": ""Name"", ""status"": ""Status"", ""upstream"": ""Upstream"", ""downstream"": ""Downstream"", ""upstreamHydraulicGradeLine"": ""Upstream HGL (m)"", ""diameterHeight"": ""Diameter (m)"" } },
          ""structures"": { ""name"": ""Structures"",
            ""result"": [ { ""name"": ""MH-1"", ""status"": ""Flood"", ""hydraulicGradeLine"": 101.2, ""rimElevation"": 101.0 },
                          { ""name"": ""MH-2"", ""status"": ""Risk"", ""hydraulicGradeLine"": 99.9, ""rimElevation"": null } ],
            ""settings"": { ""orderedFields"": [ ""name"", ""status"", ""hydraulicGradeLine"", ""rimElevation"" ] },
            ""columnHeaders"": { ""name"": ""Name"", ""status"": ""Status"", ""hydraulicGradeLine"": ""HGL (m)"", ""rimElevation"": ""Rim Elevation (m)"" } },
          ""swcs"": { ""name"": ""Stormwater Controls"", ""result"": [] },
          ""statusTranslations"": { ""OK"": ""No flooding"", ""Flood"": ""Flooded"", ""Risk"": ""At risk"" },
          ""cellTranslations"": { ""notAvailable"": ""N/A"", ""noConnection"": ""None"", ""totalNetwork"": ""Total"" },
          ""rainfallEventInfo"": { ""rainfallId"": ""R1"", ""rainfallLabel"": ""Set 1"", ""eventId"": ""E1"", ""eventLabel"": ""100 year"" }
        }";

        /// <summary>
        /// Reads from column 1 to the last column used anywhere on the sheet, not just in this row,
        /// so short rows come back padded with "". Numbers are returned as double and every other
        /// value as its string form, which lets whole rows be compared as object arrays.
        /// </summary>
        internal static object[] Row(IXLWorksheet sheet, int row) =>
            sheet.Row(row).Cells(1, sheet.LastColumnUsed()!.ColumnNumber()).Select(c => c.Value.IsNumber ? (object)c.Value.GetNumber() : c.Value.ToString()).ToArray();

        [Fact]
        public void ExportsTheSampleResultTablesToAWorkbook()
        {
            // The null-forgiving operator only silences the compiler; a payload that deserialized
            // to null would fail on the next call.
            var data = JsonConvert.DeserializeObject<ResultExportData>(SamplePayload)!;
            // A unique temporary name keeps runs from clashing, and the finally block deletes the
            // file even when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), $"results-{Guid.NewGuid():N}.xlsx");
            try
            {
                data.Export(file);

                using var wb = new XLWorkbook(file);
                // Empty tables get no sheet; the order is network, connections, inflows, structures, swcs.
                Assert.Equal(new[] { "Network", "Connections", "Structures" }, wb.Worksheets.Select(w => w.Name));

                // The null network name is the total-network text; the hidden column is left out.
                var network = wb.Worksheet("Network");
                Assert.Equal(new object[] { "Network", "Max Inflow (m³/s)" }, Row(network, 1));
                // The null network name is written as the totalNetwork text, "Total".
                Assert.Equal(new object[] { "Total", 0.12 }, Row(network, 2));
                Assert.True(network.Cell(1, 1).Style.Font.Bold);

                // A field with no header (maxFlow) gets no column; null connections and numbers get
                // their placeholders; an untranslated status leaves its cell empty.
                var connections = wb.Worksheet("Connections");
                Assert.Equal(new object[] { "Name", "Status", "Upstream", "Downstream", "Upstream HGL (m)", "Diameter (m)" }, Row(connections, 1));
                // "Surcharged" has no entry in statusTranslations, and the null diameterHeight
                // takes the notAvailable text, "N/A".
                Assert.Equal(new object[] { "Pipe - (1)", "", "MH-1", "MH-2", 100.5, "N/A" }, Row(connections, 2));
                // A null connection end takes the noConnection text, "None", while a null number
                // takes notAvailable, so the two kinds of null stay distinct.
                Assert.Equal(new object[] { "Pipe - (2)", "No flooding", "MH-2", "None", 99.75, 0.3 }, Row(connections, 3));

                var structures = wb.Worksheet("Structures");
                Assert.Equal(new object[] { "MH-1", "Flooded", 101.2, 101.0 }, Row(structures, 2));
                // The null rim elevation also becomes "N/A", so a numeric column can hold text
                // cells.
                Assert.Equal(new object[] { "MH-2", "At risk", 99.9, "N/A" }, Row(structures, 3));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
