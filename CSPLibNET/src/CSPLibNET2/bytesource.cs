/*
 * Reads through a window [pos, end) over a byte array that may be shared. Reads advance pos, while
 * substr and get(int) return child windows over the same array, so bytes are copied only by
 * getBytes and get(byte[]). Reading past the window throws ENoData.
 */
using System;

namespace CSPLibNET2
{
/*	A byte source is a source of bytes which  are read from some information storage including a memory
 */ 
	public class bytesource
	{
		protected byte[]	data = null;
		protected int		pos = 0;
		protected int		end = 0;
		
		public bytesource()
		{

		}
		public bytesource(byte[] basedata)
		{
			data = basedata;
			pos = 0;
			end = basedata.Length;
		}

		public bytesource(bytesource src)
		{
			data = src.data;
			pos = src.pos;
			end = src.end;
		}

		/// <summary>
		/// start is relative to src's current position, and the window is clipped so it never runs
		/// past src's end.
		/// </summary>
		public bytesource(bytesource src, int start, int len)
		{
			data = src.data;
			pos = src.pos + start;
			end = pos + len;
			if (end > src.end) end = src.end;
		}
		/// <summary>
		/// Takes over the window of src (rewinds to a saved copy).
		/// </summary>
		public void assign(bytesource src)
		{
			data = src.data;
			pos = src.pos;
			end = src.end;
		}
		public bytesource substr(int _start, int _len)
		{
			return new bytesource(this, _start, _len);
		}

		// --- Properties & methods
		public byte[] getBytes()
		{
			// A source with no data returns null.
			if (data == null) return data;
			byte[]	buf = new byte[length()];
			for (int i = 0; i < buf.Length; i++) buf[i] = data[pos + i];
			return buf;
		}						// get bytes of the source

		public int length()													// Source's length ...
		{
			return pos >= end ? 0 : end - pos;
		}

		public int offset()
		{
			return pos;
		}

		public bool eof()
		{
			return data == null || pos >= end;
		}

		public bool eof(int try_read_bytes)
		{
			// True when fewer than try_read_bytes bytes remain in the window.
			return data == null || (pos + try_read_bytes) > end;
		}

		public byte at(int i)
		{
			// i is relative to pos, and at does not advance.
			i += pos;
			if (i >= end) throw new ENoData(i);
			return data[i];
		}

		public byte peek()
		{
			if (eof()) throw new ENoData(pos);
			return data[pos];
		}

		public byte get()
		{
			if (eof()) throw new ENoData(pos);
			return data[pos++];
		}

		public bytesource get(int bytes)
		{
			if (eof(bytes)) throw new ENoData(pos);
			// Example: with pos 10 and end 20, get(4) returns the window [10,14) and moves this
			// source to pos 14.
			bytesource	bs = new bytesource(this, 0, bytes);
			pos += bytes;
			return bs;
		}

		public void get(byte[] dest)
		{
			if (eof(dest.Length)) throw new ENoData(pos);
			for (int i = 0; i < dest.Length; i++) dest[i] = data[pos + i];
			pos += dest.Length;
		}

	public class ENoData : System.Exception
	{
		public ENoData() : base("bytesource: end of data")
		{
		}
		public ENoData(int errpos) : base("bytesource: end of data at pos:" + errpos)
		{
		}
	}

	}	// bytesource
}
