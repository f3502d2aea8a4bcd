namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_crossSection_circular_1_0_0
    {
        [StorageUnit("millimeters")]
        [Newtonsoft.Json.JsonProperty("diameter", Required = Newtonsoft.Json.Required.Always)]
        public double Diameter { get; set; }

        [Newtonsoft.Json.JsonProperty("centerPoint", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Autodesk_math_point2d_2_0_0 CenterPoint { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
