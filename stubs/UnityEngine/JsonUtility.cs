// Stand-in for the Unity engine: JsonUtility over System.Text.Json. Like the engine, it writes the public and
// [SerializeField] fields and leaves out multidimensional arrays and fields of type object.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            var json = new JsonObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
                json[f.Name] = JsonSerializer.SerializeToNode(f.GetValue(obj), f.FieldType, options);
            return json.ToJsonString();
        }

        public static T FromJson<T>(string json)
        {
            T made = (T)Activator.CreateInstance(typeof(T), true);
            var node = JsonNode.Parse(json) as JsonObject;
            foreach (FieldInfo f in Fields(typeof(T)))
                if (node != null && node.TryGetPropertyValue(f.Name, out JsonNode value) && value != null)
                    f.SetValue(made, value.Deserialize(f.FieldType, options));
            return made;
        }

        static System.Collections.Generic.IEnumerable<FieldInfo> Fields(Type type)
        {
            foreach (FieldInfo f in Object.SerializedFields(type))
                if (f.FieldType != typeof(object)) yield return f;
        }
    }
}
