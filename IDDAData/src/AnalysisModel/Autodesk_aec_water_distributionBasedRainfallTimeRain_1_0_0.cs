namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_distributionBasedRainfallTimeRain_1_0_0
    {
        [StorageUnit("minutes")]
        [Newtonsoft.Json.JsonProperty("time", Required = Newtonsoft.Json.Required.Always)]
        public double Time { get; set; }

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("rain", Required = Newtonsoft.Json.Required.Always)]
        public double Rain { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
