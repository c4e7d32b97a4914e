// Stand-in for SimpleJSON: the reading side the level loader calls, with the parsing handed on to
// System.Text.Json. A missing key or index gives an empty node.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonElement element;

        public JSONNode this[string key] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement value) ? new JSONNode { element = value } : new JSONNode();

        public JSONNode this[int index] =>
            element.ValueKind == JsonValueKind.Array && index < element.GetArrayLength() ? new JSONNode { element = element[index] } : new JSONNode();

        public string Value => element.ValueKind == JsonValueKind.String ? element.GetString()
            : element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();

        public float AsFloat => float.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : 0;
        public int AsInt => (int)AsFloat;
        /// <summary>
        /// Wraps any node, unlike SimpleJSON, which gives null for a non-array.
        /// </summary>
        public JSONArray AsArray => new JSONArray { element = element };
        /// <summary>
        /// Objects count 0 here, while SimpleJSON counts their keys.
        /// </summary>
        public int Count => element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0;
    }

    public class JSONArray : JSONNode { }

    public static class JSON
    {
        public static JSONNode Parse(string text) => new JSONNode { element = JsonDocument.Parse(text).RootElement };
    }
}
