// Shared by the NGUIJson and MiniJSON replacements: reads JSON text with System.Text.Json into the
// containers each of them gives back. Text that is not JSON gives null.
using System;
using System.Collections;
using System.Text.Json;

internal static class JsonTree
{
	public static object Read(string json, Func<IDictionary> newObject, Func<IList> newArray, Func<JsonElement, object> number)
	{
		if (json == null) return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return Convert(doc.RootElement, newObject, newArray, number);
			}
		}
		catch (Exception e) when (e is JsonException || e is FormatException)
		{
			return null;
		}
	}

	static object Convert(JsonElement e, Func<IDictionary> newObject, Func<IList> newArray, Func<JsonElement, object> number)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				IDictionary table = newObject();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value, newObject, newArray, number);
				return table;
			case JsonValueKind.Array:
				IList list = newArray();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item, newObject, newArray, number));
				return list;
			case JsonValueKind.Number: return number(e);
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
