/*
 * Static helpers for low-level buffer work: little-endian conversion between byte arrays and
 * 32/64-bit word arrays, copying, comparing, filling, XOR, concatenation, hex parsing, counter
 * increment, rotations, byte and bit reversal, and code page 1251 text conversion. Methods that
 * write single bytes into word arrays all go through setByte. That method turns a byte offset into
 * a word index (offset / 4 or / 8) and a shift, so a byte offset counts bytes from the least
 * significant byte of element 0. Apart from the indexing the arrays themselves do, no method
 * checks bounds. The only static state is the nibble table that reverseByteBits reads.
 */
using System;
using System.Linq;
using System.Text;

namespace CSPLibNET2
{
    public class Utils
    {
        /// <summary>
        /// Packs each word in little-endian order into res[4i..4i+3], least significant byte first,
        /// so 0x11223344 becomes 44 33 22 11.
        /// </summary>
        public static byte[] toByteArray(UInt32[] src)
        {
            byte[] res = new byte[src.Length * 4];
            for (int i = 0; i < src.Length; i++)
            {
                for (int k = 0; k < 4; k++)
                    res[i * 4 + k] = (byte)((src[i] >> (8 * k)) & 0xff);
            }
            return res;
        }

        /// <summary>
        /// Same little-endian layout as the UInt32 overload, with eight bytes per element.
        /// </summary>
        public static byte[] toByteArray(UInt64[] src)
        {
            byte[] res = new byte[src.Length * 8];
            for (int i = 0; i < src.Length; i++)
            {
                for (int k = 0; k < 8; k++)
                    res[i * 8 + k] = (byte)((src[i] >> (8 * k)) & 0xff);
            }
            return res;
        }

        public static uint byteToInt(byte b)
        {
            return (uint)(b & 0xff);
        }

        /// <summary>
        /// Inverse of toByteArray(UInt32[]). The word count is rounded up, so 5 bytes give 2 words,
        /// and the second word holds only src[4] in its low byte. The += works like OR because each
        /// byte lands in its own 8 bits.
        /// </summary>
        public static uint[] toIntArray(byte[] src)
        {
            uint[] res = new uint[(src.Length + 3) / 4];
            for (int i = 0, j = 0; i < src.Length; j++)
            {
                res[j] = 0;
                for (int k = 0; k < 4 && i < src.Length; k++, i++)
                    res[j] += (uint)(src[i] << (8 * k));
            }
            return res;
        }

        /// <summary>
        /// Makes a new array of the same length with the same contents, like clone. A null src
        /// throws when its Length is read.
        /// </summary>
        public static byte[] getCopy(byte[] src)
        {
            byte[] dst = new byte[src.Length];
            Array.Copy(src, 0, dst, 0, src.Length);
            return dst;
        }

        public static UInt32[] getCopy(UInt32[] src)
        {
            UInt32[] dst = new UInt32[src.Length];
            Array.Copy(src, 0, dst, 0, src.Length);
            return dst;
        }

        public static byte[] clone(byte[] src)
        {
            byte[] dst = new byte[src.Length];
            Array.Copy(src, 0, dst, 0, src.Length);
            return dst;
        }

        public static UInt32[] clone(UInt32[] src)
        {
            UInt32[] dst = new UInt32[src.Length];
            Array.Copy(src, 0, dst, 0, src.Length);
            return dst;
        }

        public static UInt64[] clone(UInt64[] src)
        {
            UInt64[] dst = new UInt64[src.Length];
            Array.Copy(src, 0, dst, 0, src.Length);
            return dst;
        }

        /// <summary>
        /// Compares only the first length elements. It returns false rather than throwing when
        /// either array is shorter than length, and a length of 0 returns true.
        /// </summary>
        public static bool equals(UInt32[] a1, UInt32[] a2, UInt32 length)
        {
            if (a1.Length < length || a2.Length < length)
                return false;
            for (int i = 0; i < length; i++)
                if (a1[i] != a2[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Unlike the byte[] overload, there is no null check here, so a null argument throws.
        /// </summary>
        public static bool equals(UInt32[] a1, UInt32[] a2)
        {
            if (a1.Length != a2.Length)
                return false;
            return Utils.equals(a1, a2, (UInt32)a1.Length);
        }

        public static bool equals(byte[] a1, byte[] a2, UInt32 length)
        {
            if (a1.Length < length || a2.Length < length)
                return false;
            for (int i = 0; i < length; i++)
                if (a1[i] != a2[i])
                    return false;
            return true;

        }

        /// <summary>
        /// Two null arrays also compare as false, not equal.
        /// </summary>
        public static bool equals(byte[] a1, byte[] a2)
        {
            if ((a1 == null) || (a2 == null))
                return false;
            if (a1.Length != a2.Length)
                return false;
            return Utils.equals(a1, a2, (UInt32)a1.Length);
        }

        /// <summary>
        /// A range that runs past either array gives false instead of an exception.
        /// </summary>
        public static bool equals(byte[] a1, UInt32 offset1, byte[] a2, int offset2, int length)
        {
            if ((offset1 + length > a1.Length) || (offset2 + length > a2.Length))
                return false;
            for (int i = 0; i < length; i++)
                if (a1[i + offset1] != a2[i + offset2])
                    return false;
            return true;
        }

        /// <summary>
        /// Clears the target byte, then adds the value. The add acts as OR because those bits are
        /// now zero. Example: offsetBytes 6 touches dst[1] at shift 16.
        /// </summary>
        public static void setByte(UInt32[] dst, int offsetBytes, byte val)
        {
            dst[offsetBytes / 4] &= ~(UInt32)(0xff << (offsetBytes % 4) * 8);
            dst[offsetBytes / 4] += (uint)(val << (offsetBytes % 4) * 8);
        }

        /// <summary>
        /// 64-bit form of setByte: offset / 8 picks the element and (offset % 8) * 8 the shift, so
        /// offset 9 writes bits 8-15 of dst[1].
        /// </summary>
        public static void setByte(UInt64[] dst, int offsetBytes, byte value)
        {
            dst[offsetBytes / 8] &= ~((UInt64)0xff << ((offsetBytes % 8) * 8));
            dst[offsetBytes / 8] |= (value & (UInt64)0xff) << ((offsetBytes % 8) * 8);
        }

        /// <summary>
        /// Reads the same little-endian byte that setByte writes.
        /// </summary>
        public static byte getByte(UInt32[] src, int offsetBytes)
        {
            return (byte)(src[offsetBytes / 4] >> ((offsetBytes % 4) * 8));
        }


        // Convert a String of hex data into a byte array.
        public static byte[] load(string hexS)
        {
            // Null input gives null, and empty input gives an empty array. Only the ends are
            // trimmed. Spaces inside are skipped and don't mark byte boundaries, while any other
            // non-hex character throws code 5. Digits are read from the right, so the last pair
            // becomes the first byte: "0102" gives {0x02, 0x01}.
            if (hexS == null)
                return null;
            string convStr = "0123456789ABCDEF";
            string s = hexS.ToUpper().Trim();
            byte[] res = new byte[s.Length];
            int hiNibble = 0, cnt = 0, j = 0;

            for (int i = s.Length; i > 0; i--)
            {
                String c = s.Substring(i - 1, 1);
                if (c.Equals(" "))
                    continue;
                int nib = convStr.IndexOf(c);
                if (nib < 0)
                    throw new CryptoLibException("Hex decode error", 5);
                // Odd counts complete a byte: the earlier digit read, which is further right, is
                // the low nibble and this one is the high nibble.
                if ((cnt & 0x1) != 0)
                    res[j++] = (byte)(hiNibble | (nib << 4));
                else
                    hiNibble = nib;
                cnt++;
            }
            // With an odd digit count, the leftmost digit stands alone as the final byte: "123"
            // gives {0x23, 0x01}.
            if ((cnt & 0x1) != 0)
                res[j++] = (byte)hiNibble;
            byte[] res1 = new byte[j];
            for (uint i = 0; i < j; i++)
                res1[i] = res[i];
            return res1;
        }

        /// <summary>
        /// Fills length elements starting at offset and writes no other elements.
        /// </summary>
        public static void arrayset(byte[] src, int offset, int length, byte fill)
        {
            for (int i = 0; i < length; i++)
                src[i + offset] = fill;
        }
        public static void arrayset(UInt32[] src, int offset, int length, UInt32 fill)
        {
            for (int i = 0; i < length; i++)
                src[i + offset] = fill;
        }
        public static void arrayset(UInt64[] src, int offset, int length, UInt64 fill)
        {
            for (int i = 0; i < length; i++)
                src[i + offset] = fill;
        }

        /// <summary>
        /// Writes through setByte, so bytes go in little-endian order inside each word.
        /// dstByteOffset 5 writes into bits 8-15 of dst[1].
        /// </summary>
        public static void bytearraycopy(byte[] src, int srcOffset, UInt32[] dst, int dstByteOffset, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
                setByte(dst, dstByteOffset + i, src[srcOffset + i]);
        }

        public static void bytearraycopy(byte[] src, int srcOffset, byte[] dst, int dstOffset, int byteCount)
        {
            Array.Copy(src, srcOffset, dst, dstOffset, byteCount);
        }

        /// <summary>
        /// Copies whatever src holds past srcOffset and pads the rest of byteCount with fill.
        /// Example: src of 10 bytes, srcOffset 6, byteCount 8 gives shortofsrc 4, so 4 bytes are
        /// copied and 4 are filled.
        /// </summary>
        public static void bytearraycopy(byte[] src, int srcOffset, byte[] dst, int dstOffset, int byteCount, byte fill)
        {
            int shortofsrc = src.Length - srcOffset;
            if (shortofsrc < byteCount)
            {
                Array.Copy(src, srcOffset, dst, dstOffset, shortofsrc);
                arrayset(dst, dstOffset + shortofsrc, byteCount - shortofsrc, fill);
            }
            else
            {
                Array.Copy(src, srcOffset, dst, dstOffset, byteCount);
            }
        }

        /// <summary>
        /// Sets byteCount consecutive byte positions to val, leaving the other bytes of partly
        /// touched words unchanged.
        /// </summary>
        public static void bytearrayset(UInt32[] src, int srcByteOffset, byte val, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
                setByte(src, srcByteOffset + i, val);
        }

        public static void bytearraycopy(byte[] src, int srcOffset, UInt64[] dst, int dstByteOffset, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
                setByte(dst, dstByteOffset + i, src[srcOffset + i]);
        }

        public static void bytearrayset(UInt64[] src, int srcByteOffset, byte val, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
                setByte(src, srcByteOffset + i, val);
        }

        /// <summary>
        /// XORs add into inout in place over length bytes, each range starting at its own offset.
        /// </summary>
        public static void arrayxor(byte[] inout, int inoutOffset, byte[] add, int addOffset, int length)
        {
            for (int k = 0; k < length; k++)
                inout[k + inoutOffset] ^= add[k + addOffset];
        }

        public static byte[] arrayconcat(byte[] in1, byte[] in2)
        {
            byte[] out1 = new byte[in1.Length + in2.Length];
            Array.Copy(in1, 0, out1, 0, in1.Length);
            Array.Copy(in2, 0, out1, in1.Length, in2.Length);
            return out1;
        }

        /// <summary>
        /// First pass sums the lengths to size the output. The second pass copies each piece right
        /// after the previous one.
        /// </summary>
        public static byte[] arraysconcat(byte[][] src)
        {
            int count = 0;
            for (int i = 0; i < src.Length; i++)
                count += src[i].Length;
            byte[] out1 = new byte[count];
            int currPos = 0;
            for (int i = 0; i < src.Length; i++)
            {
                bytearraycopy(src[i], 0, out1, currPos, src[i].Length);
                currPos += src[i].Length;
            }
            return out1;
        }

        //    Big-endian(!) increment
        public static void incrCounter(byte[] reg)
        {
            // The last byte is least significant, and the carry moves toward index 0. All-0xFF
            // input wraps to all zeros, and {0x00, 0xFF} becomes {0x01, 0x00}.
            for (int i = reg.Length - 1; i >= 0; --i)
            {
                uint val = (Utils.byteToInt(reg[i])) + (UInt32)1;
                reg[i] = (byte)val;

                /* if the addition does not carry into the
                * next byte, the increment is done */

                if (val < 256)
                    break;
            }
        }

        /// <summary>
        /// C# masks shift counts for uint to 5 bits, so y = 0 gives x &gt;&gt; 0 and returns x
        /// unchanged.
        /// </summary>
        public static UInt32 rotlFixed(UInt32 x, int y)
        {
            return (x << y) | (x >> (32 - y));
        }

        public static UInt32 rotrFixed(UInt32 x, int y)
        {
            return (x >> y) | (x << (32 - y));
        }

        public static UInt64 rotrFixed(UInt64 x, int y)
        {
            return (x >> y) | (x << (64 - y));
        }

        /// <summary>
        /// x is widened to int, so bits shifted past bit 7 are dropped by the cast. Rotating 0x81
        /// left by 1 gives 0x103, then 0x03.
        /// </summary>
        public static byte rotlFixed(byte x, int y)
        {
            return (byte)((x << y) | (x >> (8 - y)));
        }

        public static byte rotrFixed(byte x, int y)
        {
            return (byte)((x >> y) | (x << (8 - y)));
        }

        /// <summary>
        /// Swaps the bytes within each 16-bit half, then rotates by 16. 0x11223344 becomes
        /// 0x22114433, then 0x44332211.
        /// </summary>
        public static UInt32 byteReverse(UInt32 value)
        {
            value = ((value & 0xFF00FF00) >> 8) | ((value & 0x00FF00FF) << 8);
            return rotlFixed(value, 16);
        }

        public static void byteReverse(UInt32[] outp, UInt32[] inp, int byteCount)
        {
            // byteCount is rounded up to whole words, so 5 bytes reverse 2 words. Each element is
            // read before it is written, so outp and inp may be the same array.
            int uint32Count = (byteCount + 4 - 1) / 4;
            for (int i = 0; i < uint32Count; i++)
                outp[i] = byteReverse(inp[i]);
        }

        public static UInt64 byteReverse(UInt64 value)
        {
            // Reverses each 32-bit half and swaps the halves, so the low half's reversed value
            // moves to the top.
            return ((UInt64)byteReverse((UInt32)value)) << 32 | ((UInt64)byteReverse((UInt32)(value >> 32)));
        }

        public static void byteReverse(UInt64[] outp, UInt64[] inp, int byteCount)
        {
            int uint64Count = (byteCount + 8 - 1) / 8;
            for (int i = 0; i < uint64Count; i++)
                outp[i] = byteReverse(inp[i]);
        }

        /// <summary>
        /// compress 32-bit values to bytes
        /// </summary>
        public static byte[] compress(UInt32[] src)
        {
            // Keeps only the low 8 bits of each element, so 0x1234 becomes 0x34.
            byte[] dst = new byte[src.Length];
            for (int i = 0; i < dst.Length; i++)
                dst[i] = (byte)(src[i]);
            return dst;
        }

        public static byte[] subarray(byte[] a, int from, int len)
        {
            byte[] r = new byte[len];
            Array.Copy(a, from, r, 0, len);
            return r;
        }
        public static bool stringEmpty(string s)
        {
            return s == null || s.Length == 0;
        }
        /// <summary>
        /// Sixteen entries indexed by a nibble value. reverseByteBits looks up both nibbles of a
        /// byte here.
        /// </summary>
        static byte[] reverseTetrade = new byte[]
                {
                    0x00,
                    0x08,
                    0x04,
                    0x0C,
                    0x02,
                    0x0A,
                    0x06,
                    0x0E,
                    0x01,
                    0x09,
                    0x05,
                    0x0D,
                    0x03,
                    0x0B,
                    0x07,
                    0x0F
                };
        /// <summary>
        /// The low nibble's table entry becomes the high nibble, and the high nibble's entry
        /// becomes the low nibble.
        /// </summary>
        public static byte reverseByteBits(byte b)
        {
            return (byte)((reverseTetrade[b & 0xf] << 4) | reverseTetrade[(b & 0xf0) >> 4]);
        }
        /// <summary>
        /// Returns a new array and leaves s unchanged. reverseBitsArray below changes s in place.
        /// </summary>
        public static byte[] reverseBits(byte[] s)
        {
            byte[] ret = new byte[s.Length];
            for (int i = 0; i < s.Length; i++)
                ret[i] = reverseByteBits(s[i]);
            return ret;
        }
        public static void reverseBitsArray(byte[] s)
        {
            for (int i = 0; i < s.Length; i++)
                s[i] = reverseByteBits(s[i]);
        }
        /// <summary>
        /// Encodes with code page 1251. toString uses the same code page, so text within that code
        /// page round-trips.
        /// </summary>
        public static byte[] toBytes(string s)
        {
            return System.Text.Encoding.GetEncoding(1251).GetBytes(s);
        }

        public static string toString(byte[] s, int index, int count)
        {
            return System.Text.Encoding.GetEncoding(1251).GetString(s, index, count);
        }

        /// <summary>
        /// Writes the least significant byte at offset, so 0x11223344 is stored as 44 33 22 11.
        /// bytearraygetDwordBe reads back in the same order.
        /// </summary>
        public static void bytearraysetDwordBe(byte[] src, int offset, UInt32 dword)
        {
            src[offset] = (byte)(dword & 0xff);
            src[offset + 1] = (byte)((dword >> 8) & 0xff);
            src[offset + 2] = (byte)((byte)(dword >> 16) & 0xff);
            src[offset + 3] = (byte)((byte)(dword >> 24) & 0xff);
        }

        public static UInt32 bytearraygetDwordBe(byte[] src, int offset)
        {
            return (UInt32)(src[offset] | (src[offset + 1] << 8) | (src[offset + 2] << 16) | (src[offset + 3] << 24));
        }
        /// <summary>
        /// Decodes the bytes as Windows-1251 and re-encodes the text as UTF-8. ASCII bytes stay the
        /// same, while bytes above 0x7F become multi-byte sequences, so the output can be longer
        /// than the input.
        /// </summary>
        public static byte[] cp1251ToUtf8(byte[] cp1251)
        {
            string s = Encoding.GetEncoding("Windows-1251").GetString(cp1251, 0, cp1251.Length);
            byte[] utf8 = new UTF8Encoding().GetBytes(s);
            return utf8;
        }
    }
}
