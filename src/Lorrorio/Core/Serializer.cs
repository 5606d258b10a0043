/*
 * Decodes JSON text with System.Text.Json into the MiniJSON shapes: JsonDecode parses the text and
 * Decode walks the tree recursively, building a new object for each element.
 */
using System.Collections;
using System.Text.Json;

namespace Lorrorio.Core
{
    public enum SerializationLibrary
    {
        MiniJSON
    }

    public static class Serializer
    {
        // MiniJSON's shapes: objects are Hashtable, arrays ArrayList, whole numbers int, other numbers float.
        // Malformed text throws.
        public static T JsonDecode<T>(string json, SerializationLibrary library)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                // The decoded root is cast to T, so T has to fit its shape: an object root needs
                // Hashtable or object, an array root ArrayList; a mismatch throws
                // InvalidCastException.
                return (T)Decode(document.RootElement);
            }
        }

        static object Decode(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    // Assigning through the indexer means a repeated property name keeps its last
                    // value instead of throwing.
                    foreach (JsonProperty property in element.EnumerateObject())
                        table[property.Name] = Decode(property.Value);
                    return table;
                case JsonValueKind.Array:
                    var list = new ArrayList();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(Decode(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    int whole;
                    // Numbers that fit Int32 become int and the rest float: 7 gives int 7, while
                    // 2.5 and 3000000000 give float.
                    return element.TryGetInt32(out whole) ? (object)whole : element.GetSingle();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    // JSON null lands here and decodes to null.
                    return null;
            }
        }
    }
}
