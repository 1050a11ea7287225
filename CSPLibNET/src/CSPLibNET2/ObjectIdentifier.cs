using System;
using System.Text;

namespace CSPLibNET2
{
	///<summary>Object containing ASN.1 Object identifier - OID</summary>
	///
	///<seealso cref="Token"/>
	///<seealso cref="SafeBag"/>
	////
	
	public class ObjectIdentifier : Token
	{
		////
		///<summary>Delimiter between octets in OID for pretty-printing</summary>
		///
		public static char delim = '.';
		////
		///<summary>a decoded value properly containing OID in a string.</summary>
		///
		public string value;
		////
		///<summary>RAW OCT representation of the same values from source, obtained in Decode</summary>
		///
		protected byte[] rawvalue = null;

		public ObjectIdentifier()
		{
			IN(Asn1.OBJECT_IDENTIFIER);
		}

		public ObjectIdentifier(string _value)
		{
			IN(Asn1.OBJECT_IDENTIFIER);
			value = _value;
		}

		public override Object Clone()
		{
			// Returns an empty OID with the same tag, not a copy of value or rawvalue.
			return new ObjectIdentifier();
		}

		////
		///<summary>Class to separate OCT string, containing OID values,
		///into the string of numbers, delimited by point</summary>
		///
		///<seealso cref="ObjectIdentifier"/>
		public class OIDValues
		{
			private string value;
			private int from = 0;
			public int index = 0;

			public OIDValues(string v)
			{
				value = v;
			}

			////
			///<summary>Check if there are more elements for returning</summary>
			/// 
			///<returns> true if getElement() can return more numbers.</returns>
			///<seealso cref="OIDValues"/>
			public bool hasMoreElements()
			{
				// A trailing delimiter also ends iteration, since getElement moves from past it.
				return from < value.Length;
			}

			////
			///<summary>Return next number in OID</summary>
			/// 
			///<returns> numbers - the next number in OID from delimited string</returns>
			///<seealso cref="OIDValues"/>
			public ulong getElement()
			{
				int old_from = from;
				int to = value.IndexOf(ObjectIdentifier.delim, from);
				if (to < 0)
					to = value.Length;

				// ulong.Parse throws on an empty segment, as in "1..2", on non-digits, and on
				// values above ulong.MaxValue.
				ulong numbers = ulong.Parse(value.Substring(old_from, to - old_from));
				from = to + 1;
				index++;
				return numbers;
			}

            ////
            ///<summary>Return last number in OID</summary>
            /// 
            ///<returns> numbers - the last number in OID from delimited string</returns>
            ///<seealso cref="OIDValues"/>
            public ulong getLastElement()
			{
				// This ignores the cursor. With no delimiter, LastIndexOf gives -1 and the whole
				// string is parsed.
				int from = value.LastIndexOf(ObjectIdentifier.delim);
				return ulong.Parse(value.Substring(from+1));
			}
		}



		public override void DecodeBody(bytesource src)
		{
			try
			{
				// Kept so EncodeBody can write back the exact received bytes while value still
				// decodes from them.
				rawvalue = src.getBytes();
				// The first byte packs the first two arcs as 40 * X + Y. Example: 0x2A is 42,
				// printed as "1.2". An empty body throws ENoData here, which is reported as "Empty
				// OID".
				int head = (int)src.get();
				StringBuilder buf = new StringBuilder();
				buf.Append(Codec.IntToString(head / 40));
				buf.Append(delim);
				buf.Append(Codec.IntToString(head % 40));
				while (!src.eof())
				{
					buf.Append(delim);
					buf.Append(Codec.ULongToString(DecodeOIDValue(src)));
				}
				value = buf.ToString();
			}
			catch (bytesource.ENoData)
			{
				throw new Codec.EDecode(src, "Empty OID");
			}
		} /* ObjectIdentifier.DecodeBody */

		////
		///<summary>Checking data in source for OID value and returns</summary>
		/// 
		///<param name="bt">source to process</param>
		///<returns> long - one value from OID</returns>
		///<seealso cref="OIDValues"/> 
		///<seealso cref="ObjectIdentifier"/>
		private ulong DecodeOIDValue(bytesource bt)
		{
			// Base-128 encoding, where a set high bit means more bytes follow. Example: 0x86 0x48
			// gives 6 * 128 + 72 = 840.
			int value = 0;
			
			while (true)
			{
				byte v = bt.get();

				value <<= 7;
				value += (v & 127);
				if ((v & 128) == 0)
					break;
			}

			return (ulong)value;
		} /* DecodeOIDValue */

		public override void EncodeBody(bytesink buf)
		{
			// The raw bytes are reused only if they decode to the current value, so changing value
			// after decoding forces re-encoding. A decode error also falls through to re-encoding.
			if (rawvalue != null && rawvalue.Length != 0)
			{
				ObjectIdentifier dec = new ObjectIdentifier();
				try
				{
					dec.DecodeBody(new bytesource(rawvalue));
					if (Codec.equals(dec.value, value))
					{
						buf.append(rawvalue);
						return;
					}
				}
				catch (Codec.EDecode)
				{
				}
			}

			try
			{
				ObjectIdentifier.OIDValues values = new ObjectIdentifier.OIDValues(value);

				// encode top 2 numbers
				// since we know we have at least 2 number encoded in string
				// it's error if this fails
				ulong v1 = values.getElement();
				ulong v2 = values.getElement();

				// check for error and set the value on success
				if ((v2 >= 40) || (v1 > 2))
					throw  new Exception();

				// add first byte with the 2 numbers encoded
				buf.append((byte)(v1 * 40 + v2));

				while (values.hasMoreElements())
					// all elements are 7 bit values
					EncodeOIDValue(buf, values.getElement());
			}
			catch (Exception)
			{
				throw new Codec.EEncode("error OID value:" + value);
			}
		} /* ObjectIdentifier.EncodeBody */

		private void EncodeOIDValue(bytesink s, ulong v)
		{
			if (v == 0)
				s.append((byte)0);
			else
			{
				// A 64-bit value needs at most 10 groups of 7 bits.
				int bytes = 20; // more than enough 7-bit groups for a 64-bit value

				// get bytes
				byte[] eval = new byte[bytes];
				int pos = bytes;
				while (v != 0)
				{
					// Groups are written from the end, each with the continuation bit set. The bit
					// is then cleared on the final byte only. Example: 840 becomes 0x86 0x48.
					eval[--pos] = (byte)((v & 127) | 128);
					v >>= 7;
				}
				// reset highest bit
				eval[bytes - 1] &= (byte)127;

				// copy bytes to buffer
				byte[] res = new byte[bytes - pos];
				int cpos = 0;
				while (pos < bytes)
				{
					res[cpos] = eval[pos];
					pos++;
					cpos++;
				}
				s.append(res);
			}
		} /* ObjectIdentifier.EncodeOIDValue */

		public override void PrintBody(StringBuilder buf, string indent)
		{
			buf.Append(value);
		}

		public OIDValues getValues()
		{
			return new OIDValues(value);
		}

		public static ObjectIdentifier factory = new ObjectIdentifier();

	}
}
