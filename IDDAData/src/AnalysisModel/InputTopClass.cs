namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// The analysis input as the service reads it: the payload under its "$typeid", like the
    /// other wrappers.
    /// </summary>
    public class InputTopClass
    {
        [Newtonsoft.Json.JsonProperty("$typeid", Required = Newtonsoft.Json.Required.Always)]
        public string Typeid { get; } = "autodesk.aec.water:payload.idda.input-1.0.1";

        [Newtonsoft.Json.JsonProperty("$value", Required = Newtonsoft.Json.Required.Always)]
        public Autodesk_aec_water_payload_idda_input_1_0_1 Value { get; set; } = new Autodesk_aec_water_payload_idda_input_1_0_1();
    }
}
