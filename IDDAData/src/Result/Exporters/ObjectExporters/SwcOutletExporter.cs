/*
 * Writes an outlet worksheet for storm water controls into a ClosedXML workbook, with one row per
 * outlet of each pond or tank. Export writes a bold header row whose unit labels come from the SWC
 * dimension map, then sends each control through GetSwcOutletData to the matching GetOutletDetails
 * overload. For each outlet, GetFlowControlData copies the values its flow-control type has into
 * SwcOutletExportData and leaves the rest as NaN. GetOutletDetails then converts lengths to target
 * units, looks up the outgoing connection's name and turns NaN into blank cells. The same
 * dimension map is passed down every call, so header units and cell values use the same units.
 */
using ClosedXML.Excel;
using System.Collections.Frozen;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;
using Autodesk.Civil.IDDA.Data.Result.Exporters.Formatters;
using Autodesk.Civil.IDDA.Data.Resources;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters
{
    public static class SwcOutletExporter
    {
        private static readonly int MIN_COL_WIDTH = 10;
        private static readonly int MAX_COL_WIDTH = 30;
        private static readonly int MAX_COL_WIDTH_CHECK = 1;

        public static void Export(XLWorkbook workbook, IDictionary<string, Autodesk_aec_water_payload_elementSpec_stormWaterControl_1_0_0> swcs, IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> connections)
        {
            // With no controls the method returns before adding a worksheet, so the workbook gets
            // no outlet sheet at all.
            if (swcs.Count == 0)
            {
                return;
            }
            // The keys "diameter", "width" and "invertLevel" are read from this map here and in
            // GetOutletDetails; on a FrozenDictionary the indexer throws KeyNotFoundException if
            // one is absent.
            var dimensionsMap = InputTargetDimensionMap.GetAvailableDimensionMap(InputTargetDimensionMap.ObjectCategory.SWC);
            var sheet = workbook.AddWorksheet(Resources.Resources.EXPORT_SWC_OUTLET_HEADER);

            sheet.Row(1).Style.Font.SetBold();
            // The seven headers must stay in the same order as the seven cells built per row in
            // GetOutletDetails. The size header uses the diameter unit symbol and falls back to
            // the width symbol only when that lookup returns null.
            var swcOutletHeaders = new List<string>
            {
                Resources.Resources.NAME,
                Resources.Resources.EXPORT_SWC_OUTLET_NAME,
                Resources.Resources.EXPORT_SWC_OUTLET_OUTGOING_CONNECTION,
                Resources.Resources.EXPORT_SWC_OUTLET_TYPE,
                Resources.Resources.EXPORT_SWC_OUTLET_DIAMETER_WIDTH + " (" + (GetUnitSymbol(dimensionsMap["diameter"]) ?? GetUnitSymbol(dimensionsMap["width"])) + ")",
                Resources.Resources.EXPORT_SWC_OUTLET_ELEVATION + " (" + GetUnitSymbol(dimensionsMap["invertLevel"]) + ")",
                Resources.Resources.EXPORT_SWC_OUTLET_DISCHARGE_COEFF
            };
            // Passing true transposes the flat list, so the headers run across row 1 instead of
            // down column A.
            sheet.Cell(1, 1).InsertData(swcOutletHeaders, true);

            // This runs before any data rows are inserted, so only the header row is on the sheet
            // at this point.
            WorksheetFormatter.AdjustColumContents(sheet, MAX_COL_WIDTH_CHECK, MIN_COL_WIDTH, MAX_COL_WIDTH);

            var swcArray = new List<List<object>>();

            // Rows for each control stay together, and the controls appear in the dictionary's
            // enumeration order.
            foreach (var swc in swcs.Values.ToList())
            {
                // Controls that are neither ponds nor tanks add no rows.
                swcArray.AddRange(GetSwcOutletData(swc.WaterStormWaterControl, connections, dimensionsMap));
            }

            // Each inner list becomes one row, starting just below the header.
            sheet.Cell(2, 1).InsertData(swcArray);
        }

        private static List<List<object>> GetOutletDetails(Autodesk_aec_water_component_pond_1_0_1 pond, IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> connections, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            // A null outlet collection is treated as empty, so a pond without outlets adds no
            // rows.
            return GetOutletDetails(pond.Name, pond.OutletDetails ?? [], connections, dimensionsMap);
        }

        private static List<List<object>> GetOutletDetails(Autodesk_aec_water_component_tank_1_0_0 tank, IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> connections, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            return GetOutletDetails(tank.Name, tank.OutletDetails ?? [], connections, dimensionsMap);
        }

        /// <summary>
        /// Builds one seven-cell row per outlet. Missing values become empty strings so the sheet
        /// shows blank cells rather than NaN.
        /// </summary>
        private static List<List<object>> GetOutletDetails(string swcName, ICollection<Autodesk_aec_water_outlet_outletDetails_1_0_0> outletDetails, IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> connections, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            var outletDetailsExport = new List<List<object>>();
            foreach (var outlet in outletDetails)
            {
                // Each flow-control type fills a different subset of fields. For example, a gate
                // gives an invert level and a width, and a free discharge gives only its type
                // label.
                var outletData = GetFlowControlData(outlet.FlowControl);
                // Diameter takes priority over width in the shared size column. diameter is null when
                // there is no diameter, so the ?? below falls back to width, which is an empty
                // string when also absent. For example, an orifice shows its converted diameter, a
                // weir its width, and a pump an empty cell.
                object? diameter = !double.IsNaN(outletData.Diameter) ? ConvertToTargetUnit(outletData.Diameter, dimensionsMap["diameter"]) : null;
                object width = !double.IsNaN(outletData.Width) ? ConvertToTargetUnit(outletData.Width, dimensionsMap["width"]) : string.Empty;
                // The outgoing connection is found by the outlet's referenced object id. An id
                // missing from the connections dictionary leaves that cell blank instead of
                // throwing. The discharge coefficient is written as stored, with no unit
                // conversion, since it has no entry in the dimension map.
                outletDetailsExport.Add(
                    [
                        swcName,
                        outlet.Name ?? string.Empty,
                        connections.TryGetValue(outlet.ConnectedItemReference.ObjectId.Id, out var connection) ? GetConnectionName(connection.WaterConnection) : string.Empty,
                        outletData.Type ?? string.Empty,
                        diameter ?? width,
                        !double.IsNaN(outletData.InvertLevel) ? ConvertToTargetUnit(outletData.InvertLevel, dimensionsMap["invertLevel"]) : string.Empty,
                        !double.IsNaN(outletData.CoefficientOfDischarge) ? outletData.CoefficientOfDischarge : string.Empty
                    ]
                    );
            }

            return outletDetailsExport;
        }

        /// <summary>
        /// Reads the name from either of the two connection variants; any other connection kind
        /// yields an empty name.
        /// </summary>
        private static string GetConnectionName(Water_connection_infoObj_base baseConnection)
        {
            return baseConnection switch
            {
                Autodesk_aec_water_component_hydraulicConnection_1_0_0_infoObj hydraulicConnection => hydraulicConnection.Value.Name,
                Autodesk_aec_water_component_connection_1_0_0_infoObj connection => connection.Value.Name,
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Starts from the record defaults, with an empty Type and every number NaN, and each case
        /// overwrites only the values that outlet type carries. A flow control of an unlisted type,
        /// or a null one, matches no case, so it comes back with a blank type and every numeric
        /// cell empty.
        /// </summary>
        private static SwcOutletExportData GetFlowControlData(FlowControl_infoObj_base flowControl)
        {
            var outlet = new SwcOutletExportData();

            switch (flowControl)
            {
                case Autodesk_aec_water_outlet_depthFlow_1_0_0_infoObj depthFlow:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_DEPTH_FLOW;
                    outlet.InvertLevel = depthFlow.Value.InvertLevel;
                    break;

                case Autodesk_aec_water_outlet_filtration_1_0_0_infoObj filtration:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_FILTRATION;
                    outlet.InvertLevel = filtration.Value.InvertLevel;
                    break;

                case Autodesk_aec_water_outlet_flapValve_1_0_0_infoObj flapValve:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_FLAP_VALVE;
                    outlet.InvertLevel = flapValve.Value.InvertLevel;
                    // Flap valves and orifices are the only types that set Diameter, so only their
                    // size cell is taken from the diameter unit mapping.
                    outlet.Diameter = flapValve.Value.Diameter;
                    outlet.CoefficientOfDischarge = flapValve.Value.CoefficientOfDischarge;
                    break;

                case Autodesk_aec_water_outlet_gate_1_0_0_infoObj gate:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_GATE;
                    outlet.InvertLevel = gate.Value.InvertLevel;
                    // Gates and weirs set Width instead of Diameter, so their size cell falls back
                    // to the converted width.
                    outlet.Width = gate.Value.Width;
                    break;

                case Autodesk_aec_water_outlet_harvestingFlow_1_0_0_infoObj harvestingFlow:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_HARVESTING_FLOW;
                    outlet.InvertLevel = harvestingFlow.Value.InvertLevel;
                    break;

                case Autodesk_aec_water_outlet_hydrobrake_1_0_0_infoObj hydroBrake:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_HYDROBREAK;
                    outlet.InvertLevel = hydroBrake.Value.InvertLevel;
                    break;

                case Autodesk_aec_water_outlet_levelControlledPump_1_0_0_infoObj levelControlledPump:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_LEVEL_PUMP;
                    outlet.InvertLevel = levelControlledPump.Value.InvertLevel;
                    break;

                case Autodesk_aec_water_outlet_orifice_1_0_0_infoObj orifice:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_ORIFICE;
                    outlet.InvertLevel = orifice.Value.InvertLevel;
                    outlet.Diameter = orifice.Value.Diameter;
                    outlet.CoefficientOfDischarge = orifice.Value.CoefficientOfDischarge;
                    break;

                case Autodesk_aec_water_outlet_pump_1_0_0_infoObj pump:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_PUMP;
                    outlet.InvertLevel = pump.Value.InvertLevel;
                    break;

                case Autodesk_aec_water_outlet_siphon_1_0_0_infoObj siphon:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_SIPHON;
                    outlet.InvertLevel = siphon.Value.InvertLevel;
                    break;

                case Autodesk_aec_water_outlet_vNotchWeir_1_0_0_infoObj vNotchWeir:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_VNOTCH_WEIR;
                    outlet.InvertLevel = vNotchWeir.Value.InvertLevel;
                    // A V-notch weir sets a coefficient but no size, so its size cell ends up
                    // blank.
                    outlet.CoefficientOfDischarge = vNotchWeir.Value.CoefficientOfDischarge;
                    break;

                case Autodesk_aec_water_outlet_weir_1_0_0_infoObj weir:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_WEIR;
                    outlet.InvertLevel = weir.Value.InvertLevel;
                    outlet.Width = weir.Value.Width;
                    outlet.CoefficientOfDischarge = weir.Value.CoefficientOfDischarge;
                    break;

                // Free discharge sets only its type, leaving the size, elevation and coefficient
                // cells all blank.
                case Autodesk_aec_water_outlet_freeDischarge_1_0_0_infoObj freeDischarge:
                    outlet.Type = Resources.Resources.EXPORT_SWC_OUTLET_TYPE_FREE_DISCHARGE;
                    break;
            }

            return outlet;
        }

        /// <summary>
        /// Dispatches on the concrete control type and unwraps its value for the matching overload;
        /// unrecognised controls give an empty row list.
        /// </summary>
        private static List<List<object>> GetSwcOutletData(Water_stormWaterControl_infoObj_base waterStormWaterControl, IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> connections, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            return waterStormWaterControl switch
            {
                Autodesk_aec_water_component_pond_1_0_1_infoObj pond => GetOutletDetails(pond.Value, connections, dimensionsMap),
                Autodesk_aec_water_component_tank_1_0_0_infoObj tank => GetOutletDetails(tank.Value, connections, dimensionsMap),
                _ => [],
            };
        }
    }
}
