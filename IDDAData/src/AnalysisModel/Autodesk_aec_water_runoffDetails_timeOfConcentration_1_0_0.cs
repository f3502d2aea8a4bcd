namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_runoffDetails_timeOfConcentration_1_0_0 
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("urbanCreep", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0d, 200d)]
        public double UrbanCreep { get; set; }

        [StorageUnit("minutes")]
        [Newtonsoft.Json.JsonProperty("timeOfConcentration", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0, 1440d)]
        public double TimeOfConcentration { get; set; }

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("imperviousPercentage", Required = Newtonsoft.Json.Required.Always)]
        public double ImperviousPercentage { get; set; }

        [StorageUnit("fixed")]
        [Newtonsoft.Json.JsonProperty("summerRunoffCoefficient", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.1, 1d)]
        public double SummerRunoffCoefficient { get; set; }

        [StorageUnit("fixed")]
        [Newtonsoft.Json.JsonProperty("winterRunoffCoefficient", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(0.1, 1d)]
        public double? WinterRunoffCoefficient { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

}
