namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_runoffDetails_swmm_horton_1_0_0
    {
        [StorageUnit("metersPerHour")]
        [Newtonsoft.Json.JsonProperty("maxInfiltrationRate", Required = Newtonsoft.Json.Required.Always)]
        public double MaxInfiltrationRate { get; set; }

        [StorageUnit("metersPerHour")]
        [Newtonsoft.Json.JsonProperty("minInfiltrationRate", Required = Newtonsoft.Json.Required.Always)]
        public double MinInfiltrationRate { get; set; }

        [StorageUnit("millimeters")]
        [Newtonsoft.Json.JsonProperty("maxInfiltrationVolume", Required = Newtonsoft.Json.Required.Always)]
        public double MaxInfiltrationVolume { get; set; }

        [Newtonsoft.Json.JsonProperty("dryingTime", Required = Newtonsoft.Json.Required.Always)]
        public double DryingTime { get; set; }

        [Newtonsoft.Json.JsonProperty("decayConstant", Required = Newtonsoft.Json.Required.Always)]
        public double DecayConstant { get; set; }

        [Newtonsoft.Json.JsonProperty("isModified", Required = Newtonsoft.Json.Required.Always)]
        public bool IsModified { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
