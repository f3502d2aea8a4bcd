using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.Result.Exporters;
using Autodesk.Civil.Settings;
using ClosedXML.Excel;
using HostStandIn;
using Xunit;
using static Tests.ResultExportTests;

/// <summary>The input-data sheets of the report export, written from the sample network's service payload.</summary>
public class InputDataExportTests : IDisposable
{
    private readonly Database _database = HostSession.OpenDrawing("sample.dwg.json").Database;
    private readonly DrainageSystemReader _reader = new DrainageSystemReader();

    public void Dispose()
    {
        _reader.clearReader();
        HostSession.CloseAll();
    }

    // The report export's input data: the first drainage system of the service payload, changed first by edit.
    private XLWorkbook ExportSampleNetwork(Action<Autodesk_aec_water_payload_idda_drainageSystem_1_0_0> edit = null)
    {
        _reader.clearReader();
        _reader.readFromDatabase(_database.GetObjectId(false, new Handle(0x1B0), 0));
        var ds = DrainageSiteMapping.ConvertToAPSJsonPayload(_reader.DS).Value.DrainageSystems.First().Value;
        edit?.Invoke(ds);
        var workbook = new XLWorkbook();
        InputDataExport.Export(workbook, ds);
        return workbook;
    }

    private static object[] RowOf(IXLWorksheet sheet, string name) =>
        Row(sheet, sheet.RowsUsed().Single(r => r.Cell(1).GetString() == name).RowNumber());

    [Fact]
    public void ExportsTheSampleNetworkInputToOneSheetPerKind()
    {
        using var wb = ExportSampleNetwork();

        Assert.Equal(new[] { "Input - TOC Flow Segments", "Input - SWMM Runoff", "Input - SBUH Runoff", "Input - SCS Runoff", "Input - Time-Area Runoff",
            "Input - Connections", "Input - Structures", "Input - Structure Inlets", "Input - Stormwater Controls", "Input - SWC Outlets", "Input - SWC Storage" },
            wb.Worksheets.Select(w => w.Name));

        var connections = wb.Worksheet("Input - Connections");
        Assert.Equal(new object[] { "Name", "Connection Type", "Start Structure", "End Structure", "Length (m)", "Cross Section Type", "Inner Diameter (mm)",
            "Bottom Width (mm)", "Height (mm)", "Depth (mm)", "Side Slope (1:n)", "Start Invert Elevation (m)", "End Invert Elevation (m)",
            "Manning's Roughness", "Entry Loss", "Exit Loss", "Average Loss" }, Row(connections, 1));
        Assert.Equal(new object[] { "P-1", "Pipe", "IN-1", "MH-1", 50.0, "Circular", 300.0, "", "", "", "", 50.6, 50.2, 0.013, 0.5, 1.0, 0.1 }, RowOf(connections, "P-1"));
        // A rectangle with a side slope is a trapezoid; a channel's height is its depth.
        Assert.Equal(new object[] { "CH-1", "Channel", "PD-1", "OF-1", 48.854, "Trapezoidal", "", 1000.0, "", 800.0, 3.0 }, RowOf(connections, "CH-1").Take(11));
        Assert.Equal(6, connections.RowsUsed().Count() - 1);

        // The outfall's levels and sizes are read from the drawing; the inlet's from its manhole payload.
        var structures = wb.Worksheet("Input - Structures");
        Assert.Equal(new object[] { "OF-1", "Inlet/Outlet", "Outfall", 47.5, 120.0, 280.0, 46.4, 0.0, "Cylinder", 900.0, "", "", "" }, RowOf(structures, "OF-1"));
        // The road cross slope, sent as 1:40, shows as the drawing's decimal grade.
        Assert.Equal(new object[] { "IN-1", "Combination Inlet", "On Grade", "Default", 0.025 }, RowOf(wb.Worksheet("Input - Structure Inlets"), "IN-1").Take(5));

        var swcs = wb.Worksheet("Input - Stormwater Controls");
        Assert.Equal(new object[] { "PD-1", "Pond", 48.9, 47.0, 0.3, 1222.5 }, RowOf(swcs, "PD-1").Take(6));
        Assert.Equal("Side Infiltration Rate (m/h)", swcs.Cell(1, 7).GetString());
        var outlets = wb.Worksheet("Input - SWC Outlets");
        Assert.Equal(new object[] { "PD-1", "PD-1 Orifice", "P-4", "Orifice", 150.0, 47.0, 0.6 }, Row(outlets, 2));
        Assert.Equal(new object[] { "PD-1", "CH-1", "CH-1", "Free Discharge", "", "", "" }, Row(outlets, 4));
        var storage = wb.Worksheet("Input - SWC Storage");
        Assert.Equal(new object[] { "PD-1", 1.9, 910.0, 1222.5 }, Row(storage, 6));
        Assert.Equal(5 + 3, storage.RowsUsed().Count() - 1);
    }

    // A connection whose velocity calculation is not Manning's roughness leaves the roughness cell empty.
    [Fact]
    public void AConnectionWithoutManningsRoughnessHasNoRoughness()
    {
        using var wb = ExportSampleNetwork(ds => ds.Connections.Values.Select(c => c.WaterConnection).OfType<Autodesk_aec_water_component_hydraulicConnection_1_0_0_infoObj>()
            .Single(c => c.Value.Name == "P-1").Value.VelocityCalculation = new Autodesk_aec_water_velocityCalculation_colebrookWhite_1_0_0_infoObj());

        var connections = wb.Worksheet("Input - Connections");
        Assert.Equal(new object[] { "", 0.5, 1.0, 0.1 }, RowOf(connections, "P-1").Skip(13));
        Assert.Equal(6, connections.RowsUsed().Count() - 1);
    }

    // Headers carry the symbol of the unit a value is shown in (the drawing's ambient settings) and values are
    // converted to it; the infiltration rates' unit follows the drawing unit.
    [Fact]
    public void ColumnsShowTheDrawingUnits()
    {
        var settings = CivilApplication.ActiveDocument.Settings.DrawingSettings;
        settings.UnitZoneSettings.DrawingUnits = DrawingUnitType.Feet;
        settings.AmbientSettings.Distance = new UnitSetting("Foot", 3);
        settings.AmbientSettings.Dimension = new UnitSetting("Inch", 2);
        // The pond's side rate is sent in metres per hour: 0.0254 m/h is 1 in/h.
        using var wb = ExportSampleNetwork(ds => ds.StormWaterControls.Values.Select(c => c.WaterStormWaterControl).OfType<Autodesk_aec_water_component_pond_1_0_1_infoObj>()
            .Single().Value.SideInfiltrationRate = 0.0254);

        var connections = wb.Worksheet("Input - Connections");
        Assert.Equal(("Length (ft)", "Inner Diameter (in)"), (connections.Cell(1, 5).GetString(), connections.Cell(1, 7).GetString()));
        // Values come back in the drawing's own unit: 50 ft for the length, 0.3 ft (3.6 in) for the diameter.
        var p1 = RowOf(connections, "P-1");
        Assert.Equal((50.0, 3.6), ((double)p1[4], (double)p1[6]));
        var swcs = wb.Worksheet("Input - Stormwater Controls");
        Assert.Equal(("Side Infiltration Rate (in/h)", 1.0), (swcs.Cell(1, 7).GetString(), (double)RowOf(swcs, "PD-1")[6]));
    }
}
