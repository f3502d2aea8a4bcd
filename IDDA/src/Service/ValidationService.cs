/*
 * Runs a drainage-site validation on the analysis service and polls it until it reaches a final
 * status or the token is cancelled, returning an IPC response JSON string. The run id from the
 * service is held in the static ValidationId, which links StartValidation to GetValidationResults
 * and GetDebugInfo. StartValidation clears it once polling returns. An exception thrown while
 * polling leaves it set, so the next StartValidation call resumes polling that run instead of
 * starting a new one. ResetValidationId clears it explicitly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Autodesk.Civil.IDDA;
using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Command;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.Result;
using Newtonsoft.Json;
using static Autodesk.Civil.IDDA.Data.Result.AnalysisStatus;

namespace Autodesk.Civil.IDDA.Service;

using Resources = Autodesk.Civil.IDDA.Resources.Resources;

public static class ValidationService
{
    private static string ValidationId;

    public static void ResetValidationId()
    {
        ValidationId = null;
    }

    public static string StartValidation(DrainageSite drainageSite, CancellationToken token)
    {

        // A run id still held from an earlier call is polled to completion and then cleared,
        // instead of submitting the site again.
        if (ValidationId != null)
        {
            var validationResults = GetValidationResults(token);
            ValidationId = null;
            return validationResults;
        }

        var json = IDDAClient.StartValidation(
            DrainageSiteMapping.ToApsJsonText(drainageSite)
        );

        if (json == null)
        {
            // A null response means no run exists, so the debug info carries an empty
            // validationId.
            throw new IPCException(IPCCode.IPCVALIDATIONERROR, null, GetDebugInfo());
        }

        var startValidationResponse = JsonConvert.DeserializeObject<StartValidationResponse>(json);

        // The null-conditional covers a response that deserializes to null, which then fails the
        // empty check below.
        ValidationId = startValidationResponse?.validationRunId;

        if (string.IsNullOrEmpty(ValidationId))
        {
            throw new IPCException(
                IPCCode.IPCVALIDATIONERROR,
                null,
                json
            );
        }

        AnalysisCommand.SyncCtrl.Invoke(
            new Logger.LogInfoDelegate(Logger.LogInfo),
            new object[] { Resources.VALIDATION_ID + ValidationId }
        );

        // The plain service input and the APS-mapped input are logged under the new run id in
        // separate files.
        AnalysisCommand.SyncCtrl.Invoke(
            new Action<string, string, string>(Utils.LogAnalysisDataIntoFile),
            new object[] { drainageSite.GetServiceInput(), ValidationId, "validation-input.json" }
        );

        AnalysisCommand.SyncCtrl.Invoke(
            new Action<string, string, string>(Utils.LogAnalysisDataIntoFile),
            new object[] { DrainageSiteMapping.ToApsJsonText(drainageSite), ValidationId, "validation-input-aps.json" }
        );

        var dataPassedToPluginState = new Dictionary<string, bool>
        {
            { "isDataUploaded", true }
        };

        // Tells the web UI that the site was uploaded before the potentially long poll starts.
        WebInterop.acjsInvokeAsync("validationRequestStatus", JsonConvert.SerializeObject(dataPassedToPluginState));

        var validationResult = GetValidationResults(token);
        ValidationId = null;

        return validationResult;
    }

    private static string GetValidationResults(CancellationToken token)
    {
        if (ValidationId == null)
        {
            throw new IPCException(IPCCode.IPCVALIDATIONERROR, null, GetDebugInfo());
        }

        var jsonSetting = new JsonSerializerSettings();

        // Each pass makes one status request; any status other than the three handled below, such
        // as a run still in progress, just leads to the next request.
        while (!token.IsCancellationRequested)
        {
            var validation = IDDAClient.GetValidationResults(ValidationId);

            // Cancellation requested in-between requests
            if (token.IsCancellationRequested)
            {
                return Utils.ReturnIPCError(IPCCode.IPCOPERATIONCANCELLED);
            }

            if (validation == null)
            {
                throw new IPCException(IPCCode.IPCGETVALIDATIONRESULTERROR, null, GetDebugInfo());
            }

            var validationStatus = JsonConvert.DeserializeObject<ValidationRunStatus>(validation, jsonSetting);

            // Both FAILED and SUCCEEDED_WITH_WARNINGS fetch the detail document from the path
            // given in the status and report it as the failure reason.
            if (validationStatus?.analysisValidation.status == "FAILED" || validationStatus?.analysisValidation.status == "SUCCEEDED_WITH_WARNINGS")
            {
                var validationDetailsString = IDDAClient.GetValidationResultDetails(
                    validationStatus.analysisValidation.detail.path
                );

                if (validationDetailsString == null)
                {
                    throw new IPCException(IPCCode.IPCGETVALIDATIONRESULTDETAILSERROR, null, GetDebugInfo());
                }

                AnalysisCommand.SyncCtrl.Invoke(
                    new Action<string, string, string>(Utils.LogAnalysisDataIntoFile),
                    new object[] { validationDetailsString, ValidationId, "validation-details.json" }
                );

                var validationDetails = JsonConvert.DeserializeObject<ValidationStatus>(
                    validationDetailsString,
                    jsonSetting
                );

                if (validationDetails is null)
                {
                    throw new IPCException(IPCCode.IPCGETVALIDATIONRESULTDETAILSERROR, null, GetDebugInfo());
                }

                if (Utils.HasDevError(validationDetails))
                {
                    // A developer-side error is raised as an API error that carries the raw status
                    // JSON, instead of being returned as a validation result.
                    throw new IPCException(
                        IPCCode.IPCANALYSISAPIERROR,
                        validation,
                        validation
                    );
                }

                // Warnings as well as failures set the tracked result to VALIDATION_FAILED.
                AdpTrackValidationAnalysis.ValidationResult = AdpTrackValidationAnalysis.VALIDATION_FAILED;
                validationStatus.analysisValidation.failureReason = validationDetails;
                return Utils.ReturnIPCResponse(IPCCode.SUCCESS, validationStatus.analysisValidation);
            }

            if (validationStatus?.analysisValidation.status == "SUCCEEDED")
            {
                AnalysisCommand.SyncCtrl.Invoke(
                    new Action<string, string, string>(Utils.LogAnalysisDataIntoFile),
                    new object[] { validation, ValidationId, "validation-result.json" }
                );

                // Only SUCCEEDED returns without a failure reason, and its raw status is logged
                // instead of details.
                return Utils.ReturnIPCResponse(IPCCode.SUCCESS, validationStatus.analysisValidation);
            }
        }

        // Cancellation requested
        return Utils.ReturnIPCError(IPCCode.IPCOPERATIONCANCELLED);
    }

    private static string GetDebugInfo()
    {
        // Pairs the current run id, or an empty string, with the UTC time to the second, for use
        // in IPC exception payloads.
        return JsonConvert.SerializeObject(new Dictionary<string, object>
        {
            { "validationId", ValidationId ?? "" },
            { "utcTime", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") }
        });
    }
}
