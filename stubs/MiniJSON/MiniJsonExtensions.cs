// Stands in for Prime31's MiniJsonExtensions: toJson on the collections MiniJSON reads back.
using System.Collections;

public static class MiniJsonExtensions {
	public static string toJson(this Hashtable obj) {
		return MiniJSON.jsonEncode(obj);
	}

	public static string toJson(this ArrayList obj) {
		return MiniJSON.jsonEncode(obj);
	}
}
