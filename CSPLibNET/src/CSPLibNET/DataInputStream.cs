using System.IO;
using System.Text;

namespace CSPLibNET2
{
	/// <summary>
	/// DataInputStream
	/// </summary>
	public class DataInputStream : BinaryReader
	{
		/// <param name="is">
		/// the underlying stream </param>
		public DataInputStream(Stream @is) : base(@is)
		{
		}

		/// <exception cref="IOException">
		///  </exception>
		public virtual int read(byte[] data)
		{
			// This may return fewer bytes than data.Length, and 0 at end of stream. Use readFully
			// when the whole buffer must be filled.
			return Read(data, 0, data.Length);
		}

		/// <exception cref="IOException">
		///  </exception>
		public virtual void readFully(byte[] b)
		{
			readFully(b, 0, b.Length);
		}

		/// <param name="b">
		/// @param off
		/// @param len
		/// @throws </param>
		/// <exception cref="IOException">
		///  </exception>
		public virtual void readFully(byte[] b, int off, int len)
		{
			// Read may return only part of what was asked, so the loop repeats until len bytes
			// arrive. If the stream ends first, an IOException is thrown, and b keeps the bytes
			// already copied in.
			while (len > 0)
			{
				int c = Read(b, off, len);
				if (c <= 0)
				{
					throw new IOException();
				}

				off += c;
				len -= c;
			}
		}

		/// <exception cref="IOException">
		///  </exception>
		public virtual int readInt()
		{
			// Big-endian: the bytes 01 02 03 04 give 0x01020304. At end of stream, ReadByte throws
			// before anything is combined.
			byte a1 = ReadByte();
			int b1 = ReadByte();
			int c1 = ReadByte();
			int d = ReadByte();
			return (a1 << 24) | (b1 << 16) | (c1 << 8) | d;
		}

		/// <summary>
		/// readIntLE -- read Integer with byte flip
		///  </summary>
		public virtual int readIntLE()
		{
			// Little-endian: the bytes 01 02 03 04 give 0x04030201.
			int a1 = ReadByte();
			int b1 = ReadByte();
			int c1 = ReadByte();
			int d = ReadByte();
			return (d << 24) | (c1 << 16) | (b1 << 8) | a1;
		}

		/// <exception cref="IOException">
		///  </exception>
		public virtual long readLong()
		{
			long m = readInt();
			// The mask keeps the sign of the low half from filling the high 32 bits. If the low
			// half were FFFFFFFF, it would read as -1, and the OR would then wipe out m.
			long l = readInt() & 0xFFFFFFFFL;
			return (m << 32) | l;
		}

		/// <exception cref="IOException">
		///  </exception>
		public virtual short readShort()
		{
			// Big-endian: the bytes 0x80 0x01 give (short)0x8001, which is -32767.
			byte a1 = ReadByte();
			int b1 = readUnsignedByte();
			return (short)((a1 << 8) | b1);
		}

		/// <exception cref="IOException">
		///  </exception>
		public virtual string readUTF()
		{
			// The prefix counts encoded bytes, not characters. "é" takes 2 bytes, so its prefix is
			// 2.
			int len = readUnsignedShort();

			StringBuilder sb = new StringBuilder();
			while (len > 0)
			{
				// Each character uses up 1, 2 or 3 bytes of the prefix.
				len -= readUtfChar(sb);
			}
			return sb.ToString();
		}

		/// <param name="sb">
		/// @return length of bytes read
		/// @throws </param>
		/// <exception cref="IOException">
		///  </exception>
		private int readUtfChar(StringBuilder sb)
		{
			// This decodes modified UTF-8 in one-, two- and three-byte forms only. A lead byte of
			// any other form throws IOException. For example, 0xC3 0xA9 gives ((0x03)<<6)|0x29 =
			// 0xE9, which is 'é'.
			int c1 = readUnsignedByte();
			if ((c1 & 0x80) == 0)
			{
				sb.Append((char) c1);
				return 1;
			}
			else if ((c1 & 0xE0) == 0xC0)
			{
				int c2 = readUnsignedByte();
				sb.Append((char)(((c1 & 0x1F) << 6) | (c2 & 0x3F)));
				return 2;
			}
			else if ((c1 & 0xF0) == 0xE0)
			{
				int c2 = ReadByte();
				int c3 = readUnsignedByte();
				sb.Append((char)(((c1 & 0x0F) << 12) | ((c2 & 0x3F) << 6) | (c3 & 0x3F)));
				return 3;
			}
			else
			{
				throw new IOException();
			}
		}

		/// <summary>
		/// Reads an unsigned byte
		/// 
		/// @return 0-255
		/// 
		/// @throws IOException </summary>
		/// <exception cref="IOException">
		///  </exception>
		public virtual int readUnsignedByte()
		{
			byte b = ReadByte();
			if (b == -1)
			{
				throw new IOException();
			}
			return b;
		}

		/// <summary>
		/// Reads an unsigned short
		/// 
		/// @return 0-65535
		/// 
		/// @throws IOException </summary>
		/// <exception cref="IOException">
		///  </exception>
		public virtual int readUnsignedShort()
		{
			// Big-endian: the bytes 0x01 0x02 give 258. The result ranges from 0 to 65535.
			byte m = ReadByte();
			int l = readUnsignedByte();
			return (m << 8) | l;
		}

		/// <exception cref="IOException">
		///  </exception>
		public virtual int skipBytes(int n)
		{
			// The return value is always n, whatever ReadBytes actually consumed.
			ReadBytes(n);
			return n;
		}
	}
}
