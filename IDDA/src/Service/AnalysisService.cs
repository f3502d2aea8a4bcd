/*
 * Runs a drainage analysis on the remote service and blocks until it ends. StartAnalysis submits
 * the site, keeps the returned id in the static AnalysisId and logs both input forms under that
 * id. It then polls GetAnalysisResults once a second until the analysis succeeds, fails or the
 * token is cancelled. AnalysisId is shared state: while it is set, a further StartAnalysis call
 * fetches that analysis's result instead of starting a new one. StartAnalysis clears it when it
 * returns normally, and ResetAnalysisId clears it otherwise. SaveAnalysisCriteriaToNod stores
 * criteria in the active drawing under a document lock.
 */
using System;
using System.Text.Json.Nodes;
using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.Result;
using Autodesk.Civil.IDDA.Data.Utils;
using Autodesk.Civil.IDDA.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Service
{
    using System.Threading;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.Civil.IDDA.Command;

    public static class AnalysisService
    {
        /// <summary>
        /// Id of the analysis in progress, or null when none; GetAnalysisResults polls with it and
        /// GetDebugInfo reports it.
        /// </summary>
        private static string? AnalysisId;

        public static void ResetAnalysisId()
        {
            AnalysisId = null;
        }

        /// <summary>
        /// Perform an analysis with the given drainage site and if cancelled, the results are fetched.
        /// </summary>
        /// <param name="drainageSite">Drainage site data used for the analysis</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>A stringified JSON object containing the analysis result</returns>
        /// <exception cref="IPCException">If an internal error occurs</exception>
        public static string StartAnalysis(DrainageSite drainageSite, CancellationToken token)
        {
            // A non-null id means an analysis was already started, so this call fetches that
            // analysis's current outcome instead of submitting again.
            if (AnalysisId != null)
            {
                // Analysis is cancelled, return the result at the moment
                var result = GetAnalysisResults(token);
                AnalysisId = null;
                return result;
            }

            var response = IDDAClient.StartAnalysis(DrainageSiteMapping.ToApsJsonText(drainageSite));
            if (response == null)
            {
                throw new IPCException(IPCCode.IPC_ERR_CONNECTION_FAIL, debugInfo: GetDebugInfo());
            }

            // A response without an id deserializes to an empty or null id, which is treated like
            // a failed connection.
            AnalysisId = JsonConvert.DeserializeObject<CreateAnalysisResponse>(response).analysisId;
            if (string.IsNullOrEmpty(AnalysisId))
            {
                throw new IPCException(IPCCode.IPC_ERR_CONNECTION_FAIL, debugInfo: GetDebugInfo());
            }

            AnalysisCommand.SyncCtrl.Invoke(new Logger.LogInfoDelegate(Logger.LogInfo),
                Resources.Resources.ANALYSIS_ID + AnalysisId);

            // Both input forms are written under the analysis id before polling begins, so they
            // exist even if polling later throws.
            AnalysisCommand.SyncCtrl.Invoke(new Utils.LogAnalysisDataIntoFileDelegate(Utils.LogAnalysisDataIntoFile),
                drainageSite.GetServiceInput(), AnalysisId, "input.json");
            AnalysisCommand.SyncCtrl.Invoke(new Utils.LogAnalysisDataIntoFileDelegate(Utils.LogAnalysisDataIntoFile),
                DrainageSiteMapping.ToApsJsonText(drainageSite), AnalysisId, "input-aps.json");

            var results = GetAnalysisResults(token);

            // Cleared only on normal return; if polling throws, the id stays set until
            // ResetAnalysisId is called.
            AnalysisId = null;
            return results;
        }

        public static bool SaveAnalysisCriteriaToNod(AnalysisCriteria criteria)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            // With no active document nothing is saved and false is returned.
            if (doc == null)
            {
                return false;
            }

            // The lock covers the database write and is released when the using block ends, also
            // on exception.
            using (doc.LockDocument())
            {
                return DatabaseUtils.SaveAnalysisCriteriaToNod(doc.Database, criteria);
            }
        }

        private static string GetAnalysisResults(CancellationToken token)
        {
            // Precondition: StartAnalysis must have stored an id first.
            if (AnalysisId == null)
            {
                throw new IPCException(IPCCode.IPC_ERR_CONNECTION_FAIL, debugInfo: GetDebugInfo());
            }

            // The same settings are used for parsing the status, the result and the failure
            // details; null-valued JSON fields are skipped.
            var setting = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            setting.Converters.Add(new ErrorConverter());

            while (!token.IsCancellationRequested)
            {
                var result = IDDAClient.GetAnalysis(AnalysisId);
                // A cancellation that arrives during the request discards the fetched status and
                // returns a cancelled error instead of throwing.
                if (token.IsCancellationRequested)
                {
                    return Utils.ReturnIPCError(IPCCode.IPC_ERR_CANCELLED_BY_USER);
                }

                if (result == null)
                {
                    throw new IPCException(IPCCode.IPC_ERR_GET_ANALYSIS_FAIL, debugInfo: GetDebugInfo());
                }

                var statusResult = JsonConvert.DeserializeObject<AnalysisStatus>(result, setting);

                // Any status other than SUCCEEDED or FAILED counts as still running and leads to
                // another poll.
                if (statusResult.analysis.status == "SUCCEEDED")
                {
                    result = IDDAClient.GetAnalysisResult(AnalysisId);
                    if (result == null)
                    {
                        throw new IPCException(IPCCode.IPC_ERR_GET_ANALYSIS_RESULT_FAIL, debugInfo: GetDebugInfo());
                    }

                    AnalysisCommand.SyncCtrl.Invoke(new Utils.LogAnalysisDataIntoFileDelegate(Utils.LogAnalysisDataIntoFile),
                        result, AnalysisId, "result-aps-raw.json");

                    // Both the raw response and its re-serialized typed form are logged, so the
                    // two can be compared.
                    var apsResult = JsonConvert.DeserializeObject<ApsAnalysisResult>(result, setting);

                    AnalysisCommand.SyncCtrl.Invoke(new Utils.LogAnalysisDataIntoFileDelegate(Utils.LogAnalysisDataIntoFile),
                        JsonConvert.SerializeObject(apsResult), AnalysisId, "result-aps.json");

                    return Utils.ReturnIPCResponse(IPCCode.IPC_ERR_OK, apsResult);
                }
                else if (statusResult.analysis.status == "FAILED")
                {
                    AnalysisCommand.SyncCtrl.Invoke(new Utils.LogAnalysisDataIntoFileDelegate(Utils.LogAnalysisDataIntoFile),
                        result, AnalysisId, "validation.json");
                    // Validation failures are returned to the caller as an error payload; every
                    // other failure kind is thrown.
                    if (statusResult.analysis.failure == "ValidationError")
                    {
                        if (Utils.HasDevError(statusResult.analysis.validationStatus))
                        {
                            throw new IPCException(IPCCode.IPC_ERR_VALIDATION_HAS_DEV_ERROR, debugInfo: result);
                        }

                        // If analysis.failureReason is absent the token is null and errorStr
                        // becomes the JSON text "null".
                        var failureReasonToken = JsonConvert.DeserializeObject<JObject>(result, setting)
                            ?["analysis"]?["failureReason"];
                        var errorStr = JsonConvert.SerializeObject(failureReasonToken);
                        return Utils.ReturnIPCError(IPCCode.IPC_ERR_VALIDATION_FAILURE, errorStr);
                    }
                    else
                    {
                        throw new IPCException(IPCCode.IPC_ERR_UNKNOWN_ERROR, debugInfo: result);
                    }
                }
                else
                {
                    // Continue polling for results
                    Thread.Sleep(1000);
                }
            }

            // Reached when cancellation is seen at the loop test; Thread.Sleep ignores the token,
            // so this can take up to one second after cancelling.
            return Utils.ReturnIPCError(IPCCode.IPC_ERR_CANCELLED_BY_USER);
        }

        private static string GetDebugInfo()
        {
            // The time has whole-second precision in UTC, and the id is an empty string when no
            // analysis is running.
            var debugInfo = new JObject
            {
                { "analysisId", AnalysisId ?? "" },
                { "utcTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") }
            };
            
            return debugInfo.ToString(Formatting.None);
        }
    }
}
