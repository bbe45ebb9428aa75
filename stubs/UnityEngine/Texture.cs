// Plain stand-in of the Unity 4 scripting API: textures and render textures keep RGBA pixels; EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }

	public class Texture : Object
	{
		protected int _width, _height;
		// RGBA bytes, row 0 at the bottom as in the engine; made on first use.
		internal byte[] pixels;

		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }

		internal byte[] Pixels(byte fill)
		{
			int n = Math.Max(0, _width) * Math.Max(0, _height) * 4;
			if (pixels == null || pixels.Length != n)
			{
				pixels = new byte[n];
				if (fill != 0) for (int i = 0; i < n; i++) pixels[i] = fill;
			}
			return pixels;
		}

		internal static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		/// <summary>
		/// The mipmap flag is dropped and format is only stored, so pixels are always kept as four
		/// full bytes; no mip levels exist, and formats such as RGB565 or Alpha8 lose no precision,
		/// unlike in Unity.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_width = width;
			_height = height;
			this.format = format;
		}

		// A fresh texture reads back the engine's grey.
		byte[] Data { get { return Pixels(205); } }

		/// <summary>
		/// Coordinates outside the texture are always clamped to the edge; Unity clamps or repeats
		/// them according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, _width - 1);
			y = Mathf.Clamp(y, 0, _height - 1);
			byte[] p = Data;
			int i = (y * _width + x) * 4;
			return new Color(p[i] / 255f, p[i + 1] / 255f, p[i + 2] / 255f, p[i + 3] / 255f);
		}

		public void SetPixel(int x, int y, Color c)
		{
			if (x < 0 || y < 0 || x >= _width || y >= _height) return;
			byte[] p = Data;
			int i = (y * _width + x) * 4;
			p[i] = ToByte(c.r); p[i + 1] = ToByte(c.g); p[i + 2] = ToByte(c.b); p[i + 3] = ToByte(c.a);
		}

		// Copies a rectangle of the active render texture (or of the never-drawn, black screen).
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			byte[] dst = Data;
			RenderTexture rt = RenderTexture.active;
			int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
			byte[] src = rt != null ? rt.Pixels(0) : null;
			int x0 = (int)source.x, y0 = (int)source.y, w = (int)source.width, h = (int)source.height;
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
					if (dx < 0 || dy < 0 || dx >= _width || dy >= _height) continue;
					int di = (dy * _width + dx) * 4;
					if (src != null && sx >= 0 && sy >= 0 && sx < sw && sy < sh)
						Array.Copy(src, (sy * sw + sx) * 4, dst, di, 4);
					else
					{
						dst[di] = dst[di + 1] = dst[di + 2] = 0; dst[di + 3] = 255;
					}
				}
		}

		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

		/// <summary>
		/// Both Apply overloads do nothing, since nothing is drawn here; in Unity, Apply uploads
		/// the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		public byte[] EncodeToPNG() { return Png.Encode(_width, _height, Data); }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public int depth;
		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			_width = width;
			_height = height;
			this.depth = depth;
			this.format = format;
		}

		/// <summary>
		/// Create always returns true here, whereas Unity's returns false when the texture cannot
		/// be made.
		/// </summary>
		public bool Create() { Pixels(0); return true; }
		public void Release() { pixels = null; }
		public void DiscardContents() { }

		// Camera.Render clears the target to the camera's background colour; nothing else is drawn.
		internal void Clear(Color c)
		{
			byte[] p = Pixels(0);
			byte r = ToByte(c.r), g = ToByte(c.g), b = ToByte(c.b), a = ToByte(c.a);
			for (int i = 0; i < p.Length; i += 4) { p[i] = r; p[i + 1] = g; p[i + 2] = b; p[i + 3] = a; }
		}
	}

	// Minimal PNG writer: 8-bit RGBA, no interlace, filter 0 on every row, zlib-deflated IDAT.
	static class Png
	{
		static uint[] crcTable;

		public static byte[] Encode(int width, int height, byte[] rgbaBottomUp)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				int stride = width * 4;
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					z.Write(rgbaBottomUp, y * stride, stride);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint)width);
			BigEndian(ihdr, 4, (uint)height);
			ihdr[8] = 8;	// bit depth
			ihdr[9] = 6;	// colour type RGBA
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
			byte[] tail = new byte[4];
			BigEndian(tail, 0, crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte[] buf, int offset, int count)
		{
			if (crcTable == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[n] = c;
				}
				crcTable = t;
			}
			for (int i = 0; i < count; i++) crc = crcTable[(crc ^ buf[offset + i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}

		static void BigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
	}
}
