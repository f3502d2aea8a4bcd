namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public enum Autodesk_aec_water_component_analysisCriteria_1_0_1UrbanCreepOption
    {
        USE_CATCHMENT_VALUES = 0,

        APPLY_GLOBAL_VALUES = 1,
    }
}
#pragma warning restore  // Enable all warnings
