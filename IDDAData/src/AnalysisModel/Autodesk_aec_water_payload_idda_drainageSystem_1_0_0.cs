namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    /// <summary>One drainage system: its connections, structures, inflows and storm water controls keyed by element id.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_payload_idda_drainageSystem_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("connections", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.IDictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0> Connections { get; set; } = new System.Collections.Generic.Dictionary<string, Autodesk_aec_water_payload_elementSpec_connection_1_0_0>();

        [Newtonsoft.Json.JsonProperty("structures", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.IDictionary<string, Autodesk_aec_water_payload_elementSpec_structure_1_0_0> Structures { get; set; } = new System.Collections.Generic.Dictionary<string, Autodesk_aec_water_payload_elementSpec_structure_1_0_0>();

        [Newtonsoft.Json.JsonProperty("inflows", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.IDictionary<string, Autodesk_aec_water_payload_elementSpec_inflow_1_0_0> Inflows { get; set; } = new System.Collections.Generic.Dictionary<string, Autodesk_aec_water_payload_elementSpec_inflow_1_0_0>();

        [Newtonsoft.Json.JsonProperty("stormWaterControls", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.IDictionary<string, Autodesk_aec_water_payload_elementSpec_stormWaterControl_1_0_0> StormWaterControls { get; set; } = new System.Collections.Generic.Dictionary<string, Autodesk_aec_water_payload_elementSpec_stormWaterControl_1_0_0>();
    }
}
#pragma warning restore  // Enable all warnings
