// Replaces NGUIJson, NGUI's JSON reader, built on System.Text.Json: objects come back as
// Hashtable, arrays as ArrayList, numbers as double, then strings, bools and null. Text that is
// not JSON gives null.
using System.Collections;

public static class NGUIJson
{
	public static object jsonDecode(string json)
	{
		return JsonTree.Read(json, () => new Hashtable(), () => new ArrayList(), e => e.GetDouble());
	}
}
