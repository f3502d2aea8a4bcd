namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_rainfall_scsRainfall_scsStormDetail_1_0_0 : Autodesk_aec_water_rainfall_baseStormDetail_1_0_0
    {
    }
}
#pragma warning restore  // Enable all warnings
