/*
 * Writes analysis results to Excel, one worksheet per result table, and defines the row and
 * settings types those tables carry. Export first copies the translation dictionaries into
 * instance fields, then hands each table to AddWorksheet, which reads those fields. AddWorksheet
 * walks the table's ordered field names and skips fields that have no header, are explicitly
 * hidden, or name no property. For each remaining field it writes a bold header and one cell per
 * row, read through reflection. Null strings, null doubles and flood statuses are replaced with
 * translated text taken from the shared settings.
 */
using System.Reflection;
using ClosedXML.Excel;

#pragma warning disable CS8602, CS8601, CS8604 // Possible null reference warnings
namespace Autodesk.Civil.IDDA.Data.Result.Exporters
{
    /// <summary>
    /// Custom attribute to aid the data export
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StringCellAtributte : Attribute
    {
        /// <summary>
        /// AddWorksheet uses this to choose the replacement text for a null string cell:
        /// NetworkName gives totalNetwork, Connection gives noConnection, and any other value gives
        /// notAvailable.
        /// </summary>
        public StringCellType CellType { get; set; }

        public StringCellAtributte(StringCellType cellType)
        {
            CellType = cellType;
        }
    }

    /// <summary>
    /// Holds translations for various cell values used in the export process to support internationalization.
    /// </summary>
    public class CellTranslations
    {
        /// <summary>
        /// Fallback text for a null string with no attribute, and for a null double or nullable
        /// double. With the empty default, such cells show as empty text.
        /// </summary>
        public string notAvailable { get; set; } = string.Empty;
        /// <summary>
        /// Shown where a property marked Connection is null, for example an inflow with no
        /// connectedStructure.
        /// </summary>
        public string noConnection { get; set; } = string.Empty;
        /// <summary>
        /// Shown where a property marked NetworkName is null, for example a NetworkResult row whose
        /// name is null.
        /// </summary>
        public string totalNetwork { get; set; } = string.Empty;
    }

    /// <summary>
    /// Serves as a wrapper for the order and visibility of the columns in the output tables.
    /// </summary>
    public class ColumnSettings
    {
        /// <summary>
        /// Property names in left-to-right column order. Each name is matched exactly against a
        /// property of the row type, so any spelling difference drops the column.
        /// </summary>
        public List<string> orderedFields { get; set; } = new List<string>();
        /// <summary>
        /// Only an explicit false hides a column. A field missing from this dictionary is treated
        /// as visible.
        /// </summary>
        public Dictionary<string, bool> columnVisibilityModel { get; set; } = new Dictionary<string, bool>();
    }

    /// <summary>
    /// Data transfer object for result tables before exported.
    /// </summary>
    public class ResultTable<T> where T : new()
    {
        /// <summary>
        /// Used as the worksheet name.
        /// </summary>
        public string name { get; set; } = string.Empty;
        /// <summary>
        /// An empty list produces no worksheet at all.
        /// </summary>
        public List<T> result { get; set; } = new List<T>();
        public ColumnSettings settings { get; set; } = new ColumnSettings();
        /// <summary>
        /// Maps a field name to its header text. A field without an entry here is not exported,
        /// even if it is listed in orderedFields.
        /// </summary>
        public Dictionary<string, string> columnHeaders { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// The network result class for export.
    /// </summary>
    public class NetworkResult
    {
        /// <summary>
        /// A null name here is written as the totalNetwork translation.
        /// </summary>
        [StringCellAtributte(StringCellType.NetworkName)]
        public string? name { get; set; }
        public double rainfallVolume { get; set; }
        public double maxInflow { get; set; }
        public double maxOutflow { get; set; }
        public double totalInflowVolume { get; set; }
        public double totalOutflowVolume { get; set; }
        public double runoffReductionRate { get; set; }
    }

    /// <summary>
    /// The inflow result class for export.
    /// </summary>
    public class InflowResult
    {
        public string name { get; set; } = string.Empty;

        [StringCellAtributte(StringCellType.Connection)]
        public string? connectedStructure { get; set; }
        public double area { get; set; }
        public double maxInflow { get; set; }
        public double totalInflowVolume { get; set; }
    }

    /// <summary>
    /// The connection result class for export.
    /// </summary>
    public class ConnectionResult
    {
        public string name { get; set; } = string.Empty;
        /// <summary>
        /// Written as the statusTranslations entry keyed by the enum member name. If there is no
        /// entry, the cell stays blank.
        /// </summary>
        public FloodStatus status { get; set; }

        [StringCellAtributte(StringCellType.Connection)]
        public string? upstream { get; set; }

        [StringCellAtributte(StringCellType.Connection)]
        public string? downstream { get; set; }
        /// <summary>
        /// Nullable values are written as the notAvailable text when null, so this column can mix
        /// numbers and text.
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

    /// <summary>
    /// The structure result class for export.
    /// </summary>
    public class StructureResult
    {
        public string name { get; set; } = string.Empty;
        public FloodStatus status { get; set; }
        public double? rimElevation { get; set; }
        public double? sumpElevation { get; set; }
        public double? maxDepth { get; set; }
        public double maxWaterElevation { get; set; }
        public double hydraulicGradeLine { get; set; }
        public double energyGradeLine { get; set; }
        public double maxInflow { get; set; }
        public double maxOutflow { get; set; }
        public double maxVolume { get; set; }
        public double? maxFloodedVolume { get; set; }
        public double totalDischargeVolume { get; set; }
        public double maxApproachFlow { get; set; }
        public double capturedFlow { get; set; }
        public double bypassFlow { get; set; }
    }

    /// <summary>
    /// The storm water control result class for export.
    /// </summary>
    public class SwcResult
    {
        public string name { get; set; } = string.Empty;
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
        public double? halfDrainDownTime { get; set; }
        public double percentageAvailable { get; set; }
    }

    /// <summary>
    /// The most inclusive data structure for the export data.
    /// </summary>
    public class ExportData
    {
        public string filePath { get; set; } = string.Empty;
        public bool isInputExported = false;
        public bool isAnalysisCriteriaExported = false;
        public bool isAnalysisResultsExported = false;
        public ResultData resultData { get; set; } = new ResultData();
    }

    /// <summary>
    /// The data structure holding all the calculation results.
    /// </summary>
    public class ResultData
    {
        public List<ResultTable<NetworkResult>> networks { get; set; } = new List<ResultTable<NetworkResult>>();
        public List<ResultTable<InflowResult>> inflows { get; set; } = new List<ResultTable<InflowResult>>();
        public List<ResultTable<ConnectionResult>> connections { get; set; } = new List<ResultTable<ConnectionResult>>();
        public List<ResultTable<StructureResult>> structures { get; set; } = new List<ResultTable<StructureResult>>();
        public List<ResultTable<SwcResult>> swcs { get; set; } = new List<ResultTable<SwcResult>>();
        /// <summary>
        /// Keys are FloodStatus member names as returned by ToString. Values are the text written
        /// into status cells.
        /// </summary>
        public Dictionary<string, string> statusTranslations { get; set; } = new Dictionary<string, string>();
        public CellTranslations cellTranslations { get; set; } = new CellTranslations();
        public List<string> rainfallLabel { get; set; } = new List<string>();
        public List<string> eventLabel { get; set; } = new List<string>();
    }

    /// <summary>
    /// The main attributes class for the result export.
    /// </summary>
    public class ResultDataExport
    {
        /// <summary>
        /// Export sets this from its input before any sheet is written, and AddWorksheet reads it.
        /// That order is required, or the empty defaults would be used.
        /// </summary>
        private CellTranslations cellTranslations = new CellTranslations();
        private Dictionary<string, string> statusTranslations = new Dictionary<string, string>();

        /// <summary>
        /// Manages the result exports in the open excel document.
        /// </summary>
        public void Export(XLWorkbook workbook, ResultExportData resultData)
        {
            cellTranslations = resultData.cellTranslations;
            statusTranslations = resultData.statusTranslations;

            // Each call adds its sheet after the existing ones, so sheets appear in this order.
            // Tables with no rows are skipped.
            AddWorksheet(workbook, resultData.network);
            AddWorksheet(workbook, resultData.connections);
            AddWorksheet(workbook, resultData.inflows);
            AddWorksheet(workbook, resultData.structures);
            AddWorksheet(workbook, resultData.swcs);
        }

        /// <summary>
        /// Adds separate disjunct result tables to the sheets.
        /// </summary>
        private void AddWorksheet<T>(XLWorkbook workbook, ResultTable<T> table) where T : new()
        {
            // Returning early also protects the read of result[0] below, which would fail on an
            // empty list.
            if (table.result.Count == 0)
                return;

            var worksheet = workbook.AddWorksheet(table.name);
            // The column advances only when a field is actually written, so skipped fields leave
            // no gaps between columns.
            var column = 1;
            foreach (var field in table.settings.orderedFields)
            {
                if (!table.columnHeaders.ContainsKey(field))
                    continue;

                if (table.settings.columnVisibilityModel.TryGetValue(field, out bool isVisible) && !isVisible)
                    continue;

                // The property is resolved once from the first row's runtime type and then reused
                // for every row in the table.
                var firstResult = table.result[0];
                var propertyInfo = firstResult?.GetType().GetProperty(field);

                // A field that names no property gets no header and no column.
                if (propertyInfo == null)
                    continue;

                // Each column restarts at row 1: the header goes in row 1 and data starts at row
                // 2. For example, three results fill rows 2 to 4.
                var row = 1;

                worksheet.Cell(row, column).Value = table.columnHeaders[field];
                worksheet.Cell(row, column).Style.Font.SetBold();
                row++;

                foreach (var item in table.result)
                {
                    // Properties of any other type, such as int, get a header but leave their data
                    // cells blank.
                    if (propertyInfo.PropertyType == typeof(string))
                    {
                        string? stringValue = (string?)propertyInfo.GetValue(item);

                        if (stringValue == null)
                        {
                            var customAttribute = propertyInfo.GetCustomAttribute(typeof(StringCellAtributte)) as StringCellAtributte;
                            // CellType itself cannot be null, so this test is false only when the
                            // property has no StringCellAtributte.
                            if (customAttribute?.CellType != null)
                            {
                                stringValue = customAttribute.CellType switch
                                {
                                    StringCellType.NetworkName => cellTranslations.totalNetwork,
                                    StringCellType.Connection => cellTranslations.noConnection,
                                    _ => cellTranslations.notAvailable
                                };
                            }
                            else
                            {
                                stringValue = cellTranslations.notAvailable;
                            }
                        }
                        worksheet.Cell(row, column).Value = stringValue;
                    }
                    else if (propertyInfo.PropertyType == typeof(double) || propertyInfo.PropertyType == typeof(double?))
                    {
                        var doubleValue = (double?)propertyInfo.GetValue(item);
                        // Both double and double? unbox into double?. A null value becomes the
                        // notAvailable text.
                        worksheet.Cell(row, column).Value = doubleValue.HasValue ? doubleValue : cellTranslations.notAvailable;
                    }
                    else if (propertyInfo.PropertyType == typeof(FloodStatus))
                    {
                        var status = (FloodStatus?)propertyInfo.GetValue(item);
                        if (status != null)
                        {
                            // The boxed enum is turned into its member name, for example a value
                            // named Flooded becomes "Flooded", which is then used as the
                            // translation key.
                            string statusString = status.ToString()!;
                            if (statusString != null && statusTranslations.TryGetValue(statusString, out string? statusTranslation))
                            {
                                worksheet.Cell(row, column).Value = statusTranslation;    
                            }
                        }
                    }
                    // The row advances even when a cell is left blank, so rows stay aligned across
                    // all columns.
                    row++;
                }
                column++;
            }
        }
    }
}
#pragma warning restore CS8602, CS8604, CS8601 // Possible null reference warnings
