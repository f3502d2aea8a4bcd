namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public enum Autodesk_aec_water_inlet_hec22_1_0_0LocationType
    {
        ON_GRADE = 0,

        IN_SAG = 1,
    }
}
#pragma warning restore  // Enable all warnings
