#pragma warning disable // Disable all warnings

[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
public enum Autodesk_aec_water_component_manhole_1_0_0CoverType
{
    COVER = 0,

    GRATE = 1,

    SEALED = 2,
}
#pragma warning restore  // Enable all warnings
