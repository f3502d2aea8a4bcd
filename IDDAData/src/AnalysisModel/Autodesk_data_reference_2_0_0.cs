namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    /// <summary>A reference to another element by its id.</summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_data_reference_2_0_0
    {
        [Newtonsoft.Json.JsonProperty("objectId", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_data_reference_2_0_0ObjectId ObjectId { get; set; } = new Autodesk_data_reference_2_0_0ObjectId();
    }
}
#pragma warning restore  // Enable all warnings
