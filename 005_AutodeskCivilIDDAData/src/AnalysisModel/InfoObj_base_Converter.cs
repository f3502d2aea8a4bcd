using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// Reads pick the concrete class from a "$typeid" field, but writes emit "Type" with the class
    /// name, so output of WriteJson cannot be read back by ReadJson.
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
            var o = JObject.Load(reader);
            Type type = null;
            // A missing "$typeid" field makes the indexer return null, which fails before the
            // lookup rather than reaching "Unknown type".
            if (Globals.global_typeid2ClassType_dict.TryGetValue(o["$typeid"].Value<string>(), out type))
            {
                return o.ToObject(type, serializer);
            }
            else
            {
                throw new Exception("Unknown type");
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var obj = new JObject();
            var type = value.GetType();
            obj.Add("Type", type.Name);
            foreach (var prop in type.GetProperties())
            {
                if (prop.CanRead)
                {
                    var val = prop.GetValue(value);
                    // A null property value goes through FromObject here too.
                    obj.Add(prop.Name, JToken.FromObject(val, serializer));
                }
            }

            obj.WriteTo(writer);
        }
    }
}
