// Stand-in for Unity's assets (not Unity's code): Texture2D pixel store (bottom-left origin, PNG read through StbImageSharp, written through BigGustave), RenderTexture, Sprite, TextAsset, Shader, Material, Mesh.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int m_width, m_height;
		public int width => m_width;
		public int height => m_height;
	}

	public class Texture2D : Texture
	{
		internal Color[] m_px;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
		/// <summary>
		/// Format, mipmap and linear are ignored and pixels are kept as Colors, whereas Unity
		/// stores them in the given format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { m_width = width; m_height = height; m_px = new Color[width * height]; }

		static int Wrap(int v, int n) => ((v % n) + n) % n;
		public Color GetPixel(int x, int y) => m_px[Wrap(y, m_height) * m_width + Wrap(x, m_width)];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_px[y * m_width + x] = c; }
		public Color[] GetPixels() => (Color[])m_px.Clone();
		public void SetPixels(Color[] colors) => SetPixels(0, 0, m_width, m_height, colors);

		void Check(int x, int y, int w, int h)
		{
			if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_width || y + h > m_height)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + w + " > " + m_width + " or " + y + " + " + h + " > " + m_height + ")");
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel = 0)
		{
			Check(x, y, blockWidth, blockHeight);
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) Array.Copy(m_px, (y + j) * m_width + x, r, j * blockWidth, blockWidth);
			return r;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel = 0)
		{
			Check(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
			for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, m_px, (y + j) * m_width + x, blockWidth);
		}

		/// <summary>
		/// Does nothing in this stub, since reads use the same array; Unity uploads the pixels to
		/// the GPU here.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			RenderTexture rt = RenderTexture.active;
			// With no active render texture this stub leaves the texture unchanged, whereas Unity
			// then reads from the screen.
			if (rt == null || rt.pixels == null) return;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
				{
					int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
					if (sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height && dx >= 0 && dy >= 0 && dx < m_width && dy < m_height)
						m_px[dy * m_width + dx] = rt.pixels[sy * rt.width + sx];
				}
		}

		static byte B(float f) => (byte)Math.Clamp((int)(f * 255f + 0.5f), 0, 255);

		public byte[] EncodeToPNG()
		{
			// rows top first in PNG, bottom first here
			var png = BigGustave.PngBuilder.Create(m_width, m_height, true);
			for (int y = 0; y < m_height; y++)
				for (int x = 0; x < m_width; x++)
				{
					Color c = m_px[(m_height - 1 - y) * m_width + x];
					png.SetPixel(new BigGustave.Pixel(B(c.r), B(c.g), B(c.b), B(c.a), false), x, y);
				}
			var ms = new MemoryStream();
			png.Save(ms);
			return ms.ToArray();
		}

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult r;
			try { r = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			if (r == null) return false;
			m_width = r.Width; m_height = r.Height; m_px = new Color[m_width * m_height];
			byte[] d = r.Data;
			for (int y = 0; y < m_height; y++)
				for (int x = 0; x < m_width; x++)
				{
					int o = (y * m_width + x) * 4;
					m_px[(m_height - 1 - y) * m_width + x] = new Color(d[o] / 255f, d[o + 1] / 255f, d[o + 2] / 255f, d[o + 3] / 255f);
				}
			return true;
		}

		protected internal override Object InternalClone()
		{
			var t = (Texture2D)base.InternalClone();
			t.m_px = (Color[])m_px.Clone();
			return t;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public Color[] pixels;
		static RenderTexture() { Engine.ResetHooks += () => active = null; }
		public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; pixels = new Color[width * height]; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		Sprite() { }
		/// <summary>
		/// The pivot is ignored here; Unity keeps it on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text => Encoding.UTF8.GetString(m_bytes);
		public byte[] bytes => m_bytes;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_found = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			// Any name gives a shader in this stub; Unity returns null for a shader it cannot
			// find.
			if (!s_found.TryGetValue(name, out var s) || s == null) s_found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		internal Renderer m_owner;
		readonly Dictionary<string, float> m_floats;
		readonly Dictionary<string, Color> m_colors;
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;

		public Material(Shader shader)
		{
			this.shader = shader;
			m_floats = new Dictionary<string, float>();
			m_colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
		}
		public Material(Material source)
		{
			name = source.name; shader = source.shader; mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_colors = new Dictionary<string, Color>(source.m_colors);
		}

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetFloat(string name, float value) { m_floats[name] = value; }
		public float GetFloat(string name) => m_floats.TryGetValue(name, out var v) ? v : 0f;
		public void SetColor(string name, Color value) { m_colors[name] = value; }
		public Color GetColor(string name) => m_colors.TryGetValue(name, out var v) ? v : Color.clear;

		protected internal override Object InternalClone() => new Material(this);
	}

	public class Mesh : Object
	{
		Vector3[] m_v = new Vector3[0];
		int[] m_t = new int[0];
		Vector2[] m_uv = new Vector2[0];

		public Vector3[] vertices { get => (Vector3[])m_v.Clone(); set => m_v = (Vector3[])(value ?? new Vector3[0]).Clone(); }
		public int[] triangles { get => (int[])m_t.Clone(); set => m_t = (int[])(value ?? new int[0]).Clone(); }
		public Vector2[] uv { get => (Vector2[])m_uv.Clone(); set => m_uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
		/// <summary>
		/// Does nothing here; Unity reorders the mesh data.
		/// </summary>
		public void Optimize() { }

		/// <summary>
		/// Both flags are ignored and vertices are copied as they are, whereas Unity with
		/// useMatrices moves them by each instance's transform.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var v = new List<Vector3>(); var t = new List<int>(); var uv = new List<Vector2>();
			bool anyUv = false;
			foreach (var c in combine)
			{
				if (c.mesh == null) continue;
				Mesh m = c.mesh;
				foreach (int i in m.m_t) t.Add(i + v.Count);
				anyUv |= m.m_uv.Length > 0;
				for (int i = 0; i < m.m_v.Length; i++) uv.Add(i < m.m_uv.Length ? m.m_uv[i] : Vector2.zero);
				v.AddRange(m.m_v);
			}
			m_v = v.ToArray(); m_t = t.ToArray(); m_uv = anyUv ? uv.ToArray() : new Vector2[0];
		}

		protected internal override Object InternalClone()
		{
			var m = (Mesh)base.InternalClone();
			m.m_v = (Vector3[])m_v.Clone(); m.m_t = (int[])m_t.Clone(); m.m_uv = (Vector2[])m_uv.Clone();
			return m;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
	}
}
