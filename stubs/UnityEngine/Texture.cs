// Stand-in for the Unity engine's textures, sprites and Resources, not the engine: a Texture2D is a blank
// image of its size that encodes to a real PNG; a Sprite is a named placeholder.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>An RGBA PNG of the texture's size, every pixel clear.</summary>
		public byte[] EncodeToPNG()
		{
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8; // bits per channel
			header[9] = 6; // RGBA
			Chunk(png, "IHDR", header);
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal)) z.Write(new byte[(width * 4 + 1) * height]); // filter byte 0 + row
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", Array.Empty<byte>());
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[data.Length + 12];
			BinaryPrimitives.WriteInt32BigEndian(b, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF; // CRC-32 of type and data
			for (int i = 4; i < b.Length - 4; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
			}
			BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~crc);
			s.Write(b);
		}
	}

	public class Sprite : Object { }

	public static class Resources
	{
		/// <summary>Drops the asset from its bundle's loaded assets; the next LoadAsset makes it again.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (AssetBundle b in AssetBundle.loadedBundles) b.Forget(assetToUnload);
		}
		public static void UnloadUnusedAssets() { }
	}
}
