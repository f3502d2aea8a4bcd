namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_pond_depthAreaVolume_1_0_0
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("depth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0d, 1000d)]
        public double Depth { get; set; }

        [StorageUnit("squareMeters")]
        [Newtonsoft.Json.JsonProperty("area", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.001, 10000000d)]
        public double Area { get; set; }

        [StorageUnit("cubicMeters")]
        [Newtonsoft.Json.JsonProperty("volume", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0d, 1000000d)]
        public double Volume { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }

  
    }

}
