// Stands in for Prime31's MiniJSON: JSON text to and from Hashtable (objects), ArrayList (arrays), string, double, bool and null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class MiniJSON {
	// null when the text is empty or not JSON
	public static object jsonDecode(string json) {
		if (string.IsNullOrEmpty(json)) return null;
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
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = FromElement(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(FromElement(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
		}
		return null;
	}

	public static string jsonEncode(object json) {
		StringBuilder sb = new StringBuilder();
		Write(sb, json);
		return sb.ToString();
	}

	static void Write(StringBuilder sb, object value) {
		if (value == null) {
			sb.Append("null");
		} else if (value is string || value is char || value is Enum) {
			WriteString(sb, value.ToString());
		} else if (value is bool) {
			sb.Append((bool)value ? "true" : "false");
		} else if (value is IDictionary) {
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value) {
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, entry.Key.ToString());
				sb.Append(':');
				Write(sb, entry.Value);
			}
			sb.Append('}');
		} else if (value is IList) {
			sb.Append('[');
			bool first = true;
			foreach (object item in (IList)value) {
				if (!first) sb.Append(',');
				first = false;
				Write(sb, item);
			}
			sb.Append(']');
		} else if (Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.Decimal) {
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		} else {
			WriteString(sb, value.ToString());
		}
	}

	static void WriteString(StringBuilder sb, string s) {
		sb.Append('"');
		foreach (char c in s) {
			switch (c) {
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
					else sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}
}
