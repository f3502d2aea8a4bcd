namespace Autodesk.Civil.IDDA.Data.AnalysisModel {
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0 : Autodesk_aec_water_rainfall_baseStormDetail_1_0_0
    {
        [StorageUnitAttribute("minutes")]
        [Newtonsoft.Json.JsonProperty("runTime", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0D, 63072000D)]
        public double RunTime { get; set; }

        [Newtonsoft.Json.JsonProperty("startDate", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(-2147483648, 2147483647)]
        public int StartDate { get; set; }

        [StorageUnitAttribute("minutes")]
        [Newtonsoft.Json.JsonProperty("startTime", Required = Newtonsoft.Json.Required.Always)]
        public double StartTime { get; set; }

        [Newtonsoft.Json.JsonProperty("timeDepths", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<Autodesk_aec_water_rainfall_knownRainfall_timeDepth_1_0_0> TimeDepths { get; set; } = new System.Collections.ObjectModel.Collection<Autodesk_aec_water_rainfall_knownRainfall_timeDepth_1_0_0>();
    }
}
