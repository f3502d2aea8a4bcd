/*
 * Defines row types for five result tables and writes them to an Excel workbook with ClosedXML.
 * Each ResultTable<T> pairs its rows with a sheet name, column settings and header texts. Export
 * passes each table to AddWorksheet, which turns every visible field, in the settings' order, into
 * a column and reads each row's value by reflection on the property with that exact name. Null
 * strings and null doubles become placeholder text from CellTranslations, and FloodStatus values
 * are replaced by entries from statusTranslations, so both translation objects should be filled
 * before Export is called.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Autodesk.Civil.IDDA.Data.Result
{
    /// <summary>
    /// This attribute is restricted to properties. AddWorksheet reads it only when a string
    /// property's value is null, to choose which placeholder text to write.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StringCellAtributte : Attribute
    {
        public StringCellType CellType { get; set; }  // Stores whether it's a network name or connection string

        public StringCellAtributte(StringCellType cellType)
        {
            CellType = cellType;
        }
    }

    /// <summary>
    /// Holds the placeholder texts written in place of null values. Each defaults to an empty
    /// string, so a cell stays visually blank unless a caller sets the text.
    /// </summary>
    public class CellTranslations
    {
        public string notAvailable { get; set; } = String.Empty;

        public string noConnection { get; set; } = String.Empty;

        public string totalNetwork { get; set; } = String.Empty;
    }

    /// <summary>
    /// Describes one worksheet: name becomes the sheet name, result holds the rows, and
    /// columnHeaders maps property names to header text. AddWorksheet declares the same new()
    /// constraint, so the two must stay in step.
    /// </summary>
    public class ResultTable<T> where T : new()
    {
        public string name { get; set; } = String.Empty;

        public List<T> result { get; set; } = new List<T>();

        public ColumnSettings settings { get; set; } = new ColumnSettings();

        /// <summary>
        /// A field in settings.orderedFields with no key here is skipped entirely, even if it is
        /// marked visible.
        /// </summary>
        public Dictionary<string, string> columnHeaders { get; set; } = new Dictionary<string, string>();
    }

    public class NetworkResult
    {
        /// <summary>
        /// A null name is written as cellTranslations.totalNetwork instead of the generic
        /// not-available text.
        /// </summary>
        [StringCellAtributte(StringCellType.NetworkName)]
        public String? name { get; set; }

        public double rainfallVolume { get; set; }

        public double maxInflow { get; set; }

        public double maxOutflow { get; set; }

        public double totalInflowVolume { get; set; }

        public double totalOutflowVolume { get; set; }

        public double runoffReductionRate { get; set; }
    }

    public class InflowResult
    {
        public string name { get; set; } = String.Empty;

        /// <summary>
        /// A null value here is written as cellTranslations.noConnection.
        /// </summary>
        [StringCellAtributte(StringCellType.Connection)]
        public String? connectedStructure { get; set; }

        public double area { get; set; }

        public double maxInflow { get; set; }

        public double totalInflowVolume { get; set; }
    }

    public class ConnectionResult
    {
        public string name { get; set; } = String.Empty;

        /// <summary>
        /// Written as the statusTranslations entry for the enum member's name. If no entry matches,
        /// the cell is left empty.
        /// </summary>
        public FloodStatus status { get; set; }

        [StringCellAtributte(StringCellType.Connection)]
        public String? upstream { get; set; }

        [StringCellAtributte(StringCellType.Connection)]
        public String? downstream { get; set; }

        /// <summary>
        /// Nullable doubles such as this one show cellTranslations.notAvailable when null.
        /// Non-nullable doubles always show a number.
        /// </summary>
        public double? upstreamCoverElevation { get; set; }

        public double? diameterHeight { get; set; }

        public double upstreamInvert { get; set; }

        public double maxFlowDepth { get; set; }

        public double? maxUpstreamWaterElevation { get; set; }

        public double upstreamHydraulicGradeLine { get; set; }

        public double upstreamEnergyGradeLine { get; set; }

        public double downstreamHydraulicGradeLine { get; set; }

        public double downstreamEnergyGradeLine { get; set; }

        public double totalDischargeVolume { get; set; }

        public double maxVelocity { get; set; }

        public double flowCapacity { get; set; }

        public double maxFlow { get; set; }
    }

    public class StructureResult
    {
        public string name { get; set; } = String.Empty;

        public FloodStatus status {  get; set; }

        public double? rimElevation {  get; set; }

        public double? sumpElevation {  get; set; }

        public double? maxDepth {  get; set; }

        public double maxWaterElevation { get; set; }

        public double hydraulicGradeLine { get; set; }

        public double energyGradeLine { get; set; }

        public double maxInflow { get; set; }

        public double maxOutflow { get; set; }

        public double maxVolume { get; set; }

        public double? maxFloodedVolume {  get; set; }

        public double totalDischargeVolume { get; set; }
    }

    public class SwcResult
    {
        public string name { get; set; } = String.Empty;

        public FloodStatus status { get; set; }

        public double topElevation { get; set; }

        public double bottomElevation { get; set; }

        public double maxUpstreamDepth { get; set; }

        public double maxDownstreamDepth { get; set; }

        public double maxAverageDepth { get; set; }

        public double maxUpstreamElevation { get; set; }

        public double upstreamHydraulicGradeLine { get; set; }

        public double maxDownstreamElevation { get; set; }

        public double downstreamHydraulicGradeLine { get; set; }

        public double maxAverageElevation { get; set; }

        public double upstreamEnergyGradeLine { get; set; }

        public double downstreamEnergyGradeLine { get; set; }

        public double maxInflow { get; set; }

        public double maxOutflow { get; set; }

        public double maxVolume { get; set; }

        public double maxFloodedVolume { get; set; }

        public double totalDischargeVolume { get; set; }

        /// <summary>
        /// This is the only nullable numeric in SwcResult, so it is the only column here that can
        /// show the not-available text.
        /// </summary>
        public double? halfDrainDownTime { get; set; }

        public double percentageAvailable { get; set; }
    }

    public class ResultExportData
    {
        public ResultTable<NetworkResult> network { get; set; } = new ResultTable<NetworkResult>();

        public ResultTable<InflowResult> inflows { get; set; } = new ResultTable<InflowResult>();

        public ResultTable<ConnectionResult> connections { get; set; } = new ResultTable<ConnectionResult>();

        public ResultTable<StructureResult> structures { get; set; } = new ResultTable<StructureResult>();

        public ResultTable<SwcResult> swcs { get; set; } = new ResultTable<SwcResult>();

        /// <summary>
        /// Keyed by FloodStatus.ToString(), that is, by enum member name. For example, a key must
        /// match a member's spelling and case exactly to be used.
        /// </summary>
        public Dictionary<string, string> statusTranslations { get; set; } = new Dictionary<string, string>();

        public CellTranslations cellTranslations { get; set; } = new CellTranslations();

        public string rainfallLabel { get; set; } = String.Empty;

        public string eventLabel { get; set; } = String.Empty;

        /// <summary>
        /// Adds sheets in a fixed order (network, inflows, connections, structures, swcs) and then
        /// saves. Tables with no rows get no sheet. The `using` declaration disposes the workbook
        /// when the method ends, after SaveAs has run.
        /// </summary>
        public void Export(string fileName)
        {
            using var workbook = new XLWorkbook();

            // Create sheets for each table
            AddWorksheet(workbook, network);
            AddWorksheet(workbook, inflows);
            AddWorksheet(workbook, connections);
            AddWorksheet(workbook, structures);
            AddWorksheet(workbook, swcs);

            // Save Excel file
            workbook.SaveAs(fileName);
        }

        private void AddWorksheet<T>(XLWorkbook workbook, ResultTable<T> table) where T : new()
        {
            // This early return keeps empty tables off the workbook. It also guarantees that
            // table.result[0] exists for the property lookup below.
            if (table.result.Count == 0)
            {
                return;
            }

            // table.name is used directly as the worksheet name.
            var worksheet = workbook.AddWorksheet(table.name);
            // Holds the 1-based column index. It advances only after a column has been written, so
            // hidden or skipped fields leave no gaps.
            var columnInd = 1;
            // Get column order from settings
            foreach (var property in table.settings.orderedFields)
            {
                if (!table.columnHeaders.ContainsKey(property))
                {
                    continue;
                }

                // A field with no visibility entry counts as visible; only an explicit false hides
                // it. For example, with the model {"area": false}, the area column is dropped
                // while maxInflow, which has no entry, is still written.
                if (!table.settings.columnVisibilityModel.TryGetValue(property, out var visible) || visible)
                {
                    // Use reflection to get property value
                    var propInfo = table.result[0]?.GetType().GetProperty(property);
                    // When the row type has no property of that name, no header is written and
                    // columnInd is not advanced.
                    if (propInfo == null)
                    {
                        continue;
                    }

                    var i = 1;  // Row 1 holds the column headers

                    // Add column headers
                    worksheet.Cell(i, columnInd).Value = table.columnHeaders[property];
                    i++;

                    foreach (var item in table.result)
                    {

                        // String and String? share one runtime type, so every string property
                        // takes this branch.
                        if (propInfo.PropertyType == typeof(string))
                        {
                            var value = (string?)propInfo.GetValue(item);
                            if (value == null)
                            {
                                // If the property has no attribute, the result is null and the
                                // switch falls to its default, which writes notAvailable.
                                var specificHanding = ((StringCellAtributte?)Attribute.GetCustomAttribute(propInfo, typeof(StringCellAtributte)))?.CellType;
                                switch (specificHanding)
                                {
                                    case StringCellType.NetworkName:
                                        value = cellTranslations.totalNetwork;
                                        break;
                                    case StringCellType.Connection:
                                        value = cellTranslations.noConnection;
                                        break;
                                    default:
                                        value = cellTranslations.notAvailable;
                                        break;
                                }
                            }
                            worksheet.Cell(i, columnInd).Value = value;
                        }
                        else if (propInfo.PropertyType == typeof(double) || propInfo.PropertyType == typeof(double?))
                        {
                            // GetValue returns a boxed double, or null for a null double?, and
                            // both cast to double?.
                            var value = (double?)propInfo.GetValue(item);
                            // A null value becomes the notAvailable text; any other value is
                            // written as a number.
                            worksheet.Cell(i, columnInd).Value = value != null ? value : cellTranslations.notAvailable;

                        }
                        else if (propInfo.PropertyType == typeof(FloodStatus))
                        {
                            // The property type is the non-nullable enum, so this cast never
                            // yields null for a value read from it.
                            var statusEnum = (FloodStatus?)propInfo.GetValue(item);

                            if (statusEnum != null)
                            {
                                string? status_str;
                                // ToString gives the member name, which is used to look up the
                                // translation. If no entry matches, nothing is written and the
                                // cell stays empty.
                                if ((status_str = statusEnum.ToString()) != null
                                    && statusTranslations.TryGetValue(status_str, out var statusTranslate))
                                {
                                    worksheet.Cell(i, columnInd).Value = statusTranslate;
                                }

                            }

                        }

                        // Advances once per row even when no cell was written, for example for a
                        // property of an unhandled type. This keeps each row's values on the same
                        // sheet row across all columns.
                        i++;
                    }
                    // The column still advances when a type is unhandled; its header is written
                    // and the cells below it stay empty.
                    columnInd++;
                }
            }
        }

    }
}
