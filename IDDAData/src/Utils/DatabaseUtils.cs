/*
 * Stores objects in the drawing's named objects dictionary and loads them back, and manages one
 * shared transaction for that work. On save, an object becomes Json.NET text with type names,
 * DataContractSerializer wraps that string, and the resulting bytes are split into binary chunks
 * of an Xrecord under a key. Loading reverses these steps and returns nothing when the JSON's
 * $type names resolve outside an allowed set of types. The analysis criteria have their own save
 * and load, each running its own transaction. SaveDataToNod, LoadDataFromNod and DeleteDataInNod
 * work only inside the static transaction opened by WithTransactionVoid or WithTransactionReturn.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.Runtime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable CS0649

namespace Autodesk.Civil.IDDA.Data.Utils
{
    public static class DatabaseUtils {
        /// <summary>
        /// The analysis criteria save and load both use this dictionary key.
        /// </summary>
        public static string kAnalysisCriteriaKey => "BELRETEC_IDDA_Analysis_Criteria";
        /// <summary>
        /// Shared by every caller of this static class. It is non-null only while an outermost
        /// WithTransaction call runs, and the dictionary data helpers check it before doing any
        /// work.
        /// </summary>
        static Autodesk.AutoCAD.DatabaseServices.Transaction? transaction;

        /// <summary>
        /// Throws InvalidDataException when the entity does not supply the attribute, instead of
        /// returning a default value.
        /// </summary>
        public static Object GetAttribute(Autodesk.Civil.DatabaseServices.Entity entity, UInt32 attrId)
        {
            var civilAttribute = new CivilAttribute(attrId);
            if (!entity.GetAttribute(civilAttribute))
            {
                throw new InvalidDataException();
            }
            return civilAttribute.Value;
        }

        /// <summary>
        /// Scans every token and returns false at the first $type property whose value is null or
        /// names a type that ResolveKnownType rejects. JSON with no $type properties passes.
        /// Malformed JSON makes reader.Read throw.
        /// </summary>
        private static bool HasOnlyKnownTypeNames(string json, Type dataType)
        {
            using var reader = new JsonTextReader(new StringReader(json));
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.PropertyName && (string?)reader.Value == "$type")
                {
                    var typeName = reader.ReadAsString();
                    if (typeName == null || ResolveKnownType(typeName, dataType) == null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Resolves a type name only against assemblies that are already loaded, matched by simple
        /// name. The type resolver returns null for any type that IsKnownDataType rejects, and
        /// throwOnError is false, so a rejected or unknown name yields null instead of an
        /// exception. A name with no assembly part is looked up in the core library.
        /// </summary>
        private static Type? ResolveKnownType(string typeName, Type dataType)
        {
            return Type.GetType(
                typeName,
                name => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name),
                (assembly, name, ignoreCase) =>
                {
                    var type = (assembly ?? typeof(object).Assembly).GetType(name, false, ignoreCase);
                    return type != null && IsKnownDataType(type, dataType) ? type : null;
                },
                false);
        }

        /// <summary>
        /// Accepts the target type itself, any value type, string, types in
        /// System.Collections.Generic, any type from this library's assembly, and any type from the
        /// target's assembly unless that assembly is the core library. For example, a reference
        /// type from an unrelated assembly is refused.
        /// </summary>
        private static bool IsKnownDataType(Type type, Type dataType)
        {
            return type == dataType
                || type.IsValueType
                || type == typeof(string)
                || type.Namespace == "System.Collections.Generic"
                || type.Assembly == typeof(DatabaseUtils).Assembly
                || (type.Assembly == dataType.Assembly && type.Assembly != typeof(object).Assembly);
        }

        /// <summary>
        /// Reads the criteria in its own read-only transaction on the working database. Returns
        /// null when the dictionary, the key or the Xrecord is missing, or when the JSON names a
        /// type outside the allowed set.
        /// </summary>
        public static Autodesk.Civil.IDDA.Data.AnalysisCriteria.AnalysisCriteria? LoadAnalysisCriteriaFromNod()
        {
            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                var nod = (DBDictionary)tr.GetObject(HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead);
                if(nod == null)
                {
                    return null;
                }

                if (nod.Contains(kAnalysisCriteriaKey))
                {
                    var xRecordId = nod.GetAt(kAnalysisCriteriaKey);
                    var xRecord = (Xrecord)tr.GetObject(xRecordId, OpenMode.ForRead);
                    if(xRecord == null)
                    {
                        return null;
                    }
                    JsonSerializerSettings settings = new()
                    {
                        TypeNameHandling = TypeNameHandling.Objects,
                        Formatting = Formatting.Indented
                    };

                    // In this older form only the first value is read, and its string is parsed as
                    // JSON directly, without the DataContract unwrap.
                    if (xRecord.Data.AsArray()[0].Value.GetType().Name == "String") // For compatbility with old saved data that is inefficiently serialized
                    {
                        var storedJson = xRecord.Data.AsArray()[0].Value.ToString() ?? "";
                        if (!HasOnlyKnownTypeNames(storedJson, typeof(AnalysisCriteria.AnalysisCriteria)))
                        {
                            return null;
                        }
                        return JsonConvert.DeserializeObject<AnalysisCriteria.AnalysisCriteria>(storedJson, settings);
                    }

                    // In the chunked form, the bytes of all values are joined in order into one
                    // stream, and the DataContract reader then recovers the JSON string. A value
                    // that is not a byte array makes the cast throw.
                    var stream = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(stream);
                    foreach (var element in xRecord.Data)
                    {
                        writer.Write((byte[])element.Value);
                    }

                    var serializer = new DataContractSerializer(typeof(string));
                    stream.Position = 0;
                    var jsonSerialized = serializer.ReadObject(stream) as string;
                    if (!HasOnlyKnownTypeNames(jsonSerialized ?? "", typeof(AnalysisCriteria.AnalysisCriteria)))
                    {
                        return null;
                    }
                    return JsonConvert.DeserializeObject<AnalysisCriteria.AnalysisCriteria>(jsonSerialized ?? "", settings);
                }
            }
            return null;
        }

        /// <summary>
        /// Splits the whole stream into binary values of at most 127 bytes each; for example, 300
        /// bytes become chunks of 127, 127 and 46. The position is reset first because the stream
        /// comes straight from a write and sits at its end.
        /// </summary>
        static private void StreamToResultsBuffer(Stream source, ref ResultBuffer buffer)
        {
            // since buffer has a finite capacity, put the bits in chunks to be serialized
            var reader = new BinaryReader(source);
            reader.BaseStream.Position = 0;
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                if (reader.BaseStream.Length - reader.BaseStream.Position > 127)
                {
                    buffer.Add(new TypedValue((int)DxfCode.BinaryChunk, reader.ReadBytes(127)));
                }
                else
                {
                    buffer.Add(new TypedValue((int)DxfCode.BinaryChunk, reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position))));
                }
            }
        }

        /// <summary>
        /// Writes the criteria with the same encoding that the loader reads, in a separate
        /// transaction that commits only on success. Any exception is swallowed and reported as
        /// false, and the transaction is then disposed without a commit.
        /// </summary>
        public static bool SaveAnalysisCriteriaToNod(
    Autodesk.AutoCAD.DatabaseServices.Database db,
    Autodesk.Civil.IDDA.Data.AnalysisCriteria.AnalysisCriteria analysisCriteria
)
        {
            try
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

                    JsonSerializerSettings settings = new()
                    {
                        TypeNameHandling = TypeNameHandling.Objects,
                        Formatting = Formatting.Indented
                    };
                    var jsonized = JsonConvert.SerializeObject(analysisCriteria, settings);
                    var serializer = new DataContractSerializer(jsonized.GetType());
                    var stream = new MemoryStream();
                    serializer.WriteObject(stream, jsonized);

                    var buffer = new ResultBuffer();
                    StreamToResultsBuffer(stream, ref buffer);

                    var xRecord = new Xrecord { Data = buffer };
                    nod.SetAt(kAnalysisCriteriaKey, xRecord);
                    // The Xrecord is placed in the dictionary first and then registered with the
                    // transaction, so the commit saves it.
                    tr.AddNewlyCreatedDBObject(xRecord, true);
                    tr.Commit();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts and commits a transaction only when none is open; a nested call runs its work
        /// inside the outer transaction, so only the outermost call commits. A failure in work
        /// aborts the transaction and rethrows.
        /// </summary>
        public static void WithTransactionVoid(Action work)
        {
            if (transaction == null)
            {
                transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

                try
                {
                    work();
                    transaction.Commit();
                }
                catch
                {
                    transaction?.Abort();
                    throw;
                }
                finally
                {
                    // Disposed and cleared in every case so a failed call does not leave a dead
                    // transaction for later callers.
                    transaction?.Dispose();
                    transaction = null;
                }
            }
            else
            {
                // Already in a transaction, use the existing one
                work();
            }
        }

        /// <summary>
        /// A null result throws InvalidOperationException only after the transaction has already
        /// committed, or while the outer transaction is still open.
        /// </summary>
        public static T WithTransaction<T>(Func<T> work)
        {
            T? result = WithTransactionReturn(work);
            if (result is null)
            {
                throw new InvalidOperationException("Return value is null");
            }
            return result;
            
        }
        /// <summary>
        /// Follows the same nesting rule as WithTransactionVoid and commits before returning work's
        /// value.
        /// </summary>
        public static T? WithTransactionReturn<T>(Func<T> work)
        {

            if (transaction == null)
            {
                transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();

                try
                {
                    var result = work();
                    transaction.Commit();
                    return result;
                }
                catch
                {
                    transaction?.Abort();
                    throw;
                }
                finally
                {
                    transaction?.Dispose();
                    transaction = null;
                }
            }
            else
            {
                // Already in a transaction, use the existing one
                return work();
            }
        }

        /// <summary>
        /// Returns false when no shared transaction is open. The write is committed by the
        /// enclosing WithTransaction call, not here. It uses the same JSON, DataContract and
        /// 127-byte chunk encoding as the criteria save, so LoadDataFromNod can read it back. Any
        /// exception becomes false.
        /// </summary>
        public static Boolean SaveDataToNod(Object data, string key)
        {
            if (transaction == null)
            {
                return false;
            }
            try
            {
                var nod = (DBDictionary)transaction.GetObject(HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForWrite);

                JsonSerializerSettings settings = new()
                {
                    TypeNameHandling = TypeNameHandling.Objects,
                    Formatting = Formatting.Indented
                };
                var jsonized = JsonConvert.SerializeObject(data, settings);

                var serializer = new DataContractSerializer(jsonized.GetType());
                var stream = new MemoryStream();
                serializer.WriteObject(stream, jsonized);

                var buffer = new ResultBuffer();
                StreamToResultsBuffer(stream, ref buffer);

                var xRecord = new Xrecord { Data = buffer };
                nod.SetAt(key, xRecord);
                transaction.AddNewlyCreatedDBObject(xRecord, true);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns default when no shared transaction is open, when the key is absent, or when the
        /// JSON names a type that is not allowed. It has no plain-string fallback, so it reads only
        /// chunked records.
        /// </summary>
        public static T? LoadDataFromNod<T>(string key)
        {
            if (transaction == null)
            {
                return default;
            }
            var nod = (DBDictionary)transaction.GetObject(HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (nod == null)
            {
                return default;
            }
            if (nod.Contains(key))
            {
                var xRecordId = nod.GetAt(key);
                var xRecord = (Xrecord)transaction.GetObject(xRecordId, OpenMode.ForRead);
                if (xRecord == null)
                {
                    return default;
                }
                JsonSerializerSettings settings = new()
                {
                    TypeNameHandling = TypeNameHandling.Objects,
                    Formatting = Formatting.Indented
                };

                var stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);
                foreach (var element in xRecord.Data)
                {
                    writer.Write((byte[])element.Value);
                }

                var serializer = new DataContractSerializer(typeof(string));
                stream.Position = 0;
                var jsonSerialized = serializer.ReadObject(stream) as string;
                // Allowed types are judged against T, so types from T's own assembly are accepted
                // as well.
                if (!HasOnlyKnownTypeNames(jsonSerialized ?? "", typeof(T)))
                {
                    return default;
                }
                return JsonConvert.DeserializeObject<T>(jsonSerialized ?? "", settings);
            }

            return default;
        }

        /// <summary>
        /// Removes the key inside the shared transaction. Any exception while opening the
        /// dictionary or removing the key is reported as false.
        /// </summary>
        public static Boolean DeleteDataInNod(string key)
        {
            if (transaction == null)
            {
                return false;
            }
            try
            {
                var nod = (DBDictionary)transaction.GetObject(HostApplicationServices.WorkingDatabase.NamedObjectsDictionaryId, OpenMode.ForWrite);
                nod.Remove(key);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
