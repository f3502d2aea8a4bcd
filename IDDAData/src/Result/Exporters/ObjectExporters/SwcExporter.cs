/*
 * Writes one worksheet row for each stormwater control, but only when there is at least one.
 * GetSWCData dispatches on the control's info object to the pond or tank overload. Each overload
 * fills nine slots that match the nine headers: name, type, top and bottom elevations, freeboard,
 * total volume, side and bottom infiltration rates, and safety factor. Elevations, freeboard and
 * volume are converted with the SWC dimension map. The total volume is the volume of the last
 * depth-area-volume entry.
 */
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;
using Autodesk.Civil.IDDA.Data.Result.Exporters.Formatters;
using Autodesk.Civil.IDDA.Data.Utils;
using ClosedXML.Excel;
using System.Collections.Frozen;
using System.Runtime.InteropServices;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters;

using Resources = Autodesk.Civil.IDDA.Data.Resources.Resources;

public static class SwcExporter
{
    private static readonly int MIN_COL_WIDTH = 10;
    private static readonly int MAX_COL_WIDTH = 30;
    /// <summary>
    /// This check count is larger than the inlet exporter's because here the widths are sized after
    /// the data rows are written.
    /// </summary>
    private static readonly int MAX_COL_WIDTH_CHECK = 5;
    public static void Export(XLWorkbook workbook, IDictionary<string, Autodesk_aec_water_payload_elementSpec_stormWaterControl_1_0_0> swcs)
    {
        // With no controls, no worksheet is added to the workbook at all.
        if (swcs.Count == 0)
        {
            return;
        }

        FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap = InputTargetDimensionMap.GetAvailableDimensionMap(InputTargetDimensionMap.ObjectCategory.SWC);

        var wsSwc = workbook.AddWorksheet(Resources.EXPORT_INPUT_SWC_HEADER);
        wsSwc.Row(1).Style.Font.SetBold();
        // Infiltration headers use meters per hour for metric drawings and inches per hour
        // otherwise; the rates below, stored in meters per hour, are converted to match.
        string speedUnit = UnitConversion.GetDrawingUnit() == Autodesk.Civil.Settings.DrawingUnitType.Meters ?
            Resources.SPEED_UNIT_METERPERHOUR : Resources.SPEED_UNIT_INCHPERHOUR;
        List<string> swcColumnNames =
        [
            Resources.NAME,
            Resources.EXPORT_SWC_TYPE,
            Resources.EXPORT_SWC_TOP_ELEVATION + " (" + GetUnitSymbol(dimensionsMap["exceedanceLevel"]) + ")",
            Resources.EXPORT_SWC_BOTTOM_ELEVATION + " (" + GetUnitSymbol(dimensionsMap["baseLevel"]) + ")",
            Resources.EXPORT_SWC_FREEBOARD + " (" + GetUnitSymbol(dimensionsMap["freeboard"]) + ")",
            Resources.EXPORT_SWC_TOTAL_VOLUME + " (" + GetUnitSymbol(dimensionsMap["volume"]) + ")",
            Resources.EXPORT_SWC_INFILTRATION_SIDE_RATE + " (" + speedUnit + ")",
            Resources.EXPORT_SWC_INFILTRATION_BOTTOM_RATE + " (" + speedUnit + ")",
            Resources.EXPORT_SWC_SAFETY_FACTOR,
        ];
        wsSwc.Cell(1, 1).InsertData(swcColumnNames, true);
        // Rows follow the dictionary's key enumeration order.
        List<string> swcIds = swcs.Keys.ToList();
        List<List<object>> swcContents = [];
        foreach (var swcId in swcIds)
        {
            var swc = swcs[swcId];
            List<object> row = GetSWCData(swc.WaterStormWaterControl, dimensionsMap);
            swcContents.Add(row);
        }
        // Exporting Content
        wsSwc.Cell(2, 1).InsertData(swcContents);
        // Column widths are sized once the data rows are written, from the header and the first
        // data rows.
        WorksheetFormatter.AdjustColumContents(wsSwc, MAX_COL_WIDTH_CHECK, MIN_COL_WIDTH, MAX_COL_WIDTH);
    }
    /// <summary>
    /// Any info object other than a pond or tank throws NotImplementedException, which aborts the
    /// whole export.
    /// </summary>
    private static List<object> GetSWCData(Water_stormWaterControl_infoObj_base baseSwc, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
    {
        return baseSwc switch
        {
            Autodesk_aec_water_component_pond_1_0_1_infoObj pondSwc
                => GetSWCData(pondSwc.Value, dimensionsMap),
            Autodesk_aec_water_component_tank_1_0_0_infoObj tankSwc
                => GetSWCData(tankSwc.Value, dimensionsMap),
            _ => throw new NotImplementedException(),
        };
    }
    /// <summary>
    /// The pond and tank overloads fill identical layouts. If a column is changed in one, the other
    /// and the header list must change with it.
    /// </summary>
    private static List<object> GetSWCData(Autodesk_aec_water_component_pond_1_0_1 swc, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
    {
        int capacity = 9;
        List<object> ret = new (capacity);
        CollectionsMarshal.SetCount(ret, capacity);
        var retSpan = CollectionsMarshal.AsSpan(ret);
        int index = 0;
        retSpan[index] = swc.Name;
        index++;
        retSpan[index] = GetType(swc);
        index++;
        retSpan[index] = ConvertToTargetUnit(swc.ExceedanceLevel, dimensionsMap["exceedanceLevel"]);
        index++;
        retSpan[index] = ConvertToTargetUnit(swc.BaseLevel, dimensionsMap["baseLevel"]);
        index++;
        retSpan[index] = ConvertToTargetUnit(swc.Freeboard, dimensionsMap["freeboard"]);
        index++;
        // The last depth-area-volume entry supplies the total volume. Last() throws
        // InvalidOperationException if the list is empty.
        retSpan[index] = ConvertToTargetUnit(
            swc.DepthAreaVolumes.Last().Volume, dimensionsMap["volume"]);
        index++;
        // A missing infiltration rate gives an empty cell.
        retSpan[index] = swc.SideInfiltrationRate.HasValue ? UnitConversion.ConvertValueToInchesPerHour(swc.SideInfiltrationRate.Value) : string.Empty;
        index++;
        retSpan[index] = swc.BaseInfiltrationRate.HasValue ? UnitConversion.ConvertValueToInchesPerHour(swc.BaseInfiltrationRate.Value) : string.Empty;
        index++;
        // The safety factor is written as stored.
        retSpan[index] = swc.SafetyFactor;
        index++;
        return ret;
    }
    private static List<object> GetSWCData(Autodesk_aec_water_component_tank_1_0_0 swc, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
    {
        int capacity = 9;
        List<object> ret = new (capacity);
        CollectionsMarshal.SetCount(ret, capacity);
        var retSpan = CollectionsMarshal.AsSpan(ret);
        int index = 0;
        retSpan[index] = swc.Name;
        index++;
        retSpan[index] = GetType(swc);
        index++;
        retSpan[index] = ConvertToTargetUnit(swc.ExceedanceLevel, dimensionsMap["exceedanceLevel"]);
        index++;
        retSpan[index] = ConvertToTargetUnit(swc.BaseLevel, dimensionsMap["baseLevel"]);
        index++;
        retSpan[index] = ConvertToTargetUnit(swc.Freeboard, dimensionsMap["freeboard"]);
        index++;
        retSpan[index] = ConvertToTargetUnit(
             swc.DepthAreaVolumes.Last().Volume, dimensionsMap["volume"]);
        index++;
        retSpan[index] = swc.SideInfiltrationRate.HasValue ? UnitConversion.ConvertValueToInchesPerHour(swc.SideInfiltrationRate.Value) : string.Empty;
        index++;
        retSpan[index] = swc.BaseInfiltrationRate.HasValue ? UnitConversion.ConvertValueToInchesPerHour(swc.BaseInfiltrationRate.Value) : string.Empty;
        index++;
        retSpan[index] = swc.SafetyFactor;
        index++;
        return ret;
    }
    /// <summary>
    /// A tank is labelled underground storage, and every other control is labelled a pond.
    /// </summary>
    private static string GetType(Autodesk_aec_water_component_baseStormWaterControl_1_0_0 swc)
    {
        if (swc is Autodesk_aec_water_component_tank_1_0_0)
        {
            return Resources.EXPORT_SWC_TYPE_UNDERGROUND_STORAGE;
        }
        else
        {
            return Resources.EXPORT_SWC_TYPE_POND;
        }
    }
}
