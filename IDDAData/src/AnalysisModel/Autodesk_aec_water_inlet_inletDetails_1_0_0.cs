namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    #pragma warning disable // Disable all warnings

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public partial class Autodesk_aec_water_inlet_inletDetails_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty("inletDestination", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_aec_water_inlet_inletDetails_1_0_0InletDestination InletDestination { get; set; }

        [Newtonsoft.Json.JsonProperty("attachmentPoint", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Autodesk_math_point3d_2_0_0 AttachmentPoint { get; set; }

        [Newtonsoft.Json.JsonProperty("inletReference", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public Autodesk_data_reference_2_0_0 InletReference { get; set; } = new Autodesk_data_reference_2_0_0();

        [Newtonsoft.Json.JsonProperty("connectedItemsReference", Required = Newtonsoft.Json.Required.Always)]
        [System.ComponentModel.DataAnnotations.Required]
        public System.Collections.Generic.ICollection<Autodesk_data_reference_2_0_0> ConnectedItemsReference { get; set; } = new System.Collections.ObjectModel.Collection<Autodesk_data_reference_2_0_0>();

        [Newtonsoft.Json.JsonProperty("capacityDetails", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CapacityDetails_infoObj_base CapacityDetails { get; set; }
    }
}
#pragma warning restore  // Enable all warnings
