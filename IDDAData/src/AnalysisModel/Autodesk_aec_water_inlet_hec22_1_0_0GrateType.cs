namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public enum Autodesk_aec_water_inlet_hec22_1_0_0GrateType
    {
        P30 = 0,

        P50 = 1,

        P50X100 = 2,

        CURVED_VANE = 3,

        FOUR560_TILT_BAR = 4,

        THREE085_TILT_BAR = 5,

        RETICULINE = 6,
    }
}
#pragma warning restore  // Enable all warnings
