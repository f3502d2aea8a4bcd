namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public enum Autodesk_aec_water_component_tank_1_0_0PerimeterType
    {
        CIRCULAR = 0,

        RECTANGULAR = 1,

        SQUARE = 2,
    }
}
#pragma warning restore  // Enable all warnings
