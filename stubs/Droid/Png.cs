// Stand-in for the Android host's Bitmap.Compress(Png): a minimal PNG writer (8-bit RGBA, no
// filtering) for the barcodes PlatformInfo draws.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Droid
{
    public static class Png
    {
        private static readonly uint[] crcTable = MakeCrcTable();

        public static byte[] FromBgra(byte[] bgra, int width, int height)
        {
            byte[] raw = new byte[(width * 4 + 1) * height];
            for (int y = 0, o = 0; y < height; y++)
            {
                raw[o++] = 0; // filter: none
                for (int x = 0; x < width; x++, o += 4)
                {
                    int i = (y * width + x) * 4;
                    raw[o] = bgra[i + 2];
                    raw[o + 1] = bgra[i + 1];
                    raw[o + 2] = bgra[i];
                    raw[o + 3] = bgra[i + 3];
                }
            }

            byte[] header = new byte[13];
            WriteUInt(header, 0, (uint)width);
            WriteUInt(header, 4, (uint)height);
            header[8] = 8; // bits per sample
            header[9] = 6; // colour type: RGBA

            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                WriteChunk(png, "IHDR", header);
                using (MemoryStream data = new MemoryStream())
                {
                    using (ZLibStream z = new ZLibStream(data, CompressionLevel.Optimal, true))
                        z.Write(raw, 0, raw.Length);
                    WriteChunk(png, "IDAT", data.ToArray());
                }
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteUInt(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);

            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++)
                crc = crcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte b in data)
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            byte[] tail = new byte[4];
            WriteUInt(tail, 0, crc ^ 0xFFFFFFFF);
            s.Write(tail, 0, 4);
        }

        private static void WriteUInt(byte[] buf, int offset, uint value)
        {
            buf[offset] = (byte)(value >> 24);
            buf[offset + 1] = (byte)(value >> 16);
            buf[offset + 2] = (byte)(value >> 8);
            buf[offset + 3] = (byte)value;
        }

        private static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
