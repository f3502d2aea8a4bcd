namespace Autodesk.Civil.IDDA.Data.AnalysisModel {
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_crossSection_dualWidthEgg_1_0_0
    {
        [StorageUnitAttribute("millimeters")]
        [Newtonsoft.Json.JsonProperty("bottomWidth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(1D, 50000D)]
        public double BottomWidth { get; set; }

        [StorageUnitAttribute("millimeters")]
        [Newtonsoft.Json.JsonProperty("topWidth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(1D, 50000D)]
        public double TopWidth { get; set; }

        [StorageUnitAttribute("millimeters")]
        [Newtonsoft.Json.JsonProperty("height", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(1D, 50000D)]
        public double Height { get; set; }

        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }
}
