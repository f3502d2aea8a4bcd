/*
 * Gathers static helpers used by the drainage commands and web windows: picking one drainage
 * object from the pickfirst set or a prompt, reporting theme, language and unit system, building
 * the web UI address, writing analysis data and network counts to the log, shaping JSON replies
 * for IPC, making free file and folder names, highlighting network entities, and opening help,
 * folders and links. Most methods stand alone, with a few chains such as SelectDrainageObject
 * through GetDrainageObjectFromSelection to GetDrainageObjectFromObjects, the IPC reply builders
 * feeding ApiResponseToIPC, and OpenHelp reading GetHelpBaseUrl.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Collections.Generic;
using System.Globalization;

// Autocad
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using Acdb = Autodesk.AutoCAD.DatabaseServices;
using Acsm = Autodesk.AutoCAD.ApplicationServices;
using Acedi = Autodesk.AutoCAD.EditorInput;

// Civil
using Part = Autodesk.Civil.DatabaseServices.Part;

// Acad Ms Shims

using Autodesk.AutoCAD.Runtime;

using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.Result;
using static Autodesk.Civil.IDDA.Data.Result.AnalysisStatus;
using Autodesk.Civil.IDDA.Data.Utils;
using Autodesk.Civil.IDDA.Resources;
using Autodesk.Civil.IDDA.UI;

using ClosedXML.Excel;

using Microsoft.Win32;

using Newtonsoft.Json;

namespace Autodesk.Civil.IDDA
{
    public static class Utils
    {
        public enum ApplicationType
        {
            DrainageAnalysis,
            RainfallManager
        }
        public delegate void LogAnalysisDataIntoFileDelegate(string content, string analysisId, string fileName);

        /// <summary>
        /// Prefers the pickfirst set and prompts only when it holds no acceptable first object;
        /// returns ObjectId.Null if the prompt is cancelled or fails.
        /// </summary>
        public static Acdb.ObjectId SelectDrainageObject()
        {
            Acdb.ObjectId entityId = GetDrainageObjectFromSelection();
            if (entityId.IsNull)
            {
                var editor = Acap.DocumentManager.MdiActiveDocument.Editor;
                // Clears the pickfirst set, which held nothing usable, before prompting.
                editor.SetImpliedSelection(Array.Empty<Acdb.ObjectId>());
                Acedi.PromptEntityOptions opts = new Acedi.PromptEntityOptions("\n" + Resources.Resources.PROMPT_TO_PICK_DRAINAGE_OBJECT);
                opts.SetRejectMessage("\n" + Resources.Resources.REJECT_OBJECT_NOT_DRAINAGE_OBJECT + "\n");
                // With exactMatch false, subclasses of each listed type are accepted; the prompt
                // also takes channels, which the pickfirst check does not, so a preselected
                // channel leads here.
                opts.AddAllowedClass(typeof(Part), false);
                opts.AddAllowedClass(typeof(Civil.DatabaseServices.Catchment), false);
                opts.AddAllowedClass(typeof(Civil.DatabaseServices.StormWaterControl), false);
                opts.AddAllowedClass(typeof(Civil.DatabaseServices.Channel), false);
                Acedi.PromptEntityResult res = editor.GetEntity(opts);
                if (res.Status == Acedi.PromptStatus.OK) entityId = res.ObjectId;
            }

            return entityId;
        }

        private static Acdb.ObjectId GetDrainageObjectFromSelection()
        {
            // Any status other than OK, such as an empty pickfirst set, yields ObjectId.Null and
            // sends the caller to the prompt.
            var selRes = Acap.DocumentManager.MdiActiveDocument.Editor.SelectImplied();
            if (selRes.Status != Acedi.PromptStatus.OK) return Acdb.ObjectId.Null;

            return GetDrainageObjectFromObjects(selRes.Value.GetObjectIds());
        }

        private static Acdb.ObjectId GetDrainageObjectFromObjects(Acdb.ObjectId[] objects)
        {
            // Only the first id is tested: it must derive from Part, be exactly the Catchment
            // class, or derive from StormWaterControl; an empty array gives ObjectId.Null.
            if (objects.Length < 1
                || (!objects[0].ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Part)))
                    && objects[0].ObjectClass != RXObject.GetClass(typeof(Civil.DatabaseServices.Catchment))
                    && !objects[0].ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Civil.DatabaseServices.StormWaterControl)))))
            {
                return Acdb.ObjectId.Null;
            }

            // Extra selected objects are ignored with a warning, even if they are drainage
            // objects; the ?? guards against a missing resource string.
            if (objects.Length > 1)
            {
                Logger.LogWarn(Resources.Resources.ONLY_ACCEPT_FIRST_SELECTED_OBJECT ?? "");
            }

            return objects[0];
        }

        public static string GetTheme()
        {
            // COLORTHEME value 1 maps to light; any other value, or a missing variable, gives
            // dark.
            var variable = Acap.UIBindings.SystemVariables["COLORTHEME"];
            if (variable != null && (short)variable.Value == 1)
            {
                return "light";
            }
            return "dark";
        }

        public static string GetLanguage()
        {
            return System.Globalization.CultureInfo.CurrentUICulture.Name;
        }

        public static string GetUnitSystem()
        {
            // Metric drawings give metric; otherwise IsInternationalFoot chooses between imperial
            // and imperial-us.
            if (UnitConversion.GetDrawingUnit() == Civil.Settings.DrawingUnitType.Metric)
            {
                return "metric";
            }

            return UnitConversion.IsInternationalFoot() ? "imperial" : "imperial-us";
        }

        /// <summary>
        /// Each folder ends in a slash so it can be joined to the target folder by plain string
        /// concatenation; an unknown value throws NotSupportedException.
        /// </summary>
        private static string GetApplicationFolder(ApplicationType applicationType)
        {
            switch (applicationType)
            {
                case ApplicationType.DrainageAnalysis:
                    return "drainage-analysis/";
                case ApplicationType.RainfallManager:
                    return "rainfall-manager/";
                default:
                    throw new NotSupportedException("Not supported application");
            }
        }

        /// <summary>
        /// When IDDA_WEBUI_LOCALHOST_PORT is set, a local HTTP address is returned and
        /// applicationType and rainfallId are ignored. Otherwise the page is index.html under the
        /// assembly folder, then the IDDA_WEBUI_PROD_FOLDER value or web-ui/, then the application
        /// folder. For RainfallManager with no environment variables and rainfallId r1, that is
        /// &lt;assembly folder&gt;\web-ui/rainfall-manager/index.html as a file URI with query
        /// rainfallId=r1.
        /// </summary>
        public static Uri GetWebUIUri(ApplicationType applicationType, string rainfallId)
        {
            var port = Environment.GetEnvironmentVariable("IDDA_WEBUI_LOCALHOST_PORT");
            if (string.IsNullOrEmpty(port))
            {
                var targetFolder = Environment.GetEnvironmentVariable("IDDA_WEBUI_PROD_FOLDER");
                if (string.IsNullOrEmpty(targetFolder))
                {
                    targetFolder = "web-ui/";
                }

                var applicationFolder = GetApplicationFolder(applicationType);

                var indexFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), targetFolder + applicationFolder, "index.html");
                var uriBuilder = new UriBuilder($@"file:///{Uri.UnescapeDataString(indexFile)}");
                if (!string.IsNullOrEmpty(rainfallId))
                {
                    uriBuilder.Query = $"rainfallId={rainfallId}";
                }
                return uriBuilder.Uri;
            }

            return new Uri("http://localhost:" + port);
        }

        /// <summary>
        /// Same lookup with no rainfallId, so a file URI carries no query.
        /// </summary>
        public static Uri GetWebUIUri(ApplicationType applicationType)
        {
            return GetWebUIUri(applicationType, null);
        }

        /// <summary>
        /// Writes content to &lt;temp&gt;\IDDA\&lt;analysisId&gt;\&lt;fileName&gt; only when
        /// logging is enabled and all three arguments are non-empty, overwriting any existing file.
        /// For analysisId a1 and fileName input.json the path is &lt;temp&gt;\IDDA\a1\input.json.
        /// </summary>
        public static void LogAnalysisDataIntoFile(string content, string analysisId, string fileName)
        {
            // Every exception, from folder creation or writing, is swallowed so logging never
            // interrupts the caller.
            try
            {
                // Skip if the log flag is off
                if (!Logger.IsLogEnabled())
                {
                    return;
                }

                if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(analysisId) || string.IsNullOrEmpty(fileName))
                {
                    return;
                }
                // Each folder level is created when missing, so the first write for a new
                // analysisId succeeds.
                var IDDATempDir = Path.Combine(Path.GetTempPath(), "IDDA");
                if (!Directory.Exists(IDDATempDir))
                {
                    Directory.CreateDirectory(IDDATempDir);
                }

                var analysisTempDir = Path.Combine(IDDATempDir, analysisId);
                if (!Directory.Exists(analysisTempDir))
                {
                    Directory.CreateDirectory(analysisTempDir);
                }

                string filePath = Path.Combine(analysisTempDir, fileName);

                File.WriteAllText(filePath, content);
                Logger.LogInfo(Resources.Resources.LOG_ANALYSIS_DATA + filePath);
            }
            catch (System.Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Logs counts for the last network in reader.DS.drainageNetworks only; with no networks it
        /// falls back to a new DrainageNetwork instance.
        /// </summary>
        public static void LogDrainageSystemInfo(DrainageSystemReader reader)
        {
            if (!Logger.IsLogEnabled())
            {
                return;
            }
            Logger.LogInfo(Resources.Resources.DRAINAGE_OBJECTS_ANALYSIS);

            DrainageNetwork network;
            if (reader.DS.drainageNetworks.Count > 0)
            {
                network = reader.DS.drainageNetworks[reader.DS.drainageNetworks.Count - 1];
            }
            else
            {
                network = new DrainageNetwork();
            }
            Logger.LogInfo(Resources.Resources.PIPE_COUNT + network.connections.Count);

            Logger.LogInfo(Resources.Resources.STRUCTURE_COUNT + network.structures.Count);

            Logger.LogInfo(Resources.Resources.CATCHMENT_COUNT + network.inflows.Count);

            string pondInfo = Resources.Resources.POND_COUNT + network.stormWaterControls.Count;
            string facilityList = string.Empty;
            if (network.stormWaterControls.Count == 0)
            {
                facilityList += Resources.Resources.NONE;
            }
            else
            {
                StringBuilder pondList = null;
                if (network.stormWaterControls.Count > 0)
                {
                    // Names are read through the database's existing top transaction; when none is
                    // open, tran is null, every ent is null and no names are listed.
                    Acdb.Transaction tran = network.stormWaterControls[0].oid.Database.TransactionManager.TopTransaction;
                    foreach (var (_, ent) in network.stormWaterControls.Cast<StormWaterControl>().Select(swc =>
                        new { swc, ent = tran?.GetObject(swc.oid, Acdb.OpenMode.ForRead) as Civil.DatabaseServices.Entity })
                        .Select(item => (item.swc, item.ent)))
                    {
                        // Items that do not open as a Civil entity contribute no name.
                        if (ent == null) continue;
                        // The first name starts the builder and later ones are joined with a
                        // comma, giving P1, P2 for two ponds so named.
                        if (pondList != null)
                        {
                            pondList.AppendFormat(", {0}", ent.Name);
                        }
                        else
                        {
                            pondList = new StringBuilder(ent.Name);
                        }
                    }
                }

                if (pondList != null)
                {
                    facilityList = pondList.ToString();
                }
            }

            // Two ponds P1 and P2 give POND_COUNT followed by 2 (P1, P2); zero ponds give 0
            // followed by the NONE text in brackets; ponds whose names were all skipped give the
            // count alone.
            if (!string.IsNullOrEmpty(facilityList))
            {
                pondInfo += " (" + facilityList + ")";
            }

            Logger.LogInfo(pondInfo);
        }

        /// <summary>
        /// Display message box
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="caption"></param>
        /// <param name="image"></param>
        public static void ShowMessageBox(string msg, string caption, MessageBoxImage image)
        {
            // Default button to OK
            MessageBox.Show(msg, caption, MessageBoxButton.OK, image);
        }

        /// <summary>
        /// Builds a JSON object with retCode and retValue; a null retValue is written as an empty
        /// string.
        /// </summary>
        public static string ReturnIPCResponse(IPCCode code, object retValue = null)
        {
            return JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                        { "retCode", code },
                        { "retValue", retValue ?? "" }
            });
        }

        /// <summary>
        /// Same shape as ReturnIPCResponse, but the second key is retErrorString.
        /// </summary>
        public static string ReturnIPCError(IPCCode code, object retErrorString = null)
        {
            return JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                        { "retCode", code },
                        { "retErrorString", retErrorString ?? "" }
            });
        }

        /// <summary>
        /// A non-null Message marks an error. Message and Data are serialized first, then passed as
        /// retErrorString, so the outer JSON holds them as an escaped string rather than a nested
        /// object. Without a Message, Data goes out as retValue.
        /// </summary>
        public static string ApiResponseToIPC(ApiResponse apiResponse)
        {
            if (apiResponse.Message != null)
            {
                Dictionary<string, object> retErrorValue = new Dictionary<string, object>
                {
                            { "message", apiResponse.Message },
                            { "detail", apiResponse.Data }
                };

                return Utils.ReturnIPCError(apiResponse.Code, JsonConvert.SerializeObject(retErrorValue));
            }
            else
            {
                return Utils.ReturnIPCResponse(apiResponse.Code, apiResponse.Data);
            }
        }

        /// <summary>
        /// True only when the named service is registered in SystemObjects.ServiceDictionary; Main
        /// gates ribbon setup and logging on this.
        /// </summary>
        public static bool CheckRequiredModules()
        {
            return SystemObjects.ServiceDictionary.Contains("BelretecStormWaterControl130");
        }

        /// <summary>
        /// Returns filePath unchanged if no file exists there; otherwise tries name(1), name(2) and
        /// so on before the extension. With report.xlsx and report(1).xlsx both present, the result
        /// is report(2).xlsx.
        /// </summary>
        public static string GetUniqueFilePath(string filePath)
        {
            if (File.Exists(filePath))
            {
                string directory = Path.GetDirectoryName(filePath) ?? "";
                string fileNameWithoutExt = Path.GetFileNameWithoutExtension(filePath);
                string extension = Path.GetExtension(filePath);
                int counter = 1;
                while (File.Exists(Path.Combine(directory, $"{fileNameWithoutExt}({counter}){extension}")))
                {
                    counter++;
                }
                return Path.Combine(directory, $"{fileNameWithoutExt}({counter}){extension}");
            }
            return filePath;
        }

        /// <summary>
        /// Like GetUniqueFilePath but for folders and with a space before the counter: if out
        /// exists the first candidate is out (1), and the post-increment moves to 2 only when that
        /// also exists.
        /// </summary>
        public static string GetUniqueDirectoryPath(string basePath)
        {
            if (!Directory.Exists(basePath))
            {
                return basePath;
            }

            int counter = 1;
            string newPath;
            do
            {
                newPath = $"{basePath} ({counter++})";
            }
            while (Directory.Exists(newPath));

            return newPath;
        }

        /// <summary>
        /// Adds a leading dot to extension if missing, then appends it unless the path already ends
        /// in exactly that extension. The comparison is case-sensitive and nothing is replaced:
        /// a.XLSX with xlsx gives a.XLSX.xlsx, and a.txt with csv gives a.txt.csv.
        /// </summary>
        public static string GetFileWithExtension(string filePath, string extension)
        {
            if (!extension.StartsWith("."))
                extension = "." + extension;
            if (Path.GetExtension(filePath) != extension)
                return filePath + extension;
            return filePath;
        }

        /// <summary>
        /// Opens a read-only transaction on the working database and sets highlighting on every
        /// model of every network the reader holds; it is never committed, since nothing is
        /// written.
        /// </summary>
        public static void HighlightDrainageSystem(DrainageSystemReader reader, bool highlight)
        {
            using (Acdb.Transaction tr = Acdb.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (DrainageNetwork drainageNetwork in reader.DS.drainageNetworks)
                {
                    foreach (var model in drainageNetwork.getAllModels())
                    {
                        // Model may be deleted since loaded
                        if (!model.oid.IsValid || model.oid.IsErased)
                        {
                            continue;
                        }

                        // Objects from another database cannot be opened in this transaction, so
                        // they are skipped; an object that is not an Acdb.Entity yields null and
                        // the ?. call passes it over.
                        if (Acdb.HostApplicationServices.WorkingDatabase == model.oid.Database)
                        {
                            Acdb.Entity acdbEnt = tr.GetObject(model.oid, Acdb.OpenMode.ForRead) as Acdb.Entity;
                            if (highlight)
                            {
                                acdbEnt?.Highlight();
                            }
                            else
                            {
                                acdbEnt?.Unhighlight();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the product registry key or its HelpBaseURL value is missing.
        /// </summary>
        public static string GetHelpBaseUrl()
        {
            // Get the HelpBaseURL path from the Registry
            using (RegistryKey productKey = Registry.LocalMachine.OpenSubKey(Acdb.HostApplicationServices.Current.MachineRegistryProductRootKey))
            {
                return productKey?.GetValue("HelpBaseURL")?.ToString();
            }
        }

        /// <summary>
        /// A base URL containing staging, matched case-sensitively, adds a -staging suffix to the
        /// help host; language fills both the path and the pl query value, and contextId selects
        /// the topic. A missing registry value leaves the suffix empty.
        /// </summary>
        public static void OpenHelp(string language, string contextId)
        {
            string helpBaseUrl = GetHelpBaseUrl();
            string env = "";
            // Check if the URL is staging
            if (helpBaseUrl != null)
            {
                env = helpBaseUrl.Contains("staging") ? "-staging" : "";
            }
            Acsm.Application.InvokeHelp($"https://help{env}.autodesk.com/view/CIV3D/2026/{language}/?contextId={contextId}&pl={language}", null);
        }

        /// <summary>
        /// Starts Explorer on path only when the directory exists; otherwise nothing happens.
        /// </summary>
        public static void OpenFolder(string path)
        {
            if (Directory.Exists(path))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = "explorer.exe",
                    Arguments = path,
                    UseShellExecute = true
                });
            }
        }

        public static void OpenLink(string link)
        {
            Acsm.Application.InvokeHelp(link, null);
        }

        /// <summary>
        /// True when any error in analysisCriteria, drainageNetworks or schema has a type listed in
        /// DEV_ERRORS; a null status, list, entry or error counts as no match.
        /// </summary>
        public static bool HasDevError(ValidationStatus validationStatus)
        {
            bool hasError = false;
            string[] DEV_ERRORS =
            {
                "JSON failed schema",
                "Zero Value Missing",
                "Non-Zero Beginning"
            };
            Func<ErrorsWarnings, bool> hasDevError = errors =>
                errors?.errors?.Any(error => DEV_ERRORS.Contains(error?.error?.type)) ?? false;

            if (validationStatus == null)
            {
                return false;
            }

            hasError |= hasDevError(validationStatus.analysisCriteria);
            hasError |= hasDevError(validationStatus.drainageNetworks);
            hasError |= hasDevError(validationStatus.schema);
            return hasError;
        }

        /// <summary>
        /// An unsaved drawing has no folder, so My Documents is returned; otherwise the drawing
        /// file's directory.
        /// </summary>
        public static string GetDrawingPath()
        {
            // if the drawing is not saved, return default folder.
            if (!Acsm.Core.Application.DocumentManager.CurrentDocument.IsNamedDrawing)
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            return Path.GetDirectoryName(Acsm.Core.Application.DocumentManager.CurrentDocument.Name);
        }
    }
}
