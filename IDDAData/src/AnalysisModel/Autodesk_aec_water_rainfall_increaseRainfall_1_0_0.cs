namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_rainfall_increaseRainfall_1_0_0 : Autodesk_aec_water_rainfall_baseIncreaseRainfall_1_0_0
    {
        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("increaseRainfallValue", Required = Newtonsoft.Json.Required.Always)]
        public double IncreaseRainfallValue { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
