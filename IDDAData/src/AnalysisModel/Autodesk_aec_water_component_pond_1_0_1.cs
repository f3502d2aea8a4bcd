namespace Autodesk.Civil.IDDA.Data.AnalysisModel {
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_component_pond_1_0_1 : Autodesk_aec_water_component_baseStormWaterControl_1_0_0
    {
        [StorageUnitAttribute("meters")]
        [Newtonsoft.Json.JsonProperty("length", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0D, 100D)]
        public double Length { get; set; }

        [StorageUnitAttribute("millimeters")]
        [Newtonsoft.Json.JsonProperty("freeboard", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0D, 10000D)]
        public double Freeboard { get; set; }

        [StorageUnitAttribute("metersPerHour")]
        [Newtonsoft.Json.JsonProperty("baseInfiltrationRate", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        [System.ComponentModel.DataAnnotations.Range(0D, 1000D)]
        public double? BaseInfiltrationRate { get; set; }

        [Newtonsoft.Json.JsonProperty("velocityCalculation", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public VelocityCalculation_infoObj_base VelocityCalculation { get; set; }

        [StorageUnitAttribute("percentage")]
        [Newtonsoft.Json.JsonProperty("porosity", Required = Newtonsoft.Json.Required.Always)]
        public double Porosity { get; set; }

        [StorageUnitAttribute("meters")]
        [Newtonsoft.Json.JsonProperty("initialDepth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0D, 1000D)]
        public double InitialDepth { get; set; }

        [Newtonsoft.Json.JsonProperty("perimeterType", Required = Newtonsoft.Json.Required.Always)]
        public Autodesk_aec_water_component_pond_1_0_1PerimeterType PerimeterType { get; set; }

        [Newtonsoft.Json.JsonProperty("depthAreaVolumes", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<Autodesk_aec_water_pond_depthAreaVolume_1_0_0> DepthAreaVolumes { get; set; } = new System.Collections.ObjectModel.Collection<Autodesk_aec_water_pond_depthAreaVolume_1_0_0>();
    }
}
