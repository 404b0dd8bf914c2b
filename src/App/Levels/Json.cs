/*
 * Converts between JSON text and plain object trees on top of System.Text.Json. Deserialize parses
 * into a JsonDocument, and ToObject copies it recursively into new dictionaries, lists and
 * scalars, so the result outlives the disposed document. Serialize runs the recursive Write into a
 * Utf8JsonWriter over a memory stream and decodes the bytes as UTF-8. Write picks a branch from
 * the runtime type of each value, testing types in a fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace App.Levels
{
    /// <summary>
    /// MiniJSON 式的 JSON 读写，交给 System.Text.Json 做：
    /// Deserialize 得到 Dictionary&lt;string,object&gt; / List&lt;object&gt; / string / long（整数）/ double（小数）/ bool / null；
    /// 文本不是合法 JSON 时返回 null。Serialize 把同样的对象树写回 JSON 文本。
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            // Null text is answered before JsonDocument.Parse, which would throw on it.
            if (json == null)
            {
                return null;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return ToObject(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                // Only malformed JSON is mapped to null; other exception types still reach the
                // caller.
                return null;
            }
        }

        static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        // Assigning through the indexer means a repeated property name keeps its
                        // last value instead of throwing.
                        dict[property.Name] = ToObject(property.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    // 与 MiniJSON 一样：带小数点或指数的是 double，其余是 long
                    string raw = element.GetRawText();
                    long l;
                    // Examples: "12" gives long 12; "12.0" and "1e3" give double 12 and 1000;
                    // "12345678901234567890" has no dot but fails TryGetInt64, so it also ends up
                    // a double.
                    if (raw.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                // Null, and any other kind, become null.
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                // The inner using disposes the writer, which flushes its buffered output into the
                // stream before ToArray reads it.
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                {
                    Write(writer, obj);
                }
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is string)
            {
                writer.WriteStringValue((string)value);
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else if (value is char)
            {
                writer.WriteStringValue(value.ToString());
            }
            else if (value is float || value is double || value is decimal)
            {
                // 小数总带小数点，读回来仍是 double
                string text = System.Convert.ToDouble(value).ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                if (text.IndexOfAny(new char[] { '.', 'e', 'E', 'N', 'I' }) < 0)
                {
                    text += ".0";
                }
                writer.WriteRawValue(text);
            }
            else if (value is ulong)
            {
                // ulong has its own branch because Convert.ToInt64 would throw OverflowException
                // for values above long.MaxValue.
                writer.WriteNumberValue((ulong)value);
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is System.Enum)
            {
                // Enums go out as their numeric value, not their name.
                writer.WriteNumberValue(System.Convert.ToInt64(value));
            }
            else
            {
                // Any other type is written as a JSON string of its ToString text.
                writer.WriteStringValue(value.ToString());
            }
        }
    }
}
