// Stand-in for the game engine's cameras, renderers, meshes, textures and text; no part of the
// game. Nothing is drawn: these keep the state that the scripts set and read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter, MiddleRight, LowerCenter }
	public enum TextAlignment { Left, Center }
	public enum FilterMode { Point, Trilinear }
	public enum TextureWrapMode { Clamp }

	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// Cameras start orthographic here, and both conversions below ignore this flag and any
		/// turn of the camera; a Camera added in Unity starts in perspective.
		/// </summary>
		public bool orthographic = true;
		public float orthographicSize = 5;

		public float aspect => Screen.width / (float)Screen.height;

		// Pixels (origin bottom left) to world units; z is the camera's z plus the given z.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, ((w.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
		}
	}

	public class Renderer : Component
	{
		Material instance;

		public bool enabled { get; set; } = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Rendering.ReflectionProbeUsage reflectionProbeUsage;
		public Rendering.ShadowCastingMode shadowCastingMode;
		public bool receiveShadows;
		public bool useLightProbes;

		// Each renderer has its own copy.
		public Material material { get => instance ??= new Material(); set => instance = value; }

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		internal override Component Clone()
		{
			var copy = (Renderer)base.Clone();
			if (instance != null) copy.instance = new Material(instance);
			return copy;
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		// The sprite's size (pixels / 100) times the object's scale, centred on its position.
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 size = sprite == null ? Vector2.zero : sprite.Size;
				return new Bounds(transform.position, new Vector3(System.MathF.Abs(size.x * s.x), System.MathF.Abs(size.y * s.y), 0));
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				if (filter == null) return base.bounds;
				Bounds local = filter.mesh.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + new Vector3(local.center.x * s.x, local.center.y * s.y, local.center.z * s.z),
					new Vector3(System.MathF.Abs(local.size.x * s.x), System.MathF.Abs(local.size.y * s.y), System.MathF.Abs(local.size.z * s.z)));
			}
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh meshValue;

		public Mesh mesh { get => meshValue ??= new Mesh(); set => meshValue = value; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];

		public int[] triangles;
		public Vector2[] uv;
		public Bounds bounds { get; private set; }

		public Vector3[] vertices { get => verts; set { verts = value; RecalculateBounds(); } }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (var v in verts)
			{
				min = new Vector3(System.MathF.Min(min.x, v.x), System.MathF.Min(min.y, v.y), System.MathF.Min(min.z, v.z));
				max = new Vector3(System.MathF.Max(max.x, v.x), System.MathF.Max(max.y, v.y), System.MathF.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public sealed class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Color color = Color.white;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
		}

		public Texture mainTexture { get => textures.GetValueOrDefault("_MainTex"); set => textures["_MainTex"] = value; }

		public void SetTexture(string name, Texture texture) => textures[name] = texture;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}

		public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

		public void Apply() { }

		// Lays the textures side by side in rows within maxSize and returns each one's rect in
		// 0..1 units of the packed texture, which takes the size used.
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maxSize, bool makeNoLongerReadable)
		{
			var placed = new List<(int x, int y, int w, int h)>();
			int x = 0, y = 0, rowHeight = 0, usedWidth = 1, usedHeight = 1;
			foreach (var t in textures)
			{
				int w = t == null ? 0 : t.width, h = t == null ? 0 : t.height;
				if (x > 0 && x + w > maxSize) { x = 0; y += rowHeight + padding; rowHeight = 0; }
				placed.Add((x, y, w, h));
				x += w + padding;
				rowHeight = System.Math.Max(rowHeight, h);
				usedWidth = System.Math.Max(usedWidth, x);
				usedHeight = System.Math.Max(usedHeight, y + rowHeight);
			}
			width = System.Math.Min(usedWidth, maxSize);
			height = System.Math.Min(usedHeight, maxSize);
			// The packed texture is left blank: unlike Unity, none of the source textures' pixels
			// are copied in.
			pixels = new Color[width * height];
			return placed.Select(p => new Rect(p.x / (float)width, p.y / (float)height, p.w / (float)width, p.h / (float)height)).ToArray();
		}
	}

	public sealed class Sprite : Object
	{
		internal Vector2 Size;

		internal Sprite(string name, int width, int height)
		{
			this.name = name;
			// This is always 100 pixels a unit, Unity's default, which Unity lets a sprite's
			// import settings change.
			Size = new Vector2(width / 100f, height / 100f);
		}
	}

	// Text drawn over the screen; transform.position is in viewport units (0 to 1).
	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public float lineSpacing = 1;

		// Measured from the text's length and size: each character 0.6 of the font size wide,
		// each line the font size times the line spacing high, placed by the anchor.
		public Rect GetScreenRect()
		{
			string[] lines = text.Split('\n');
			float size = fontSize == 0 ? 16 : fontSize;
			// Unity measures the text with the font's actual glyphs instead, so sizes here differ
			// from Unity's.
			float w = lines.Max(l => l.Length) * size * 0.6f, h = lines.Length * size * lineSpacing;
			float x = transform.position.x * Screen.width, y = transform.position.y * Screen.height;
			switch (anchor)
			{
				case TextAnchor.UpperLeft: return new Rect(x, y - h, w, h);
				case TextAnchor.MiddleLeft: return new Rect(x, y - h / 2, w, h);
				case TextAnchor.MiddleRight: return new Rect(x - w, y - h / 2, w, h);
				case TextAnchor.LowerCenter: return new Rect(x - w / 2, y, w, h);
				default: return new Rect(x - w / 2, y - h / 2, w, h);
			}
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ReflectionProbeUsage { Off }
	public enum ShadowCastingMode { Off }
}
