namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_runoffDetails_scs_1_0_0 
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("urbanCreep", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0d, 200d)]
        public double UrbanCreep { get; set; }

        [StorageUnit("minutes")]
        [Newtonsoft.Json.JsonProperty("timeOfConcentration", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.09, 1440d)]
        public double TimeOfConcentration { get; set; }

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("imperviousPercentage", Required = Newtonsoft.Json.Required.Always)]
        public double ImperviousPercentage { get; set; }

        [Newtonsoft.Json.JsonProperty("previousCurveNumber", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(30, 100)]
        public int PreviousCurveNumber { get; set; }

        [Newtonsoft.Json.JsonProperty("initAbstractionType", Required = Newtonsoft.Json.Required.Always)]
        public Autodesk_aec_water_runoffDetails_scs_1_0_0InitAbstractionType InitAbstractionType { get; set; }

        [StorageUnit("millimeters")]
        [Newtonsoft.Json.JsonProperty("initAbstractionDepth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(1d, 10000d)]
        public double InitAbstractionDepth { get; set; }

        [Newtonsoft.Json.JsonProperty("initAbstractionFraction", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0d, 1d)]
        public double InitAbstractionFraction { get; set; }

        [Newtonsoft.Json.JsonProperty("shapeType", Required = Newtonsoft.Json.Required.Always)]
        public Autodesk_aec_water_runoffDetails_scs_1_0_0ShapeType ShapeType { get; set; }

        [Newtonsoft.Json.JsonProperty("shapeFactor", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(100, 645)]
        public int ShapeFactor { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

}
