/*
 * Writes any object to a JSON file and reads it back with one shared serializer setup. A contract
 * resolver picks fields instead of properties and builds objects without running constructors, and
 * a converter writes engine objects as null. The root is saved with its type name, so a load needs
 * no expected type. Writes go through a temporary file, and failures are logged and give false or
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace fwp.save
{
    /// <summary>
    /// Save files on disk under the persistent data path. A file holds the saved object as JSON:
    /// every field (public or not) but the [NonSerialized] ones, delegates and engine objects, with
    /// the type name of each object whose field type does not tell it (the root, the blobs). Reading
    /// it back calls no constructor.
    /// </summary>
    public class SaveFileSystemIO : SaveFileSystem
    {
        /// <summary>
        /// Auto type names together with an object-typed root make the root carry its type name;
        /// Replace makes read values overwrite what a created object holds instead of merging into
        /// it; references that loop back are not written.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            Converters = { new EngineObjectConverter() },
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Formatting = Formatting.Indented
        };

        /// <summary>
        /// Backslashes become slashes and exactly one trailing slash is kept, e.g. "C:\data\" gives
        /// "C:/data/".
        /// </summary>
        public override string GetStoragePath() => Application.persistentDataPath.Replace("\\", "/").TrimEnd('/') + "/";

        /// <summary>
        /// path is used as given and is not joined with GetStoragePath as DoLoad does, so callers
        /// pass the full path.
        /// </summary>
        public override bool DoSave(string path, object data)
        {
            if (data == null) return false;
            try
            {
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder)) Directory.CreateDirectory(folder);

                // The text goes to a sibling .tmp file that is then moved over the target, so an
                // existing save is replaced only after the new text is fully written; if
                // serializing or writing throws, the old file stays.
                string tmp = path + ".tmp";
                File.WriteAllText(tmp, JsonConvert.SerializeObject(data, typeof(object), settings));
                File.Move(tmp, path, true);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("save.io: can't write @ " + path);
                Debug.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Reads [storage]/[fileName][ext]; a missing dot is added to ext.
        /// </summary>
        public override object DoLoad(string fileName, string ext = null)
        {
            // With ext "json" or ".json" the file read is [storage][fileName].json; with a null or
            // empty ext, fileName is used as it is.
            if (!string.IsNullOrEmpty(ext) && !ext.StartsWith(".")) ext = "." + ext;

            string path = GetStoragePath() + fileName + ext;
            if (!File.Exists(path)) return null;

            try
            {
                // The requested type is only object, so the root's saved type name decides which
                // type comes back.
                return JsonConvert.DeserializeObject(File.ReadAllText(path), typeof(object), settings);
            }
            catch (Exception e)
            {
                Debug.LogError("save.io: can't read @ " + path);
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Engine objects (components, assets) are not saved: they are written and read as null.
        /// </summary>
        sealed class EngineObjectConverter : JsonConverter
        {
            /// <summary>
            /// The resolver already skips fields typed as engine objects, so this catches them
            /// where the declared type does not, such as list elements or object-typed fields.
            /// </summary>
            public override bool CanConvert(Type objectType) => typeof(UnityEngine.Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteNull();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Skip reads past the whole value, nested content included, so the next property
                // is read correctly.
                reader.Skip();
                return null;
            }
        }

        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                Stack<Type> chain = new Stack<Type>();
                // Types are pushed from the type down to its bases, so the stack yields base types
                // first and base fields come before derived ones.
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType) chain.Push(t);

                List<MemberInfo> members = new List<MemberInfo>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized) continue;
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
                        members.Add(f);
                    }
                }
                return members;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> properties = new List<JsonProperty>();
                foreach (MemberInfo member in GetSerializableMembers(type))
                {
                    JsonProperty p = CreateProperty(member, memberSerialization);
                    p.ValueProvider = new ReflectionValueProvider(member);
                    p.Readable = true;
                    p.Writable = true;
                    p.Ignored = false;
                    // a field hiding one of its base keeps its name, the base one gets its class prefix
                    JsonProperty hidden = properties.Find(x => x.PropertyName == p.PropertyName);
                    // For example, if class Base has a field hp and Derived declares hp again,
                    // Base's field becomes "Base.hp" while Derived's stays "hp"; this works
                    // because base fields are listed first.
                    if (hidden != null) hidden.PropertyName = hidden.DeclaringType.Name + "." + hidden.PropertyName;
                    properties.Add(p);
                }
                return properties;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsInterface && !objectType.IsValueType)
                {
                    // No constructor or field initializer runs, so any field missing from the JSON
                    // keeps its default (null or zero); abstract types, interfaces and structs
                    // keep the default creation.
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }
    }
}
