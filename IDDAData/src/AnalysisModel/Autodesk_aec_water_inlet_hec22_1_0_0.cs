namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_inlet_hec22_1_0_0 
    {
        private System.Collections.Generic.IDictionary<string, object> _additionalProperties;

        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("inletDestination", Required = Newtonsoft.Json.Required.Always)]
        public Autodesk_aec_water_inlet_hec22_1_0_0InletDestination InletDestination { get; set; }

        [Newtonsoft.Json.JsonProperty("bypassConnectedItemReference", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Autodesk_data_reference_2_0_0 BypassConnectedItemReference { get; set; }


        [StorageUnit("1ToRatio")]
        [Newtonsoft.Json.JsonProperty("longSlope", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.01, 10000d)]
        public double LongSlope { get; set; }

        [StorageUnit("1ToRatio")]
        [Newtonsoft.Json.JsonProperty("roadCrossSlope", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.01, 10000d)]
        public double RoadCrossSlope { get; set; }

        [StorageUnit("1ToRatio")]
        [Newtonsoft.Json.JsonProperty("gutterCrossSlope", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.01, 10000d)]
        public double GutterCrossSlope { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("gutterWidth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.001, 10d)]
        public double GutterWidth { get; set; }
        
        [Newtonsoft.Json.JsonProperty("manningsRoughnessCoefficient", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.001, 0.5)]
        public double ManningsRoughnessCoefficient { get; set; }

        [Newtonsoft.Json.JsonProperty("inletType", Required = Newtonsoft.Json.Required.Always)]
        public Autodesk_aec_water_inlet_hec22_1_0_0InletType InletType { get; set; }

        [Newtonsoft.Json.JsonProperty("locationType", Required = Newtonsoft.Json.Required.Always)]
        public Autodesk_aec_water_inlet_hec22_1_0_0LocationType LocationType { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("grateLength", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(0.001, 10d)]
        public double? GrateLength { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("grateWidth", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(0.001, 10d)]
        public double? GrateWidth { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("curbLength", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(0.001, 10d)]
        public double? CurbLength { get; set; }

        [StorageUnit("meters")]
        [Newtonsoft.Json.JsonProperty("curbHeight", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(0.001, 10d)]
        public double? CurbHeight { get; set; }

        [StorageUnit("millimeters")]
        [Newtonsoft.Json.JsonProperty("depression", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0, 1000d)]
        public double Depression { get; set; }

        [StorageUnit("percentage")]
        [Newtonsoft.Json.JsonProperty("clogging", Required = Newtonsoft.Json.Required.Always)]
        public double Clogging { get; set; }

        [Newtonsoft.Json.JsonProperty("grateType", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Autodesk_aec_water_inlet_hec22_1_0_0GrateType? GrateType { get; set; }

        [Newtonsoft.Json.JsonProperty("throatAngle", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Autodesk_aec_water_inlet_hec22_1_0_0ThroatAngle? ThroatAngle { get; set; }

        [Newtonsoft.Json.JsonProperty("attachmentPoint", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_math_point3d_2_0_0 AttachmentPoint { get; set; } = new Autodesk_math_point3d_2_0_0();

        [Newtonsoft.Json.JsonProperty("connectedItemsReference", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<Autodesk_data_reference_2_0_0> ConnectedItemsReference { get; set; } = new System.Collections.ObjectModel.Collection<Autodesk_data_reference_2_0_0>();

        [Newtonsoft.Json.JsonProperty("inletReference", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_data_reference_2_0_0 InletReference { get; set; } = new Autodesk_data_reference_2_0_0();

        [Newtonsoft.Json.JsonExtensionData]
        public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
        {
            get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }

}
