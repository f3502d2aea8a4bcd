using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Data.Result
{
    /// <summary>
    /// Reads the service's error entries into one form, { "error": { "type": ... } }, whether an
    /// entry comes in that form, as a bare { "type": ... } object, or as a plain string naming the
    /// type. Writing uses the default form.
    /// </summary>
    public class ErrorConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(AnalysisStatus.ValidationError);
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            switch (token.Type)
            {
                case JTokenType.Null:
                    return null;
                case JTokenType.String:
                    return new AnalysisStatus.ValidationError
                    {
                        error = new AnalysisStatus.ErrorDetail { type = token.Value<string>() }
                    };
                case JTokenType.Object:
                    var detail = token["error"] is JObject inner ? inner : token;
                    return new AnalysisStatus.ValidationError
                    {
                        error = detail.ToObject<AnalysisStatus.ErrorDetail>(serializer)
                    };
                default:
                    throw new JsonSerializationException($"Unexpected error entry: {token.Type}");
            }
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
