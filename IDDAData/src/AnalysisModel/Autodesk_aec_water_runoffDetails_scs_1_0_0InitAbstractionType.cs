namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public enum Autodesk_aec_water_runoffDetails_scs_1_0_0InitAbstractionType
    {
        DEPTH = 0,

        FRACTION = 1,

        _0 = 0,

        _1 = 1,
    }
}
#pragma warning restore  // Enable all warnings
