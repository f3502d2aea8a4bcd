/*
 * Writes drainage analysis reports to Excel workbooks and manages where they are saved.
 * SelectFolderPath and GetReportPanelSettings each fall back to the drawing's folder when a saved
 * or given folder is missing. ExportResultSummaryReport deserializes the JSON payload, creates a
 * uniquely named output folder and writes the workbooks into it. When analysis results are
 * selected it writes one workbook per result entry, and otherwise a single workbook. Each workbook
 * gets sheets from the criteria, input-data and result exporters, according to the selected
 * options. Errors are logged and returned as success = false rather than thrown.
 */
using ClosedXML.Excel;
using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Data.Reporting;
using static Autodesk.Civil.IDDA.Data.DrainageSystem.DrainageSiteUnitMap;
using Autodesk.Civil.IDDA.Resources;
using Autodesk.Civil.IDDA.Data.Result.Exporters;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Windows.Forms;

namespace Autodesk.Civil.IDDA.Service
{
    public static class AnalysisReportExporter
    {
        /// <summary>
        /// Returned to the caller; folderName is set only on success and holds the folder actually
        /// created, which can differ from the requested name when a unique name was generated.
        /// </summary>
        public class ExportResult
        {
            public bool success { get; set; }
            public string? folderName { get; set; }
        }

        public static Dictionary<string, string> SelectFolderPath(string? currentPath)
        {
            // A null or deleted path falls back to the drawing path, so the dialog always opens at
            // an existing folder.
            string path = currentPath != null && Directory.Exists(currentPath) ? currentPath : Utils.GetDrawingPath();
            var result = new Dictionary<string, string> { { "folderPath", path } };
            var folderBrowser = new FolderBrowserDialog
            {
                InitialDirectory = path,
                Description = Resources.Resources.DRAINAGE_ANALYSIS_SELECT_FOLDER_DIALOG_TITLE,
                UseDescriptionForTitle = true
            };

            // If the dialog is cancelled, the dictionary keeps the starting path, so callers
            // always get a usable "folderPath" entry.
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                string selectedPath = folderBrowser.SelectedPath;
                result["folderPath"] = selectedPath;
            }

            return result;
        }

        public static ReportPanelSettings GetReportPanelSettings()
        {
            string drawingPath = Utils.GetDrawingPath();
            var settingsJson = RegistryInteractor.LoadItem(RegistryInteractorEntry.DAReportPanelSettings);
            // A null result leads to fresh settings seeded with the drawing path.
            var settings = JsonConvert.DeserializeObject<ReportPanelSettings>(settingsJson);
            if (settings != null)
            {
                string folderPath = settings.exportPaths.folderPath;
                // An empty saved folder, or one that no longer exists, is replaced by the drawing
                // path while the other saved settings are kept.
                if (!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
                {
                    return settings;
                }
                else
                {
                    settings.exportPaths.folderPath = drawingPath;
                    return settings;
                }
            }
            else
            {
                // This nested initializer sets folderPath on the exportPaths object that
                // ReportPanelSettings already holds; it does not assign a new one.
                return new ReportPanelSettings { exportPaths = {
                    folderPath = drawingPath,
                }};
            }
        }

        // Export Summary Report
        public static ExportResult ExportResultSummaryReport(string payload, Data.AnalysisModel.Autodesk_aec_water_payload_idda_input_1_0_1 input)
        {
            try
            {
                var exportData = JsonConvert.DeserializeObject<ExportReportData>(payload);

                if (exportData == null)
                {
                    Logger.LogError(Resources.Resources.FAILED_TO_DESERIALIZE_REPORT);
                    return new ExportResult { success = false };
                }
                
                // For example, three result entries with results selected give three files, while
                // results unselected give exactly one file whatever the list holds.
                int size = exportData.exportOptionsSelection.analysisResults ? exportData.resultExportData.Count() : 1;
                // Zero is only possible when results are selected and the result list is empty.
                if (size == 0)
                {
                    Logger.LogError(Resources.Resources.FAILED_TO_EXPORT_REPORT);
                    return new ExportResult { success = false };
                }
                
                string sourceFileName = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.Name);
                // The requested folder name may already exist, so GetUniqueDirectoryPath picks the
                // path that is actually created.
                string folderLocation = Utils.GetUniqueDirectoryPath(Path.Combine(exportData.exportPaths.folderPath,
                                                        exportData.exportPaths.folderName));
                Directory.CreateDirectory(folderLocation);
                
                // The reported name is the last segment of the created folder, so the caller sees
                // any renaming done for uniqueness.
                var doneFolderName = Path.GetFileName(folderLocation);
                
                // input data standalone
                var drainageSystem = input.DrainageSystems.ToList().First().Value;
                
                for (int i = 0; i < size; i++)
                {
                    // ExportXlsxFile disposes it after saving; the using disposes it when a step throws.
                    using var wb = new XLWorkbook();
                    // Even when results are not selected, entry i (entry 0 in that case) supplies
                    // the rainfall labels used by the criteria sheet and the file name.
                    var rainfallInfo = exportData.resultExportData[i].rainfallEventInfo;
                    
                    if (exportData.exportOptionsSelection.analysisCriteria)
                    {
                        AnalysisCriteriaExport.Export(wb, input.AnalysisCriteria, rainfallInfo,
                            InputTargetDimensionMap.GetAvailableDimensionMap(InputTargetDimensionMap.ObjectCategory.AnalysisCriteria));
                    }

                    if (exportData.exportOptionsSelection.inputData)
                    {
                        InputDataExport.Export(wb, drainageSystem);
                    }

                    if (exportData.exportOptionsSelection.analysisResults)
                    {
                        new ResultDataExport().Export(wb, exportData.resultExportData[i]);
                    }
                    
                    // For example, drawing "Site.dwg" with rainfall label "R1" and event label
                    // "E2" gives "Site_R1_E2.xlsx".
                    string fileName = $"{sourceFileName}_{rainfallInfo.RainfallLabel}_{rainfallInfo.EventLabel}.xlsx";
                    ExportXlsxFile(wb, folderLocation, fileName);
                }
                
                return new ExportResult { success = true, folderName = doneFolderName };
            }
            catch (Exception e)
            {
                // The exception message is appended to the localized prefix, and no partly written
                // files or folder are removed.
                Logger.LogError( Resources.Resources.FAILED_TO_EXPORT_REPORT + e.Message);
                return new ExportResult{ success = false };
            } 
        }
        
        /// <summary>
        /// Saves to folderLocation/fileName and then disposes the workbook, so the workbook cannot
        /// be used after this call.
        /// </summary>
        private static void ExportXlsxFile(XLWorkbook workbook, string folderLocation, string fileName)
        {
            workbook.SaveAs(Path.Combine(folderLocation, fileName));
            workbook.Dispose();
        }
    }
}
