/*
 * Multi-word unsigned arithmetic on UInt32 arrays stored low word first, so index 0 holds the
 * least significant 32 bits. Add and subtract return the carry (0 or 1) or the borrow (0 or
 * 0xFFFFFFFF) out of the top word, so a caller can chain them. The shifted subtract, compare and
 * xor build a 0 to 31 bit left shift of source word by word, so no shifted copy is ever made. The
 * byte helpers treat the same arrays as little-endian byte strings.
 */
using System;

namespace CSPLibNET2
{
	public class BufferUtils
	{
		/// <summary>
		/// Adds source into dest in place and returns the carry, 0 or 1; two words plus a carry
		/// always fit in UInt64. Example: source [1] and dest [0xFFFFFFFF] give dest [0] and a
		/// return of 1.
		/// </summary>
		public static UInt32 add(UInt32[] source, UInt32[] dest, UInt32 dwords)
		{
			UInt64	c = 0;
			for (UInt32 i = 0; i < dwords; i++) {
				UInt64	r = (UInt64)source[i] + (UInt64)dest[i] + c;
				dest[i] = (UInt32)r;
				c = r >> 32;
			}
			return (UInt32)c;
		}
		/// <summary>Add two integers</summary>
		/// <returns>True, if buffer's overlow</returns>
		public static UInt32 add(UInt32[] a, UInt32[] b, UInt32[] x, UInt32 na, UInt32 nb)
		{
			// Computes x := a + b, where a has na words and b has nb words. This needs na >= nb
			// and x at least na words long. Above nb, each word of a only takes the carry.
			UInt32	c = 0;
			UInt32 i;
			for (i = 0; i < nb; i++) {
				UInt64 r = (UInt64)a[i] + (UInt64)b[i] + (UInt64)c;
				x[i] = (UInt32)r;
				c = (UInt32)(r >> 32);
			}
			for (; i < na; i++) {
				UInt64	r = (UInt64)a[i] + c;
				x[i] = (UInt32)r;
				c = (UInt32)(r >> 32);
			}

			return c;
		}

		/// <summary>
		/// Computes x := a - b under the same length rules as add, and returns 0xFFFFFFFF when a
		/// &lt; b.
		/// </summary>
		public static UInt32 sub(UInt32[] a, UInt32[] b, UInt32[] x, UInt32 na, UInt32 nb)
		{
			Int32	c = 0;
			UInt32	i;

			for (i = 0; i < nb; i++) {
				// The borrow c is 0 or -1, and cast to UInt64 it adds -1 modulo 2^64. A negative
				// result leaves the high half all ones, which reads back as -1. Example: a[i]=0,
				// b[i]=1 and c=0 give x[i]=0xFFFFFFFF and c=-1.
				UInt64	r = (UInt64)a[i] - (UInt64)b[i] + (UInt64)c;
				x[i] = (UInt32)r;
				c = (Int32)(r >> 32);
			}
			for (; i < na; i++) {
				// This sum is signed, so the borrow stays -1 only while a[i] is 0.
				Int64	r = a[i] + c;
				x[i] = (UInt32)r;
				c = (Int32)(r >> 32);
			}
			return (UInt32)c;
		}
		public static void shl(UInt32[] dest, UInt32 dwords)
		{
			// Shifts left by one bit in place and drops the top bit of dest[dwords-1]; dwords must
			// be at least 1.
			for (UInt32 i = dwords - 1; i != 0; i--)
				dest[i] = (dest[i] << 1) | (dest[i - 1] >> 31);
			dest[0] <<= 1;
		}

		/// <summary>
		/// Computes dest[destOffset..] -= source &lt;&lt; shift over dwords words and drops the
		/// bits shifted out of the top word. shift must be 0 to 31. Returns the borrow, 0 or
		/// 0xFFFFFFFF.
		/// </summary>
		public static UInt32 subShl(UInt32[] source, UInt32[] dest, UInt32 destOffset, UInt32 shift, UInt32 dwords)
		{
			Int32	c = 0;
			UInt32	i;
			// Shift 0 needs its own branch: C# masks shift counts to five bits, so >> 32 would act
			// as >> 0.
			if (shift == 0)
			{
				for (i = 0; i < dwords; i++)
				{
					Int64	r = (dest[i + destOffset] & 0xFFFFFFFFL) - (source[i] & 0xFFFFFFFFL) + c;
					dest[i + destOffset] = (UInt32)r;
					c = (Int32)(r >> 32);
				}
			}
			else
			{
				UInt32	p = source[0] << (Int32)shift;
				Int64	r = (dest[destOffset] & 0xFFFFFFFFL) - (p & 0xFFFFFFFFL);
				dest[destOffset] = (UInt32)r;
				c = (Int32)(r >> 32);
				for (i = 1; i < dwords; i++)
				{
				  // Each shifted word joins the high bits of the word below with the low bits of
				  // this one. Example: with shift 4, source[0]=0xF0000000 and source[1]=1 give
				  // p=0x1F.
				  p = (source[i-1] >> (32 - (int)shift)) | (source[i] << (int)shift);
				  r = (dest[i + destOffset] & 0xFFFFFFFFL) - (p & 0xFFFFFFFFL) + c;
				  dest[i + destOffset] = (UInt32)r;
				  c = (Int32)(r >> 32);
				}
			}
			return (UInt32)c;
		}

		public static UInt32 subShl(UInt32[] source, UInt32[] dest, UInt32 shift, UInt32 dwords)
		{
			return subShl(source, dest, 0, shift, dwords);
		}

		// Compare arrays: (source << shift) & (2 ^ (32 * dwords) - 1) with (dest)
		public static Int32 cmpShl(UInt32[] source, UInt32[] dest, UInt32 destOffset, UInt32 shift, UInt32 dwords)
		{
			UInt32	r;
			// Compares from the top word down, and the first word that differs decides the result.
			// It returns 1 if the shifted source is larger, -1 if it is smaller and 0 if the two
			// are equal.
			if (shift == 0)
			{
				for (Int64 i = (Int64)dwords - 1; i >= 0; i--)
				{
					if (source[i] != dest[i + destOffset]) return (source[i] & 0xFFFFFFFFL) > (dest[i + destOffset] & 0xFFFFFFFFL) ? 1 : -1;
				}
				return 0;
			}
			else
			{
				for (UInt32 i = dwords - 1; i != 0; i--)
				{
					r = (source[i - 1] >> (32 - (int)shift)) | (source[i] << (Int32)shift);
					if (r != dest[i + destOffset]) return (r & 0xFFFFFFFFL) > (dest[i + destOffset] & 0xFFFFFFFFL) ? 1 : -1;
				}

				r = source[0] << (Int32)shift;
				if (r != dest[destOffset]) return (r & 0xFFFFFFFFL) > (dest[destOffset] & 0xFFFFFFFFL) ? 1 : -1;
			}
			return 0;
		}
		public static Int32 cmpShl(UInt32[] source, UInt32[] dest, UInt32 shift, UInt32 dwords)
		{
			return cmpShl(source, dest, 0, shift, dwords);
		}

		/// <summary>Unsigned multiplication: c[] := a[] * b[].</summary>
		public static void mul(UInt32[] a, UInt32[] b, UInt32[] c, UInt32 na, UInt32 nb)
		{
			// c needs na+nb words and must not overlap a or b, because it is cleared before they
			// are read.
			for (UInt32 i = 0; i < na + nb; i++) c[i] = 0;
			UInt32 h;
			for (UInt32 i = 0; i < na; i++)
			{
				UInt64	cy = 0;
				h = i;
				for (UInt32 j = 0; j < nb; j++, h++)
				{
					// The largest possible value is (2^32-1)^2 + 2(2^32-1) = 2^64-1, so the UInt64
					// never overflows.
					UInt64 p = (UInt64)((UInt64)a[i] & 0xFFFFFFFFL) * ((UInt64)b[j] & 0xFFFFFFFFL) + (((UInt64)c[h]) & 0xFFFFFFFFL) + cy;
					cy = p >> 32;
					c[h]= (UInt32)p;
				}
				// No earlier row has touched c[i+nb], so the last carry is stored rather than
				// added.
				c[h] = (UInt32)cy;
			}
		}

		// Bitwise xor
		public static void xor(UInt32[] source, UInt32[] dest, UInt32 dwords)
		{
			for (UInt32 i = 0; i < dwords; i++) dest[i] ^= source[i];
		}
		public static void xor(UInt32[] source, UInt32[] dest, UInt32 destOffset, UInt32 dwords)
		{
			for (UInt32 i = 0; i < dwords; i++) dest[i + destOffset] ^= source[i];
		}
		public static void xor(UInt32[] source, UInt32[] source2, UInt32[] dest, UInt32 dwords)
		{
			for (UInt32 i = 0; i < dwords; i++) dest[i] = (source[i] ^ source2[i]);
		}

		/// <summary>
		/// Computes dest ^= source &lt;&lt; shift with the same shift range and dropped top bits as
		/// subShl. Shift 0 is sent to plain xor for the same masking reason.
		/// </summary>
		public static void xorShl(UInt32[] source, UInt32[] dest, UInt32 destOffset, UInt32 shift, UInt32 dwords)
		{
			if (shift == 0)
			{
				xor(source, dest, destOffset, dwords);
				return;
			}
			for (UInt32 i = 1; i < dwords; i++)
			{
				dest[i + destOffset] ^= (source[i - 1] >> (32 - (Int32)shift)) | (source[i] << (Int32)shift);
			}
			dest[destOffset] ^= source[0] << (Int32)shift;
		}
		public static void xorShl(UInt32[] source, UInt32[] dest, UInt32 shift, UInt32 dwords)
		{
			xorShl(source, dest, 0, shift, dwords);
		}
		// --- buffer operations
		public static void setBYTE(UInt32[] buf, UInt32 bytesIndex, Byte val)
		{
			// Byte n lives in word n/4 at bit 8*(n%4); for example, n=5 is bits 8-15 of buf[1].
			// The old byte is cleared before the new one is OR-ed in.
			buf[bytesIndex / 4] &= ~(0xFFu << (int)((bytesIndex % 4) * 8));
			buf[bytesIndex / 4] |= (UInt32)((val & 0xFF) << (int)((bytesIndex % 4) * 8));
		}
		public static Byte getBYTE(UInt32[] buf, UInt32 i)
		{
			return (Byte)((buf[i / 4] >> (Int32)((i % 4) * 8)) & 0xFF);
		}

		public static void cutBuf(UInt32[] buf, UInt32 length, UInt32 leave_bits)
		{
			// Keeps the low leave_bits bits and zeroes the rest of the first length bytes.
			// Example: leave_bits=10 gives leave_bytes=2, zeroes bytes 2 onward and masks byte 1
			// with 0x03.
			UInt32	leave_bytes = (leave_bits + 7) / 8;
			for (UInt32 i = leave_bytes; i < length; i++) setBYTE(buf, i, 0);
			Byte	was = (Byte)(leave_bits % 8);
			if (was > 0)
			{
				Byte	b = getBYTE(buf, leave_bytes - 1);
				b = (Byte)(b & ((1 << was) - 1));
				setBYTE(buf, leave_bytes - 1, b);
			}
		}

		/// <summary>Add two integers</summary>
		/// <returns>True, if buffer's overlow</returns>
		public static UInt32 AddBuf(UInt32[] a, UInt32[] b, UInt32[] x, UInt32 na, UInt32 nb)
		{
			UInt32	c = 0;
			int i;
			for (i = 0; i < nb; i++) {
				UInt64 r = (UInt64)a[i] + (UInt64)b[i] + (UInt64)c;
				x[i] = (UInt32)r;
				c = (UInt32)(r >> 32);
			}
			for (; i < na; i++) {
				UInt64	r = (UInt64)a[i] + (UInt64)c;
				x[i] = (UInt32)r;
				c = (UInt32)(r >> 32);
			}

			return c;
		}

		/// <summary>
		/// Computes x := a - b and returns 0 or 0xFFFFFFFF, the same result as sub.
		/// </summary>
		public static UInt32 SubBuf(UInt32[] a, UInt32[] b, UInt32[] x, UInt32 na, UInt32 nb)
		{
			UInt32	c = 0;
			int i;
			for (i = 0; i < nb; i++) {
				// Here c is a UInt32, so 0xFFFFFFFF goes through Int32 and sign-extends to -1
				// modulo 2^64. In the second loop, any a[i] above 0 absorbs the borrow, because
				// the wrap past 2^64 leaves the high half at 0.
				UInt64	r = (UInt64)a[i] - (UInt64)b[i] + (UInt64)(Int32)c;
				x[i] = (UInt32)r;
				c = (UInt32)(r >> 32);
			}
			for (; i < na; i++) {
				UInt64	r = (UInt64)a[i] + (UInt64)(Int32)c;
				x[i] = (UInt32)r;
				c = (UInt32)(r >> 32);
			}

			return c;
		}
	}
}
