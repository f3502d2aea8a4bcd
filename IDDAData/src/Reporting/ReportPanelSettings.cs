/*
 * Default settings for a report export: the output folder, which events and sections to include,
 * and the result columns. ExportReportData adds per-result export data to these settings.
 */
using System;
using System.Collections.Generic;
using Autodesk.Civil.IDDA.Data.Result.Exporters;

namespace Autodesk.Civil.IDDA.Data.Reporting
{
    public class ReportPanelSettings
    {
        public ExportPaths exportPaths { get; set; } = new();
        public string exportEventsSelection { get; set; } = "allUsed";
        public ExportOptionsSelection exportOptionsSelection { get; set; } = new();
    }

    public class ExportPaths
    {
        /// <summary>
        /// The default is computed when the object is constructed. It uses the local clock
        /// formatted as yyyy-MM-dd, followed by the fixed suffix.
        /// </summary>
        public string folderName { get; set; } = DateTime.Now.ToString("yyyy-MM-dd") + "_Drainage Analysis Report";
        /// <summary>
        /// When empty, no folder path has been chosen.
        /// </summary>
        public string folderPath { get; set; } = string.Empty;
    }

    public class ExportOptionsSelection
    {
        public bool analysisCriteria { get; set; } = true;
        public bool inputData { get; set; }  = true;
        public bool analysisResults { get; set; } = true;
        public string analysisResultsColumns { get; set; } = "currentColumns";
        
    }
    
    public class ExportReportData : ReportPanelSettings
    {
        /// <summary>
        /// Starts as an empty list, never null, so callers can add to it directly.
        /// </summary>
        public List<ResultExportData> resultExportData { get; set; } = new();
    }
}
