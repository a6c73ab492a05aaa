// Stand-in for IronSourceJSON (the MiniJSON reader shipped in the IronSource SDK): JSON text to
// Dictionary<string, object>, List<object>, string, long, double, bool or null.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace IronSourceJSON
{
    public static class Json
    {
        /// <summary>Null for null or malformed text.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var document = JsonDocument.Parse(json)) return Read(document.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
