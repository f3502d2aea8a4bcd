namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    /// <summary>
    /// `scs` rainfall definition.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_rainfall_scsRainfall_rainfall_1_0_0  : Autodesk_aec_water_rainfall_baseRainfall_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("stormDetails", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_aec_water_rainfall_scsRainfall_scsStormDetail_1_0_0 StormDetails { get; set; }

        [Newtonsoft.Json.JsonProperty("increaseRainfalls", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<Autodesk_aec_water_rainfall_increaseRainfall_1_0_0> IncreaseRainfalls { get; set; } = new System.Collections.ObjectModel.Collection<Autodesk_aec_water_rainfall_increaseRainfall_1_0_0>();

    }
}
#pragma warning restore  // Enable all warnings
