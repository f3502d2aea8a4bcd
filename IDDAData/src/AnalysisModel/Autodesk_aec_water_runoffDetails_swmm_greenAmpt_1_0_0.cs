namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_runoffDetails_swmm_greenAmpt_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("conductivity", Required = Newtonsoft.Json.Required.Always)]
        public double Conductivity { get; set; }

        [Newtonsoft.Json.JsonProperty("initDeficit", Required = Newtonsoft.Json.Required.Always)]
        public double InitDeficit { get; set; }

        [StorageUnit("millimeters")]
        [Newtonsoft.Json.JsonProperty("suctionHead", Required = Newtonsoft.Json.Required.Always)]
        public double SuctionHead { get; set; }

        [Newtonsoft.Json.JsonProperty("isModified", Required = Newtonsoft.Json.Required.Always)]
        public bool IsModified { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
