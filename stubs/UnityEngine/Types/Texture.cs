// Stand-in for the Unity engine: Texture, Texture2D and RenderTexture (pixels kept in memory, nothing drawn).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// The format and mipChain are ignored, and every pixel is kept as one Color32; Unity lays
		/// the data out by the given format and can add mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color32[width * height];
		}

		public void SetPixel(int x, int y, Color color) { m_Pixels[y * m_Width + x] = color; }
		public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_Pixels, m_Pixels.Length); }
		public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		/// <summary>Nothing is rendered headless, so the pixels read back stay as they were.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		/// <summary>The pixels as an 8-bit RGBA PNG (rows bottom-up in memory, top-down in the file).</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
				raw.WriteTo(z);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			PutInt(header, 0, m_Width);
			PutInt(header, 4, m_Height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", packed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void WriteChunk(MemoryStream png, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			PutInt(chunk, 0, data.Length);
			for (int i = 0; i < 4; i++)
				chunk[4 + i] = (byte)type[i];
			data.CopyTo(chunk, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			PutInt(chunk, 8 + data.Length, (int)~crc);
			png.Write(chunk, 0, chunk.Length);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }

		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		/// <summary>
		/// Allocates nothing here; Unity creates the GPU-side texture and can return false.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
		public void DiscardContents() { }
	}

	public class Sprite : Object
	{
	}
}
