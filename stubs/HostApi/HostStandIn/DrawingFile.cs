// Stand-in for the CAD host's drawing files: a small JSON format of this stand-in's own, read into the in-memory drawing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace HostStandIn
{
    /// <summary>
    /// Reads a drawing file: { "units": "Meters", "objects": [ { "handle": "1A0", "type": "Pipe", ...properties } ],
    /// "namedObjects": { "KEY": [ [code, value], ... ] } }. Ids are written as handles (hex strings), points as
    /// [x, y, z], enums by name; a record value of code 310 (binary chunk) is base64.
    /// </summary>
    public static partial class DrawingFile
    {
        private static readonly ConditionalWeakTable<Database, SettingsRoot> s_settings = new ConditionalWeakTable<Database, SettingsRoot>();

        /// <summary>The object kinds a drawing file can hold: host classes, or wrapper class names with their data.</summary>
        private static readonly Dictionary<string, Type> s_resident = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            ["Pipe"] = typeof(Pipe),
            ["Structure"] = typeof(Structure),
            ["Catchment"] = typeof(Catchment),
            ["Line"] = typeof(Line),
        };

        private static readonly Dictionary<string, (string wrapper, Type data)> s_wrapped = new Dictionary<string, (string, Type)>(StringComparer.OrdinalIgnoreCase)
        {
            ["Channel"] = ("BelretecDbChannel", typeof(ChannelData)),
            ["Pond"] = ("BelretecDbPond", typeof(StormWaterControlData)),
            ["UndergroundStorage"] = ("BelretecDbUndergroundStorage", typeof(StormWaterControlData)),
        };

        public static SettingsRoot SettingsOf(Database database) => s_settings.GetValue(database, d => new SettingsRoot());

        /// <summary>
        /// Builds a Database from this JSON format, whereas the host reads DWG files into a
        /// Database through Database.ReadDwgFile.
        /// </summary>
        public static Database Load(string path)
        {
            var root = JObject.Parse(File.ReadAllText(path));
            var database = new Database();
            var settings = SettingsOf(database);
            if (root["units"] is JToken units)
                settings.DrawingSettings.UnitZoneSettings.DrawingUnits = units.ToObject<DrawingUnitType>(Serializer(database));
            if (root["settings"] is JObject settingsJson)
                Serializer(database).Populate(settingsJson.CreateReader(), settings);

            // First every object gets its handle, so that objects can name each other in any order.
            var pending = new List<(JObject json, object target)>();
            foreach (JObject json in root["objects"] as JArray ?? new JArray())
            {
                long handle = ParseHandle((string)json["handle"]);
                string type = (string)json["type"];
                if (s_resident.TryGetValue(type, out var residentType))
                {
                    var record = database.NewRecord(residentType, null, handle);
                    var obj = (DBObject)Activator.CreateInstance(residentType,
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public,
                        null, new object[] { record.Address, false }, CultureInfo.InvariantCulture);
                    record.Resident = obj;
                    pending.Add((json, obj));
                }
                else if (s_wrapped.TryGetValue(type, out var wrapped))
                {
                    var data = Activator.CreateInstance(wrapped.data);
                    var record = new DrawingObject(database, handle, wrapped.wrapper, data);
                    database.Register(record);
                    pending.Add((json, data));
                }
                else throw new InvalidDataException("Unknown object type \"" + type + "\" in " + path);
            }
            var serializer = Serializer(database);
            foreach (var (json, target) in pending)
            {
                serializer.Populate(json.CreateReader(), target);
            }

            if (root["namedObjects"] is JObject named)
            {
                var dictionary = (DBDictionary)database.NamedObjectsDictionaryId.Record.Open();
                foreach (var entry in named.Properties())
                {
                    var record = new Xrecord();
                    var buffer = new ResultBuffer();
                    foreach (JArray value in entry.Value)
                    {
                        int code = (int)value[0];
                        buffer.Add(new TypedValue(code, ReadValue(code, value[1])));
                    }
                    record.Data = buffer;
                    dictionary.SetAt(entry.Name, record);
                }
            }
            return database;
        }

        private static object ReadValue(int code, JToken value)
        {
            if (code == (int)DxfCode.BinaryChunk) return Convert.FromBase64String((string)value);
            // Only code 310 picks the value's type; any other value takes its type from the JSON
            // token, so an integer comes back as int even for group codes the host keeps as 16-bit
            // shorts (such as 70), and a real written without a decimal point comes back as int.
            return value.Type switch
            {
                JTokenType.Integer => (object)(int)value,
                JTokenType.Float => (double)value,
                _ => (string)value,
            };
        }

        internal static long ParseHandle(string handle) => long.Parse(handle, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

        private static JsonSerializer Serializer(Database database)
        {
            var serializer = new JsonSerializer { ObjectCreationHandling = ObjectCreationHandling.Replace };
            serializer.Converters.Add(new StringEnumConverter());
            serializer.Converters.Add(new ObjectIdConverter(database));
            serializer.Converters.Add(new Point3dConverter());
            serializer.Converters.Add(new Point3dCollectionConverter());
            return serializer;
        }

        private sealed class ObjectIdConverter : JsonConverter
        {
            private readonly Database _database;
            public ObjectIdConverter(Database database) { _database = database; }
            public override bool CanConvert(Type objectType) => objectType == typeof(ObjectId);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var handle = reader.Value as string;
                if (string.IsNullOrEmpty(handle)) return ObjectId.Null;
                var id = _database.GetObjectId(false, new Handle(ParseHandle(handle)), 0);
                if (id.IsNull) throw new InvalidDataException("No object with handle " + handle);
                return id;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                writer.WriteValue(((ObjectId)value).Handle.ToString());
        }

        private sealed class Point3dConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(Point3d) || objectType == typeof(Point3d?);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                return ToPoint(JArray.Load(reader));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var p = (Point3d)value;
                new JArray(p.X, p.Y, p.Z).WriteTo(writer);
            }
        }

        private sealed class Point3dCollectionConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => objectType == typeof(Point3dCollection);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var points = new Point3dCollection();
                foreach (JArray p in JArray.Load(reader)) points.Add(ToPoint(p));
                return points;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                new JArray(((Point3dCollection)value).Select(p => new JArray(p.X, p.Y, p.Z))).WriteTo(writer);
        }

        private static Point3d ToPoint(JArray p) =>
            new Point3d((double)p[0], (double)p[1], p.Count > 2 ? (double)p[2] : 0.0);
    }

    /// <summary>Reads an outlet's flow control by its "Type": "Weir" or "Orifice".</summary>
    public sealed class FlowControlConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(OutletDetailFlowControl);
        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var json = JObject.Load(reader);
            OutletDetailFlowControl control = ((string)json["Type"]) switch
            {
                "Weir" => new OutletDetailFlowControlWeir(),
                "Orifice" => new OutletDetailFlowControlOrifice(),
                var other => throw new InvalidDataException("Unknown flow control type \"" + other + "\""),
            };
            serializer.Populate(json.CreateReader(), control);
            return control;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
