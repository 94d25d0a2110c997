// Plain stand-in for Unity's cameras and rendering. Nothing is drawn: cameras project points,
// materials keep their property tables, render textures keep their clear colour and textures their
// pixels, so that what the scripts read back is there.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		/// <summary>
		/// Always the screen ratio and read-only, unlike Unity, where aspect can be set and
		/// otherwise follows the camera's pixel size, including a target texture's.
		/// </summary>
		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main => Engine.Objects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		float HalfHeight(float z) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 l = new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return orthographic ? new Ray(near, transform.forward) : new Ray(near, near - transform.position);
		}
	}

	public class Renderer : Component
	{
		bool _enabled = true;
		public bool enabled { get => _enabled; set => _enabled = value; }
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;
		public Material material
		{
			get
			{
				// The copy keeps the shared material's name, unlike Unity, which adds "(Instance)"
				// to the name of the instance.
				if (!ownMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public float startWidth = 1, endWidth = 1;
		public void SetPosition(int i, Vector3 p) { positions[i] = p; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public float shadowStrength = 1;
	}

	public class Shader : Object
	{
		internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		/// <summary>
		/// Never null: any name gives a new Shader, unlike Unity, which returns null for a shader
		/// it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static void SetGlobalFloat(string n, float v) { globals[n] = v; }
		public static void SetGlobalVector(string n, Vector4 v) { globals[n] = v; }
		public static float GetGlobalFloat(string n) => globals.TryGetValue(n, out object v) && v is float f ? f : 0;
	}

	/// <summary>Named properties; floats and ints share one table as in Unity, an unset name reads 0.</summary>
	public class Material : Object
	{
		public Shader shader;
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		internal readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader;
			foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
			foreach (var kv in source.vectors) vectors[kv.Key] = kv.Value;
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
			foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
		}

		public void SetFloat(string n, float v) { floats[n] = v; }
		public float GetFloat(string n) => floats.TryGetValue(n, out float v) ? v : 0;
		public void SetInt(string n, int v) { floats[n] = v; }
		public int GetInt(string n) => (int)GetFloat(n);
		public void SetVector(string n, Vector4 v) { vectors[n] = v; }
		public Vector4 GetVector(string n) => vectors.TryGetValue(n, out Vector4 v) ? v : Vector4.zero;
		public void SetColor(string n, Color c) { vectors[n] = c; }
		public Color GetColor(string n) => GetVector(n);
		public void SetTexture(string n, Texture t) { textures[n] = t; }
		public Texture GetTexture(string n) => textures.TryGetValue(n, out Texture t) ? t : null;
		public void SetTextureOffset(string n, Vector2 o) { offsets[n] = o; }
		public Vector2 GetTextureOffset(string n) => offsets.TryGetValue(n, out Vector2 v) ? v : Vector2.zero;
		/// <summary>
		/// True only for names set on this material, unlike Unity, which checks the properties the
		/// shader declares.
		/// </summary>
		public bool HasProperty(string n) => floats.ContainsKey(n) || vectors.ContainsKey(n) || textures.ContainsKey(n);
		public bool SetPass(int pass) { Graphics.passMaterial = this; return true; }

		/// <summary>Host: every property, for printing.</summary>
		public IEnumerable<string> Describe() =>
			floats.Select(kv => $"{kv.Key}={kv.Value:0.####}")
			.Concat(vectors.Select(kv => $"{kv.Key}={kv.Value}"))
			.Concat(offsets.Select(kv => $"{kv.Key}.offset={kv.Value}"))
			.OrderBy(s => s, StringComparer.Ordinal);
	}

	public enum TextureFormat { ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear }

	public class Texture : Object
	{
		public int width, height;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel;
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		Color32[] Pixels => pixels ??= new Color32[width * height];
		public void SetPixel(int x, int y, Color c) { Pixels[Index(x, y)] = c; }
		public Color GetPixel(int x, int y) => Pixels[Index(x, y)];
		public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
		public void SetPixels32(Color32[] colors) { Array.Copy(colors, Pixels, Pixels.Length); }
		public void Apply() { }
		int Index(int x, int y) => wrapMode == TextureWrapMode.Repeat
			? ((y % height + height) % height) * width + (x % width + width) % width
			: Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);

		/// <summary>Reads the active render texture; a cleared one gives its clear colour everywhere.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color32 c = RenderTexture.active != null ? RenderTexture.active.color : (Color32)Color.black;
			Color32[] p = Pixels;
			for (int y = destY; y < Mathf.Min(height, destY + (int)source.height); y++)
				Array.Fill(p, c, y * width + destX, Mathf.Max(0, Mathf.Min(width - destX, (int)source.width)));
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		internal Color color = Color.black;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public static class Graphics
	{
		internal static Material passMaterial;
		internal static RenderTexture target;
		public static void SetRenderTarget(RenderTexture rt) { target = rt; }
		public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null); }
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			// No shader runs and mat is ignored, and a null dest changes nothing, whereas Unity
			// draws the source through the material, or to the screen when dest is null.
			if (dest != null) dest.color = source is RenderTexture rt ? rt.color : Color.white;
		}
	}

	/// <summary>Immediate-mode drawing draws nothing; Clear sets the clear colour of the target.</summary>
	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Clear(bool depth, bool color, Color c)
		{
			RenderTexture t = Graphics.target ?? RenderTexture.active;
			if (color && t != null) t.color = c;
		}
	}

	public class GUIStyle { }

	/// <summary>Labels are kept for the host to print, one frame's worth at a time.</summary>
	public static class GUI
	{
		public static readonly List<(Rect rect, string text)> labels = new List<(Rect, string)>();
		public static void Label(Rect r, string text, GUIStyle style) { labels.Add((r, text)); }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Interpolates its keys linearly.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		/// <summary>
		/// Unity shapes each segment with the keys' tangents as a cubic curve, but here keys (0,0)
		/// and (2,10) give 5 at t=1.
		/// </summary>
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}
}
