/*
 * Hosts the drainage-analysis command, the rainfall-manager command and the callbacks that the
 * analysis and rainfall web pages invoke. The command picks a drainage object, loads the connected
 * system into the shared static reader, attaches drawing event handlers and opens the analysis
 * window. From then on, each callback reads or refreshes that same reader, so its contents are the
 * single picture of the system the pages see. Validation and analysis runs are started here, can
 * be cancelled through shared token sources, and report timing and outcome through the
 * AdpTrackValidationAnalysis fields, which validation writes and analysis later reads. Most
 * callbacks answer with a JSON object whose retCode field is 0 on success.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Mgd;
using System.Diagnostics;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.IDDA.Client;
using AnalysisStatus = Autodesk.Civil.IDDA.Client.DrainageWaypoints.AnalysisStatus;
using ValidationResult = Autodesk.Civil.IDDA.Client.DrainageWaypoints.ValidationResult;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.Result;
using Autodesk.Civil.IDDA.Data.RainfallManagement;
using Autodesk.Civil.IDDA.Data.RainfallManagement.Service;
using Autodesk.Civil.IDDA.Service;
using Autodesk.Civil.IDDA.UI;
using Autodesk.Civil.IDDA.Data.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Net.Http;
using System.Security.AccessControl;
using Autodesk.AutoCAD.Windows.Data;
using System;
using Autodesk.AutoCAD.Internal.Windows;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Resources;
using System.Windows;
using MessageBox = System.Windows.MessageBox;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = System.Exception;
using DataUtils = Autodesk.Civil.IDDA.Data.Utils.Utils;
using Pond = Autodesk.Civil.DatabaseServices.Pond;
using Microsoft.Win32;

namespace Autodesk.Civil.IDDA.Command
{

    /// <summary>
    /// All members are static, so every document and both dialogs share one reader, one pending
    /// update target and one pair of cancellation sources for the lifetime of the process.
    /// </summary>
    public class AnalysisCommand
    {
        /// <summary>
        /// Both services are created once when the type is first used and then serve every request
        /// from the rainfall and analysis-criteria pages.
        /// </summary>
        private static IRainfallService rainfallManager = RainfallServiceFactory.Create();
        private static IAnalysisCriteriaService analysisCriteriaManager = AnalysisCriteriaServiceFactory.Create();

        /// <summary>
        /// Holds the drainage system most recently read from the drawing; it is cleared and
        /// refilled by DrainageAnalysis and OnCommandEnded, and the callbacks read its DS property.
        /// </summary>
        static DrainageSystemReader gDrainageSystemReader = new DrainageSystemReader();

        //used to store entityId to update. Used when an object is deleted and an analysis is still ongoing
        private static ObjectId entityToUpdate = ObjectId.Null;
        /// <summary>
        /// Public so that other code can reach it; DrainageAnalysis calls CreateControl on it each
        /// time the command starts.
        /// </summary>
        public static readonly System.Windows.Forms.Control SyncCtrl = new System.Windows.Forms.Control();
        /// <summary>
        /// Set when a run starts and set back to null in that run's finally block; CancelAnalysis
        /// only cancels a run whose source is still non-null.
        /// </summary>
        private static CancellationTokenSource analysisTokenSource = null;
        private static CancellationTokenSource validationTokenSource = null;

        /// <summary>
        /// Uses the analysis-failure title for every message, whatever the message text is.
        /// </summary>
        private static void ShowErrorMessageBox(string msg)
        {
            MessageBox.Show(msg, Resources.Resources.ANALYSIS_FAILURE, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Execute a drainage system analysis. The function will open
        /// a modeless dialog to let user perform analysis and review results
        /// </summary>
        [CommandMethod("DrainageIntegration", "BelretecDrainageAnalysis", "CMD_DRAINAGE_ANALYSIS",
            CommandFlags.Redraw)]
        public static void DrainageAnalysis()
        {
            // Forces the control's handle to be created on the thread that runs the command.
            SyncCtrl.CreateControl();

            //check if we are missing modules
            if (!Utils.CheckRequiredModules())
            {
                return;
            }

            // Only NotSupportedException is caught below, and it is reported on the command line;
            // any other exception leaves the command.
            try
            {
                //reset analysis id used for analysis reference
                AnalysisService.ResetAnalysisId();
                // Both ids are reset before the user picks, so a new session does not reuse
                // references from an earlier system.
                ValidationService.ResetValidationId();

                //capture mouse click and check if it is a valid pipe networks
                ObjectId pickedId = Utils.SelectDrainageObject();
                // A null id or one without a database means the pick was cancelled or invalid, so
                // nothing is read and no window opens.
                if (pickedId.IsNull || pickedId.Database == null)
                {
                    return;
                }

                // Highlighting is switched off while the reader still holds the previous system;
                // clearing the reader first would leave the old system highlighted.
                Utils.HighlightDrainageSystem(gDrainageSystemReader, false);

                //read system from database
                gDrainageSystemReader.clearReader();
                // Reads every element connected to the picked object, which is why any connected
                // object can serve as the seed.
                gDrainageSystemReader.readFromDatabase(pickedId);

                //reset stored object used to update analysis results. See OnCommandEnded and Database_ObjectModified
                entityToUpdate = ObjectId.Null;

                //add some logging for function debugging purpose
                Utils.LogDrainageSystemInfo(gDrainageSystemReader);
                //add the analysis input to the reader
                gDrainageSystemReader.DS.analysisCriteria = DrainageSiteMapping.convertAnalysisCriteria(new Data.AnalysisCriteria.AnalysisCriteria());

                //migrate user rainfall + check if there is second drainage block and throw an exception in this case
                IRainfallMigration migration = RainfallMigrationFactory.Create();
                // Runs before the handlers are attached and the window opens, so a migration
                // failure leaves no handlers attached and no window open.
                migration.MigrateRainfallData();

                //add potential active event listener
                Application.DocumentManager.MdiActiveDocument.Database.ObjectModified +=
                    new ObjectEventHandler(Database_ObjectModified);
                // The ObjectModified, CommandEnded and ObjectErased handlers work as a pair of
                // stages: the database handlers only record one entity, and OnCommandEnded
                // re-reads the system once the command that changed the drawing has finished.
                Application.DocumentManager.MdiActiveDocument.CommandEnded +=
                    new CommandEventHandler(OnCommandEnded);
                Application.DocumentManager.MdiActiveDocument.Database.ObjectErased +=
                    new ObjectErasedEventHandler(Database_ObjectErased);
                // The source is local and is not stored, so CancelAnalysis cannot reach this
                // token.
                var cancelTokenSource = new CancellationTokenSource();
                NetworkMonitor.StartMonitoring(cancelTokenSource.Token);

                //open analysis window
                Utils.HighlightDrainageSystem(gDrainageSystemReader, true);
                // The window calls this delegate when it returns to its clean state, which
                // switches the highlight off again.
                AnalysisWindow.OnCleanState = OnAnalysisWindowCleanState;
                AnalysisWindow.Open();
            }
            catch (NotSupportedException ex)
            {
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(ex.Message);
            }
        }

        //store rainfallId when show rainfall needs the rainfall manager to be open
        // has no effect when the rainfall manager is already visible
        private static String rainfallIdToOpen = null;
        //open rainfall manager modeless dialog
        //this function can be triggered by a button from the analysis page of the dialog
        //if the rainfall dialog window is already there, open it, otherwise create a new one.
        [CommandMethod("DrainageIntegration", "BelretecRainfallManager", "CMD_RAINFALL_MANAGER",
            CommandFlags.Redraw)]
        public static void RainfallManager()
        {
            // The stored id is read and then cleared, so it is used for one opening only; a later
            // plain call opens the dialog without a preselected rainfall.
            String id = rainfallIdToOpen;
            rainfallIdToOpen = null;
            //migrate user rainfall + check if there is second drainage block and throw an exception in this case
            IRainfallMigration migration = RainfallMigrationFactory.Create();
            migration.MigrateRainfallData();

            RainfallDialog.Open(id);
        }


        [CommandMethod("BelretecOpenDrainageAnalysisAboutBox")]
        public static void OpenDrainageAnalysisAboutBox()
        {
            // Nothing opens when the base address is null or only whitespace.
            string baseUrl = Utils.GetHelpBaseUrl();

            if (baseUrl != null)
            {
                baseUrl = baseUrl.Trim();

                if (baseUrl.Length > 0)
                {
                    // Uri combination replaces the last path segment of a base that has no
                    // trailing slash, so a base ending in a folder name would lose that folder
                    // without this slash.
                    if (!baseUrl.EndsWith('/'))
                    {
                        baseUrl = baseUrl + "/";
                    }

                    // If the current MarketVersion is null, which can always be the case for the Mac,
                    // use the last released version, to ensure something valid gets displayed.
                    string appVersion = HostApplicationServices.Current.releaseMarketVersion ?? "2026";

                    // The resource string is a format pattern whose placeholder receives the host
                    // release version.
                    Uri uriHelpUrl = new Uri(new Uri(baseUrl), string.Format(Resources.Resources.ABOUT_BOX_URL, appVersion));
                    OpenUrl(uriHelpUrl.AbsoluteUri);
                }
            }
        }

        /// <summary>
        /// UseShellExecute must be true for a URL to be handed to the system's default handler
        /// rather than started as an executable; null or empty input is ignored.
        /// </summary>
        private static void OpenUrl(string url)
        {
            if (url != null && url.Length > 0)
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Is called when an object is deleted in the drawing.
        /// collect object id from deleted object if it's connected
        /// So that it can be used later by analysis
        ///
        /// This event is canceled when the window is destroyed.
        /// </summary>
        /// <param name="sender">who send the event</param>
        /// <param name="e">object which was deleted</param>
        private static void Database_ObjectErased(object sender, Autodesk.AutoCAD.DatabaseServices.ObjectErasedEventArgs e)
        {
            // Once the window is closed, the next erase event detaches this handler; that event is
            // still processed below.
            if (!AnalysisWindow.Visible)
            {
                Application.DocumentManager.MdiActiveDocument.Database.ObjectErased -=
                    new ObjectErasedEventHandler(Database_ObjectErased);
            }

            // Only the first qualifying erase per command is recorded, and only for objects that
            // carry a drainage guid; e.Erased is false when an object is restored, so undoing an
            // erase is ignored.
            if (entityToUpdate == ObjectId.Null && DrainageSystemReader.getGuidFromObject(e.DBObject.ObjectId) != String.Empty && e.Erased)
            {
                // A catchment or pond is not a network part itself, so a surviving network
                // neighbour is stored as the seed for re-reading the system.
                if (e.DBObject is Catchment || e.DBObject is Pond)
                {
                    // A catchment with a reference structure uses that structure and stops; one
                    // without a reference falls through, and its pond cast yields null, so nothing
                    // is stored.
                    Catchment catchment = e.DBObject as Catchment;
                    if (catchment != null && catchment.ReferencePipeNetworkStructureId != ObjectId.Null)
                    {
                        entityToUpdate = catchment.ReferencePipeNetworkStructureId;
                        return;
                    }

                    // Only reached when the erased object was not a catchment with a reference
                    // structure.
                    Pond pond = e.DBObject as Pond;
                    if (pond != null)
                    {
                        // The first inflow pipe is preferred; for example, a pond with two inflow
                        // pipes and one outflow pipe stores the first inflow pipe's id.
                        var inflowPipes = pond.GetInflowPipes();
                        if (inflowPipes.Count > 0)
                        {
                            entityToUpdate = inflowPipes[0];
                            return;
                        }

                        // A pond with neither inflow nor outflow pipes leaves entityToUpdate null,
                        // so OnCommandEnded does not re-read the system.
                        var outFlowPipes = pond.GetOutflowPipes();
                        if (outFlowPipes.Count > 0)
                        {
                            entityToUpdate = outFlowPipes[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update entity in drainage reader if Database_ObjectErased has assigned it
        /// This event is canceled when the window is destroyed.
        /// </summary>
        /// <param name="sender">who send the event</param>
        /// <param name="e">aCommandEventArgs not used</param>
        private static void OnCommandEnded(object sender, CommandEventArgs e)
        {
            // Same self-detaching pattern as the database handlers: the first command that ends
            // after the window closes removes this handler.
            if (!AnalysisWindow.Visible)
            {
                Application.DocumentManager.MdiActiveDocument.CommandEnded -=
                    new CommandEventHandler(OnCommandEnded);
            }

            //this entity is set when Database_ObjectErased is called
            if (entityToUpdate != ObjectId.Null)
            {
                //keep the analysis criteria from GUI. In this case only Rainfall name have changed where
                //analysis criteria from data is still containning the last Run
                Autodesk_aec_water_payload_elementSpec_analysisCriteria_1_0_1 analysisCriteria = gDrainageSystemReader.DS.analysisCriteria;
                // The criteria are captured before clearing because readFromDatabase rebuilds DS,
                // and restoring them keeps the criteria currently set in the page.
                gDrainageSystemReader.clearReader();
                gDrainageSystemReader.readFromDatabase(entityToUpdate);
                gDrainageSystemReader.DS.analysisCriteria = analysisCriteria;
                // Tells the analysis page to fetch the model again; the empty object carries no
                // data.
                WebInterop.acjsInvokeAsync("updateModel", Newtonsoft.Json.JsonConvert.SerializeObject(new { }));
            }
            // Reset on every command end, so a later command starts with no recorded entity even
            // when nothing was re-read.
            entityToUpdate = ObjectId.Null;
        }

        /// <summary>
        /// Update entity in drainage reader if object is changed and part of the drainage network
        /// This event is canceled when the window is destroyed.
        /// </summary>
        /// <param name="sender">who send the event</param>
        /// <param name="e">object modified, used to check if it's part of the networks</param>
        private static void Database_ObjectModified(object sender, Autodesk.AutoCAD.DatabaseServices.ObjectEventArgs e)
        {
            // Detaches on the first modification seen after the window has closed.
            if (!AnalysisWindow.Visible)
            {
                Application.DocumentManager.MdiActiveDocument.Database.ObjectModified -=
                    new ObjectEventHandler(Database_ObjectModified);
            }

            // The first modified object that belongs to the loaded network wins; later
            // modifications in the same command are ignored until OnCommandEnded clears the field.
            if (gDrainageSystemReader.isConnectedToNetwork(e.DBObject.ObjectId) && e.DBObject.IsModified && entityToUpdate == ObjectId.Null)
            {
                entityToUpdate = e.DBObject.ObjectId;
            }
        }

        /// <summary>
        /// Assigned to AnalysisWindow.OnCleanState by DrainageAnalysis.
        /// </summary>
        private static void OnAnalysisWindowCleanState()
        {
            Utils.HighlightDrainageSystem(gDrainageSystemReader, false);
        }

        [JavaScriptCallback("ExportResults")]
        public static string ExportResults(string payload)
        {
            AnalysisResultsExporter.ExportDrainageResults(payload);
            // Always reports retCode 0; the exporter's own outcome is not reflected in the
            // response.
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object> { { "retCode", 0 } });
        }

        [JavaScriptCallback("ExportReport")]
        public static string ExportReport(string payload)
        {
            // The report is built from the page payload together with a fresh conversion of the
            // loaded system.
            AnalysisReportExporter.ExportResult result = AnalysisReportExporter.ExportResultSummaryReport(payload, DrainageSiteMapping.ConvertToAPSJsonPayload(gDrainageSystemReader.DS).Value);
            return Utils.ReturnIPCResponse(IPCCode.Success, result);
        }

        [JavaScriptCallback("GetPreferences")]
        public static string GetPreferences(string payload)
        {
            // The table settings string is loaded from the registry and parsed; when parsing
            // yields null, an empty object is sent so the page always receives an object.
            var analysisPreferences = new DrainageAnalysisPreferences()
            {
                units = Autodesk.Civil.IDDA.Data.Utils.UnitConversion.GetCivilUnits(),
                tableSettings = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(RegistryInteractor.LoadItem(RegistryInteractorEntry.DATablesSettings)) ?? new { },
                reportPanelSettings = AnalysisReportExporter.GetReportPanelSettings(),
                theme = Utils.GetTheme(),
                envType = ServiceUtils.GetEnvironmentType(),
                language = Utils.GetLanguage(),
                unitSystem = Utils.GetUnitSystem(),
                serverRegion = DataUtils.ReadServiceRegionFromRegistry(),
            };

            return Utils.ReturnIPCResponse(IPCCode.Success, analysisPreferences);
        }

        [JavaScriptCallback("GetAnalysisInput")]
        public static string GetAnalysisInput(string payload)
        {
            // Converts the loaded system on each call, so the page sees changes made since the
            // last re-read.
            InputTopClass input = DrainageSiteMapping.ConvertToAPSJsonPayload(gDrainageSystemReader.DS);

            return Utils.ReturnIPCResponse(IPCCode.Success, input);
        }


        [JavaScriptCallback("ValidateSite")]
        public static async Task<String> ValidateSite(string payload)
        {
            // A new source replaces the previous one for every call; CancelAnalysis cancels
            // whichever source is current.
            validationTokenSource = new CancellationTokenSource();
            CancellationToken token = validationTokenSource.Token;
            Stopwatch stopwatch = new Stopwatch();
            //reset Adp values
            AdpTrackValidationAnalysis.ValidationResult = AdpTrackValidationAnalysis.VALIDATION_SUCCEEDED;
            stopwatch.Start();
            try
            {
                // The token passed to Task.Run only prevents a task that has not yet started; once
                // running, cancellation depends on StartValidation observing the token.
                return await Task.Run(() =>
                {
                    return ValidationService.StartValidation(gDrainageSystemReader.DS, token);
                }, token);
            }
            catch (OperationCanceledException)
            {
                AdpTrackValidationAnalysis.ValidationResult = AdpTrackValidationAnalysis.ANALYSIS_CANCELLED;
                ValidationService.ResetValidationId();
                return Utils.ReturnIPCError(IPCCode.OperationCanceled);
            }
            catch (IPCException ex)
            {
                AdpTrackValidationAnalysis.ValidationResult = AdpTrackValidationAnalysis.VALIDATION_FAILED;
                // A result that carries warnings keeps the current validation id; every other IPC
                // error clears it.
                if (ex.ErrorCode != IPCCode.Warnings)
                {
                    ValidationService.ResetValidationId();
                }
                AnalysisErrorReporter.StoreErrorLog(ex.ErrorCode, ex.DebugInfo);
                return Newtonsoft.Json.JsonConvert.SerializeObject(ex.ReturnData);
            }
            catch (Exception e)
            {
                AdpTrackValidationAnalysis.ValidationResult = AdpTrackValidationAnalysis.VALIDATION_FAILED;
                ValidationService.ResetValidationId();
                AnalysisErrorReporter.StoreErrorLog(IPCCode.UnexpectedError, e.Message);
                return Utils.ReturnIPCError(IPCCode.UnexpectedError);
            }
            finally
            {
                // Elapsed seconds are truncated, so 12.9 s is stored as 12; CreateAnalysis later
                // adds this value to its own time.
                stopwatch.Stop();
                AdpTrackValidationAnalysis.ValidationTime = (int)stopwatch.Elapsed.TotalSeconds;
                // Only non-successful validations are reported here with the analysis marked as
                // not run, so the total equals the validation time alone.
                if (AdpTrackValidationAnalysis.ValidationResult != AdpTrackValidationAnalysis.VALIDATION_SUCCEEDED)
                {
                    new AnalysisStatus()
                    {
                        Result = AdpTrackValidationAnalysis.ValidationResult,
                        ValidationTime = AdpTrackValidationAnalysis.ValidationTime,
                        AnalysisTime = AdpTrackValidationAnalysis.ANALYSIS_NOT_RUN,
                        TotalAnalysisTime = AdpTrackValidationAnalysis.ValidationTime
                    }.Reached();
                }
                // Cleared in every outcome, so a later CancelAnalysis does not cancel a finished
                // validation.
                validationTokenSource = null;
            }

        }

        [JavaScriptCallback("CreateAnalysis")]//call this function to make sure analysis run is connected to entities which can be updated by analysis results
        public static async Task<String> CreateAnalysis(string payload)
        {
            // Same per-call replacement as in ValidateSite.
            analysisTokenSource = new CancellationTokenSource();
            CancellationToken token = analysisTokenSource.Token;
            Stopwatch stopwatch = new Stopwatch();
            // Records the analysed objects before timing starts, so the tracking time is not
            // counted as analysis time.
            AdpTracking.TrackAnalysisObjects(gDrainageSystemReader.DS);
            stopwatch.Start();
            try
            {
                // Set inside try before the run starts; the catch blocks and CancelAnalysis
                // overwrite it when the run does not succeed.
                AdpTrackValidationAnalysis.AnalysisResult = AdpTrackValidationAnalysis.ANALYSIS_SUCCEEDED;
                return await Task.Run(() =>
                {
                    return AnalysisService.StartAnalysis(gDrainageSystemReader.DS, token);
                }, token);
            }
            catch (OperationCanceledException)
            {
                AdpTrackValidationAnalysis.AnalysisResult = AdpTrackValidationAnalysis.ANALYSIS_CANCELLED;
                AnalysisService.ResetAnalysisId();
                return Utils.ReturnIPCError(IPCCode.OperationCanceled);
            }
            catch (IPCException ex)
            {
                // As in validation, warnings keep the analysis id and every other IPC error clears
                // it.
                if (ex.ErrorCode != IPCCode.Warnings)
                {
                    AnalysisService.ResetAnalysisId();
                }
                AnalysisErrorReporter.StoreErrorLog(ex.ErrorCode, ex.DebugInfo);
                AdpTrackValidationAnalysis.AnalysisResult = AdpTrackValidationAnalysis.ANALYSIS_FAILED;
                return Newtonsoft.Json.JsonConvert.SerializeObject(ex.ReturnData);
            }
            catch (Exception e)
            {
                AnalysisService.ResetAnalysisId();
                AnalysisErrorReporter.StoreErrorLog(IPCCode.UnexpectedError, e.Message);
                AdpTrackValidationAnalysis.AnalysisResult = AdpTrackValidationAnalysis.ANALYSIS_FAILED;
                return Utils.ReturnIPCError(IPCCode.UnexpectedError);
            }
            finally //analysis time can change even if it crashes, so we still need to push adp usage even if it errored out.
            {
                // The status is reported in every outcome, unlike validation, which only reports
                // failures.
                stopwatch.Stop();
                TimeSpan analysisOnlyTimeSpan = stopwatch.Elapsed;
                int analysisOnlyTimeSeconds = (int)analysisOnlyTimeSpan.TotalSeconds;
                // Combines the stored validation time with this run's truncated seconds; for
                // example, 12 s of validation and 30.7 s of analysis report 30 s and a total of 42
                // s.
                int totalAnalysisTime = AdpTrackValidationAnalysis.ValidationTime + analysisOnlyTimeSeconds;
                new AnalysisStatus()
                {
                    Result = AdpTrackValidationAnalysis.AnalysisResult,
                    ValidationTime = AdpTrackValidationAnalysis.ValidationTime,
                    AnalysisTime = analysisOnlyTimeSeconds,
                    TotalAnalysisTime = totalAnalysisTime
                }.Reached();
                // Both sources are cleared, so neither a finished validation nor a finished
                // analysis can be cancelled afterwards.
                validationTokenSource = null;
                analysisTokenSource = null;
            }

        }

        [JavaScriptCallback("CancelAnalysis")]
        public static string CancelAnalysis(string payload)
        {
            // Each result is marked cancelled before Cancel is called, so the run's catch and
            // finally blocks see the cancelled state.
            if (validationTokenSource != null)
            {
                // Validation is marked with the analysis-cancelled constant, the same value
                // ValidateSite uses when it catches a cancellation.
                AdpTrackValidationAnalysis.ValidationResult = AdpTrackValidationAnalysis.ANALYSIS_CANCELLED;
                validationTokenSource.Cancel();
            }

            if (analysisTokenSource != null)
            {
                AdpTrackValidationAnalysis.AnalysisResult = AdpTrackValidationAnalysis.ANALYSIS_CANCELLED;
                analysisTokenSource.Cancel();
            }

            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("SaveFailedAnalysis")]
        public static string SaveFailedAnalysis(string payload)
        {
            var result = AnalysisErrorReporter.SaveErrorLog();

            return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object> { { "retCode", 0 }, { "retValue", result } });
        }

        [JavaScriptCallback("ApplyAnalysisResult")]
        public static string ApplyAnalysisResult(string payload)
        {
            Dictionary<string, dynamic> toReturn = new Dictionary<string, dynamic>
            {
                { "retCode", 0 }
            };

            // Only a missing payload produces an error code; a missing document or an empty
            // deserialised run still returns retCode 0.
            if (string.IsNullOrEmpty(payload))
            {
                toReturn["retCode"] = IPCCode.ErrorMissingHTMLArgument;
                return Newtonsoft.Json.JsonConvert.SerializeObject(toReturn);
            }

            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            if (currentDocument == null)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(toReturn);
            }
            Autodesk_aec_water_payload_idda_results_analysisRun_1_0_0 analysisRun = Newtonsoft.Json.JsonConvert.DeserializeObject<Autodesk_aec_water_payload_idda_results_analysisRun_1_0_0>(payload);
            if (analysisRun == null)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(toReturn);
            }

            // Writing to the drawing from a modeless window requires the document lock. The using
            // declaration releases it when the method ends, also when a result entry throws.
            using DocumentLock documentLock = currentDocument.LockDocument();

            Transaction t;
            // If a result entry throws, the transaction is disposed without Commit and its changes
            // are discarded, so the drawing never keeps a partial set of grade lines.
            using (t = currentDocument.Database.TransactionManager.StartTransaction())
            {
                if (analysisRun.ConnectionSummaryResults != null)
                {
                    foreach (Autodesk_aec_water_payload_elementSpec_resultSummaries_connection_1_0_0 connectionResult in analysisRun.ConnectionSummaryResults.Values)
                    {
                        // Results whose guid no longer maps to a drawing object are skipped rather
                        // than treated as errors.
                        var objectId = DrainageSystemReader.getObjectFromGuid(connectionResult.Id);
                        if (objectId == ObjectId.Null)
                        {
                            continue;
                        }
                        // The cast yields null for an object that is not a pipe, and such entries
                        // are skipped.
                        Pipe pipe = t.GetObject(objectId, OpenMode.ForWrite) as Pipe;
                        if (pipe != null)
                        {
                            // Upstream and downstream hydraulic and energy grade lines are copied
                            // as delivered, with no unit conversion in this method.
                            pipe.HydraulicGradeLineUp = connectionResult.WaterResultSummariesConnection.Value.HydraulicGradeLineUpstream;
                            pipe.HydraulicGradeLineDown = connectionResult.WaterResultSummariesConnection.Value.HydraulicGradeLineDownstream;
                            pipe.EnergyGradeLineUp = connectionResult.WaterResultSummariesConnection.Value.EnergyGradeLineUpstream;
                            pipe.EnergyGradeLineDown = connectionResult.WaterResultSummariesConnection.Value.EnergyGradeLineDownstream;
                        }
                    }
                }

                if (analysisRun.StructureSummaryResults != null)
                {
                    foreach (Autodesk_aec_water_payload_elementSpec_resultSummaries_structure_1_0_0 structureResult in analysisRun.StructureSummaryResults.Values)
                    {
                        var objectId = DrainageSystemReader.getObjectFromGuid(structureResult.Id);
                        if (objectId == ObjectId.Null)
                        {
                            continue;
                        }
                        Structure structure = t.GetObject(objectId, OpenMode.ForWrite) as Structure;
                        if (structure != null)
                        {
                            structure.HydraulicGradeLine = structureResult.WaterResultSummariesStructure.Value.HydraulicGradeLine;
                            structure.EnergyGradeLine = structureResult.WaterResultSummariesStructure.Value.EnergyGradeLine;
                        }
                    }
                }
                // A single commit covers both pipe and structure updates.
                t.Commit();
            }

            return Newtonsoft.Json.JsonConvert.SerializeObject(toReturn);
        }

        [JavaScriptCallback("RM_ImportRainfallFromCsv")]
        public static string ImportRainfallFromCsv(string payload)
        {
            // Opens a file picker filtered to csv files.
            Autodesk.AutoCAD.Windows.OpenFileDialog openFileDlg = new Autodesk.AutoCAD.Windows.OpenFileDialog(Resources.Resources.SELECT_FILE, null, "csv", Resources.Resources.OPEN_FILE, Autodesk.AutoCAD.Windows.OpenFileDialog.OpenFileDialogFlags.DefaultIsFolder);
            System.Windows.Forms.DialogResult dlgResult = openFileDlg.ShowDialog();
            if (dlgResult == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // Checked before reading, so a missing file gets the parsing-error path and
                    // its message.
                    if (!File.Exists(openFileDlg.Filename))
                    {
                        throw new ParsingException("File does not exists.");
                    }
                    // File.ReadLines is passed as the line source, so the importer reads the file
                    // lazily through that function.
                    IEnumerable<TimeDepth> timeDepths = RainfallEventDataImporter.ImportTimeDepths(File.ReadLines, openFileDlg.Filename);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object>
                    {
                        { "retCode", 0 },
                        { "retValue", new
                        {
                            fileName = Path.GetFileNameWithoutExtension(openFileDlg.Filename),
                            timeDepths = timeDepths,
                        }}
                    });
                }
                catch (ParsingException ex)
                {
                    // A ParsingException shows its own message; the two handlers below show fixed
                    // texts, and all three return the same code with an empty list.
                    Utils.ShowMessageBox(ex.Message, Resources.Resources.ERROR, MessageBoxImage.Error);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic>
                    {
                        { "retCode", IPCCode.NonCsvFile },
                        { "retValue", new List<TimeDepth>() },
                    });
                }
                catch (System.IO.IOException)
                {
                    // An IOException, for example a file locked by another program, gets the
                    // open-failure text.
                    Utils.ShowMessageBox(Resources.Resources.FAILED_TO_PARSE_OPEN, Resources.Resources.ERROR, MessageBoxImage.Error);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic>
                    {
                        { "retCode", IPCCode.NonCsvFile },
                        { "retValue", new List<TimeDepth>() },
                    });
                }
                catch
                {
                    // Every other exception is treated as a parse failure.
                    Utils.ShowMessageBox(Resources.Resources.FAILED_TO_PARSE, Resources.Resources.ERROR, MessageBoxImage.Error);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic>
                    {
                        { "retCode", IPCCode.NonCsvFile },
                        { "retValue", new List<TimeDepth>() },
                    });
                }
            }
            else
            {
                // A dismissed dialog returns the cancel code so the page can tell it apart from a
                // failed import.
                return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic>
                {
                    { "retCode", IPCCode.OpenFileCancel },
                    { "retValue", new List<TimeDepth>() }
                });
            }
        }

        [JavaScriptCallback("ZoomToObject")]
        public static string ZoomToObject(string payload)
        {
            // A null payload becomes an empty guid, which is answered with retCode 0 and no zoom.
            string guidFromObject = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(payload) ?? string.Empty;
            DrainageNetwork firstNetwork = gDrainageSystemReader.DS.drainageNetworks.FirstOrDefault();
            //if this block wasn't found no need to zoom
            if (guidFromObject == string.Empty || firstNetwork == null)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic>
                {
                    { "retCode", 0 },
                });
            }
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            if (currentDocument == null)
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic>
                {
                    { "retCode", 0 }
                });
            }
            // The lock is held only for the guid lookup and is released before zooming.
            DocumentLock documentLock = currentDocument.LockDocument();
            ObjectId idForOpenObject = DrainageSystemReader.getObjectFromGuid(guidFromObject);
            //dispose to throw exception if a command is ongoing
            documentLock.Dispose();
            //if we found the object we need to zoom it
            if (idForOpenObject != ObjectId.Null)
            {
                ObjectNavigator.ZoomToObject(idForOpenObject);
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                retCode = 0
            });
        }

        [JavaScriptCallback("SaveIDDAServiceRegion")]
        public static string SaveIDDAServiceRegion(string payload)
        {
            // A null or empty region skips the registry write and ends with the error box and code
            // 500.
            string region = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(payload) ?? string.Empty;
            if (!string.IsNullOrEmpty(region))
            {
                try
                {
                    // The value is written under the current user's product root key, in the
                    // FixedProfile\General subkey.
                    string userRegistryKeyPath = HostApplicationServices.Current.UserRegistryProductRootKey + "\\FixedProfile\\General";
                    using (RegistryKey generalKey = Registry.CurrentUser.OpenSubKey(userRegistryKeyPath, true))
                    {
                        if (generalKey != null)
                        {
                            // Success returns immediately; a missing key or any exception falls
                            // through to the failure response below.
                            generalKey.SetValue("IDDAServiceRegion", region, Microsoft.Win32.RegistryValueKind.String);
                            return Newtonsoft.Json.JsonConvert.SerializeObject(new { retCode = 0 });
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e.Message);
                }
            }

            // Shown both for an empty region and for a failed write.
            ShowErrorMessageBox("Failed to save service region");
            return Newtonsoft.Json.JsonConvert.SerializeObject(new { retCode = 500 });
        }

        [JavaScriptCallback("ReadIDDAServiceRegion")]
        public static string ReadIDDAServiceRegion(string payload)
        {
            string region = DataUtils.ReadServiceRegionFromRegistry();
            // The region is serialised again here, so retValue is a JSON string embedded in the
            // outer JSON.
            return Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                retCode = 0,
                retValue = Newtonsoft.Json.JsonConvert.SerializeObject(region)
            });
        }

        [JavaScriptCallback("LogDevErrorsAndWarnings")]
        public static string LogDevErrorsAndWarnings(string payload)
        {
            var log_payload = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorTypeAndPath>(payload);

            // When logging is disabled the payload is ignored, even if it is null, and retCode 0
            // is returned.
            if (Logger.IsLogEnabled())
            {
                if (log_payload == null)
                {
                    Logger.LogError(Resources.Resources.WARNING_NULL);
                    return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic> { { "retCode", 0 } });
                }

                // Unused-element and deprecated-property reports are logged as information; every
                // other error type is logged as an error.
                if (log_payload.errorType != "Unused Element" && log_payload.errorType != "Deprecated Property")
                {
                    Logger.LogError(Resources.Resources.ERROR_COLON + log_payload.errorType + ": " + log_payload.errorPath);
                }
                else
                {
                    Logger.LogInfo(Resources.Resources.WARNING + log_payload.errorType + ": " + log_payload.errorPath);
                }
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic> { { "retCode", 0 } });
        }

        [JavaScriptCallback("OpenObjectProperties")]
        public static string OpenObjectProperties(string payload)
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings()
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
            };
            // Null values are ignored during deserialisation, and a null result is handled by the
            // check below.
            string guidFromObject = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(payload, settings);
            DrainageNetwork firstNetwork = gDrainageSystemReader.DS.drainageNetworks.FirstOrDefault();
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;
            if (guidFromObject == null || guidFromObject == string.Empty || firstNetwork == null || currentDocument == null)
            {
                return Utils.ReturnIPCResponse(IPCCode.Success);
            }
            DocumentLock documentLock = currentDocument.LockDocument();
            ObjectId idForOpenObject = DrainageSystemReader.getObjectFromGuid(guidFromObject);
            documentLock.Dispose();
            // A guid that matches no drawing object is treated as a rainfall id: it is stored for
            // the rainfall manager command, which picks it up when it runs.
            if (idForOpenObject == ObjectId.Null)
            {
                // RainfallManager reads this value and then clears it, so the id is used for that
                // one opening only.
                rainfallIdToOpen = guidFromObject;
                return OpenRainfallManager("");
            }

            ObjectNavigator.OpenObjectProperties(idForOpenObject);

            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("SaveTableSettings")]
        public static string SaveTableSettings(string payload)
        {
            RegistryInteractor.SaveItem(RegistryInteractorEntry.DATablesSettings, payload);
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object> { { "retCode", 0 } });
        }

        [JavaScriptCallback("SaveReportPanelSettings")]
        public static string SaveReportPanelSettings(string payload)
        {
            RegistryInteractor.SaveItem(RegistryInteractorEntry.DAReportPanelSettings, payload);
            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("CloseWindow")]
        public static string CloseWindow(string payload)
        {
            if (UI.AnalysisWindow.Visible)
            {
                AnalysisWindow.Destroy();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic> { { "retCode", 0 } });
        }

        [JavaScriptCallback("CheckUserStatus")]
        public static string CheckUserStatus(string payload)
        {
            // Permission is taken to be the same as authentication, so canAnalyze is true exactly
            // when the user is signed in.
            var isAuthenticated = IDDAClient.IsAuthenticated();
            var hasPermission = isAuthenticated;
            var permissionDict = new Dictionary<string, bool>()
            {
                {"isAuthenticated", isAuthenticated},
                {"canAnalyze", hasPermission}
            };
            return Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                retCode = 0,
                retValue = permissionDict
            });
        }

        [JavaScriptCallback("OpenHelp")]
        public static string OpenHelp(string payload)
        {
            HelpLinkDetail data = Newtonsoft.Json.JsonConvert.DeserializeObject<HelpLinkDetail>(payload);
            // A payload that deserialises to null is answered with the null-object code rather
            // than the success code.
            if (data == null)
            {
                return Utils.ReturnIPCResponse(IPCCode.ErrorObjectIdIsNull);
            }
            Utils.OpenHelp(data.language, data.contextId);
            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("OpenLink")]
        public static string OpenLink(string payload)
        {
            string data = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(payload);
            // Null, empty and whitespace-only links are ignored, but Success is still returned.
            if (!string.IsNullOrWhiteSpace(data))
            {
                Utils.OpenLink(data);
            }
            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("OpenFolder")]
        public static string OpenFolder(string payload)
        {
            // A null payload becomes an empty path, which is passed on as is.
            string data = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(payload) ?? string.Empty;
            Utils.OpenFolder(data);
            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("SelectFolderLocation")]
        public static string SelectFolderLocation(string payload)
        {
            string folderBrowserDialogTitle = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(payload);
            Dictionary<string, string> toReturn = AnalysisReportExporter.SelectFolderPath(folderBrowserDialogTitle);
            return Utils.ReturnIPCResponse(IPCCode.Success, toReturn);
        }

        [JavaScriptCallback("OpenRainfallManager")]
        public static string OpenRainfallManager(string payload)
        {
            Document document = Application.DocumentManager.MdiActiveDocument;
            // The command name is queued without a terminator; the return sent next submits it,
            // and the leading underscore selects the global command name.
            document.SendStringToExecute("_BelretecRainfallManager", true, false, false);
            // Success is returned as soon as both strings are queued, before the command has run.
            document.SendStringToExecute("\r", true, false, false);
            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("RainfallManagerApi")]
        public static string RainfallManagerApi(string payload)
        {
            // Every rainfall request goes to the one shared service created at type load.
            ApiResponse response = rainfallManager.HandleRequest(payload);
            CheckAndNotifyRainfallLibraryUpdated(response);
            return Utils.ApiResponseToIPC(response);
        }

        private static void CheckAndNotifyRainfallLibraryUpdated(ApiResponse response)
        {
            try
            {
                // If the request has no side effect, there is nothing to do.
                if (response.Code == IPCCode.Success && response.Meta != null && response.Meta.IsMutation)
                {
                    // Only successful requests flagged as mutations notify the page; errors while
                    // notifying are logged and do not change the response.
                    WebInterop.acjsInvokeAsync("RainfallLibraryUpdated", Newtonsoft.Json.JsonConvert.SerializeObject(response.Meta));
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
        }

        [JavaScriptCallback("AnalysisCriteriaApi")]
        public static string AnalysisCriteriaApi(string payload)
        {
            //starting command and calling show rainfall can generate a race condition, wait until the command is done
            DocumentLock documentLock = Application.DocumentManager.MdiActiveDocument.LockDocument();
            // The document stays locked while the criteria request is handled.
            ApiResponse response = analysisCriteriaManager.HandleRequest(payload);
            documentLock.Dispose();
            return Utils.ApiResponseToIPC(response);
        }

        [JavaScriptCallback("RM_GetPreferences")]
        public static string RM_GetPreferences(string _)
        {
            // The UI settings are parsed from the registry, with an empty object when parsing
            // yields null.
            var rainfallManagerPreferences = new RainfallManagerPreferences()
            {
                unitSystem = Utils.GetUnitSystem(),
                theme = Utils.GetTheme(),
                language = Utils.GetLanguage(),
                ui = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(RegistryInteractor.LoadItem(RegistryInteractorEntry.RMUISettings)) ?? new { },
            };

            // The preferences are serialised twice, so retValue reaches the page as a JSON string.
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic>
            {
                { "retCode", 0 },
                { "retValue", Newtonsoft.Json.JsonConvert.SerializeObject(rainfallManagerPreferences) },
            });
        }

        [JavaScriptCallback("RM_SetUIPreferences")]
        public static string RM_SetUIPreferences(string payload)
        {
            RegistryInteractor.SaveItem(RegistryInteractorEntry.RMUISettings, payload);
            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("RM_CloseWindow")]
        public static string RM_CloseWindow(string payload)
        {
            RainfallDialog.Destroy();
            return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, dynamic>() { { "retCode", 0 } });
        }

        [JavaScriptCallback("AdpValidationResult")]
        public static string LogAdpValidationResult(string payload)
        {
            // A null payload becomes an empty dictionary, so a result is reported even without
            // input.
            var input = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, int>>(payload) ?? new Dictionary<string, int>();
            var adpValidation = new ValidationResult(input);
            adpValidation.Reached();

            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("RM_ExportRainfallLibrary")]
        public static string ExportRainfallLibrary(string payload)
        {
            RainfallLibraryService.ExportRainfallLibrary();
            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("RM_ExportRainfallSet")]
        public static string ExportRainfallSet(string payload)
        {
            // A null criteria name is passed on as an empty string.
            var criteriaName = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(payload);
            RainfallLibraryService.ExportRainfallSet(criteriaName ?? string.Empty);
            return Utils.ReturnIPCResponse(IPCCode.Success);
        }

        [JavaScriptCallback("GetAuthToken")]
        public static string GetAuthToken(string _)
        {
            // Requests a token with the data:read scope and returns it wrapped as a JSON string
            // with an accessToken field.
            var accessToken = ServiceUtils.GetO2Tk("data:read");
            return Utils.ReturnIPCResponse(IPCCode.Success,
                Newtonsoft.Json.JsonConvert.SerializeObject(new { accessToken }));
        }
        [JavaScriptCallback("RM_ImportRainfallLibrary")]
        public static string ImportRainfallSet(string payload)
        {
            // Only the overwriteData flag of the input is passed to the library import.
            var input = Newtonsoft.Json.JsonConvert.DeserializeObject<RainfallLibraryService.ImportInput>(payload);
            RainfallLibraryService.ImportRainfallLibrary(input!.overwriteData);
            return Utils.ReturnIPCResponse(IPCCode.Success);
        }
    }
}
