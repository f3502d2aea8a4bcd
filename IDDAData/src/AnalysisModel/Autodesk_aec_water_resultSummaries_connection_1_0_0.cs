namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_resultSummaries_connection_1_0_0
    {
        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("hydraulicGradeLineUpstream", Required = Newtonsoft.Json.Required.Always)]
        public double HydraulicGradeLineUpstream { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("hydraulicGradeLineDownstream", Required = Newtonsoft.Json.Required.Always)]
        public double HydraulicGradeLineDownstream { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("energyGradeLineUpstream", Required = Newtonsoft.Json.Required.Always)]
        public double EnergyGradeLineUpstream { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("energyGradeLineDownstream", Required = Newtonsoft.Json.Required.Always)]
        public double EnergyGradeLineDownstream { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
