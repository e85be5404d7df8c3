// Replaces MiniJSON's Json.Deserialize, built on System.Text.Json: objects come back as
// Dictionary<string, object>, arrays as List<object>, whole numbers as long, other numbers as
// double, then strings, bools and null. Text that is not JSON gives null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return JsonTree.Read(json, () => new Dictionary<string, object>(), () => new List<object>(), Number);
		}

		static object Number(JsonElement e)
		{
			// Written without a fraction or exponent and fitting a long: a whole number.
			long whole;
			if (e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out whole)) return whole;
			return e.GetDouble();
		}
	}
}
