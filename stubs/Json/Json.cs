// Stand-in for SimpleJson and MiniJSON: both hand on to System.Text.Json. A nested value's ToString() is its JSON.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object> { }

    public class JsonArray : List<object> { }

    public static class SimpleJson
    {
        public static string SerializeObject(object o) { return JsonSerializer.Serialize(o); }

        public static T DeserializeObject<T>(string json)
        {
            return (T)Convert(JsonDocument.Parse(json).RootElement);
        }

        internal static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonObject();
                    foreach (var p in e.EnumerateObject()) o[p.Name] = Value(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JsonArray();
                    a.AddRange(e.EnumerateArray().Select(Value));
                    return a;
                default:
                    return Value(e);
            }
        }

        private static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Null: return null;
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                // Numbers, nested objects and nested arrays come back as an opaque object holding
                // their JSON text, unlike SimpleJson, which gives long or double numbers and
                // nested JsonObject or JsonArray, so a cast to those types fails here.
                default: return new RawJson(e.GetRawText());
            }
        }

        private class RawJson
        {
            private readonly string _json;
            public RawJson(string json) { _json = json; }
            public override string ToString() { return _json; }
        }
    }
}

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return Convert(JsonDocument.Parse(json).RootElement);
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
