// Stands in for the Everyplay SDK's EveryplayMiniJSON.Json: JSON text to and from Dictionary<string, object>, List<object>, string, long, double, bool and null.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace EveryplayMiniJSON {
	public static class Json {
		// null when the text is null or not JSON; whole numbers come back as long, others as double
		public static object Deserialize(string json) {
			if (json == null) return null;
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) {
					return FromElement(doc.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object FromElement(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = FromElement(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(FromElement(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.GetRawText().IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
			}
			return null;
		}

		// the same JSON text as Prime31's MiniJSON writes
		public static string Serialize(object obj) {
			return MiniJSON.jsonEncode(obj);
		}
	}
}
