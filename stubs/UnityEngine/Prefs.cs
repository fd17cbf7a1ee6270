// Stands in for part of Unity's UnityEngine: PlayerPrefs (kept in a file under PlayerPrefs.folder, written through).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static string s_Folder;
		static string s_LoadedFrom;
		static Dictionary<string, object> s_Values = new Dictionary<string, object>();
		const string FileName = "playerprefs.txt";

		// where the prefs file lives (default: env BREACH_PREFS_DIR, else ~/.breachandclear)
		public static string folder {
			get {
				if (s_Folder == null) {
					string env = Environment.GetEnvironmentVariable("BREACH_PREFS_DIR");
					s_Folder = !string.IsNullOrEmpty(env) ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".breachandclear");
				}
				return s_Folder;
			}
			set { s_Folder = value; }
		}

		static string FilePath { get { return Path.Combine(folder, FileName); } }

		static Dictionary<string, object> Values()
		{
			string path = FilePath;
			if (s_LoadedFrom == path) return s_Values;
			s_LoadedFrom = path;
			s_Values = new Dictionary<string, object>();
			if (!File.Exists(path)) return s_Values;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i") s_Values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") s_Values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else s_Values[key] = v;
			}
			return s_Values;
		}

		static void Write()
		{
			Directory.CreateDirectory(folder);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_Values) {
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				} else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Each Set rewrites the whole file at once, while Unity keeps changes in memory until Save
		/// or quit, so Save here only rewrites what is already on disk.
		/// </summary>
		static void Set(string key, object value) { Values()[key] = value; Write(); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values().TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values().TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values().TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void Save() { Values(); Write(); }
	}
}
