// Stand-in for Unity's renderers, materials, shaders, textures, sprites, skybox, particles and animator: they hold values.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

	public class Shader : Object {
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		public static Shader Find(string name) {
			// Unity returns null for a shader name it cannot find. This stub creates and caches a
			// shader for any name.
			if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object {
		public Shader shader { get; set; }
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) {
			shader = source.shader;
			name = source.name;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
			foreach (var p in source.offsets) offsets[p.Key] = p.Value;
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string property) { return colors.TryGetValue(property, out var c) ? c : Color.white; }
		public void SetColor(string property, Color value) { colors[property] = value; }
		public Texture mainTexture { get { return textures.TryGetValue("_MainTex", out var t) ? t : null; } set { textures["_MainTex"] = value; } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 GetTextureOffset(string property) { return offsets.TryGetValue(property, out var v) ? v : Vector2.zero; }
		public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
	}

	// Renderer: .material/.materials give this renderer's own copies (made on first access); sharedMaterial(s) do not copy.
	public class Renderer : Component {
		[SerializeField] Material[] m_Materials = new Material[0];
		[NonSerialized] bool[] owned;
		public bool enabled { get; set; } = true;

		bool[] Owned { get { if (owned == null || owned.Length != m_Materials.Length) owned = new bool[m_Materials.Length]; return owned; } }
		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; Owned[0] = false; }
		}
		public Material[] sharedMaterials {
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); owned = null; }
		}
		public Material[] materials {
			get {
				var own = Owned;
				for (int i = 0; i < m_Materials.Length; i++)
					if (!own[i] && m_Materials[i] != null) {
						m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
						own[i] = true;
					}
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); owned = null; Array.Fill(Owned, true); }
		}
		public Material material {
			get { var all = materials; return all.Length > 0 ? all[0] : null; }
			set { sharedMaterial = value; Owned[0] = true; }
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Skybox : Behaviour {
		public Material material { get; set; }
	}

	public class ParticleSystem : Component {
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float gravityModifier { get; set; }
		public bool isPlaying { get; private set; } = true;
		/// <summary>
		/// Only the flag changes: no particles are emitted or simulated, unlike Unity.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour {
		public float speed { get; set; } = 1f;
	}

	public class Texture : Object {
		[SerializeField] internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class RenderTexture : Texture {
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
	}

	public class Texture2D : Texture {
		Color32[] pixels;
		static Texture2D white;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The format and mipmap arguments are ignored. Pixels are always kept as Color32, and
		/// EncodeToPNG always writes 8-bit RGBA, whereas Unity keeps the requested format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; }
		public static Texture2D whiteTexture {
			get {
				if (white == null) { white = new Texture2D(4, 4) { name = "UnityWhite" }; Array.Fill(white.Pixels, new Color32(255, 255, 255, 255)); }
				return white;
			}
		}
		Color32[] Pixels { get { return pixels ?? (pixels = new Color32[w * h]); } }

		// A PNG file as a texture: its size from the header (placeholder art is blank, so pixels stay clear).
		internal static Texture2D FromPng(byte[] png, string name) {
			int Int(int at) { return png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3]; }
			return new Texture2D(Int(16), Int(20)) { name = name };
		}

		// Nothing is rendered, so the screen or render texture reads as opaque grey.
		public void ReadPixels(Rect source, int destX, int destY) {
			var px = Pixels;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < w && destY + y < h) px[(destY + y) * w + destX + x] = new Color32(128, 128, 128, 255);
		}
		/// <summary>
		/// Unity uploads the pixels to the GPU here; this stub has nothing to upload, so the method
		/// does nothing.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG() {
			var px = Pixels;
			var raw = new byte[h * (1 + w * 4)];
			for (int y = 0; y < h; y++) {
				int row = y * (1 + w * 4);
				for (int x = 0; x < w; x++) {
					var c = px[(h - 1 - y) * w + x];
					int at = row + 1 + x * 4;
					raw[at] = c.r; raw[at + 1] = c.g; raw[at + 2] = c.b; raw[at + 3] = c.a;
				}
			}
			var data = new MemoryStream();
			using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			BigEndian(header, 0, (uint)w); BigEndian(header, 4, (uint)h);
			header[8] = 8; header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data) {
			var b = new byte[12 + data.Length];
			BigEndian(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(b, 8 + data.Length, ~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
		}
	}

	public class AudioClip : Object { }
}
