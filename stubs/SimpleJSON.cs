// Stand-in for SimpleJSON: the parsing is handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => new JSONNode(JsonSerializer.Deserialize<JsonElement>(aJSON));
    }

    public class JSONNode : IEnumerable<JSONNode>
    {
        JsonElement e;

        public JSONNode(JsonElement e) => this.e = e;

        public JSONNode this[string aKey] => new JSONNode(e.ValueKind == JsonValueKind.Object && e.TryGetProperty(aKey, out JsonElement v) ? v : default);

        /// <summary>
        /// Numbers keep their raw text, so 1.50 stays "1.50", where SimpleJSON gives "1.5".
        /// </summary>
        public string Value => e.ValueKind switch
        {
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => e.GetRawText(),
            _ => ""
        };

        public IEnumerator<JSONNode> GetEnumerator() => (e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(i => new JSONNode(i)) : Enumerable.Empty<JSONNode>()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
