/*
 * Writes storm water control depth-area-volume tables into a new worksheet of an Excel workbook.
 * Export builds a bold header row whose unit symbols come from the SWC dimension map, sizes the
 * columns from that header, then flattens every control into rows below it. The GetDAV overloads
 * handle ponds and tanks, converting each depth, area and volume entry into the map's target units
 * and repeating the control's name on every row.
 */
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;
using Autodesk.Civil.IDDA.Data.Result.Exporters.Formatters;

using ClosedXML.Excel;

using System;
using System.Collections.Generic;
using System.Linq;
namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters
{
    using Resources = Autodesk.Civil.IDDA.Data.Resources.Resources;

    public static class SwcStorageExporter
    {
        private static readonly int MIN_COL_WIDTH = 10;
        private static readonly int MAX_COL_WIDTH = 20;
        /// <summary>
        /// Only row 1 is measured when sizing columns, so widths follow the header text, clamped
        /// between 10 and 20.
        /// </summary>
        private static readonly int MAX_COL_WIDTH_CHECK = 1;

        public static void Export(XLWorkbook workbook, IDictionary<string, Autodesk_aec_water_payload_elementSpec_stormWaterControl_1_0_0> swcs)
        {
            // With no controls, the workbook is left untouched and no empty sheet is added.
            if(swcs.Count == 0)
                return;

            // The "depth", "area" and "volume" entries serve both the header unit symbols and the
            // value conversion, so headers and data agree on units.
            var dimensionsMap = InputTargetDimensionMap.GetAvailableDimensionMap(
                InputTargetDimensionMap.ObjectCategory.SWC
            );

            var worksheet = workbook.AddWorksheet(Resources.EXPORT_SWC_STORAGE_HEADER);
            worksheet.Row(1).Style.Font.SetBold();

            List<string> header = new()
            {
                Resources.NAME ?? "",
                Resources.EXPORT_SWC_STORAGE_DEPTH + " (" + GetUnitSymbol( dimensionsMap["depth"] ) + ")",
                Resources.EXPORT_SWC_STORAGE_AREA + " (" + GetUnitSymbol( dimensionsMap["area"] ) + ")",
                Resources.EXPORT_SWC_STORAGE_VOLUME + " (" + GetUnitSymbol( dimensionsMap["volume"] ) + ")"
            };

            // Passing true lays the list out across row 1 instead of down column A.
            worksheet.Cell(1, 1).InsertData(header, true);
            // This runs before any data is inserted, so data values never widen a column.
            worksheet.AdjustColumContents(MAX_COL_WIDTH_CHECK, MIN_COL_WIDTH, MAX_COL_WIDTH);

            var depthAreaVolumeRows = new List<Tuple<string, double, double, double>>();

            foreach (var swc in swcs.Values.ToList())
                depthAreaVolumeRows.AddRange( GetDAV(swc.WaterStormWaterControl, dimensionsMap) );
            
            // Each tuple becomes one row from row 2 onward: name, depth, area and volume in
            // columns A to D.
            worksheet.Cell(2, 1).InsertData(depthAreaVolumeRows);
        }

        private static List<Tuple<string, double, double, double>> GetDAV(Autodesk_aec_water_component_pond_1_0_1 pond, System.Collections.Frozen.FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            return GetDAV( pond.Name, pond.DepthAreaVolumes, dimensionsMap);
        }

        private static List<Tuple<string, double, double, double>> GetDAV(Autodesk_aec_water_component_tank_1_0_0 tank, System.Collections.Frozen.FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            return GetDAV(tank.Name, tank.DepthAreaVolumes, dimensionsMap);
        }

        /// <summary>
        /// A control with N entries yields N rows, so a pond with three entries gives three rows
        /// sharing its name.
        /// </summary>
        private static List<Tuple<string, double, double, double>> GetDAV(string name, IEnumerable<Autodesk_aec_water_pond_depthAreaVolume_1_0_0> davs, System.Collections.Frozen.FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            return davs.Select( dav => 
                Tuple.Create( 
                    name,
                    ConvertToTargetUnit( dav.Depth, dimensionsMap["depth"]),
                    ConvertToTargetUnit( dav.Area, dimensionsMap["area"]),
                    ConvertToTargetUnit( dav.Volume, dimensionsMap["volume"])
                 )
            )
            .ToList();
        }

        private static List<Tuple<string, double, double, double>> GetDAV(Water_stormWaterControl_infoObj_base waterStormWaterControl, System.Collections.Frozen.FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            // Controls that are neither a pond nor a tank yield an empty list and add no rows.
            return waterStormWaterControl is Autodesk_aec_water_component_pond_1_0_1_infoObj pond ? GetDAV(pond.Value, dimensionsMap) : (waterStormWaterControl is Autodesk_aec_water_component_tank_1_0_0_infoObj tank ? GetDAV(tank.Value, dimensionsMap) : []);
        }
    }
}
