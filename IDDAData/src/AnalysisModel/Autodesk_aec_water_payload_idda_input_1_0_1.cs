namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    /// <summary>The input of an analysis: the drainage systems and the analysis criteria.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_payload_idda_input_1_0_1
    {
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("drainageSystems", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.IDictionary<string, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0> DrainageSystems { get; set; } = new System.Collections.Generic.Dictionary<string, Autodesk_aec_water_payload_idda_drainageSystem_1_0_0>();

        [Newtonsoft.Json.JsonProperty("analysisCriteria", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_aec_water_payload_elementSpec_analysisCriteria_1_0_1 AnalysisCriteria { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
