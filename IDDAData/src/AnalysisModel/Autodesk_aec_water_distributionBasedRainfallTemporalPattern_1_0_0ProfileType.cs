#pragma warning disable // Disable all warnings

/// <summary>The SCS types I, IA, II and III in the order of the storm distribution, then a custom profile.</summary>
[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
public enum Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0ProfileType
{
    _0 = 0,

    _1 = 1,

    _2 = 2,

    _3 = 3,

    _4 = 4,
}
#pragma warning restore  // Enable all warnings
