namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_payload_elementSpec_resultSummaries_connection_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("waterResultSummariesConnection", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_aec_water_resultSummaries_connection_1_0_0_infoObj WaterResultSummariesConnection { get; set; } = new Autodesk_aec_water_resultSummaries_connection_1_0_0_infoObj();
    }
}
#pragma warning restore  // Enable all warnings
