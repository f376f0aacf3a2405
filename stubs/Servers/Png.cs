// Stand-in for the social networks' avatar pictures: a blank 50x50 grey PNG built in code.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public static class Png
{
	public static readonly byte[] Blank = Build(50, 50);

	private static byte[] Build(int width, int height)
	{
		var raw = new byte[height * (1 + width * 3)];
		for (int i = 0; i < raw.Length; i++)
			raw[i] = (i % (1 + width * 3)) == 0 ? (byte)0 : (byte)200;
		var packed = new MemoryStream();
		using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			z.Write(raw, 0, raw.Length);

		var header = new byte[13];
		WriteInt(header, 0, width);
		WriteInt(header, 4, height);
		header[8] = 8;
		header[9] = 2;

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
				crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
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
