// Stand-in for the System.Json package (not served for net10.0): the members LinkedInOAuth reads, on top of
// System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace System.Json
{
    /// <summary>
    /// Parses with System.Text.Json into JsonObject, JsonArray and plain JsonValue leaves that hold
    /// their text, and a JSON null becomes a C# null. Unlike System.Json, there is no
    /// JsonPrimitive, and ToString gives a string's bare text without JSON quotes.
    /// </summary>
    public class JsonValue
    {
        private readonly string _text;

        protected JsonValue(string text = null)
        {
            _text = text;
        }

        public virtual int Count => 0;

        public virtual JsonValue this[string key] => throw new InvalidOperationException("Not a JSON object");

        public virtual JsonValue this[int index] => throw new InvalidOperationException("Not a JSON array");

        public virtual bool ContainsKey(string key) => throw new InvalidOperationException("Not a JSON object");

        public static JsonValue Parse(string jsonString)
        {
            using (var document = JsonDocument.Parse(jsonString))
            {
                return From(document.RootElement);
            }
        }

        public static implicit operator string(JsonValue value) => value?._text;

        public override string ToString() => _text;

        private static JsonValue From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return new JsonObject(element.EnumerateObject().ToDictionary(p => p.Name, p => From(p.Value)));
                case JsonValueKind.Array:
                    return new JsonArray(element.EnumerateArray().Select(From).ToList());
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.String:
                    return new JsonValue(element.GetString());
                default:
                    return new JsonValue(element.GetRawText());
            }
        }
    }

    public class JsonObject : JsonValue
    {
        private readonly IDictionary<string, JsonValue> _members;

        public JsonObject(IDictionary<string, JsonValue> members)
        {
            _members = members;
        }

        public override int Count => _members.Count;

        public override JsonValue this[string key] => _members[key];

        public override bool ContainsKey(string key) => _members.ContainsKey(key);
    }

    public class JsonArray : JsonValue
    {
        private readonly IList<JsonValue> _items;

        public JsonArray(IList<JsonValue> items)
        {
            _items = items;
        }

        public override int Count => _items.Count;

        public override JsonValue this[int index] => _items[index];
    }
}
