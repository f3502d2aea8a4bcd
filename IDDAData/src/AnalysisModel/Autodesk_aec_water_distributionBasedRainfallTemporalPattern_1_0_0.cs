namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("timeRains", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<Autodesk_aec_water_distributionBasedRainfallTimeRain_1_0_0> TimeRains { get; set; } = new System.Collections.ObjectModel.Collection<Autodesk_aec_water_distributionBasedRainfallTimeRain_1_0_0>();

        [Newtonsoft.Json.JsonProperty("profileType", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0ProfileType ProfileType { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
