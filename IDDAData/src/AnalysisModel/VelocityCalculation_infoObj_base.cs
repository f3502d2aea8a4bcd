namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    /// <summary>Base of the wrappers of every kind of velocity calculation.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public abstract partial class VelocityCalculation_infoObj_base
    {
        /// <summary>The "$typeid" of the concrete wrapper; the converter picks the class by it.</summary>
        public abstract string Typeid { get; }
    }
}
#pragma warning restore  // Enable all warnings
