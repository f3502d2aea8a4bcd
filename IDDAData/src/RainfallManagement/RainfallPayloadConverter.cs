using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    /// <summary>
    /// Reads the storm details and increase rainfalls the page sends, which carry no type name, as
    /// the kind their fields belong to: time-depth rows make a known storm, a duration makes a
    /// distribution-based one; an increase rainfall is the one increase kind there is.
    /// </summary>
    internal class RainfallPayloadConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Autodesk_aec_water_rainfall_baseStormDetail_1_0_0)
                || objectType == typeof(Autodesk_aec_water_rainfall_baseIncreaseRainfall_1_0_0);
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var stormDetail = JObject.Load(reader);
            if (objectType == typeof(Autodesk_aec_water_rainfall_baseIncreaseRainfall_1_0_0))
            {
                return stormDetail.ToObject<Autodesk_aec_water_rainfall_increaseRainfall_1_0_0>(serializer);
            }
            if (stormDetail.ContainsKey("timeDepths"))
            {
                return stormDetail.ToObject<Autodesk_aec_water_rainfall_knownRainfall_knownStormDetail_1_0_0>(serializer);
            }
            if (stormDetail.ContainsKey("duration"))
            {
                return stormDetail.ToObject<Autodesk_aec_water_distributionBasedRainfallStormDetail_1_0_0>(serializer);
            }
            throw new JsonSerializationException("Unknown storm detail");
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
