// Stands in for part of Unity's UnityEngine: renderers, materials, shaders, textures, meshes, text meshes, lights and Gizmos (they hold what scripts set; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, DefaultHDR = 9 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public sealed class Shader : Object
	{
		static Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Always true here, whereas Unity reports whether the graphics hardware can run the
		/// shader, and renderQueue is fixed at 2000 instead of read from the shader.
		/// </summary>
		public bool isSupported { get { return true; } }
		public int renderQueue { get { return 2000; } }

		// any name gives a shader of that name (the same one each time)
		public static Shader Find(string name)
		{
			// Unity returns null for a shader name it cannot find, but here a name never seen
			// before gets a new Shader, so a misspelt name goes unnoticed.
			Shader s;
			if (name == null) return null;
			if (!s_Shaders.TryGetValue(name, out s) || !s) { s = new Shader(); s.name = name; s_Shaders[name] = s; }
			return s;
		}
	}

	public class Material : Object
	{
		Shader m_Shader;
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public int renderQueue = -1;

		public Material(Shader shader) { m_Shader = shader; m_Name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_Props = new Dictionary<string, object>(source.m_Props);
			renderQueue = source.renderQueue;
			m_Name = source.m_Name;
		}
		/// <summary>
		/// The shader source text is ignored and the Diffuse shader is used, while Unity builds a
		/// shader from the contents.
		/// </summary>
		public Material(string contents) { m_Shader = Shader.Find("Diffuse"); }
		internal Material() : this(Shader.Find("Diffuse")) { }

		internal override Object CloneAsset()
		{
			Material m = (Material)base.CloneAsset();
			m.m_Props = new Dictionary<string, object>(m_Props);
			return m;
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(string name, T fallback) { object v; return m_Props.TryGetValue(name, out v) && v is T ? (T)v : fallback; }

		public bool HasProperty(string propertyName) { return m_Props.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex"; }
		public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f)); }
		public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetInt(string propertyName, int value) { m_Props[propertyName] = (float)value; }
		public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
		public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Props[propertyName + "_Offset"] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_Props[propertyName + "_Scale"] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_Scale", Vector2.one); }
		public void Lerp(Material start, Material end, float t)
		{
			foreach (KeyValuePair<string, object> kv in end.m_Props) {
				object a;
				start.m_Props.TryGetValue(kv.Key, out a);
				if (kv.Value is Color && a is Color) m_Props[kv.Key] = Color.Lerp((Color)a, (Color)kv.Value, t);
				else if (kv.Value is float && a is float) m_Props[kv.Key] = Mathf.Lerp((float)a, (float)kv.Value, t);
				else m_Props[kv.Key] = t < 0.5f && a != null ? a : kv.Value;
			}
		}
	}

	public class Texture : Object
	{
		internal int m_Width = 64, m_Height = 64;
		public TextureWrapMode wrapMode;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;
		public TextureFormat format = TextureFormat.RGBA32;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
		{
			m_Width = width; m_Height = height; this.format = format;
			m_Pixels = new Color[Math.Max(0, width * height)];
		}
		internal Texture2D() : this(64, 64) { }

		internal override Object CloneAsset()
		{
			Texture2D t = (Texture2D)base.CloneAsset();
			t.m_Pixels = (Color[])m_Pixels.Clone();
			return t;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Pixels.Length == 0) return Color.clear;
			// Out-of-range coordinates are always clamped, whatever wrapMode holds, while Unity
			// clamps or repeats them according to the wrap mode.
			x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = color; }
		public Color[] GetPixels() { return GetPixels(0); }
		/// <summary>
		/// The mip level is ignored and the full-size pixels come back, whereas Unity returns that
		/// level's smaller array.
		/// </summary>
		public Color[] GetPixels(int miplevel) { return (Color[])m_Pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { SetPixels(colors, 0); }
		public void SetPixels(Color[] colors, int miplevel) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = new Color[width * height]; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		/// <summary>
		/// Reports success for any non-empty data without decoding it, so size and pixels stay as
		/// they were, while Unity decodes PNG or JPG data and resizes the texture to the image.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		/// <summary>
		/// Does nothing here, while Unity copies pixels from the active render target into the
		/// texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;
		public int antiAliasing = 1;
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public bool Create() { return true; }
		public void Release() { }
		/// <summary>
		/// Each call makes a new texture, while Unity hands out temporaries from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_UV = new Vector2[0], m_UV2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		Matrix4x4[] m_Bindposes = new Matrix4x4[0];
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
		Bounds m_Bounds;

		public Mesh() { }

		internal override Object CloneAsset()
		{
			Mesh m = (Mesh)base.CloneAsset();
			m.m_SubMeshes = new List<int[]>(m_SubMeshes);
			return m;
		}

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
		public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public Color32[] colors32 {
			get { Color32[] r = new Color32[m_Colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_Colors[i]; return r; }
			set { m_Colors = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < m_Colors.Length; i++) m_Colors[i] = value[i]; }
		}
		public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }
		public int[] triangles {
			get { List<int> r = new List<int>(); foreach (int[] s in m_SubMeshes) r.AddRange(s); return r.ToArray(); }
			set { m_SubMeshes = new List<int[]> { Copy(value) }; }
		}
		public int subMeshCount {
			get { return m_SubMeshes.Count; }
			set { while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]); while (m_SubMeshes.Count > value && m_SubMeshes.Count > 1) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1); }
		}
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public int[] GetTriangles(int submesh) { return Copy(m_SubMeshes[submesh]); }
		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout)
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_UV = new Vector2[0]; m_UV2 = new Vector2[0];
			m_Colors = new Color[0]; m_SubMeshes = new List<int[]> { new int[0] }; m_Bounds = new Bounds();
		}
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			m_Bounds = b;
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3) {
				if (t[i] >= n.Length || t[i + 1] >= n.Length || t[i + 2] >= n.Length) continue;
				Vector3 f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
				n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
		/// <summary>
		/// mergeSubMeshes is ignored and the result always has one submesh, while Unity keeps one
		/// per instance when it is false. Normals, colours and second UVs are dropped, and UVs are
		/// kept only when every vertex has them.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>();
			List<Vector2> uvs = new List<Vector2>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine) {
				if (ci.mesh == null) continue;
				int start = v.Count;
				foreach (Vector3 p in ci.mesh.m_Vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
				uvs.AddRange(ci.mesh.m_UV);
				foreach (int i in ci.mesh.GetTriangles(Mathf.Clamp(ci.subMeshIndex, 0, ci.mesh.subMeshCount - 1))) tris.Add(start + i);
			}
			Clear();
			vertices = v.ToArray();
			if (uvs.Count == v.Count) uv = uvs.ToArray();
			triangles = tris.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		[NonSerialized] bool m_Instanced;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }
		// a copy of the shared mesh, made on first access, as Unity does
		public Mesh mesh {
			get {
				if (!m_Instanced) {
					m_Mesh = m_Mesh != null ? (Mesh)m_Mesh.CloneAsset() : new Mesh();
					m_Instanced = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}

	public class Renderer : Component
	{
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Instanced;
		public bool useLightProbes;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>
		/// True while the renderer is enabled and its game object is live, not when some camera
		/// sees it as in Unity.
		/// </summary>
		public bool isVisible { get { return m_Enabled && m_GameObject.IsLive; } }
		public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
		public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; } }

		// the renderer's own copies of its shared materials, made on first access, as Unity does
		void Instance()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			if (m_Materials.Length == 0) m_Materials = new Material[] { new Material(Shader.Find("Diffuse")) };
			for (int i = 0; i < m_Materials.Length; i++) {
				if (m_Materials[i] == null) continue;
				Material copy = new Material(m_Materials[i]);
				copy.name = m_Materials[i].name + " (Instance)";
				m_Materials[i] = copy;
			}
		}
		public Material material {
			get { Instance(); return m_Materials[0]; }
			set { sharedMaterial = value; m_Instanced = true; }
		}
		public Material[] materials {
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = true; }
		}

		public virtual Bounds bounds {
			get {
				MeshFilter mf = GetComponent<MeshFilter>();
				if (mf != null && mf.sharedMesh != null) { Bounds m = mf.sharedMesh.bounds; return Physics.WorldBounds(transform, m.center, m.size); }
				return new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;
		public Bounds localBounds;
		public override Bounds bounds { get { return Physics.WorldBounds(transform, localBounds.center, localBounds.size); } }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public Color startColor = Color.white, endColor = Color.white;
		public void SetVertexCount(int count) { Array.Resize(ref m_Positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public sealed class Font : Object
	{
		public Material material;
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public sealed class TextMesh : Component
	{
		public string text = "Hello World";
		public Font font;
		public TextAlignment alignment;
		public Color color = Color.white;
	}

	public sealed class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float range = 10f;
		public int cullingMask = -1;
	}

	public sealed class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
