namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    /// <summary>SCS distribution types I, IA, II and III, in that order.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public enum Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0Distribution
    {
        _0 = 0,

        _1 = 1,

        _2 = 2,

        _3 = 3,
    }
}
#pragma warning restore  // Enable all warnings
