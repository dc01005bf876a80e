// Stand-in for the MiniJSON outside code that SelraLin calls: the parsing and writing are handed to
// System.Text.Json. Objects become Hashtable, arrays ArrayList, numbers double, plus string, bool and null.
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJSON {
    /// <summary>The decoded value, or null when the text is not JSON.</summary>
    public static object jsonDecode(string json) {
        if (string.IsNullOrEmpty(json)) return null;
        try {
            // JsonDocument.Parse by default throws a JsonException on nesting deeper than 64
            // levels, so such text decodes to null in this stub. MiniJSON's own recursive parser
            // has no such depth limit.
            using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
        } catch (JsonException) {
            return null;
        }
    }

    static object Convert(JsonElement e) {
        switch (e.ValueKind) {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
                return list;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    /// <summary>Writes Hashtable, ArrayList, strings, numbers, bools and null as JSON text.</summary>
    public static string jsonEncode(object value) {
        MemoryStream stream = new MemoryStream();
        using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) Write(writer, value);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    static void Write(Utf8JsonWriter w, object value) {
        if (value == null) { w.WriteNullValue(); return; }
        if (value is string) { w.WriteStringValue((string)value); return; }
        if (value is bool) { w.WriteBooleanValue((bool)value); return; }
        if (value is IDictionary) {
            w.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value) {
                w.WritePropertyName(entry.Key.ToString());
                Write(w, entry.Value);
            }
            w.WriteEndObject();
            return;
        }
        if (value is IList) {
            w.WriteStartArray();
            foreach (object item in (IList)value) Write(w, item);
            w.WriteEndArray();
            return;
        }
        if (value is char || value is System.Enum) { w.WriteStringValue(value.ToString()); return; }
        System.TypeCode code = System.Type.GetTypeCode(value.GetType());
        if (code >= System.TypeCode.SByte && code <= System.TypeCode.Decimal) { w.WriteNumberValue(System.Convert.ToDouble(value, CultureInfo.InvariantCulture)); return; }
        w.WriteStringValue(value.ToString());
    }
}

public static class MiniJsonExtensions {
    public static string toJson(this Hashtable obj) { return MiniJSON.jsonEncode(obj); }
}
