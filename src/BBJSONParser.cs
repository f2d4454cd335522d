/*
 * Turns JSON text into Hashtables, ArrayLists, strings, numbers and bools, and turns those shapes
 * back into text. JsonDecode puts the reader on the first token and hands it to readValue, which
 * consumes exactly one value and leaves the reader on that value's last token. JsonEncode walks
 * the object graph through writeValue into a memory stream.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

/// <summary>
/// JSON to and from the game's own shapes: objects are Hashtables, arrays ArrayLists, whole
/// numbers int (long when too big), other numbers double. The runtime's JSON reader and writer
/// do the work.
/// </summary>
public class BBJSONParser
{
	/// <summary>
	/// Returns null for empty or broken text.
	/// </summary>
	public static object JsonDecode(string json)
	{
		try {
			Utf8JsonReader reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(json));
			// readValue expects to start on a token. On empty input this Read throws a
			// JsonException, which gives null.
			reader.Read();
			return readValue(ref reader);
		} catch (JsonException e) {
			UnityEngine.Debug.Log("JSON decode failed: " + e.Message);
			return null;
		}
	}
	
	static object readValue(ref Utf8JsonReader reader)
	{
		switch (reader.TokenType) {
		case JsonTokenType.StartObject:
			Hashtable table = new Hashtable();
			// Each pass starts on a property name, and the second Read moves onto its value. A
			// repeated key keeps its last value.
			while (reader.Read() && reader.TokenType != JsonTokenType.EndObject) {
				string key = reader.GetString();
				reader.Read();
				table[key] = readValue(ref reader);
			}
			return table;
		case JsonTokenType.StartArray:
			ArrayList list = new ArrayList();
			while (reader.Read() && reader.TokenType != JsonTokenType.EndArray) {
				list.Add(readValue(ref reader));
			}
			return list;
		case JsonTokenType.String:
			return reader.GetString();
		// 3 gives int, 3000000000 gives long, and 1.5 gives double.
		case JsonTokenType.Number:
			int intValue;
			if (reader.TryGetInt32(out intValue)) {
				return intValue;
			}
			long longValue;
			if (reader.TryGetInt64(out longValue)) {
				return longValue;
			}
			return reader.GetDouble();
		case JsonTokenType.True:
			return true;
		case JsonTokenType.False:
			return false;
		default:
			return null;
		}
	}
	
	public static string JsonEncode(object json)
	{
		MemoryStream stream = new MemoryStream();
		Utf8JsonWriter writer = new Utf8JsonWriter(stream);
		writeValue(writer, json);
		// Flush before reading the stream, or buffered output would be missing from the text.
		writer.Flush();
		return Encoding.UTF8.GetString(stream.ToArray());
	}
	
	static void writeValue(Utf8JsonWriter writer, object value)
	{
		if (value == null) {
			writer.WriteNullValue();
		} else if (value is string) {
			writer.WriteStringValue((string)value);
		} else if (value is bool) {
			writer.WriteBooleanValue((bool)value);
		} else if (value is IDictionary) {
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				writeValue(writer, entry.Value);
			}
			writer.WriteEndObject();
		} else if (value is IList) {
			writer.WriteStartArray();
			foreach (object item in (IList)value) {
				writeValue(writer, item);
			}
			writer.WriteEndArray();
		} else if (value is int || value is long) {
			writer.WriteNumberValue(Convert.ToInt64(value));
		} else {
			writer.WriteNumberValue(Convert.ToDouble(value));
		}
	}
}
