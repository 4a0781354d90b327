// Stands in for Unity's rendering types: Renderer, SpriteRenderer, MeshRenderer, Material, Shader, Texture,
// Texture2D, Sprite, Font, TextMesh, TextAnchor, LightmapData and LightmapSettings. Nothing is drawn: each object
// holds what the code sets on it. Texture2D keeps real pixel arrays (with mip levels) and encodes real PNG files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		public Shader()
		{
		}

		// One stable id per property name for the life of the process.
		public static int PropertyToID(string name)
		{
			lock (ids)
			{
				int id;
				if (!ids.TryGetValue(name ?? string.Empty, out id))
				{
					// Ids here count up from 1 in the order names are first asked for, and a null
					// name is treated as the empty string.
					id = ids.Count + 1;
					ids[name ?? string.Empty] = id;
				}
				return id;
			}
		}
	}

	public class Material : Object
	{
		private const string MainTex = "_MainTex";
		private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
		private readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
		private readonly Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();
		private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		private readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
		private Color m_Color = Color.white;

		/// <summary>
		/// Unity's Material has no parameterless constructor, since it needs a Shader or another
		/// Material. This stub's gives a white material with no shader, whose properties are only
		/// stored.
		/// </summary>
		public Material()
		{
		}

		public Material(Material source)
		{
			if (source == null)
				return;
			name = source.name;
			m_Color = source.m_Color;
			foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
			foreach (var pair in source.offsets) offsets[pair.Key] = pair.Value;
			foreach (var pair in source.scales) scales[pair.Key] = pair.Value;
			foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
			foreach (var pair in source.vectors) vectors[pair.Key] = pair.Value;
		}

		public Color color { get { return m_Color; } set { m_Color = value; } }

		public Texture mainTexture
		{
			get { return GetTexture(MainTex); }
			set { SetTexture(MainTex, value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset(MainTex); }
			set { SetTextureOffset(MainTex, value); }
		}

		public Vector2 mainTextureScale
		{
			get
			{
				Vector2 scale;
				return scales.TryGetValue(Shader.PropertyToID(MainTex), out scale) ? scale : Vector2.one;
			}
			set { scales[Shader.PropertyToID(MainTex)] = value; }
		}

		public Texture GetTexture(string name)
		{
			Texture texture;
			return textures.TryGetValue(Shader.PropertyToID(name), out texture) ? texture : null;
		}

		public void SetTexture(string name, Texture value)
		{
			textures[Shader.PropertyToID(name)] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 offset;
			return offsets.TryGetValue(Shader.PropertyToID(name), out offset) ? offset : Vector2.zero;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			offsets[Shader.PropertyToID(name)] = value;
		}

		public void SetFloat(string name, float value)
		{
			floats[Shader.PropertyToID(name)] = value;
		}

		public void SetVector(int nameID, Vector4 value)
		{
			vectors[nameID] = value;
		}
	}

	public class Texture : Object
	{
		private int m_Width;
		private int m_Height;

		public Texture()
		{
		}

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }

		public int mipmapCount { get { return MipCount(); } }

		internal virtual int MipCount()
		{
			return 1;
		}
	}

	// RGBA pixels with a full mip chain, as Unity's new Texture2D(width, height) has.
	public sealed class Texture2D : Texture
	{
		private Color[][] mips;

		// A blank texture with no pixels (what an art placeholder is).
		public Texture2D() : this(0, 0)
		{
		}

		public Texture2D(int width, int height)
		{
			Allocate(width, height);
		}

		public override int width
		{
			get { return base.width; }
			// Setting width or height here makes new zero-filled arrays for every mip level, so
			// all pixels set before are lost.
			set { Allocate(value, base.height); }
		}

		public override int height
		{
			get { return base.height; }
			set { Allocate(base.width, value); }
		}

		private void Allocate(int w, int h)
		{
			w = Math.Max(0, w);
			h = Math.Max(0, h);
			base.width = w;
			base.height = h;
			int levels = 1;
			// A 256x256 texture halves 256 down to 1, giving 9 levels, as Unity's full chain does.
			// A 0-sized texture keeps one empty level.
			for (int size = Math.Max(w, h); size > 1; size >>= 1)
				levels++;
			mips = new Color[levels][];
			for (int level = 0; level < levels; level++)
				mips[level] = new Color[MipWidth(level) * MipHeight(level)];
		}

		internal override int MipCount()
		{
			return mips.Length;
		}

		private int MipWidth(int level)
		{
			return base.width == 0 ? 0 : Math.Max(1, base.width >> level);
		}

		private int MipHeight(int level)
		{
			return base.height == 0 ? 0 : Math.Max(1, base.height >> level);
		}

		public Color[] GetPixels(int miplevel)
		{
			return (Color[])Level(miplevel).Clone();
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight, 0);
			Color[] block = new Color[blockWidth * blockHeight];
			Color[] pixels = mips[0];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(pixels, (y + row) * base.width + x, block, row * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(colors, 0);
		}

		public void SetPixels(Color[] colors, int miplevel)
		{
			Color[] pixels = Level(miplevel);
			if (colors == null || colors.Length < pixels.Length)
				throw new ArgumentException("Array size must be at least width*height of the mip level");
			Array.Copy(colors, pixels, pixels.Length);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight, 0);
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least blockWidth*blockHeight");
			Color[] pixels = mips[0];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(colors, row * blockWidth, pixels, (y + row) * base.width + x, blockWidth);
		}

		public void Apply()
		{
			Apply(true);
		}

		// Nothing to upload; with updateMipmaps each level below 0 is rebuilt by 2x2 averaging.
		public void Apply(bool updateMipmaps)
		{
			if (!updateMipmaps)
				return;
			for (int level = 1; level < mips.Length; level++)
			{
				int srcW = MipWidth(level - 1), srcH = MipHeight(level - 1);
				int w = MipWidth(level), h = MipHeight(level);
				Color[] src = mips[level - 1];
				Color[] dst = mips[level];
				for (int y = 0; y < h; y++)
				{
					for (int x = 0; x < w; x++)
					{
						float r = 0f, g = 0f, b = 0f, a = 0f;
						int n = 0;
						for (int dy = 0; dy < 2; dy++)
						{
							for (int dx = 0; dx < 2; dx++)
							{
								// Edges clamp here. From a 3-wide level, x 0 averages columns 0
								// and 1, and column 2 is never read. Past an edge the last pixel
								// is counted again, so n is always 4.
								int sx = Math.Min(srcW - 1, x * 2 + dx), sy = Math.Min(srcH - 1, y * 2 + dy);
								Color c = src[sy * srcW + sx];
								r += c.r; g += c.g; b += c.b; a += c.a;
								n++;
							}
						}
						dst[y * w + x] = new Color(r / n, g / n, b / n, a / n);
					}
				}
			}
		}

		// An 8-bit RGBA PNG of mip level 0 (rows stored top first, Unity's rows run bottom up).
		public byte[] EncodeToPNG()
		{
			int w = base.width, h = base.height;
			using (var output = new MemoryStream())
			{
				output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				byte[] header = new byte[13];
				WriteBigEndian(header, 0, w);
				WriteBigEndian(header, 4, h);
				header[8] = 8;
				header[9] = 6;
				WriteChunk(output, "IHDR", header);

				byte[] raw = new byte[h * (w * 4 + 1)];
				Color[] pixels = mips[0];
				int index = 0;
				for (int row = h - 1; row >= 0; row--)
				{
					raw[index++] = 0;
					for (int x = 0; x < w; x++)
					{
						Color c = pixels[row * w + x];
						raw[index++] = ToByte(c.r);
						raw[index++] = ToByte(c.g);
						raw[index++] = ToByte(c.b);
						raw[index++] = ToByte(c.a);
					}
				}
				using (var compressed = new MemoryStream())
				{
					using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
						zlib.Write(raw, 0, raw.Length);
					WriteChunk(output, "IDAT", compressed.ToArray());
				}
				WriteChunk(output, "IEND", new byte[0]);
				return output.ToArray();
			}
		}

		private Color[] Level(int miplevel)
		{
			if (miplevel < 0 || miplevel >= mips.Length)
				throw new ArgumentException("Invalid mip level " + miplevel);
			return mips[miplevel];
		}

		private void CheckBlock(int x, int y, int blockWidth, int blockHeight, int level)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > MipWidth(level) || y + blockHeight > MipHeight(level))
				throw new ArgumentException("Texture rectangle is out of bounds");
		}

		private static byte ToByte(float value)
		{
			return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
		}

		private static void WriteBigEndian(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(Stream output, string type, byte[] data)
		{
			byte[] length = new byte[4];
			WriteBigEndian(length, 0, data.Length);
			output.Write(length, 0, 4);
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			output.Write(typeBytes, 0, 4);
			output.Write(data, 0, data.Length);
			uint crc = Crc32(Crc32(0xFFFFFFFFu, typeBytes), data) ^ 0xFFFFFFFFu;
			byte[] crcBytes = new byte[4];
			WriteBigEndian(crcBytes, 0, (int)crc);
			output.Write(crcBytes, 0, 4);
		}

		private static uint Crc32(uint crc, byte[] data)
		{
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}

	// A sprite's pixel rect on its texture. Only blank placeholders exist here (no texture atlas is at hand):
	// an empty rect (or the size given by the asset loader) on a blank texture, at Unity's default 100 pixels
	// per unit, pivot in the centre.
	public sealed class Sprite : Object
	{
		private Rect m_Rect;
		private float m_PixelsPerUnit = 100f;
		private Texture2D m_Texture;

		public Sprite()
		{
		}

		internal Sprite(Rect rect)
		{
			m_Rect = rect;
		}

		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
					m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height) { name = name };
				return m_Texture;
			}
		}

		// Local-space box: the rect in world units around the centre pivot.
		public Bounds bounds
		{
			get { return new Bounds { center = Vector3.zero, size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f) }; }
		}
	}

	public sealed class Font : Object
	{
		private Material m_Material;

		public Font()
		{
		}

		public Material material
		{
			get
			{
				if (m_Material == null)
					m_Material = new Material { name = name };
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class Renderer : Component
	{
		private static readonly Dictionary<string, int> sortingLayers = new Dictionary<string, int> { { "Default", 0 } };
		private bool m_Enabled = true;
		private Material m_SharedMaterial;
		private bool materialIsInstance;
		private string m_SortingLayerName = "Default";
		private int m_SortingOrder;
		private int m_LightmapIndex = -1;
		private Vector4 m_LightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set
			{
				m_SharedMaterial = value;
				materialIsInstance = false;
			}
		}

		// This renderer's own copy of its shared material, made on first use (as Unity does).
		public Material material
		{
			get
			{
				if (!materialIsInstance || m_SharedMaterial == null)
				{
					Material copy = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
					copy.name = (m_SharedMaterial != null ? m_SharedMaterial.name : "Default-Material") + " (Instance)";
					m_SharedMaterial = copy;
					materialIsInstance = true;
				}
				return m_SharedMaterial;
			}
			set
			{
				m_SharedMaterial = value;
				materialIsInstance = true;
			}
		}

		// Sorting layers come from the project's tag manager (not at hand): "Default" is 0 and every other
		// name gets its own id the first time it is used; an id set by number is named after it.
		public string sortingLayerName
		{
			get { return m_SortingLayerName; }
			set { m_SortingLayerName = string.IsNullOrEmpty(value) ? "Default" : value; }
		}

		public int sortingLayerID
		{
			get
			{
				lock (sortingLayers)
				{
					int id;
					if (!sortingLayers.TryGetValue(m_SortingLayerName, out id))
					{
						id = sortingLayers.Count;
						sortingLayers[m_SortingLayerName] = id;
					}
					return id;
				}
			}
			set
			{
				lock (sortingLayers)
				{
					m_SortingLayerName = sortingLayers.FirstOrDefault(layer => layer.Value == value).Key ?? "SortingLayer" + value;
					sortingLayers[m_SortingLayerName] = value;
				}
			}
		}

		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }
		public Vector4 lightmapScaleOffset { get { return m_LightmapScaleOffset; } set { m_LightmapScaleOffset = value; } }

		// World-space box of what the renderer shows, placed by its transform.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Vector3 scale = transform.lossyScale;
				// Only the size ignores rotation here, scaled by lossyScale alone. Unity's bounds
				// enclose the rotated box instead.
				Vector3 size = local.size;
				return new Bounds
				{
					center = transform.TransformPoint(local.center),
					size = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z))
				};
			}
		}

		internal virtual Bounds LocalBounds()
		{
			return new Bounds { center = Vector3.zero, size = Vector3.zero };
		}
	}

	/// <summary>
	/// No mesh is read, so its bounds are a zero-sized box at the transform's position, unlike
	/// Unity, which uses the mesh's bounds.
	/// </summary>
	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		private Sprite m_Sprite;
		private Color m_Color = Color.white;
		private bool m_FlipX;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }

		internal override Bounds LocalBounds()
		{
			return m_Sprite != null ? m_Sprite.bounds : base.LocalBounds();
		}
	}

	/// <summary>
	/// Only two of Unity's nine anchors exist here, with Unity's values.
	/// </summary>
	public enum TextAnchor
	{
		UpperLeft = 0,
		MiddleLeft = 3
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		private string m_Text = string.Empty;
		private Color m_Color = Color.white;
		private float m_CharacterSize = 1f;
		private int m_FontSize;
		private Font m_Font;
		private TextAnchor m_Anchor = TextAnchor.UpperLeft;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
	}

	public sealed class LightmapData
	{
		public LightmapData()
		{
		}

		public Texture2D lightmapColor { get; set; }
	}

	public sealed class LightmapSettings : Object
	{
		private static LightmapData[] m_Lightmaps = new LightmapData[0];

		public static LightmapData[] lightmaps
		{
			get { return m_Lightmaps; }
			set { m_Lightmaps = value ?? new LightmapData[0]; }
		}
	}
}
