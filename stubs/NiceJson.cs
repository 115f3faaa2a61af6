// Stand-in for the NiceJson library: a node keeps its JSON text, so BinaryFormatter can store it;
// parsing and printing hand on to System.Text.Json.
using System;
using System.Text.Json;

namespace NiceJson
{
    [Serializable]
    public class JsonNode
    {
        string json;

        // Null for malformed text; a JSON array comes back as a JsonArray.
        public static JsonNode ParseJsonString(string text)
        {
            try
            {
                var node = System.Text.Json.Nodes.JsonNode.Parse(text);
                if (node == null) return null;
                var result = node is System.Text.Json.Nodes.JsonArray ? new JsonArray() : new JsonNode();
                result.json = node.ToJsonString();
                return result;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public string ToJsonString() => json;

        public string ToJsonPrettyPrintString() =>
            System.Text.Json.Nodes.JsonNode.Parse(json).ToJsonString(new JsonSerializerOptions { WriteIndented = true });
    }

    [Serializable]
    public class JsonArray : JsonNode { }
}
