namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_component_pond_1_0_1_infoObj : Water_stormWaterControl_infoObj_base
    {
        [Newtonsoft.Json.JsonProperty("$typeid", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public override string Typeid { get; } = "autodesk.aec.water:component.pond-1.0.1";

        [Newtonsoft.Json.JsonProperty("$value", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_aec_water_component_pond_1_0_1 Value { get; set; } = new Autodesk_aec_water_component_pond_1_0_1();
    }
}
#pragma warning restore  // Enable all warnings
