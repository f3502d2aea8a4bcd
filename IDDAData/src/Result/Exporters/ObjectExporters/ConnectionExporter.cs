/*
 * Writes the drainage system's connections to a new Excel worksheet through ClosedXML: one header
 * row of 17 columns, then one row per connection. Export builds the headers and adds unit symbols
 * from the connection dimension map. It then walks every connection key, skips connections whose
 * drawing object no longer resolves, and asks GetConnectionData for each row. Those overloads
 * branch on the runtime connection type: hydraulic connections get cross-section, invert and loss
 * values, while plain connections get only name, type, structures and length. Cross-section
 * helpers choose the type label, decide channel or pipe, and read dimension values by reflection,
 * which the row then converts to target units.
 */
using System.Collections.Frozen;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.DrainageSystem;
using Autodesk.Civil.IDDA.Data.Resources;
using Autodesk.Civil.IDDA.Data.Result.Exporters.Formatters;
using ClosedXML.Excel;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters.ObjectExporters
{
    public static class ConnectionExporter
    {
        /// <summary>
        /// These three width settings are passed unchanged to
        /// WorksheetFormatter.AdjustColumContents in Export; the class holds no other state.
        /// </summary>
        private static readonly int MIN_COL_WIDTH = 10;
        private static readonly int MAX_COL_WIDTH = 30;
        private static readonly int MAX_COL_WIDTH_CHECK = 1;

        /// <summary>
        /// Every dimensionsMap lookup uses a fixed key, so a map from GetAvailableDimensionMap that
        /// lacks one of them throws KeyNotFoundException while the headers are built, before any
        /// data row is written.
        /// </summary>
        public static void Export(XLWorkbook workbook, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds)
        {
            // Use dictionary with units of dimension to curate it better for worksheet
            FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap = InputTargetDimensionMap.GetAvailableDimensionMap(InputTargetDimensionMap.ObjectCategory.Connection);

            IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> connectionsMap = ds.Connections;

            IXLWorksheet worksheet = workbook.AddWorksheet(Resources.Resources.EXPORT_CONNECTIONS_HEADER);

            // Set Title Bold
            worksheet.Row(1).Style.Font.SetBold(true);

            // Create Headers
            List<string> colHeaders = [
                Resources.Resources.NAME,
                Resources.Resources.EXPORT_CONNECTION_CONNECTION_TYPE,
                Resources.Resources.EXPORT_CONNECTION_START_STRUCTURE,
                Resources.Resources.EXPORT_CONNECTION_END_STRUCTURE,
                Resources.Resources.EXPORT_CONNECTION_LENGTH + $" ({GetUnitSymbol(dimensionsMap["length"])})",
                Resources.Resources.EXPORT_CONNECTION_CROSS_SECTION_TYPE,
                Resources.Resources.EXPORT_CONNECTION_INNER_DIAMETER + $" ({GetUnitSymbol(dimensionsMap["innerDiameter"])})",
                Resources.Resources.EXPORT_CONNECTION_BOTTOM_WIDTH + $" ({GetUnitSymbol(dimensionsMap["innerWidth"])})",
                Resources.Resources.EXPORT_CONNECTION_HEIGHT + $" ({GetUnitSymbol(dimensionsMap["innerHeight"])})",
                Resources.Resources.EXPORT_CONNECTION_DEPTH + $" ({GetUnitSymbol(dimensionsMap["innerHeight"])})",
                Resources.Resources.EXPORT_CONNECTION_SIDE_SLOPE + $" ({GetUnitSymbol(dimensionsMap["sideSlope"])})",
                Resources.Resources.EXPORT_CONNECTION_START_INVERT + $" ({GetUnitSymbol(dimensionsMap["startInvertElevation"])})",
                Resources.Resources.EXPORT_CONNECTION_END_INVERT + $" ({GetUnitSymbol(dimensionsMap["endInvertElevation"])})",
                Resources.Resources.EXPORT_CONNECTION_MANNING_ROUGHNESS,
                Resources.Resources.EXPORT_CONNECTION_ENTRY_LOSS,
                Resources.Resources.EXPORT_CONNECTION_EXIT_LOSS,
                Resources.Resources.EXPORT_CONNECTION_AVERAGE_LOSS,
            ];

            // Insert Headers
            worksheet.Cell(1, 1).InsertData(colHeaders, true);

            // This runs while only the header row has content; the data rows are written
            // afterwards, starting at A2.
            WorksheetFormatter.AdjustColumContents(worksheet, MAX_COL_WIDTH_CHECK, MIN_COL_WIDTH, MAX_COL_WIDTH);

            // The keys are copied to a list before the loop, and rows follow the dictionary's
            // enumeration order. Skipped connections leave no blank row because rows are collected
            // in a list, not placed by index.
            List<string> connectionKeys = connectionsMap.Keys.ToList();
            List<List<object>> connectionsData = [];

            // Add Connection Data
            foreach (string connectionKey in connectionKeys)
            {
                // The key is resolved as a GUID to a drawing object, and the result is used only
                // to test it against ObjectId.Null.
                var connectionObject = DrainageSystemReader.getObjectFromGuid(connectionKey);

                // If the connection is deleted, then skip exporting it.
                if (connectionObject == AutoCAD.DatabaseServices.ObjectId.Null)
                {
                    continue;
                }

                var connection = connectionsMap[connectionKey];
                // Every row has 17 entries in header order, so inserting the collected rows at A2
                // puts each value under its header.
                List<object> connectionData = GetConnectionData(connection.WaterConnection, ds, dimensionsMap);
                connectionsData.Add(connectionData);
            }

            // Insert collection at cell A2 as a table
            worksheet.Cell(2, 1).InsertData(connectionsData);
        }

        /// <summary>
        /// Branches on the runtime type of the connection payload, testing for a hydraulic
        /// connection first. Anything that matches neither type throws; Export does not catch this,
        /// so the export stops with the header row already written.
        /// </summary>
        private static List<object> GetConnectionData(Water_connection_infoObj_base baseConnection, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            Autodesk_aec_water_component_hydraulicConnection_1_0_0_infoObj? pipeOrChannel = baseConnection as Autodesk_aec_water_component_hydraulicConnection_1_0_0_infoObj;

            if (pipeOrChannel != null)
                return GetConnectionData(pipeOrChannel.Value, ds, dimensionsMap);

            Autodesk_aec_water_component_connection_1_0_0_infoObj? connection = baseConnection as Autodesk_aec_water_component_connection_1_0_0_infoObj;

            if (connection != null)
                return GetConnectionData(connection.Value, ds, dimensionsMap);

            throw new InvalidOperationException("Unsupported connection type.");
        }

        /// <summary>
        /// Builds the full row for a pipe or channel. A null CrossSection falls through each
        /// helper's default branch: the type reads circular, the connection counts as a pipe, and
        /// every cross-section dimension cell is empty.
        /// </summary>
        private static List<object> GetConnectionData(Autodesk_aec_water_component_hydraulicConnection_1_0_0 connection, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            CrossSection_infoObj_base? crossSection = connection.CrossSection;
            // Null for any velocity calculation other than Manning's roughness, or none; the
            // roughness cell is then left empty.
            Autodesk_aec_water_velocityCalculation_manningsRoughness_1_0_0? manningsRoughness = (connection.VelocityCalculation as Autodesk_aec_water_velocityCalculation_manningsRoughness_1_0_0_infoObj)?.Value;

            // Side slope is read without a unit map so the raw double can be tested below and
            // converted with the sideSlope unit. A missing side slope comes back as string.Empty
            // and stays empty.
            object _sideSlope = GetCrossSectionProperty(crossSection, "SideSlope")!;

            // The Height property fills exactly one of the Height and Depth columns: Depth for
            // channels, Height otherwise. This is why both headers use the innerHeight unit.
            List<object> connectionData = [
                connection.Name,
                GetConnectionType(connection),
                APSDrainageSystemReader.GetNodeNameByGuid(ds, connection.StartStructureReference.ObjectId.Id),
                APSDrainageSystemReader.GetNodeNameByGuid(ds, connection.EndStructureReference.ObjectId.Id),
                ConvertToTargetUnit(connection.Length, dimensionsMap["length"]),
                GetCrossSectionType(crossSection),
                // Inner Diameter
                GetCrossSectionProperty(crossSection, "Diameter", dimensionsMap["innerDiameter"])!,
                // Inner Width
                GetCrossSectionProperty(crossSection, "Width", dimensionsMap["innerWidth"])!,
                // Height
                IsChannel(crossSection) ? string.Empty : GetCrossSectionProperty(crossSection, "Height", dimensionsMap["innerHeight"])!,
                // Depth
                IsChannel(crossSection) ? GetCrossSectionProperty(crossSection, "Height", dimensionsMap["innerHeight"])! : string.Empty,
                // Side Slope
                _sideSlope is double ? ConvertToTargetUnit((double)_sideSlope, dimensionsMap["sideSlope"]) : string.Empty,
                // Start Invert Level
                ConvertToTargetUnit(connection.UpstreamInvertLevel, dimensionsMap["startInvertElevation"]),
                // End Invert Level
                ConvertToTargetUnit(connection.DownstreamInvertLevel, dimensionsMap["endInvertElevation"]),
                manningsRoughness != null ? manningsRoughness.Coefficient : string.Empty,
                connection.EntryLoss,
                connection.ExitLoss,
                connection.AverageLoss
            ];

            return connectionData;
        }

        /// <summary>
        /// A plain connection has no cross-section, inverts or losses, so it is always labelled a
        /// pipe and only name, structures and length are filled. The twelve blanks keep the row at
        /// 17 cells to match the headers.
        /// </summary>
        private static List<object> GetConnectionData(Autodesk_aec_water_component_connection_1_0_0 connection, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0 ds, FrozenDictionary<string, UnitMapWithPrecision> dimensionsMap)
        {
            List<object> connectionData = [
                connection.Name,
                Resources.Resources.EXPORT_CONNECTION_PIPE,
                APSDrainageSystemReader.GetNodeNameByGuid(ds, connection.StartStructureReference.ObjectId.Id),
                APSDrainageSystemReader.GetNodeNameByGuid(ds, connection.EndStructureReference.ObjectId.Id),
                ConvertToTargetUnit(connection.Length, dimensionsMap["length"]),
                string.Empty,
                string.Empty, // Diameter
                string.Empty, // Width
                string.Empty,
                string.Empty,
                string.Empty, // Side Slope
                string.Empty, // Start Invert Level
                string.Empty, // End Invert Level
                string.Empty, // Manning Roughness
                string.Empty,
                string.Empty,
                string.Empty
            ];

            return connectionData;
        }

        /// <summary>
        /// The label depends on IsChannel alone; for example, a triangular section gives the
        /// channel label.
        /// </summary>
        private static string GetConnectionType(Autodesk_aec_water_component_hydraulicConnection_1_0_0 con)
        {
            return IsChannel(con.CrossSection) ? Resources.Resources.EXPORT_CONNECTION_CHANNEL : Resources.Resources.EXPORT_CONNECTION_PIPE;
        }

        /// <summary>
        /// Maps the cross-section's runtime type to a label. A null section, or any type not listed
        /// here, falls to the default and reads as circular.
        /// </summary>
        private static string GetCrossSectionType(CrossSection_infoObj_base crossSection)
        {
            switch (crossSection)
            {
                case Autodesk_aec_water_crossSection_arch_1_0_0_infoObj: return Resources.Resources.EXPORT_CONNECTION_CROSSSECTION_ARCH;
                case Autodesk_aec_water_crossSection_custom_1_0_0_infoObj: return Resources.Resources.EXPORT_CONNECTION_CROSSSECTION_CUSTOM;

                // NOTE: Even some eggs are dual width
                case Autodesk_aec_water_crossSection_dualWidthEgg_1_0_0_infoObj or Autodesk_aec_water_crossSection_egg_1_0_0_infoObj: return Resources.Resources.EXPORT_CONNECTION_CROSSSECTION_EGG;
                case Autodesk_aec_water_crossSection_elliptical_1_0_0_infoObj: return Resources.Resources.EXPORT_CONNECTION_CROSSSECTION_ELLIPTICAL;
                // A rectangle with a side slope is reported as trapezoidal: SideSlope 2.0 gives
                // the trapezoidal label, while a null SideSlope gives rectangular.
                case Autodesk_aec_water_crossSection_rectangular_1_0_0_infoObj rect: return rect.Value.SideSlope != null ? Resources.Resources.EXPORT_CONNECTION_CROSSSECTION_TRAPEZOIDAL : Resources.Resources.EXPORT_CONNECTION_CROSSSECTION_RECTANGULAR;
                case Autodesk_aec_water_crossSection_triangular_1_0_0_infoObj: return Resources.Resources.EXPORT_CONNECTION_CROSSSECTION_TRIANGULAR;

                default: return Resources.Resources.EXPORT_CONNECTION_CROSSSECTION_CIRCULAR;
            }
        }

        /// <summary>
        /// Reads a named property from the cross-section's Value by reflection, so a section type
        /// without that property, or a null section, yields string.Empty instead of an error. Only
        /// double values pass: they are converted when unitMap is given, such as Width with the
        /// innerWidth map, and returned raw otherwise. Values of any other type also become
        /// string.Empty.
        /// </summary>
        private static object? GetCrossSectionProperty(CrossSection_infoObj_base? crossSection, string propertyName, UnitMapWithPrecision? unitMap = null)
        {
            object? value = null;

            switch (crossSection)
            {
                case Autodesk_aec_water_crossSection_arch_1_0_0_infoObj arch:
                    value = arch.Value.GetType().GetProperty(propertyName)?.GetValue(arch.Value);
                    break;
                case Autodesk_aec_water_crossSection_custom_1_0_0_infoObj custom:
                    value = custom.Value.GetType().GetProperty(propertyName)?.GetValue(custom.Value);
                    break;
                case Autodesk_aec_water_crossSection_dualWidthEgg_1_0_0_infoObj dualWidthEgg:
                    value = dualWidthEgg.Value.GetType().GetProperty(propertyName)?.GetValue(dualWidthEgg.Value);
                    break;
                case Autodesk_aec_water_crossSection_egg_1_0_0_infoObj egg:
                    value = egg.Value.GetType().GetProperty(propertyName)?.GetValue(egg.Value);
                    break;
                case Autodesk_aec_water_crossSection_elliptical_1_0_0_infoObj elliptical:
                    value = elliptical.Value.GetType().GetProperty(propertyName)?.GetValue(elliptical.Value);
                    break;
                case Autodesk_aec_water_crossSection_rectangular_1_0_0_infoObj rectangular:
                    value = rectangular.Value.GetType().GetProperty(propertyName)?.GetValue(rectangular.Value);
                    break;
                case Autodesk_aec_water_crossSection_triangular_1_0_0_infoObj triangular:
                    value = triangular.Value.GetType().GetProperty(propertyName)?.GetValue(triangular.Value);
                    break;
                default:
                    Autodesk_aec_water_crossSection_circular_1_0_0_infoObj? circular = crossSection as Autodesk_aec_water_crossSection_circular_1_0_0_infoObj;
                    // This branch handles circular sections as well as null and any unlisted type;
                    // for the last two, the null-conditional steps leave value null.
                    value = circular?.Value.GetType().GetProperty(propertyName)?.GetValue(circular?.Value);
                    break;
            }

            if (value != null && value is double)
            {
                double _value = (double)value;

                if (unitMap != null)
                    return ConvertToTargetUnit(_value, unitMap);

                return _value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Custom and triangular sections are always channels, and arch, egg, dual-width egg,
        /// elliptical, circular and null sections never are.
        /// </summary>
        private static bool IsChannel(CrossSection_infoObj_base crossSection)
        {
            switch (crossSection)
            {
                case Autodesk_aec_water_crossSection_custom_1_0_0_infoObj or Autodesk_aec_water_crossSection_triangular_1_0_0_infoObj:
                    return true;
                case Autodesk_aec_water_crossSection_rectangular_1_0_0_infoObj rect:
                    // A rectangle counts as a channel when it has a side slope or has no corner
                    // splay. Only a rectangle with a corner splay and no side slope is a pipe; for
                    // example, SideSlope null with CornerSplay set returns false.
                    return rect.Value.SideSlope != null || rect.Value.CornerSplay == null;
                default:
                    return false;
            }
        }
    }
}
