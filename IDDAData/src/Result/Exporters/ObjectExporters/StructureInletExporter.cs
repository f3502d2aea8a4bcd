/*
 * Builds the inlet worksheet from the structures whose raw export data names a grate, curb or
 * combination inlet type and whose drainage-system entry is a manhole carrying HEC-22 inlet data.
 * Each kept structure becomes one 17-cell row: its name and type, followed by the 15 values that
 * GetStructureInletData lays out in the same order as the headers after the first two. Lengths and
 * slopes go through ConvertToTargetUnit with the same dimension-map entries whose unit symbols
 * label the headers. Enum values become localized text, and unknown values become an empty string.
 * The header row is written and the column widths are sized before the data rows are inserted from
 * row 2.
 */
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;
using Autodesk.Civil.IDDA.Data.Result.Exporters.Formatters;
using ClosedXML.Excel;
using System.Collections.Frozen;
using System.Runtime.InteropServices;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters;

using Resources = Autodesk.Civil.IDDA.Data.Resources.Resources;

internal class StructureInletExporter
{
    /// <summary>
    /// These width limits and the check count are passed unchanged to
    /// WorksheetFormatter.AdjustColumContents.
    /// </summary>
    private static readonly int MIN_COL_WIDTH = 10;
    private static readonly int MAX_COL_WIDTH = 30;
    private static readonly int MAX_COL_WIDTH_CHECK = 1;
    public static void Export(XLWorkbook workbook, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds,
        Dictionary<string, StructureExportRawData> rawData)
    {
        // Every header and conversion below indexes this map by key, such as "roadCrossSlope", so
        // a key missing from the structure map raises KeyNotFoundException.
        FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap = InputTargetDimensionMap.GetAvailableDimensionMap(InputTargetDimensionMap.ObjectCategory.Structure);
        
        var wsInlet = workbook.AddWorksheet(Resources.EXPORT_INPUT_STRUCTURES_INLET_HEADER);
        wsInlet.Row(1).Style.Font.SetBold();
        string[] inletTypes =
        [
            Resources.EXPORT_STRUCTURE_TYPE_GRATE_INLET,
            Resources.EXPORT_STRUCTURE_TYPE_CURB_INLET,
            Resources.EXPORT_STRUCTURE_TYPE_COMBINATION_INLET,
        ];
        List<object[]> inletContents = [];
        foreach (var kvp in rawData)
        {
            // Skips raw entries whose key has no structure, or a null one, in the drainage system.
            if (!ds.Structures.TryGetValue(kvp.Key, out Autodesk_aec_water_payload_elementSpec_structure_1_0_0? structure) || structure == null)
            {
                continue;
            }

            // Keeps only manholes whose HEC-22 block is set. The type description must equal one
            // of the three localized inlet strings exactly, because string[].Contains uses default
            // string equality.
            if (structure.WaterStructure is not Autodesk_aec_water_component_manhole_1_0_0_infoObj
                {
                    Value.Hec22: not null
                } theStructure 
                || !inletTypes.Contains(kvp.Value.StructureTypeDescription))
            {
                continue;
            }

            // The property pattern above has already shown Hec22 is non-null.
            var hec22 = theStructure.Value.Hec22!;
            // Two cells plus the 15 spread values give 17 cells, one for each header below.
            inletContents.Add([
                kvp.Value.StructureName,
                kvp.Value.StructureTypeDescription,
                ..GetStructureInletData(ds, hec22, dimensionsMap, kvp.Value.BypassTargetName)
            ]);
        }

        // The order of these headers must stay in step with the slot order in
        // GetStructureInletData. Manning's n has no unit, and clogging is labelled as a
        // percentage.
        List<string> inletColumnNames =
        [
            Resources.EXPORT_STRUCTURE_NAME,
            Resources.EXPORT_STRUCTURE_STRUCTURE_TYPE,
            Resources.EXPORT_STRUCTURE_INLET_LOCATION,
            Resources.EXPORT_STRUCTURE_INLET_BYPASS_TARGET,
            $"{Resources.EXPORT_STRUCTURE_INLET_ROAD_SX} ({GetUnitSymbol(dimensionsMap["roadCrossSlope"])})",
            $"{Resources.EXPORT_STRUCTURE_INLET_GUTTER_SW} ({GetUnitSymbol(dimensionsMap["gutterCrossSlope"])})",
            $"{Resources.EXPORT_STRUCTURE_INLET_GUTTER_WIDTH} ({GetUnitSymbol(dimensionsMap["gutterWidth"])})",
            $"{Resources.EXPORT_STRUCTURE_INLET_LONGITUDINAL_SLOPE} ({GetUnitSymbol(dimensionsMap["longSlope"])})",
            Resources.EXPORT_STRUCTURE_INLET_GUTTER_N_VALUE,
            $"{Resources.EXPORT_STRUCTURE_INLET_LOCAL_DEPRESSION} ({GetUnitSymbol(dimensionsMap["depression"])})",
            Resources.EXPORT_STRUCTURE_INLET_GRATE_TYPE,
            $"{Resources.EXPORT_STRUCTURE_INLET_CLOGGING} (%)",
            $"{Resources.EXPORT_STRUCTURE_INLET_GRATE_WIDTH} ({GetUnitSymbol(dimensionsMap["grateWidth"])})",
            $"{Resources.EXPORT_STRUCTURE_INLET_GRATE_LENGTH} ({GetUnitSymbol(dimensionsMap["grateLength"])})",
            Resources.EXPORT_STRUCTURE_INLET_THROAT_ANGLE,
            $"{Resources.EXPORT_STRUCTURE_INLET_CURB_OPENING_HEIGHT} ({GetUnitSymbol(dimensionsMap["curbHeight"])})",
            $"{Resources.EXPORT_STRUCTURE_INLET_CURB_OPENING_LENGHT} ({GetUnitSymbol(dimensionsMap["curbLength"])})",
        ];
        // Passing true transposes the list, so the names run across row 1 rather than down column
        // A.
        wsInlet.Cell(1, 1).InsertData(inletColumnNames, true);
        // Runs while only the header row is filled.
        WorksheetFormatter.AdjustColumContents(wsInlet, MAX_COL_WIDTH_CHECK, MIN_COL_WIDTH, MAX_COL_WIDTH);
        // Exporting Content
        wsInlet.Cell(2, 1).InsertData(inletContents);
    }

    /// <summary>
    /// A null or unlisted grate type gives an empty cell.
    /// </summary>
    private static string GetGrateType(Autodesk_aec_water_inlet_hec22_1_0_0GrateType? grateType)
    {
        return grateType switch
        {

            Autodesk_aec_water_inlet_hec22_1_0_0GrateType.P30 => Resources.EXPORT_INLET_GRATE_TYPE_P30,
            Autodesk_aec_water_inlet_hec22_1_0_0GrateType.P50 => Resources.EXPORT_INLET_GRATE_TYPE_P50,
            Autodesk_aec_water_inlet_hec22_1_0_0GrateType.P50X100 => Resources.EXPORT_INLET_GRATE_TYPE_P50X100,
            Autodesk_aec_water_inlet_hec22_1_0_0GrateType.CURVED_VANE => Resources.EXPORT_INLET_CURVED_VANE,
            Autodesk_aec_water_inlet_hec22_1_0_0GrateType.RETICULINE => Resources.EXPORT_INLET_RETICULINE,
            Autodesk_aec_water_inlet_hec22_1_0_0GrateType.FOUR560_TILT_BAR => Resources.EXPORT_INLET_FOUR560_TILT_BAR,
            Autodesk_aec_water_inlet_hec22_1_0_0GrateType.THREE085_TILT_BAR => Resources.EXPORT_INLET_THREE085_TILT_BAR,
            _ => string.Empty,
        };
    }

    /// <summary>
    /// Only on-grade and in-sag have text; null or any other value gives an empty string.
    /// </summary>
    private static string GetLocationType(Autodesk_aec_water_inlet_hec22_1_0_0LocationType? locationType)
    {
        return locationType switch
        {
            Autodesk_aec_water_inlet_hec22_1_0_0LocationType.ON_GRADE => Resources.EXPORT_INLET_LOCATION_ON_GRADE,
            Autodesk_aec_water_inlet_hec22_1_0_0LocationType.IN_SAG => Resources.EXPORT_INLET_LOCATION_IN_SAG,
            _ => string.Empty,
        };
    }

    /// <summary>
    /// A null throat angle, as for an inlet with no curb opening, or an unlisted value gives an
    /// empty string.
    /// </summary>
    private static string GetThroatAngle(Autodesk_aec_water_inlet_hec22_1_0_0ThroatAngle? throatAngle)
    {
        return throatAngle switch
        {
            Autodesk_aec_water_inlet_hec22_1_0_0ThroatAngle.HORIZONTAL => Resources.EXPORT_INLET_THROAT_ANGLE_HORIZONTAL,
            Autodesk_aec_water_inlet_hec22_1_0_0ThroatAngle.VERTICAL => Resources.EXPORT_INLET_THROAT_ANGLE_VERTICAL,
            Autodesk_aec_water_inlet_hec22_1_0_0ThroatAngle.INCLINED => Resources.EXPORT_INLET_THROAT_ANGLE_INCLINED,
            _ => string.Empty,
        };
    }

    /// <summary>
    /// Returns exactly 15 values, in header order from location through curb length.
    /// </summary>
    private static List<object> GetStructureInletData(Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds, Autodesk_aec_water_inlet_hec22_1_0_0 theHec22, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap, string? bypassInletName)
    {
        // The longitudinal slope is shown only for an on-grade inlet with a non-zero slope. For
        // example, an in-sag inlet with slope 0.02 gets an empty cell, and so does an on-grade
        // inlet with slope 0.
        object longSlopeValue = (theHec22.LocationType == Autodesk_aec_water_inlet_hec22_1_0_0LocationType.ON_GRADE && theHec22.LongSlope != 0.0) ?
            ConvertToTargetUnit(theHec22.LongSlope, dimensionsMap["longSlope"]) : string.Empty;

        // SetCount gives the list 15 null slots, and AsSpan writes straight into its backing
        // array. Adding a value means raising capacity, or the span write throws
        // IndexOutOfRangeException.
        int capacity = 15;
        List<object> inletContents = new (capacity);
        CollectionsMarshal.SetCount(inletContents, capacity);
        var inletContentsSpan = CollectionsMarshal.AsSpan(inletContents);
        int index = 0;
        inletContentsSpan[index] = GetLocationType(theHec22.LocationType);
        index++;
        // A null bypass target is shown as the default bypass text.
        inletContentsSpan[index] = bypassInletName ?? Resources.EXPORT_INLET_BYPASS_DEFAULT;
        index++;
        // A zero cross slope is written as a literal 0.0 without calling the converter, and the
        // same applies to the gutter cross slope below.
        inletContentsSpan[index] = (theHec22.RoadCrossSlope != 0.0) ?
            ConvertToTargetUnit(theHec22.RoadCrossSlope, dimensionsMap["roadCrossSlope"]) : 0.0;
        index++;
        inletContentsSpan[index] = (theHec22.GutterCrossSlope != 0.0) ?
            ConvertToTargetUnit(theHec22.GutterCrossSlope, dimensionsMap["gutterCrossSlope"]) : 0.0;
        index++;
        inletContentsSpan[index] = ConvertToTargetUnit(theHec22.GutterWidth, dimensionsMap["gutterWidth"]);
        index++;
        inletContentsSpan[index] = longSlopeValue;
        index++;
        // The roughness coefficient and, below, the clogging value are written as stored, without
        // unit conversion.
        inletContentsSpan[index] = theHec22.ManningsRoughnessCoefficient;
        index++;


        inletContentsSpan[index] = ConvertToTargetUnit(theHec22.Depression, dimensionsMap["depression"]);
        index++;
        inletContentsSpan[index] = GetGrateType(theHec22.GrateType);
        index++;
        inletContentsSpan[index] = theHec22.Clogging;
        index++;
        // Grate and curb dimensions are nullable, and a missing value gives an empty cell rather
        // than zero.
        inletContentsSpan[index] = theHec22.GrateWidth.HasValue ?
            ConvertToTargetUnit(theHec22.GrateWidth.Value, dimensionsMap["grateWidth"]) : string.Empty;
        index++;
        inletContentsSpan[index] = theHec22.GrateLength.HasValue ?
            ConvertToTargetUnit(theHec22.GrateLength.Value, dimensionsMap["grateLength"]) : string.Empty;
        index++;
        inletContentsSpan[index] = GetThroatAngle(theHec22.ThroatAngle);
        index++;
        inletContentsSpan[index] = theHec22.CurbHeight.HasValue ?
            ConvertToTargetUnit(theHec22.CurbHeight.Value, dimensionsMap["curbHeight"]) : string.Empty;
        index++;
        inletContentsSpan[index] = theHec22.CurbLength.HasValue ?
            ConvertToTargetUnit(theHec22.CurbLength.Value, dimensionsMap["curbLength"]) : string.Empty;
        index++;
        return inletContents;
    }
}
