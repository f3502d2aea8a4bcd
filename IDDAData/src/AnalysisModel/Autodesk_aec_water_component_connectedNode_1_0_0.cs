namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "11.0.1.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Autodesk_aec_water_component_connectedNode_1_0_0 : Autodesk_aec_water_component_node_1_0_0
    {
        [Newtonsoft.Json.JsonProperty("inletDetails", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Autodesk_aec_water_inlet_inletDetails_1_0_0> InletDetails { get; set; }

        [Newtonsoft.Json.JsonProperty("outletDetails", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.ICollection<Autodesk_aec_water_outlet_outletDetails_1_0_0> OutletDetails { get; set; }

        [Newtonsoft.Json.JsonProperty("outfallDetail", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public OutfallDetail_infoObj_base OutfallDetail { get; set; }


    }

}
