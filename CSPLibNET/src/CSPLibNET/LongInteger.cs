/*
 * Maps an ASN.1 INTEGER to a byte array kept in reversed byte order. pseudoNegative records that
 * the encoding began with a top-bit byte and had no leading zero sign byte.
 */
using System;

using Org.BouncyCastle.Math;

namespace CSPLibNET2
{
	public class LongInteger : AnyToken
	{
		public bool pseudoNegative;

		public LongInteger()
		{
			@in(Constants.INTEGER);
			pseudoNegative = false;
		}

		public override System.Object Clone()
		{
			return new LongInteger();
		}

		public override void DecodeBody(bytesource src)
		{
			try
			{
				// A leading 00 before a byte with its top bit set is a sign pad and is dropped, so
				// 00 80 stores {0x80}. A first byte with its top bit set, e.g. FF, sets
				// pseudoNegative instead.
				if (src.length() > 1 && src.at(0) == 0 && (src.at(1) & 128) != 0)
				{
					src.get();
				}
				else if (src.length() > 0 && ((src.at(0) & 128) != 0))
				{
					pseudoNegative = true;
				}
			}
			catch (bytesource.ENoData)
			{
			}
			value = Codec.reverse(src.getBytes());
		}

		public override void EncodeBody(bytesink buf)
		{
			int l = value.Length;

			// The last stored byte is the most significant. When its top bit is set, or value is
			// empty, a 00 is written first unless pseudoNegative is set, so both 00 80 and FF
			// re-encode as they were read.
			if (l <= 0 || (value[l - 1] & 128) != 0)
			{
				if (!pseudoNegative)
				{
					buf.append((byte)0);
				}
			}

			buf.append(Codec.reverse(value));
		}

		public override void PrintBody(System.Text.StringBuilder buf, string indent)
		{
			buf.Append(Codec.toHexString(value));
		}

		public Org.BouncyCastle.Math.BigInteger getBigInteger()
		{
			return new Org.BouncyCastle.Math.BigInteger(value);
		}

		public void setBigInteger(Org.BouncyCastle.Math.BigInteger bi)
		{
			value = bi.ToByteArray();
			updated();
		}
	}
}
