// Stand-in for Unity's UnityEngine.Texture2D: a blank texture of a size; LoadImage reads a PNG size, EncodeToPNG writes a blank PNG.
using System;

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

		// Takes the size of the PNG in data; false (texture unchanged) when it is not a PNG.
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

		private static bool ReadImageSize(byte[] data, out int w, out int h)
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
			return false;
		}

		// A valid PNG of this size, every pixel transparent black.
		public byte[] EncodeToPNG()
		{
			return Png.Build(Math.Max(width, 1), Math.Max(height, 1), 0, 0, 0, 0);
		}

		private static int ReadInt32BE(byte[] b, int o)
		{
			return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];
		}
	}
}
