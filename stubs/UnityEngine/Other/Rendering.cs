// Stand-in for the Unity engine: cameras, renderers, meshes, materials, textures, canvases.
// Nothing is drawn; the objects hold the values the game sets, and cameras do the projection math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32 }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public static partial class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>
		/// Applies at once and ignores fullscreen. The engine changes the resolution only after the
		/// current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public partial class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		float? m_Aspect;
		public int pixelWidth { get { return (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width); } }
		public int pixelHeight { get { return (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height); } }
		public float aspect { get { return m_Aspect ?? (pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight); } set { m_Aspect = value; } }
		public void Render() { }

		Vector2 HalfExtent(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 e = HalfExtent(p.z);
			return new Vector3(p.x / e.x * 0.5f + 0.5f, p.y / e.y * 0.5f + 0.5f, p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 e = HalfExtent(position.z);
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * e.x, (position.y - 0.5f) * 2f * e.y, position.z);
			return transform.position + transform.rotation * p;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z); }
		public void SetReplacementShader(Shader shader, string replacementTag) { }
		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0));
		}
	}

	public static partial class GeometryUtility
	{
		static Plane Side(Vector3 a, Vector3 b, Vector3 c, Vector3 inside) { Plane p = new Plane(a, b, c); return p.GetDistanceToPoint(inside) < 0 ? p.flipped : p; }
		// Order as in the engine: left, right, bottom, top, near, far; normals point inwards.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Func<float, float, float, Vector3> v = (x, y, z) => camera.ViewportToWorldPoint(new Vector3(x, y, z));
			float n = camera.nearClipPlane, f = camera.farClipPlane;
			Vector3 n00 = v(0, 0, n), n10 = v(1, 0, n), n01 = v(0, 1, n), n11 = v(1, 1, n), f00 = v(0, 0, f), f10 = v(1, 0, f), f01 = v(0, 1, f);
			Vector3 inside = v(0.5f, 0.5f, (n + f) * 0.5f);
			return new[] { Side(n00, n01, f00, inside), Side(n10, n11, f10, inside), Side(n00, n10, f00, inside), Side(n01, n11, f01, inside), Side(n00, n10, n01, inside), Side(f00, f10, f01, inside) };
		}
	}

	public static partial class RectTransformUtility
	{
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
			Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
			worldPoint = Vector3.zero;
			if (!plane.Raycast(ray, out float enter)) return false;
			worldPoint = ray.GetPoint(enter);
			return true;
		}
	}

	public partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			// Any name gives a shader, one per name, kept for all later calls. The engine gives
			// null for a name it has no shader for.
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public partial class Material : Object
	{
		// Replaced on every write, so a copy made by Instantiate never shares later changes.
		Dictionary<string, object> props = new Dictionary<string, object>();
		void Set(string n, object v) { props = new Dictionary<string, object>(props) { [n] = v }; }
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
		T Get<T>(string n) { return props.TryGetValue(n, out object v) && v is T t ? t : default(T); }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		/// <summary>
		/// True only for names set through this class. The engine answers from the shader's
		/// declared properties, whether or not they were set.
		/// </summary>
		public bool HasProperty(string name) { return props.ContainsKey(name); }
		public void SetColor(string name, Color value) { Set(name, value); }
		public Color GetColor(string name) { return Get<Color>(name); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetInt(string name, int value) { Set(name, (float)value); }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetVector(string name, Vector4 value) { Set(name, value); }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public Texture GetTexture(string name) { return Get<Texture>(name); }
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public int GetNativeTextureID() { return GetInstanceID(); }
	}

	public partial class Texture2D : Texture
	{
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		Color32[] pixels;
		public Color32[] GetPixels32() { return (Color32[])(pixels ?? (pixels = new Color32[width * height])).Clone(); }
		/// <summary>
		/// Any array length is kept as given, and GetPixels32 then returns that length. The engine
		/// rejects an array whose length is not width times height.
		/// </summary>
		public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
		public void Apply() { }
	}

	public partial class RenderTexture : Texture
	{
		public int depth { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool generateMips { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public bool Create() { return true; }
		public void Release() { }
	}

	public partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
	}

	public partial class Font : Object { public Material material { get; set; } }

	public partial class Mesh : Object
	{
		// Like the engine, the getter hands out a copy (callers edit it and assign it back).
		Vector3[] m_vertices = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value ?? new Vector3[0]; } }
		/// <summary>
		/// Unlike vertices, these arrays are handed out without copying, so editing a returned
		/// array changes the mesh. The engine copies each of them.
		/// </summary>
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get; set; } = new int[0];
		public int subMeshCount { get; set; } = 1;
		public int vertexCount { get { return m_vertices.Length; } }
		/// <summary>
		/// The submesh index is ignored: every call replaces the one triangle list, where the
		/// engine sets only that submesh's triangles.
		/// </summary>
		public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
		public void MarkDynamic() { }
	}

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] bool m_Own;
		// Like the engine, the first read gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get { if (!m_Own || sharedMesh == null) { sharedMesh = sharedMesh == null ? new Mesh() : Object.Instantiate(sharedMesh); m_Own = true; } return sharedMesh; }
			set { sharedMesh = value; m_Own = true; }
		}
	}

	public partial class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material[] sharedMaterials = new Material[0];
		public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { sharedMaterials = new[] { value }; } }
		public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { sharedMaterial = value; } }
		// Like the engine, reading the instance materials gives this renderer its own copies.
		public Material[] materials
		{
			// The copies are made only once, so after a later sharedMaterial or sharedMaterials
			// write this getter returns the shared materials themselves. The engine would instance
			// them again.
			get { if (!m_Own) { sharedMaterials = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m)); m_Own = true; } return sharedMaterials; }
			set { sharedMaterials = value; m_Own = true; }
		}
		[NonSerialized] bool m_Own;
		public int lightmapIndex { get; set; } = -1;
		public bool receiveShadows { get; set; } = true;
		public bool castShadows { get; set; } = true;
		/// <summary>
		/// A zero-size box at the object's position. The engine gives the world bounds of what the
		/// renderer draws.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public partial class MeshRenderer : Renderer { }
	public partial class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public partial class TrailRenderer : Renderer { public float time = 5f, startWidth = 1f, endWidth = 1f; public void Clear() { } }

	public partial class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
	}

	public sealed partial class CanvasGroup : Component
	{
		[SerializeField] float m_Alpha = 1f;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public partial class Light : Behaviour { public float intensity = 1f; public Color color = Color.white; }
	public partial class TextMesh : Component { public string text; public Color color = Color.white; public Font font; }
	public partial class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}
}
