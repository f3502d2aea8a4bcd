namespace Autodesk.Civil.IDDA.Data.Result
{
    /// <summary>
    /// Status of an analysis run as the analysis service returns it, and the validation documents
    /// nested in it. Only the members declared here are kept when the status is passed on.
    /// </summary>
    public class AnalysisStatus
    {
        public AnalysisRun analysis { get; set; }

        public class AnalysisRun
        {
            /// <summary>"SUCCEEDED", "FAILED", or any other value while the run goes on.</summary>
            public string status { get; set; }
            /// <summary>"ValidationError" when the run failed because its input did not validate.</summary>
            public string failure { get; set; }
            public ValidationStatus validationStatus { get; set; }
        }

        public class StartValidationResponse
        {
            public string validationRunId { get; set; }
        }

        public class ValidationRunStatus
        {
            public AnalysisValidation analysisValidation { get; set; }
        }

        public class AnalysisValidation
        {
            /// <summary>"SUCCEEDED", "SUCCEEDED_WITH_WARNINGS", "FAILED", or any other value while the run goes on.</summary>
            public string status { get; set; }
            public ValidationDetail detail { get; set; }
            public ValidationStatus failureReason { get; set; }
        }

        public class ValidationDetail
        {
            /// <summary>Address of the details document, relative to the service's base address.</summary>
            public string path { get; set; }
        }

        public class ValidationStatus
        {
            public ErrorsWarnings analysisCriteria { get; set; }
            public ErrorsWarnings drainageNetworks { get; set; }
            public ErrorsWarnings schema { get; set; }
        }

        public class ErrorsWarnings
        {
            public IEnumerable<ValidationError> errors { get; set; }
        }

        public class ValidationError
        {
            public ErrorDetail error { get; set; }
        }

        public class ErrorDetail
        {
            public string type { get; set; }
        }
    }
}
