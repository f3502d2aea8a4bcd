namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    /// <summary>
    /// AnalysisCriteria component definition.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_component_analysisCriteria_1_0_0 
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonProperty("outputInterval", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(1, 60)]
        public double OutputInterval { get; set; }

        [Newtonsoft.Json.JsonProperty("timeStepMode", Required = Newtonsoft.Json.Required.Always)]
        public Autodesk_aec_water_component_analysisCriteria_1_0_0TimeStepMode TimeStepMode { get; set; }

        [Newtonsoft.Json.JsonProperty("urbanCreepOption", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Autodesk_aec_water_component_analysisCriteria_1_0_0UrbanCreepOption? UrbanCreepOption { get; set; }

        [Newtonsoft.Json.JsonProperty("urbanCreep", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(0, 200)]
        public double? UrbanCreep { get; set; }

        [Newtonsoft.Json.JsonProperty("junctionFloodRiskMargin", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0, 10000)]
        public double JunctionFloodRiskMargin { get; set; }

        [Newtonsoft.Json.JsonProperty("prefillManholeSumps", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? PrefillManholeSumps { get; set; }

        [Newtonsoft.Json.JsonProperty("rainfalls", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<Autodesk_aec_water_rainfall_knownRainfall_rainfall_1_0_0_infoObj> Rainfalls { get; set; } = new System.Collections.ObjectModel.Collection<Autodesk_aec_water_rainfall_knownRainfall_rainfall_1_0_0_infoObj>();

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }
}
#pragma warning restore  // Enable all warnings
