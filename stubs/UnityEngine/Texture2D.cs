// Stands in for the Unity engine's Texture2D: keeps its pixels. Nothing is drawn, so ReadPixels
// reads a black screen; EncodeToPNG writes a real PNG; LoadImage reads the size of a PNG or JPEG
// (the image itself is not decoded).
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private Color[] m_pixels;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		private void Resize(int iWidth, int iHeight)
		{
			width = iWidth;
			height = iHeight;
			m_pixels = new Color[iWidth * iHeight];
		}

		// Row 0 is the bottom row, as in Unity.
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
			{
				Array.Copy(colors, j * blockWidth, m_pixels, (y + j) * width + x, blockWidth);
			}
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color[] pBlack = new Color[(int)source.width * (int)source.height];
			Array.Fill(pBlack, Color.black);
			SetPixels(destX, destY, (int)source.width, (int)source.height, pBlack);
		}

		// Uploads to the graphics card in Unity; nothing to do here.
		public void Apply() { }

		public bool LoadImage(byte[] data)
		{
			if (data.Length >= 24 && Encoding.ASCII.GetString(data, 12, 4) == "IHDR")
			{
				Resize(BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)));
				return true;
			}
			// JPEG: the size is in the first start-of-frame segment (markers C0-CF but C4, C8, CC).
			if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 <= data.Length)
				{
					byte bMarker = data[i + 1];
					if (bMarker >= 0xC0 && bMarker <= 0xCF && bMarker != 0xC4 && bMarker != 0xC8 && bMarker != 0xCC)
					{
						Resize(BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(i + 7)), BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(i + 5)));
						return true;
					}
					i += 2 + BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(i + 2));
				}
			}
			return false;
		}

		// 8-bit RGBA, rows from the top, as PNG wants them.
		public byte[] EncodeToPNG()
		{
			byte[] pRaw = new byte[height * (1 + width * 4)];
			int iPos = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				pRaw[iPos++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color c = m_pixels[y * width + x];
					pRaw[iPos++] = ToByte(c.r);
					pRaw[iPos++] = ToByte(c.g);
					pRaw[iPos++] = ToByte(c.b);
					pRaw[iPos++] = ToByte(c.a);
				}
			}
			MemoryStream zlib = new MemoryStream();
			using (ZLibStream z = new ZLibStream(zlib, CompressionLevel.Optimal))
			{
				z.Write(pRaw, 0, pRaw.Length);
			}
			byte[] pHeader = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(pHeader.AsSpan(0), width);
			BinaryPrimitives.WriteInt32BigEndian(pHeader.AsSpan(4), height);
			pHeader[8] = 8;
			pHeader[9] = 6;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			WriteChunk(png, "IHDR", pHeader);
			WriteChunk(png, "IDAT", zlib.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);

		private static void WriteChunk(Stream stream, string strType, byte[] data)
		{
			byte[] pChunk = new byte[12 + data.Length];
			BinaryPrimitives.WriteInt32BigEndian(pChunk, data.Length);
			Encoding.ASCII.GetBytes(strType, 0, 4, pChunk, 4);
			data.CopyTo(pChunk, 8);
			// CRC-32 of the type and the data.
			uint uCrc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				uCrc ^= pChunk[i];
				for (int k = 0; k < 8; k++)
				{
					uCrc = (uCrc & 1) != 0 ? 0xEDB88320 ^ (uCrc >> 1) : uCrc >> 1;
				}
			}
			BinaryPrimitives.WriteUInt32BigEndian(pChunk.AsSpan(8 + data.Length), ~uCrc);
			stream.Write(pChunk, 0, pChunk.Length);
		}
	}
}
