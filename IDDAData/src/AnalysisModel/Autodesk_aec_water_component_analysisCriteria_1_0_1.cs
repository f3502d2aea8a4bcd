namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    /// <summary>The analysis criteria: output interval, urban creep, flood risk margin, time step, rainfalls and temporal patterns.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_component_analysisCriteria_1_0_1
    {
        [StorageUnit("minutes")]
        [Newtonsoft.Json.JsonProperty("outputInterval", Required = Newtonsoft.Json.Required.Always)]
        public double OutputInterval { get; set; }

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("urbanCreep", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double? UrbanCreep { get; set; }

        [StorageUnit("millimeters")]
        [Newtonsoft.Json.JsonProperty("junctionFloodRiskMargin", Required = Newtonsoft.Json.Required.Always)]
        public double JunctionFloodRiskMargin { get; set; }

        [Newtonsoft.Json.JsonProperty("prefillManholeSumps", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PrefillManholeSumps { get; set; }

        [Newtonsoft.Json.JsonProperty("timeStepMode", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_aec_water_component_analysisCriteria_1_0_1TimeStepMode TimeStepMode { get; set; }

        [Newtonsoft.Json.JsonProperty("urbanCreepOption", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_aec_water_component_analysisCriteria_1_0_1UrbanCreepOption UrbanCreepOption { get; set; }

        [Newtonsoft.Json.JsonProperty("rainfalls", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.List<Autodesk_aec_water_baseRainfall_1_0_0_infoObj> Rainfalls { get; set; } = new System.Collections.Generic.List<Autodesk_aec_water_baseRainfall_1_0_0_infoObj>();

        [Newtonsoft.Json.JsonProperty("temporalPatterns", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.IDictionary<string, Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0> TemporalPatterns { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
