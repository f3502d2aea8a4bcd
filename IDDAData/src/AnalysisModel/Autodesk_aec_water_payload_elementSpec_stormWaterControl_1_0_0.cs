namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_payload_elementSpec_stormWaterControl_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty("waterStormWaterControl", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Water_stormWaterControl_infoObj_base WaterStormWaterControl { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
