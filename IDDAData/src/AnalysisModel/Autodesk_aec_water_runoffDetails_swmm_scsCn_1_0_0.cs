namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_runoffDetails_swmm_scsCn_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("curveNumber", Required = Newtonsoft.Json.Required.Always)]
        public int CurveNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("dryingTime", Required = Newtonsoft.Json.Required.Always)]
        public double DryingTime { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
