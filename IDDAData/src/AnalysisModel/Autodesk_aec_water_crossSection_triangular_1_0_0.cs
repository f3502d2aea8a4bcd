namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_crossSection_triangular_1_0_0
    {
        [StorageUnit("millimeters")]
        [Newtonsoft.Json.JsonProperty("height", Required = Newtonsoft.Json.Required.Always)]
        public double Height { get; set; }

        [StorageUnit("1ToRatio")]
        [Newtonsoft.Json.JsonProperty("sideSlope", Required = Newtonsoft.Json.Required.Always)]
        public double SideSlope { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
