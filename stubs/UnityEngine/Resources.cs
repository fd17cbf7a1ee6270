// Stands in for part of Unity's UnityEngine: Resources (text assets from Resources.root, blank placeholders for everything else) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public sealed class Resources
	{
		static string s_Root;
		static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly string[] s_Extensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };

		// where text assets are read from (default: env BREACH_RESOURCES, else <AppContext.BaseDirectory>/Resources)
		public static string root {
			get {
				if (s_Root == null) {
					string env = Environment.GetEnvironmentVariable("BREACH_RESOURCES");
					s_Root = !string.IsNullOrEmpty(env) ? env : Path.Combine(AppContext.BaseDirectory, "Resources");
				}
				return s_Root;
			}
			set { s_Root = value; }
		}

		internal static void Reset() { s_Cache.Clear(); }

		static string LastPart(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

		static TextAsset LoadText(string path)
		{
			Object cached;
			if (s_Cache.TryGetValue("text:" + path, out cached) && cached) return (TextAsset)cached;
			foreach (string ext in s_Extensions) {
				string file = Path.Combine(root, path + ext);
				if (!File.Exists(file)) continue;
				TextAsset t = new TextAsset();
				t.m_Bytes = File.ReadAllBytes(file);
				t.name = LastPart(path);
				s_Cache["text:" + path] = t;
				return t;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			if (type.IsAssignableFrom(typeof(TextAsset))) {
				TextAsset t = LoadText(path);
				if (t != null || type == typeof(TextAsset)) return t;
			}
			// Unity returns null when nothing is at the path, but here any path gives an object of
			// these kinds.
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				Object cached;
				GameObject go;
				if (s_Cache.TryGetValue("go:" + path, out cached) && cached) go = (GameObject)cached;
				else {
					go = Engine.NewAsset(LastPart(path));
					s_Cache["go:" + path] = go;
				}
				if (!typeof(Component).IsAssignableFrom(type)) return go;
				Component c = go.GetComponent(type);
				if (c == null && !type.IsAbstract) c = go.AddComponent(type);
				return c;
			}
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			string key = type.FullName + ":" + path;
			Object o;
			if (s_Cache.TryGetValue(key, out o) && o) return o;
			o = (Object)Activator.CreateInstance(type, true);
			o.name = LastPart(path);
			s_Cache[key] = o;
			return o;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> r = new List<Object>();
			string dir = Path.Combine(root, path);
			// Only text files directly inside the folder come back, and none when the type cannot
			// be a TextAsset, while Unity's LoadAll returns assets of every kind.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return r.ToArray();
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files) {
				if (Array.IndexOf(s_Extensions, Path.GetExtension(f)) < 0) continue;
				TextAsset t = LoadText((path.Length > 0 ? path.TrimEnd('/') + "/" : "") + Path.GetFileNameWithoutExtension(f));
				if (t != null) r.Add(t);
			}
			return r.ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] r = new T[all.Length];
			for (int i = 0; i < all.Length; i++) r[i] = (T)all[i];
			return r;
		}
	}
}
