/*
 * Tests the analysis-criteria sheet that the exporter writes into a ClosedXML workbook. The
 * criteria are built in code and hold a known rainfall (set "K", event "E1") and a
 * distribution-based rainfall (set "D", event "E2"). Each test starts from a freshly opened sample
 * drawing and closes every drawing afterwards. Export adds a "Results" sheet first and runs the
 * exporter with the rainfall and event ids to select. It then saves and reopens the workbook,
 * checks that the criteria sheet comes first, and returns the first three cells of each used row.
 */
using System;
using System.Linq;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Autodesk.Civil.IDDA.Data.Result.Exporters;
using Autodesk.Civil.Settings;
using ClosedXML.Excel;
using HostStandIn;
using Xunit;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;

/// <summary>The report's analysis-criteria sheet: the selected rainfall set and event with its duration, runtime and depth.</summary>
public class AnalysisCriteriaExportTests : IDisposable
{
    public AnalysisCriteriaExportTests() => HostSession.OpenDrawing("sample.dwg.json");

    public void Dispose() => HostSession.CloseAll();

    /// <summary>
    /// The known storm has time depths at 0, 10 and 25 minutes and a runtime of 120. The
    /// distribution storm has duration 60, runtime 90 and depth 50.8, and its distribution member
    /// _2 is expected to read "SCS Type II" on the sheet. Both rainfalls sit in the same list, so
    /// the ids passed to Export decide which one is written.
    /// </summary>
    private static Autodesk_aec_water_payload_elementSpec_analysisCriteria_1_0_1 Criteria()
    {
        var known = new Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj();
        known.Value.Guid = "K";
        var storm = new Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0 { Guid = "E1", RunTime = 120 };
        foreach (var (time, depth) in new[] { (0, 0.0), (10, 2.0), (25, 5.0) })
            storm.TimeDepths.Add(new Autodesk_aec_water_rainfall_knownRainfall_timeDepth_1_0_0 { Time = time, Depth = depth });
        known.Value.StormDetails.Add(storm);

        var distribution = new Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj();
        distribution.Value.Guid = "D";
        distribution.Value.StormDetails.Add(new Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0
        {
            Guid = "E2", Duration = 60, RunTime = 90, Depth = 50.8, Distribution = Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0Distribution._2
        });

        var criteria = new Autodesk_aec_water_payload_elementSpec_analysisCriteria_1_0_1();
        criteria.WaterAnalysisCriteria.Rainfalls.Add(known);
        criteria.WaterAnalysisCriteria.Rainfalls.Add(distribution);
        return criteria;
    }

    private static object[][] Export(string rainfallId, string eventId)
    {
        using var wb = new XLWorkbook();
        wb.AddWorksheet("Results");
        // The set and event labels written to the sheet come from this info object, not from the
        // criteria, which carry only guids.
        var info = new RainfallEventInfo { RainfallId = rainfallId, RainfallLabel = "Set 1", EventId = eventId, EventLabel = "100 year" };
        AnalysisCriteriaExport.Export(wb, Criteria(), info, InputTargetDimensionMap.GetAvailableDimensionMap(InputTargetDimensionMap.ObjectCategory.AnalysisCriteria)!);

        // The criteria sheet goes first in the saved workbook, ahead of sheets already there.
        using var file = new System.IO.MemoryStream();
        // Reading back from the saved file checks the values as they are stored, not as they are
        // held in the open workbook.
        wb.SaveAs(file);
        using var saved = new XLWorkbook(file);
        var ws = saved.Worksheets.First();
        Assert.Equal("Analysis Criteria", ws.Name);
        // Each row becomes three objects: a number for a numeric cell, otherwise its text. Numbers
        // come back as double, so the expected values must be written as 40.0 and not 40, or
        // object equality fails.
        return ws.RowsUsed().Select(r => r.Cells(1, 3).Select(c => c.Value.IsNumber ? (object)c.Value.GetNumber() : c.Value.ToString()).ToArray()).ToArray();
    }

    /// <summary>
    /// A known event gives five rows in this order and has no Depth or Distribution row; its
    /// duration is derived from the time-depth table, not stored.
    /// </summary>
    [Fact]
    public void AKnownRainfallEventLastsUntilItsLastIntervalEnds()
    {
        // Time depths at 0, 10 and 25 minutes: the last interval (15) is repeated, giving 40.
        Assert.Equal(new[]
        {
            new object[] { "Rainfall Type", "Known Rainfall", "" },
            new object[] { "Rainfall Set", "Set 1", "" },
            new object[] { "Rainfall Event", "100 year", "" },
            new object[] { "Duration", 40.0, "min" },
            new object[] { "Runtime", 120.0, "min" },
        }, Export("K", "E1"));
    }

    // The depth is stored in millimetres and shown in millimetres or inches by the drawing's unit.
    [Theory]
    [InlineData(DrawingUnitType.Meters, 50.8, "mm")]
    [InlineData(DrawingUnitType.Feet, 2.0, "in")]
    public void ADistributionBasedEventShowsItsDepthInTheDrawingsUnit(DrawingUnitType units, double depth, string unit)
    {
        // The unit is taken from the active document's drawing settings at export time, so it must
        // be set before Export. For example, 50.8 mm / 25.4 = 2.0 in for a drawing in feet.
        CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits = units;
        var rows = Export("D", "E2");
        // Rows 1 and 2 hold the set and event labels, as in the known case. For this type,
        // Distribution and Depth come before Duration and Runtime.
        Assert.Equal(new object[] { "Rainfall Type", "Distribution-Based Rainfall", "" }, rows[0]);
        Assert.Equal(new object[] { "Distribution", "SCS Type II", "" }, rows[3]);
        Assert.Equal(new object[] { "Depth", depth, unit }, rows[4]);
        Assert.Equal(new object[] { "Duration", 60.0, "min" }, rows[5]);
        Assert.Equal(new object[] { "Runtime", 90.0, "min" }, rows[6]);
    }

    [Fact]
    public void ARainfallNotInTheCriteriaIsRefused()
    {
        // "E1" does exist, but under set "K". An unknown rainfall id alone is enough to throw, and
        // no sheet is left to check.
        Assert.Throws<RainfallImportException>(() => Export("unknown", "E1"));
    }
}
