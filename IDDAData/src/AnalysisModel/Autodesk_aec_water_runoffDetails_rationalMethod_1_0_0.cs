namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_runoffDetails_rationalMethod_1_0_0 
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

        [StorageUnit("fixed")]
        [Newtonsoft.Json.JsonProperty("runoffCoefficient", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.1, 1d)]
        public double RunoffCoefficient { get; set; }

        [Newtonsoft.Json.JsonProperty("recessionLimbMultiplier", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0, 10d)]
        public double RecessionLimbMultiplier { get; set; }

        [Newtonsoft.Json.JsonProperty("coefficientFactor", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(1, 1.5d)]
        public double CoefficientFactor { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

}
