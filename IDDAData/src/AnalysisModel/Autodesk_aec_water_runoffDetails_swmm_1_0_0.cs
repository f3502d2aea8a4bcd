namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_runoffDetails_swmm_1_0_0 
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("urbanCreep", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0d, 200d)]
        public double UrbanCreep { get; set; }

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("imperviousPercentage", Required = Newtonsoft.Json.Required.Always)]
        public double ImperviousPercentage { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("equivalentWidth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0d, 10000d)]
        public double EquivalentWidth { get; set; }

        [StorageUnit("1ToRatio")]
        [Newtonsoft.Json.JsonProperty("averageSlope", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.1, 10000d)]
        public double AverageSlope { get; set; }

        [Newtonsoft.Json.JsonProperty("internalRouting", Required = Newtonsoft.Json.Required.Always)]
        public Autodesk_aec_water_runoffDetails_swmm_1_0_0InternalRouting InternalRouting { get; set; }

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("routingPercentage", Required = Newtonsoft.Json.Required.Always)]
        public double RoutingPercentage { get; set; }

        [Newtonsoft.Json.JsonProperty("imperviousManningsRoughness", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.001, 0.5)]
        public double ImperviousManningsRoughness { get; set; }

        [StorageUnit("millimeters")]
        [Newtonsoft.Json.JsonProperty("imperviousDepressionDepth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0d, 10000d)]
        public double ImperviousDepressionDepth { get; set; }

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("imperviousNoDepression", Required = Newtonsoft.Json.Required.Always)]
        public double ImperviousNoDepression { get; set; }

        [Newtonsoft.Json.JsonProperty("perviousManningsRoughness", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.001, 0.5)]
        public double PerviousManningsRoughness { get; set; }

        [StorageUnit("millimeters")]
        [Newtonsoft.Json.JsonProperty("perviousDepressionDepth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0d, 10000d)]
        public double PerviousDepressionDepth { get; set; }

        [Newtonsoft.Json.JsonProperty("infiltrationMethod", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public InfiltrationMethod_infoObj_base InfiltrationMethod { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

}
