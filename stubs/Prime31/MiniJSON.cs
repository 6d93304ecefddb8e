// Stands in for Prime31's MiniJSON: jsonDecode turns JSON text into Hashtable (objects), ArrayList
// (arrays), string, long or double, bool and null, with the framework's JSON reader doing the
// parsing. Text that is not JSON gives null.
using System.Collections;
using System.Text.Json;

namespace Prime31
{
    public static class MiniJSON
    {
        public static object jsonDecode(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                    return Decode(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Decode(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject())
                        table[p.Name] = Decode(p.Value);
                    return table;
                case JsonValueKind.Array:
                    var list = new ArrayList();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(Decode(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.TryGetInt64(out long whole) ? (object)whole : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
