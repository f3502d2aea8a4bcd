/*
 * Exports rainfall sets to .rain files and imports them from such files, choosing each file
 * through a Windows dialog and reporting progress to the web UI through WebInterop events. Each
 * operation sends a start event, then does the file work on a thread-pool task. Any failure is
 * mapped to an ExportImportError value, and a complete event then carries the same notification
 * object. The last folders used for export and for import are kept separately in static fields, so
 * the next dialog reopens there.
 */
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Service;

using Resources = Autodesk.Civil.IDDA.Resources.Resources;

    static class RainfallLibraryService
    {
        /// <summary>
        /// Created once when the class is first used and shared by every export and import call.
        /// </summary>
        private static IRainfallExport rainfallExport = RainfallExportFactory.Create();
        private static IRainfallImport rainfallImport = RainfallImportFactory.Create();

        /// <summary>
        /// Null until a dialog is first confirmed; while null, the dialogs open in the drawing's
        /// folder instead.
        /// </summary>
        private static string lastExportPath;
        private static string lastImportPath;

        /// <summary>
        /// Used without a dot both as DefaultExt and inside the filter pattern, giving *.rain.
        /// </summary>
        static readonly string extension = "rain";

        public static void ExportRainfallLibrary()
        {
            ExportRainfallSetInternal(Resources.DRAINAGE_ANALYSIS_EXPORT_RAINFALL_LIBRARY, null);
        }

        public static void ExportRainfallSet(string rainfallId)
        {
            ExportRainfallSetInternal(Resources.DRAINAGE_ANALYSIS_EXPORT_RAINFALL_SET, rainfallId);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it: control returns to the caller at the
        /// first await while the file is read and imported in the background. A cancelled dialog
        /// does nothing and sends no events.
        /// </summary>
        public static async void ImportRainfallLibrary(bool overwriteData)
        {
            var drawingPath = Utils.GetDrawingPath();

            var initialPath = lastImportPath ?? drawingPath;

            var fileDialog = new OpenFileDialog
            {
                InitialDirectory = initialPath,
                DefaultExt = extension,
                Title = Resources.DRAINAGE_ANALYSIS_IMPORT_RAINFALL_LIBRARY,
                Filter =
                    $"{Resources.DRAINAGE_ANALYSIS_RAINFALL_LIBRARY_FILE} (*.{extension})|*.{extension}",
            };

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                var importNotificationInfo = new ExportImportNotificationInfo
                {
                    filename = Path.GetFileName(fileDialog.FileName),
                    success = true,
                };

                WebInterop.acjsInvokeAsync(
                "RM.Event.OnImportStart",
                JsonConvert.SerializeObject(importNotificationInfo)
                );

                try
                {
                    // Reading and importing run off the calling thread, and ConfigureAwait(false)
                    // lets the rest of the method, including the completion events, continue
                    // without returning to the original context.
                    await Task.Run(() =>
                    {
                        var fileContent = File.ReadAllText(fileDialog.FileName);

                        rainfallImport.ImportRainfallSets(fileContent, overwriteData);
                    }).ConfigureAwait(false);
                }
                catch (RainfallMigrationException)
                {
                    // Each failure sets success to false and picks one error code; the UI learns
                    // of it only through the OnImportComplete event below.
                    importNotificationInfo.success = false;
                    importNotificationInfo.error = ExportImportError.VersionMismatch;
                }
                catch (RainfallImportException)
                {
                    importNotificationInfo.success = false;
                    importNotificationInfo.error = ExportImportError.IncorrectData;
                }
                catch (UnauthorizedAccessException)
                {
                    importNotificationInfo.success = false;
                    importNotificationInfo.error = ExportImportError.InsufficientReadPermissions;
                }
                catch (IOException)
                {
                    importNotificationInfo.success = false;
                    importNotificationInfo.error = ExportImportError.FileInUse;
                }
                catch (Exception e) when (e is NetworkInformationException or WebException)
                {
                    importNotificationInfo.success = false;
                    importNotificationInfo.error = ExportImportError.ImportNetworkDriveUnreachable;
                }
                catch (Exception e)
                {
                    Logger.LogError("Failed to export file: " + e.Message);
                    importNotificationInfo.success = false;
                    importNotificationInfo.error = ExportImportError.Unknown;
                }

                // Updated whether or not the import succeeded, so the folder of a failed file is
                // still remembered.
                lastImportPath = Path.GetDirectoryName(fileDialog.FileName);

                WebInterop.acjsInvokeAsync(
                    "RM.Event.OnImportComplete",
                    JsonConvert.SerializeObject(importNotificationInfo)
                );

                if (importNotificationInfo.success)
                {
                    // Only a successful import tells the UI to refresh its library; the payload is
                    // the JSON form of an empty string.
                    WebInterop.acjsInvokeAsync("RainfallLibraryUpdated", JsonConvert.SerializeObject(""));
                }
            }
        }

        /// <summary>
        /// Shared by both export entry points: a null rainfallId exports the whole library,
        /// otherwise only that set.
        /// </summary>
        private static async void ExportRainfallSetInternal(string dialogTitle, string rainfallId)
        {
            var drawingPath = Utils.GetDrawingPath();

            var initialPath = lastExportPath ?? drawingPath;

            var fileDialog = new SaveFileDialog
            {
                InitialDirectory = initialPath,
                DefaultExt = extension,
                Title = dialogTitle,
                Filter =
                    $"{Resources.DRAINAGE_ANALYSIS_RAINFALL_LIBRARY_FILE} (*.{extension})|*.{extension}",
            };
            var dialogResult = fileDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // pathname falls back to the Documents folder when the chosen path has no
                // directory part; it only feeds the notification, not where the file is written.
                var exportNotificationInfo = new ExportImportNotificationInfo
                {
                    filename = Path.GetFileName(fileDialog.FileName),
                    pathname = Path.GetDirectoryName(fileDialog.FileName) ?? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                    success = true,
                };

                WebInterop.acjsInvokeAsync(
                "RM.Event.OnExportStart",
                JsonConvert.SerializeObject(exportNotificationInfo)
                );

                try
                {

                    await Task.Run(() =>
                    {
                        // For example, rainfallId "abc" exports new[] { "abc" }, while null calls
                        // the overload that takes no arguments.
                        var rainfallLibrary = rainfallId != null ? rainfallExport.ExportRainfallSets(new[] { rainfallId }) : rainfallExport.ExportRainfallSets();

                        // The serialized library is written to the dialog's file name after that
                        // name passes through Utils.GetFileWithExtension with the rain extension.
                        File.WriteAllText(Utils.GetFileWithExtension(fileDialog.FileName, extension),
                            JsonConvert.SerializeObject(rainfallLibrary));
                    }).ConfigureAwait(false);
                }
                catch (UnauthorizedAccessException)
                {
                    exportNotificationInfo.success = false;
                    exportNotificationInfo.error = ExportImportError.InsufficientWritePermissions;
                }
                catch (IOException e) when (e.HResult == -2147024784)
                {
                    // This filtered IOException branch comes before the general one, so that one
                    // HResult is reported as insufficient disk space and every other IOException
                    // as file in use.
                    exportNotificationInfo.success = false;
                    exportNotificationInfo.error = ExportImportError.InsufficientDiskSpace;
                }
                catch (IOException)
                {
                    exportNotificationInfo.success = false;
                    exportNotificationInfo.error = ExportImportError.FileInUse;
                }
                catch (Exception e) when (e is NetworkInformationException or WebException)
                {
                    // WebException and NetworkInformationException are not IOExceptions, so they
                    // reach this filter instead of the branches above.
                    exportNotificationInfo.success = false;
                    exportNotificationInfo.error = ExportImportError.ExportNetworkDriveUnreachable;
                }
                catch (Exception e)
                {
                    Logger.LogError(Resources.FAILED_TO_EXPORT_FILE + e.Message);
                    exportNotificationInfo.success = false;
                    exportNotificationInfo.error = ExportImportError.Unknown;
                }

                lastExportPath = Path.GetDirectoryName(fileDialog.FileName);

                WebInterop.acjsInvokeAsync(
                    "RM.Event.OnExportComplete",
                    JsonConvert.SerializeObject(exportNotificationInfo)
                );
            }
        }
        
        public struct ImportInput
        {
            public bool overwriteData { get; set; }
        }

        /// <summary>
        /// Serialized as the payload of every start and complete event; error stays null while
        /// success is true, and pathname is set only for exports.
        /// </summary>
        struct ExportImportNotificationInfo
        {
            public string filename { get; set; }
            public string pathname { get; set; }
            public bool success { get; set; }
            public ExportImportError? error { get; set; }
        }
    }
