/*
 * Exports one rainfall event's analysis results to an Excel file the user picks. The JSON payload
 * is deserialized, and a default file name is built from the drawing name and the rainfall and
 * event labels. An AutoCAD save dialog then opens in the last used folder from the registry, or on
 * the Desktop. The chosen path is made unique and its folder is remembered in the registry before
 * the data writes itself there. A cancelled dialog does nothing, and errors are logged, not
 * thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Data.Result.Exporters;
using Autodesk.Civil.IDDA.Resources;
using Autodesk.AutoCAD.Windows;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Service
{
    public static class AnalysisResultsExporter
    {
        public static void ExportDrainageResults(string payload)
        {
            try
            {
                var exportData = JsonConvert.DeserializeObject<ResultExportData>(payload);
                if (exportData == null)
                {
                    Logger.LogError(Resources.Resources.FAILED_TO_DESERIALIZE_RESULTS);
                    return;
                }

                string sourceFileName = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.Name);
                // Get Desktop path
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // Load last selected export path from registry, fallback to desktop path
                string lastSelectedPath = RegistryInteractor.LoadItem(RegistryInteractorEntry.DALastSelectedExportDirectory);
                // A null or empty registry value means no folder has been saved yet, so the
                // Desktop is used.
                string initialPath = string.IsNullOrEmpty(lastSelectedPath) ? desktopPath : lastSelectedPath;
                
                // Generate default filename with rainfall label and event label
                var rainfallInfo = exportData.rainfallEventInfo;
                var defaultFilename = $"{sourceFileName}_{rainfallInfo.RainfallLabel}_{rainfallInfo.EventLabel}_{Resources.Resources.DRAINAGE_ANALYSIS_EXPORT_RESULTS_FILENAME}";

                // The dialog is told not to warn about existing files; name clashes are resolved
                // afterwards by GetUniqueFilePath instead of by overwriting.
                var saveFileDialog = new SaveFileDialog(
                    Resources.Resources.DRAINAGE_ANALYSIS_EXPORT_RESULTS_TITLE,
                    initialPath + "\\" + defaultFilename,
                    "xlsx",
                    Resources.Resources.DRAINAGE_ANALYSIS_EXPORT_RESULTS_TITLE,
                    SaveFileDialog.SaveFileDialogFlags.DoNotWarnIfFileExist
                );

                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // If the chosen file already exists, a different free path is used, so
                    // existing files are not replaced.
                    var uniqueLocation = Utils.GetUniqueFilePath(saveFileDialog.Filename);
                    // Store the selected folder path not file path
                    string selectedFolderPath = Path.GetDirectoryName(uniqueLocation) ?? "";
                    // The folder is stored before the export runs, so it is remembered even if the
                    // export then fails.
                    RegistryInteractor.SaveItem(RegistryInteractorEntry.DALastSelectedExportDirectory, selectedFolderPath);
                    exportData.Export(uniqueLocation);
                }
            }
            catch (Exception e)
            {
                Logger.LogError(Resources.Resources.FAILED_TO_EXPORT_RESULT + e.Message);
            }
        }
    }
}
