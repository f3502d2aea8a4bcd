namespace Autodesk.Civil.IDDA.Data.AnalysisModel {
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0 : Autodesk_aec_water_rainfall_baseStormDetail_1_0_0
    {
        [StorageUnitAttribute("minutes")]
        [Newtonsoft.Json.JsonProperty("duration", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(1D, 10080D)]
        public double Duration { get; set; }

        [StorageUnitAttribute("minutes")]
        [Newtonsoft.Json.JsonProperty("runTime", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(10D, 20160D)]
        public double RunTime { get; set; }

        [StorageUnitAttribute("millimeters")]
        [Newtonsoft.Json.JsonProperty("depth", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(1D, 1000D)]
        public double Depth { get; set; }

        [Newtonsoft.Json.JsonProperty("temporalPatternRef", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Autodesk_data_reference_2_0_0 TemporalPatternRef { get; set; }

        [Newtonsoft.Json.JsonProperty("distribution", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0Distribution? Distribution { get; set; }
    }
}
