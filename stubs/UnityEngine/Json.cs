// Plain stand-in for Unity's JsonUtility, written for this project: [Serializable] classes with their
// public and [SerializeField] fields (base classes included), strings, numbers, bools, enums, lists
// and arrays of them, calling ISerializationCallbackReceiver. Not Unity's code.
using System;
using System.Collections;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return Write(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            var obj = Activator.CreateInstance(typeof(T), true);
            Read(JsonNode.Parse(json), obj);
            return (T)obj;
        }

        static JsonObject Write(object obj)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            var node = new JsonObject();
            for (var t = obj.GetType(); t != null && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    if (EngineLoop.IsSerialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)) node[f.Name] = WriteValue(f.GetValue(obj));
            return node;
        }

        static JsonNode WriteValue(object value)
        {
            switch (value)
            {
                // A null field becomes a JSON null in this stub, while Unity writes a null string
                // field as an empty string and a null nested serializable object as one filled
                // with default values.
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(Convert.ToInt64(e));
                case IList list:
                    var array = new JsonArray();
                    foreach (var item in list) array.Add(WriteValue(item));
                    return array;
            }
            if (value.GetType().IsPrimitive) return JsonNode.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
            return Write(value);
        }

        static void Read(JsonNode node, object obj)
        {
            for (var t = obj.GetType(); t != null && t.Assembly != typeof(object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    if (EngineLoop.IsSerialized(f) && node is JsonObject o && o.TryGetPropertyValue(f.Name, out var value))
                        f.SetValue(obj, ReadValue(value, f.FieldType));
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object ReadValue(JsonNode node, Type type)
        {
            if (node == null) return null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<long>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new ArrayList();
                foreach (var item in node.AsArray()) items.Add(ReadValue(item, element));
                if (type.IsArray) return items.ToArray(element);
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            var obj = Activator.CreateInstance(type, true);
            Read(node, obj);
            return obj;
        }
    }
}
