// Stands in for JsonUtility: working replacement on System.Text.Json (public and [SerializeField] fields, no properties, enums as numbers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Converts objects to and from JSON with System.Text.Json, replacing its property-based
    /// contract with the instance fields Unity would serialize. FillSerialized also gives a new
    /// object's serialized reference fields empty values, as Unity does.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions compact = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UseFields } },
        };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(compact) { WriteIndented = true, IndentSize = 4 };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        /// <summary>
        /// Any type is created through Activator here, including MonoBehaviour and ScriptableObject
        /// types, which Unity's FromJson rejects with an ArgumentException and leaves to
        /// FromJsonOverwrite.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            foreach (FieldInfo f in JsonFields(objectToOverwrite.GetType()))
                if (doc.RootElement.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(objectToOverwrite, value.Deserialize(f.FieldType, compact));
        }

        static void UseFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (FieldInfo f in JsonFields(info.Type))
            {
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
            if (info.CreateObject == null && !info.Type.IsAbstract && !info.Type.IsValueType)
                info.CreateObject = () => Activator.CreateInstance(info.Type, true);
        }

        // The fields Unity serializes: instance, public or [SerializeField], not [NonSerialized], base class fields first.
        // As Unity's serializer leaves a new component or asset: serialized strings, arrays, lists and
        // [Serializable] classes of the game start empty, not null.
        internal static void FillSerialized(object o, int depth = 0)
        {
            for (Type t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly && depth < 7; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!IsSerialized(f) || f.GetValue(o) != null || ft.IsValueType || typeof(Object).IsAssignableFrom(ft)) continue;
                    bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                    object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0)
                        : (list || ft.IsDefined(typeof(SerializableAttribute), false)) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : null;
                    if (v == null) continue;
                    f.SetValue(o, v);
                    if (!list && !ft.IsArray && v is not string) FillSerialized(v, depth + 1);
                }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static List<FieldInfo> JsonFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            var fields = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f) && JsonType(f.FieldType)) fields.Add(f);
            return fields;
        }

        static bool JsonType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t) || t.IsAbstract) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && JsonType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return JsonType(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }
    }
}
