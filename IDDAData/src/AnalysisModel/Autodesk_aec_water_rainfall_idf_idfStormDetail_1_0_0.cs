namespace Autodesk.Civil.IDDA.Data.AnalysisModel {
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_rainfall_idf_idfStormDetail_1_0_0 : Autodesk_aec_water_rainfall_baseStormDetail_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("returnPeriod", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Range(0.25D, 1000D)]
        public double ReturnPeriod { get; set; }

        [Newtonsoft.Json.JsonProperty("durationIntensitys", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<Autodesk_aec_water_rainfall_idf_durationIntensity_1_0_0> DurationIntensitys { get; set; } = new System.Collections.ObjectModel.Collection<Autodesk_aec_water_rainfall_idf_durationIntensity_1_0_0>();
    }
}
