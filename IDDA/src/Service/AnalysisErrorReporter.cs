#pragma warning disable CS8618

using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Client;
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA.Service
{
    using Resources = Autodesk.Civil.IDDA.Resources.Resources;

    /// <summary>
    /// Utility to store the analysis error log during analysis and save them for diagnostics.
    /// </summary>
    internal static class AnalysisErrorReporter
    {
        private static IPCCode? errorCode;
        private static string errorLog;

        /// <summary>
        /// Clear the error code and error log that should be saved by SaveErrorLog.
        /// </summary>
        public static void ClearErrorLog()
        {
            errorCode = null;
            errorLog = String.Empty;
        }

        /// <summary>
        /// Store the error code and error log to be saved by SaveErrorLog.
        /// </summary>
        /// <remarks>
        /// Typically the caller should call ClearErrorLog before an analysis run.
        /// </remarks>
        /// <param name="_errorCode">Error code returned by analysis</param>
        /// <param name="_errorLog">Error log returned by analysis</param>
        public static void StoreErrorLog(IPCCode _errorCode, string _errorLog)
        {
            errorCode = _errorCode;
            errorLog = _errorLog;
        }

        /// <summary>
        /// Returns true only when the user confirmed the dialog and the file was written. It
        /// returns false when no error is stored, the dialog is cancelled, or the save throws
        /// (which is logged).
        /// </summary>
        public static bool SaveErrorLog()
        {
            if (!errorCode.HasValue)
            {
                return false;
            }

            object? log = null;
            try
            {
                // A JSON-object log is embedded as an object. Anything else, including an empty
                // string, throws here and is stored as raw text.
                log = Newtonsoft.Json.Linq.JObject.Parse(errorLog ?? "");
            }
            catch (JsonReaderException)
            {
                log = errorLog;
            }
            try
            {
                var exportObj = new Dictionary<string, object>() { { "errorCode", errorCode }, { "errorLog", log ?? "" } };
                var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\Downloads";
                // Hyphens replace colons in the time because colons are not allowed in Windows
                // file names.
                var dateString = DateTime.Now.ToString("yyyy-MM-ddTHH-mm-ss");
                var saveFileDialog = new Autodesk.AutoCAD.Windows.SaveFileDialog(Resources.DRAINAGE_ANALYSIS_SAVE_FAILED_RESULT_TITLE,
                    $"{folderPath}\\{Resources.DRAINAGE_ANALYSIS_ERROR_LOG}_{dateString}",
                    "json",
                    Resources.DRAINAGE_ANALYSIS_SAVE_FAILED_RESULT_TITLE,
                    Autodesk.AutoCAD.Windows.SaveFileDialog.SaveFileDialogFlags.DoNotWarnIfFileExist);
                // The dialog does not warn about existing files, so the chosen path is passed
                // through GetUniqueFilePath before writing.
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    File.WriteAllText(Utils.GetUniqueFilePath(saveFileDialog.Filename), JsonConvert.SerializeObject(exportObj));
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(Resources.ERROR_SAVING_FAILED_RESULT + ex.Message);
            }
            return false;
        }
    }
}
