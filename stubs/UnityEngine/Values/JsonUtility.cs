// Stand-in for UnityEngine.JsonUtility (Unity engine, not rebuilt), on Newtonsoft.Json: serialises the fields
// Unity would (public or [SerializeField], not [NonSerialized], static or readonly; of serialisable types), not
// properties; references to Unity objects are written as {"instanceID": n} and found again on reading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Here a null string, array, list or serialisable-class field is written as JSON null;
        /// Unity writes an empty string, an empty array or an object of default field values in its
        /// place.
        /// </summary>
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Culture = CultureInfo.InvariantCulture,
            TypeNameHandling = TypeNameHandling.None
        });

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            if (obj is Object o && Object.IsNull(o)) return "";
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text))
            {
                writer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                writer.Indentation = 4;
                // Here a top-level array or List<T> is written as a JSON array of its items; Unity
                // writes "{}" for it, since its top level must be an object.
                Serializer.Serialize(writer, obj);
            }
            return text.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            }
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                // Here a top-level JSON array is read into an array or list type; Unity throws an
                // ArgumentException for it, since the JSON must be an object.
                return Serializer.Deserialize(reader, type);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                Serializer.Populate(reader, objectToOverwrite);
            }
        }

        private sealed class UnityFieldResolver : DefaultContractResolver
        {
            private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
            private readonly ObjectReferenceConverter references = new ObjectReferenceConverter();

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                var properties = new List<JsonProperty>();
                var names = new HashSet<string>();
                foreach (var t in chain)
                {
                    if (t == typeof(Object) || t == typeof(ScriptableObject) || t == typeof(Component) || t == typeof(Behaviour)
                        || t == typeof(MonoBehaviour)) continue;
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialisedField(f) || !names.Add(f.Name)) continue;
                        var p = CreateProperty(f, memberSerialization);
                        p.PropertyName = f.Name;
                        p.Readable = true;
                        p.Writable = true;
                        p.Ignored = false;
                        if (typeof(Object).IsAssignableFrom(f.FieldType)) p.Converter = references;
                        else if (typeof(Object).IsAssignableFrom(ElementType(f.FieldType) ?? typeof(void))) p.ItemConverter = references;
                        properties.Add(p);
                    }
                }
                return properties;
            }

            private static bool IsSerialisedField(FieldInfo f)
            {
                if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
                return IsSerialisableType(f.FieldType, false);
            }

            private static Type ElementType(Type t)
            {
                if (t.IsArray) return t.GetElementType();
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
                return null;
            }

            private static bool IsSerialisableType(Type t, bool inCollection)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                if (typeof(Object).IsAssignableFrom(t)) return true;
                var element = ElementType(t);
                if (element != null) return !inCollection && (!t.IsArray || t.GetArrayRank() == 1) && IsSerialisableType(element, true);
                if (t.IsInterface || t.IsAbstract || t.IsPointer || t.ContainsGenericParameters) return false;
                if (typeof(IDictionary).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
                if (t.Assembly == EngineAssembly && t.IsValueType) return true;
                return t.IsDefined(typeof(SerializableAttribute), false);
            }
        }

        /// <summary>Writes a Unity object reference as {"instanceID": n}; reads it back to the object of that id.</summary>
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            private static readonly Dictionary<int, WeakReference<Object>> Known = new Dictionary<int, WeakReference<Object>>();

            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                int id = 0;
                if (value is Object o && !Object.IsNull(o))
                {
                    id = o.GetInstanceID();
                    Known[id] = new WeakReference<Object>(o);
                }
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(id);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var token = JToken.Load(reader);
                if (!(token is JObject jsonObject) || !(jsonObject["instanceID"] is JValue idValue)) return null;
                int id = idValue.Value<int>();
                // In this stub an id resolves only to an object that this converter has written
                // earlier in the process and that has not been collected since; any other id gives
                // null, while Unity finds any loaded object by its instance ID.
                if (id != 0 && Known.TryGetValue(id, out var weak) && weak.TryGetTarget(out var found)
                    && !Object.IsNull(found) && objectType.IsInstanceOfType(found))
                {
                    return found;
                }
                return null;
            }
        }
    }
}
