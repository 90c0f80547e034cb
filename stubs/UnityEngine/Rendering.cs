// Stand-in for Unity's rendering types: Renderer, MeshRenderer, Material, Texture, Texture2D,
// TextureFormat, Gizmos and Light. They keep the state the code sets; nothing is drawn.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Replaced, never changed in place, so that a clone made by Instantiate may share it.
		Material[] m_materials = new Material[1];

		public bool enabled { get; set; } = true;

		// The renderer's own material; a blank one is made on first use when none is set.
		public Material material
		{
			get
			{
				if (m_materials.Length == 0 || m_materials[0] == null) material = new Material();
				return m_materials[0];
			}
			set
			{
				Material[] next = m_materials.Length > 0 ? (Material[])m_materials.Clone() : new Material[1];
				next[0] = value;
				m_materials = next;
			}
		}

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { material = value; }
		}

		// A copy of the material array, as in Unity.
		public Material[] materials
		{
			get
			{
				if (m_materials.Length == 0 || m_materials[0] == null) material = new Material();
				return (Material[])m_materials.Clone();
			}
			set { m_materials = value != null && value.Length > 0 ? (Material[])value.Clone() : new Material[1]; }
		}

		// A box around the object's position, as large as its scale.
		public Bounds bounds
		{
			get { return new Bounds(transform.position, transform.lossyScale); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

		public Material() { }

		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			mainTexture = source.mainTexture;
			m_colors = new Dictionary<string, Color>(source.m_colors);
		}

		public Texture mainTexture { get; set; }

		// The "_Color" property; white until set.
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return m_colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7
	}

	public class Texture2D : Texture
	{
		// For Instantiate, which copies the fields.
		Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		public TextureFormat format { get; private set; }

		// Screen pixels are not available: the texture stays blank.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		// A valid PNG of the texture's size, all black.
		public byte[] EncodeToPNG()
		{
			int w = System.Math.Max(width, 1), h = System.Math.Max(height, 1);
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + w * 3];
				for (int i = 0; i < h; i++) z.Write(row, 0, row.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, w);
			PutInt(ihdr, 4, h);
			ihdr[8] = 8;	// bit depth
			ihdr[9] = 2;	// RGB
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			crc = Crc(crc, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length);
			byte[] tail = new byte[4];
			PutInt(tail, 0, (int)(crc ^ 0xFFFFFFFF));
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte[] b, int at, int count)
		{
			for (int i = at; i < at + count; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}
}
