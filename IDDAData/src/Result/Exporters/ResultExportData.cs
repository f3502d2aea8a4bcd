using ClosedXML.Excel;

namespace Autodesk.Civil.IDDA.Data.Result.Exporters
{
    /// <summary>
    /// The result tables of one rainfall event as the page sends them for export.
    /// </summary>
    public class ResultExportData
    {
        public ResultTable<NetworkResult> network { get; set; } = new ResultTable<NetworkResult>();
        public ResultTable<InflowResult> inflows { get; set; } = new ResultTable<InflowResult>();
        public ResultTable<ConnectionResult> connections { get; set; } = new ResultTable<ConnectionResult>();
        public ResultTable<StructureResult> structures { get; set; } = new ResultTable<StructureResult>();
        public ResultTable<SwcResult> swcs { get; set; } = new ResultTable<SwcResult>();
        public Dictionary<string, string> statusTranslations { get; set; } = new Dictionary<string, string>();
        public CellTranslations cellTranslations { get; set; } = new CellTranslations();
        public RainfallEventInfo rainfallEventInfo { get; set; } = new RainfallEventInfo();

        /// <summary>
        /// Writes the result sheets to a new workbook saved as fileName.
        /// </summary>
        public void Export(string fileName)
        {
            using var workbook = new XLWorkbook();
            new ResultDataExport().Export(workbook, this);
            workbook.SaveAs(fileName);
        }
    }

    /// <summary>
    /// The rainfall set and event a result belongs to.
    /// </summary>
    public class RainfallEventInfo
    {
        public string RainfallId { get; set; } = string.Empty;
        public string RainfallLabel { get; set; } = string.Empty;
        public string EventId { get; set; } = string.Empty;
        public string EventLabel { get; set; } = string.Empty;
    }
}
