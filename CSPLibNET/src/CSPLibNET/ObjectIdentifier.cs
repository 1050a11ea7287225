/*
 * Converts OIDs between dotted strings and their BER body. Decoding fills value from the bytes and
 * keeps those bytes in rawvalue. Encoding reuses rawvalue only while it still decodes to value;
 * otherwise it rebuilds the bytes from the string. OIDValues walks the dotted string arc by arc
 * for the encoder.
 */
using System;

namespace CSPLibNET2
{
	/// <summary>
	/// A class mirroring ObjectIdentifier within ASN tree.
	/// </summary>
	public class ObjectIdentifier : Token
	{
		public static char delim = '.';

		public string value;
		protected internal byte[] rawvalue;

		public static ObjectIdentifier factory = new ObjectIdentifier();

		//------------------------------------------
		public ObjectIdentifier()
		{
			@in(Constants.OBJECT_IDENTIFIER);
		}

		//------------------------------------------
		public ObjectIdentifier(string _value)
		{
			@in(Constants.OBJECT_IDENTIFIER);
			value = _value;
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new ObjectIdentifier();
		}

		//------------------------------------------
		public override void DecodeBody(bytesource src)
		{
			try
			{
				rawvalue = src.getBytes();
				// The first byte packs two arcs as 40*first+second, so 42 gives "1.2".
				int fb = src.get();
				System.Text.StringBuilder s = new System.Text.StringBuilder();
				s.Append(Codec.IntToString(fb / 40));
				s.Append(delim);
				s.Append(Codec.IntToString(fb % 40));
				while (!src.eof())
				{
					s.Append(delim);
					// Each later arc is read as a base-128 group, e.g. bytes 86 48 give 840.
					s.Append(Codec.LongToString(DecodeOIDValue(src)));
				}

				value = s.ToString();
			}
			catch (bytesource.ENoData)
			{
				// A body with no bytes is reported as "Empty OID".
				throw new EDecode(src, "Empty OID");
			}
		}

		//------------------------------------------
		public override void EncodeBody(bytesink buf)
		{
			// Raw bytes are reused only if they still decode to the current value. After setValue
			// changes the string, the old bytes are therefore ignored.
			if (rawvalue != null && rawvalue.Length != 0)
			{
				ObjectIdentifier check = new ObjectIdentifier();
				try
				{
					check.DecodeBody(new bytesource(rawvalue));
					if (Codec.Equals(check.value, this.value))
					{
						buf.append(rawvalue);
						return;
					}
				}
				catch (EDecode)
				{
				}
			}
			try
			{
				OIDValues t = new OIDValues(value);
				long n1 = t.getElement(), n2 = t.getElement();
				// The first arc must be 0 to 2 and the second below 40 to fit the packed first
				// byte. Any failure here, including a non-numeric arc, becomes EEncode.
				if (n2 >= 40 || n1 > 2)
				{
					throw new System.Exception();
				}
				buf.append((byte)(n1 * 40 + n2));
				while (t.hasMoreElements())
				{
					EncodeOIDValue(buf, t.getElement());
				}
			}
			catch (System.Exception)
			{
				throw new EEncode("error OID value:" + value);
			}
		}

		//------------------------------------------
		public override void PrintBody(System.Text.StringBuilder buf, string indent)
		{
			buf.Append(value);
		}

		//------------------------------------------
		internal long DecodeOIDValue(bytesource bt)
		{
			int v = 0;
			byte b;
			do
			{
				b = bt.get();
				// Each byte adds its low 7 bits, and its top bit says another byte follows.
				v <<= 7;
				v += b & 127;
			} while ((b & 128) != 0);
			return v;
		}

		//------------------------------------------
		internal void EncodeOIDValue(bytesink s, long v)
		{
			if (v == 0)
			{
				s.append((byte)0);
				return;
			}
			// 20 seven-bit groups are more than enough for any positive long, which needs at most
			// 9.
			int size = 20;
			byte[] tmp = new byte[size];
			int p = size;
			while (v > 0)
			{
				// Groups are filled from the end with the continuation bit set, and the following
				// step clears that bit on the final byte. For example, 840 becomes 86 48.
				tmp[--p] = (byte)((v & 127) | 128);
				v >>= 7;
			}
			tmp[size - 1] &= 127;
			byte[] buf = new byte[size - p];
			int k = 0;
			while (p < size)
			{
				buf[k++] = tmp[p++];
			}
			s.append(buf);
		}

		//------------------------------------------
		public OIDValues getValues()
		{
			return new OIDValues(value);
		}

		//------------------------------------------
		public string getValue()
		{
			return value;
		}

		//------------------------------------------
		public void setValue(string oid)
		{
			value = oid;
			updated();
		}

		public class OIDValues
		{
			internal string value;
			internal int from;
			public int index;

			//------------------------------------------
			public OIDValues(string v)
			{
				value = v;
			}

			//------------------------------------------
			public bool hasMoreElements()
			{
				// from points just past the last consumed delimiter, so once it passes the end no
				// arcs remain.
				return from < value.Length;
			}

			//------------------------------------------
			public long getElement()
			{
				int i = value.IndexOf(delim, from);
				if (i < 0)
				{
					i = value.Length;
				}

				// Convert.ToInt64 throws on an empty or non-numeric arc, as in "1..2". For
				// "1.2.840", successive calls return 1, 2 and 840, and then hasMoreElements is
				// false.
				long v = System.Convert.ToInt64(value.Substring(from, i - from));
				from = i + 1;
				index++;
				return v;
			}

			//------------------------------------------
			public long getLastElement()
			{
				// Reads the last arc without moving the cursor.
				int i = value.LastIndexOf(delim);
				return System.Convert.ToInt64(value.Substring(i + 1));
			}
		}
	}
}
