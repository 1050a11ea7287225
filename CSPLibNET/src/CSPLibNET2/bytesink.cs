/*
 * Builds a byte string by keeping byte arrays and nested sinks in a list without copying them, and
 * flattens them only in getBytes. length sums the pieces recursively, then storeBytes writes each
 * piece in append order at a running offset. Arrays are held by reference and nested sinks are
 * walked when flattened, so later changes to either show up in the output.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CSPLibNET2
{
/*	A sink into which bytes are written
 */
	public class bytesink
	{
		readonly List<Object>	elems = new List<Object>();

		public bytesink()
		{
		}

		public bytesink append(bytesink o)
		{
			return appendObject(o);
		}

		public bytesink append(byte[] o)
		{
			return appendObject(o);
		}

		public bytesink append(byte b)
		{
			return appendObject(new byte[] { b });
		}

		public byte[] getBytes()
		{
			byte[]	output = new byte[length()];
			storeBytes(output, 0);
			return output;
		}

		public int length()
		{
			int	len = 0;
			IEnumerator	it = elems.GetEnumerator();
			while (it.MoveNext()) len += getObjectByteLength(it.Current);			
			return len;
		}

		public int storeBytes(byte[] storage, int offset)
		{
			int	o = 0;
			IEnumerator	it = elems.GetEnumerator();
			while (it.MoveNext()) o += storeObjectBytes(it.Current, storage, offset + o);
			return o;
		}

		protected bytesink appendObject(Object o)
		{
			// Null pieces are dropped. Returning this lets appends be chained.
			if (o != null) elems.Add(o);
			return this;
		}

		static protected int getObjectByteLength(Object o)
		{
			if (o == null) return 0;
			else if (o is bytesink) return ((bytesink)o).length();
			else if (o is byte[]) return ((byte[])o).Length;
			else return 0;
		}

		static protected int storeObjectBytes(Object o, byte[] storage, int offset)
		{
			if (o == null) return 0;
			else if (o is bytesink) return ((bytesink)o).storeBytes(storage, offset);
			else if (o is byte[]) {
				byte[]	bo = (byte[])o;
				for (int i = 0; i < bo.Length; i++) storage[offset + i] = bo[i];
				return bo.Length;
			}
			return 0;
		}	
	} // bytesink
}
