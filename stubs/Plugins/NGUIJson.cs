// Replaces NGUIJson, NGUI's JSON reader, built on System.Text.Json: objects come back as
// Hashtable, arrays as ArrayList, numbers as double, then strings, bools and null. Text that is
// not JSON gives null.
using System.Collections;
using System.Text.Json;

public static class NGUIJson
{
	public static object jsonDecode(string json)
	{
		if (json == null) return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return Convert(doc.RootElement);
			}
		}
		catch (System.Exception e) when (e is JsonException || e is System.FormatException)
		{
			return null;
		}
	}

	static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
				return list;
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
