// Stand-in for Unity's UnityEngine.Texture2D: a blank texture of a size; LoadImage reads a PNG/JPEG size, EncodeToPNG writes a blank PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public TextureFormat format;

		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		// Takes the size of the PNG or JPEG in data; false (texture unchanged) when it is neither.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ReadImageSize(data, out w, out h))
			{
				return false;
			}
			width = w;
			height = h;
			return true;
		}

		public static bool ReadImageSize(byte[] data, out int w, out int h)
		{
			w = 0;
			h = 0;
			if (data == null)
			{
				return false;
			}
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = ReadInt32BE(data, 16);
				h = ReadInt32BE(data, 20);
				return w > 0 && h > 0;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF)
					{
						return false;
					}
					byte marker = data[i + 1];
					if (marker == 0xFF)
					{
						i++;
						continue;
					}
					int length = (data[i + 2] << 8) | data[i + 3];
					bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
					if (sof)
					{
						h = (data[i + 5] << 8) | data[i + 6];
						w = (data[i + 7] << 8) | data[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + length;
				}
			}
			return false;
		}

		// A valid PNG of this size, every pixel transparent black.
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(width, 1);
			int h = Math.Max(height, 1);
			using (MemoryStream png = new MemoryStream())
			{
				png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				byte[] ihdr = new byte[13];
				WriteInt32BE(ihdr, 0, w);
				WriteInt32BE(ihdr, 4, h);
				ihdr[8] = 8;
				ihdr[9] = 6;
				WriteChunk(png, "IHDR", ihdr);
				using (MemoryStream raw = new MemoryStream())
				{
					using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
					{
						byte[] row = new byte[1 + w * 4];
						for (int y = 0; y < h; y++)
						{
							z.Write(row, 0, row.Length);
						}
					}
					WriteChunk(png, "IDAT", raw.ToArray());
				}
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteInt32BE(head, 0, data.Length);
			for (int i = 0; i < 4; i++)
			{
				head[4 + i] = (byte)type[i];
			}
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc32(head, 4, 4, 0xFFFFFFFFu);
			crc = Crc32(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
			byte[] tail = new byte[4];
			WriteInt32BE(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		private static uint[] crcTable;

		private static uint Crc32(byte[] data, int offset, int count, uint crc)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					table[n] = c;
				}
				crcTable = table;
			}
			for (int i = offset; i < offset + count; i++)
			{
				crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc;
		}

		private static int ReadInt32BE(byte[] b, int o)
		{
			return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];
		}

		private static void WriteInt32BE(byte[] b, int o, int v)
		{
			b[o] = (byte)(v >> 24);
			b[o + 1] = (byte)(v >> 16);
			b[o + 2] = (byte)(v >> 8);
			b[o + 3] = (byte)v;
		}
	}
}
