namespace Autodesk.Civil.IDDA.Data.AnalysisModel {
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_crossSection_custom_1_0_0
    {
        [StorageUnitAttribute("millimeters")]
        [Newtonsoft.Json.JsonProperty("height", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(1D, 50000D)]
        public double Height { get; set; }

        [Newtonsoft.Json.JsonProperty("closed", Required = Newtonsoft.Json.Required.Always)]
        public bool Closed { get; set; }

        [Newtonsoft.Json.JsonProperty("crossSectionCoords", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<Autodesk_math_point2d_2_0_0> CrossSectionCoords { get; set; } = new System.Collections.ObjectModel.Collection<Autodesk_math_point2d_2_0_0>();

        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }
}
