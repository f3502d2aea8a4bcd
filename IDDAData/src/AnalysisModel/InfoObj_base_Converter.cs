using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// Reads pick the concrete class from a "$typeid" field; writes emit each property under its
    /// JSON name ("$typeid", "$value"), so output of WriteJson is read back by ReadJson.
    /// </summary>
    public class InfoObj_base_Converter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Globals must be set up before the type list is consulted; called on every check.
            Globals.Initialize_globals();
            return Globals.global_types.Contains(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Globals.Initialize_globals();
            // A member that is not set is written as null and read back as null.
            if (reader.TokenType == JsonToken.Null)
                return null;
            var jsonObject = JObject.Load(reader);
            Type type = null;
            // A missing "$typeid" field is looked up as an empty id and so reaches "Unknown type".
            if (Globals.global_typeid2ClassType_dict.TryGetValue(jsonObject["$typeid"]?.Value<string>() ?? string.Empty, out type))
            {
                return jsonObject.ToObject(type, serializer);
            }
            else
            {
                throw new Exception("Unknown type");
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var jsonObject = new JObject();
            var type = value.GetType();
            foreach (var prop in type.GetProperties())
            {
                if (prop.CanRead)
                {
                    var propertyValue = prop.GetValue(value);
                    // Each property goes out under its JSON name, so Typeid gives the "$typeid"
                    // field ReadJson looks up; a null value is written as a JSON null.
                    jsonObject.Add(prop.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? prop.Name,
                        propertyValue == null ? JValue.CreateNull() : JToken.FromObject(propertyValue, serializer));
                }
            }

            jsonObject.WriteTo(writer);
        }
    }
}
