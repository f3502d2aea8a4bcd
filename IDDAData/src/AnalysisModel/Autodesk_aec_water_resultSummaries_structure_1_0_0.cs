namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_resultSummaries_structure_1_0_0
    {
        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("hydraulicGradeLine", Required = Newtonsoft.Json.Required.Always)]
        public double HydraulicGradeLine { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("energyGradeLine", Required = Newtonsoft.Json.Required.Always)]
        public double EnergyGradeLine { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
