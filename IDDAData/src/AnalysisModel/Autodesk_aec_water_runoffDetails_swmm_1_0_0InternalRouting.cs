#pragma warning disable // Disable all warnings

/// <summary>0 = direct, 1 = to pervious, 2 = to impervious.</summary>
[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
public enum Autodesk_aec_water_runoffDetails_swmm_1_0_0InternalRouting
{
    _0 = 0,

    _1 = 1,

    _2 = 2,
}
#pragma warning restore  // Enable all warnings
