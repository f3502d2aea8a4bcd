namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public enum Autodesk_aec_water_component_analysisCriteria_1_0_1TimeStepMode
    {
        DEFAULT = 0,

        SHORTEST = 1,

        REDUCED = 2,
    }
}
#pragma warning restore  // Enable all warnings
