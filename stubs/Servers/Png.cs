// Stand-in for the PNG bytes of the social networks' avatar pictures and of Texture2D.EncodeToPNG: a PNG of one colour built in code (also compiled into the UnityEngine stand-in).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

internal static class Png
{
	// A width x height PNG with every pixel the given colour: 3 bytes (RGB) or 4 (RGBA).
	public static byte[] Build(int width, int height, params byte[] pixel)
	{
		int stride = 1 + width * pixel.Length;
		var raw = new byte[height * stride];
		for (int i = 0; i < raw.Length; i++)
		{
			raw[i] = i % stride == 0 ? (byte)0 : pixel[(i % stride - 1) % pixel.Length];
		}
		var packed = new MemoryStream();
		using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			z.Write(raw, 0, raw.Length);

		var header = new byte[13];
		WriteInt(header, 0, width);
		WriteInt(header, 4, height);
		header[8] = 8;
		header[9] = pixel.Length == 4 ? (byte)6 : (byte)2;

		var png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
		Chunk(png, "IHDR", header);
		Chunk(png, "IDAT", packed.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	private static void Chunk(Stream png, string type, byte[] data)
	{
		var bytes = new byte[12 + data.Length];
		WriteInt(bytes, 0, data.Length);
		Encoding.ASCII.GetBytes(type, 0, 4, bytes, 4);
		Array.Copy(data, 0, bytes, 8, data.Length);
		WriteInt(bytes, 8 + data.Length, (int)Crc(bytes, 4, 4 + data.Length));
		png.Write(bytes, 0, bytes.Length);
	}

	private static uint Crc(byte[] bytes, int start, int count)
	{
		uint crc = 0xFFFFFFFF;
		for (int i = start; i < start + count; i++)
		{
			crc ^= bytes[i];
			for (int k = 0; k < 8; k++)
			{
				crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
		}
		return ~crc;
	}

	private static void WriteInt(byte[] bytes, int at, int value)
	{
		bytes[at] = (byte)(value >> 24);
		bytes[at + 1] = (byte)(value >> 16);
		bytes[at + 2] = (byte)(value >> 8);
		bytes[at + 3] = (byte)value;
	}
}
