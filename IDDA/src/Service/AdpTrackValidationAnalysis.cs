/*
 * Holds process-wide static state for a validation and analysis run. It keeps a time value and two
 * result strings, which start empty. It also defines fixed status strings and a not-run marker of
 * -1 that callers can assign or compare against.
 */
using System;
using Autodesk.Civil.IDDA.Client;

namespace Autodesk.Civil.IDDA.Service
{
    public static class AdpTrackValidationAnalysis
    {
        public static int ValidationTime { get; set; }
        public static string ValidationResult { get; set; } = String.Empty;
        public static string AnalysisResult { get; set; } = String.Empty;

        public static readonly string VALIDATION_SUCCEEDED = "Validation Succeeded";
        public static readonly string VALIDATION_FAILED = "Validation Failed";
        public static readonly string ANALYSIS_CANCELLED = "Analysis Cancelled";
        public static readonly string ANALYSIS_FAILED = "Analysis Failed";
        public static readonly string ANALYSIS_SUCCEEDED = "Analysis Succeeded";
        public static readonly int ANALYSIS_NOT_RUN = -1;
    }
}
