namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    /// <summary>The summary results of an analysis run, keyed by element id.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_payload_idda_results_analysisRun_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("connectionSummaryResults", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, Autodesk_aec_water_payload_elementSpec_resultSummaries_connection_1_0_0> ConnectionSummaryResults { get; set; }

        [Newtonsoft.Json.JsonProperty("structureSummaryResults", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, Autodesk_aec_water_payload_elementSpec_resultSummaries_structure_1_0_0> StructureSummaryResults { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
