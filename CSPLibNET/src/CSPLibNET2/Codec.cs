/*
 * Abstract base for objects that read and write themselves as ASN.1 bytes, plus the shared static
 * helpers they use. Each subclass supplies Decode, Encode, Print and Clone. The base turns them
 * into whole-array operations: DecodeByteArray, EncodeByteArray, getEncoded, and toString through
 * Print. Copying and comparing go through the encoded form. copy clones an empty instance and
 * CopyFrom decodes the source's bytes into it, while EqualsTo compares the two encodings. The
 * statics cover byte-array slicing and reversal, UTF-8, IA5 and hex conversion, tag names for
 * error messages, and building OIDs from the ID numbers in Constants.
 */
using System;
using System.Text;
using System.IO;

namespace CSPLibNET2
{
    public abstract class Codec : Constants
    {
        // Вспомогательные функции

        // Числа в строки и обратно

        public static string TAB = "  ";
        public static string EOL = "\r\n";

        /// <summary>
        /// Lowercase digits indexed by a nibble value 0..15, read by toHexString.
        /// </summary>
        public static char[] HexChars = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };

        public static string IntToString(Int32 c)
        {
            return c.ToString();
        }
        public static Int32 StringToInt(string s)
        {
            // Int32.Parse throws FormatException or OverflowException on text that is not a 32-bit
            // integer.
            return Int32.Parse(s);
        }
        public static string ULongToString(ulong c)
        {
            return c.ToString();
        }
        public static string LongToString(long c)
        {
            return c.ToString();
        }
        public static bool StartsWith(string s, string subs) { return s.StartsWith(subs); }
        // The L0 names: without them Codec.Equals(byte[], byte[]) would bind to object.Equals (reference equality).
        public static bool Equals(byte[] a, byte[] b) { return Utils.Equals(a, b); }
        public static bool Equals(string a, string b) { return a.Equals(b); }
        // Robust comparison of reference types
        public static bool equals(byte[] a, byte[] b)
        {
            return Utils.equals(a, b);
        }
        // Blocks

        public static byte[] subarray(byte[] a, int from, int len)
        {
            // Copies len bytes starting at from into a new array; len 0 gives an empty array, and
            // from + len beyond a.Length throws IndexOutOfRangeException.
            byte[] b = new byte[len];

            for (int i = 0; i < len; i++) b[i] = a[from + i];

            return b;
        }
        public static byte[] concat(byte[] a, byte[] b)
        {
            byte[] r = new byte[a.Length + b.Length];

            for (int i = 0; i < a.Length; i++)
                r[i] = a[i];

            for (int i = 0; i < b.Length; i++)
                r[i + a.Length] = b[i];

            return r;
        }


        // String comparison

        public static bool equals(string a, string b)
        {
            return a.Equals(b);
        }

        // Reversion

        public static byte[] reverse(byte[] a)
        {
            // Builds a new array, so the input keeps its order; {1,2,3} gives {3,2,1}.
            byte[] r = new byte[a.Length];

            for (int i = r.Length - 1, j = 0; j < a.Length; j++, i--)
                r[i] = a[j];

            return r;
        }
        // Reversion
        public static byte[] reverse(byte[] a, bool doReverse)
        {
            if (doReverse) return reverse(a); else return Utils.getCopy(a);
        }

        // Reverse the array in place

        public static void reverseArray(byte[] src, int from, int len)
        {
            // Swaps pairs from both ends toward the middle. With from=2 and len=4 it swaps 2 with
            // 5, then 3 with 4. len 0 or 1 swaps nothing.
            for (int to = from + len - 1, end = from; end < to; end++, to--)
            {
                byte tmp = src[end];
                src[end] = src[to];
                src[to] = tmp;
            }
        }
        public static void reverseArray(byte[] src)
        {
            reverseArray(src, 0, src.Length);
        }

        // Encodings

        public static string StrFromUTF8(byte[] bytes)
        {
            // Two passes: the first sizes the char array from the lead bytes, counting a 4-byte
            // lead as two chars because it becomes a surrogate pair; the second decodes into that
            // array.
            int i = 0;
            int lenstr = 0;
            while (i < bytes.Length)
            {
                lenstr += 1;
                if ((bytes[i] & 0xF0) == 0xF0)
                {
                    lenstr += 1;
                    i += 4; // security decoders should not treat this as error 
                }
                else if ((bytes[i] & 0xE0) == 0xE0)
                {
                    i += 3;
                }
                else if ((bytes[i] & 0xC0) == 0xC0)
                {
                    i += 2;
                }
                else
                {
                    i += 1;
                }
            }
            char[] s = new char[lenstr];
            i = 0;
            lenstr = 0;
            while (i < bytes.Length)
            {
                char c1;
                if ((bytes[i] & 0xF0) == 0xF0)
                {
                    // Subtracts 0x10000 and splits the rest into two 10-bit halves. For F0 9F 98
                    // 80 the value is 0x1F600, iTemp is 0xF600, and the pair is D83D then DE00,
                    // with the high half written first.
                    int iUnicode = (bytes[i] & 0x03) << 18 | (bytes[i + 1] & 0x3F) << 12 | (bytes[i + 2] & 0x3F) << 6 | bytes[i + 3] & 0x3F;
                    int iTemp = iUnicode - 0x10000;
                    /* write surrogate pairs */
                    char c2 = (char)(0xD800 | iTemp >> 10);
                    s[lenstr++] = c2;
                    c1 = (char)(0xDC00 | iTemp & 0x3FF);
                    i += 4; // security decoders should not treat this as error 
                }
                else if ((bytes[i] & 0xE0) == 0xE0)
                {
                    // Three-byte form: E2 82 AC gives (0x2<<12)|(0x2<<6)|0x2C = 0x20AC.
                    c1 = (char)((int)(bytes[i] & 0x0F) << 12 | (int)(bytes[i + 1] & 0x3F) << 6 | (int)(bytes[i + 2] & 0x3F));
                    i += 3;
                }
                else if ((bytes[i] & 0xD0) == 0xD0)
                {
                    // Lead bytes with the 0xD0 bits set take this branch and other 0xC0 leads take
                    // the next one; both use the same formula, so C3 A9 gives (0x03<<6)|0x29 =
                    // 0xE9.
                    c1 = (char)((int)(bytes[i] & 0x1F) << 6 | (int)(bytes[i + 1] & 0x3F));
                    i += 2;
                }
                else if ((bytes[i] & 0xC0) == 0xC0)
                {
                    c1 = (char)((int)(bytes[i] & 0x1F) << 6 | (int)(bytes[i + 1] & 0x3F));
                    i += 2;
                }
                else
                {
                    // Any other byte becomes the char with the same value.
                    c1 = (char)(bytes[i] & 0xff);
                    i++;
                }
                s[lenstr++] = c1;

            }
            return new string(s);
        }
        public static byte[] StrToUTF8(string s)
        {
            // Works on UTF-16 chars: below 0x80 gives one byte, below 0x800 two, a surrogate pair
            // four, and the rest three. U+00E9 gives C3 A9.
            MemoryStream a = new MemoryStream();
            char[] c = s.ToCharArray();

            for (int i = 0; i < c.Length; i++)
            {
                int x = c[i];

                if (x < 0x0080)
                {
                    a.WriteByte((byte)x);
                }
                else if (x < 0x0800)
                {
                    a.WriteByte((byte)(0xC0 | x >> 6));
                    a.WriteByte((byte)(0x80 | x & 0x03F));
                }
                else if (x >= 0xD800 && x <= 0xDFFF)
                {
                    // A leading surrogate in the last position throws, as does a first surrogate
                    // above 0xDBFF. D83D DE00 gives codepoint 0x1F600, written as F0 9F 98 80.
                    if (!(i + 1 < c.Length))
                    {
                        throw new CryptoLibException("Invalid UTF-16 codepoint");
                    }
                    int high = x;
                    x = c[++i];
                    int low = x;
                    if (high > 0xDBFF)
                    {
                        throw new CryptoLibException("Invalid UTF-16 codepoint");
                    }
                    int codepoint = (((high & 0x3FF) << 10) | (low & 0x3FF)) + 0x10000;
                    a.WriteByte((byte)(0xF0 | codepoint >> 18));
                    a.WriteByte((byte)(0x80 | (codepoint >> 12) & 0x3F));
                    a.WriteByte((byte)(0x80 | (codepoint >> 6) & 0x3F));
                    a.WriteByte((byte)(0x80 | codepoint & 0x3F));
                }
                else
                {
                    // U+20AC gives E2 82 AC.
                    a.WriteByte((byte)(0xE0 | x >> 12));
                    a.WriteByte((byte)(0x80 | x >> 6 & 0x03F));
                    a.WriteByte((byte)(0x80 | x & 0x03F));
                }
            }

            return a.ToArray();
        }

        public static string StrFromIA5(byte[] arr)
        {
            // A null input gives an empty string; each byte becomes the char with the same value
            // 0..255.
            if (arr == null) return "";
            else
            {
                char[] s = new char[arr.Length];
                for (int i = 0; i != s.Length; i++)
                {
                    s[i] = (char)(arr[i] & 0xff);
                }
                return new string(s);
            }
        }
        // s  must be an 8(alpha)-bit string 
        public static byte[] StrToIA5(string str)
        {
            // A null input gives null. Only the low 8 bits of each char are kept, so U+0141
            // becomes 0x41.
            if (str == null) return null;
            else
            {
                char[] s = str.ToCharArray();
                byte[] b = new byte[s.Length];

                for (int i = 0; i < s.Length; i++)
                {
                    b[i] = (byte)(s[i] & 0xff);
                }

                return b;
            }
        }
        // Hex

        public static string toHexString(byte[] a)
        {
            // Writes two lowercase digits per byte, high nibble first, so 0x3A gives "3a"; an
            // empty array gives "".
            if (a == null) return "<null>";

            StringBuilder buf = new StringBuilder();

            for (int i = 0; i < a.Length; i++)
            {
                uint c = (uint)a[i];

                buf.Append(HexChars[(c >> 4 & 0x0F)]);
                buf.Append(HexChars[(c >> 0 & 0x0F)]);
            }
            return buf.ToString();
        }

        public static byte[] fromHexString(string a)
        {
            // Returns the bytes from Utils.load in reverse order.
            return reverse(Utils.load(a));
        }

        // Errors

        public class EDecode : Exception
        {
            /// <summary>
            /// Byte position in the source when decoding failed; the same value appears in the
            /// message.
            /// </summary>
            public int offset;

            public EDecode(bytesource src, string message)
                : base("EDecode at " + src.offset().ToString() + ": " + message)
            {
                offset = src.offset();
            }
        }
        public class EEncode : Exception
        {
            public EEncode(string message)
                : base("EEncode: " + message)
            {
            }
        }

        public class ENoToken : EDecode
        {
            public ENoToken(bytesource src)
                : base(src, "token not found") { }

            public ENoToken(bytesource src, byte TagEncountered, byte TagExpected)
                : base(src, "token absent:" + GetASNTagName(TagExpected) + ", encountered:" + GetASNTagName(TagEncountered)) { }

        }
        // ASN Tag Names

        public static string GetASNTagName(byte tag)
        {
            // The low five bits give the tag number and bit 0x20 appends "..". The class bits
            // choose a prefix; universal tags use ASNTagNames. 0xA0 gives "CONTEXT[0]..", and 0x30
            // gives "SEQUENCE..".
            int n = tag & 0x1F;
            string b = ((tag & CONSTRUCTED) != 0) ? ".." : "";

            switch (tag & (APPLICATION | CONTEXT | PRIVATE))
            {
                case APPLICATION: return "APPLICATION[" + IntToString(n) + "]" + b;
                case CONTEXT: return "CONTEXT[" + IntToString(n) + "]" + b;
                case PRIVATE: return "PRIVATE[" + IntToString(n) + "]" + b;
            }
            return ASNTagNames[n] + b;
        }
        // Calculate private oids

        public static string ExtOID(int n)
        {
            return "2.5.29." + IntToString(n);
        }

        public static string NameOID(int n)
        {
            return "2.5.4." + IntToString(n);
        }

        // ASN Codecs

        public static Codec copy(Codec t) {
          // Any failure in Clone or CopyFrom is caught and yields null rather than an exception.
          try {
            // Clone the correct object
            Codec x = (Codec)t.Clone();
            // CopyFrom the object's fields
            x.CopyFrom(t);
            return x;
          } catch (Exception) {
            return null;
          }
        }

        public void DecodeByteArray(byte[] arr)
        {
            // The array must be consumed exactly; trailing bytes raise EDecode at the offset where
            // decoding stopped.
            bytesource src = new bytesource(arr);
            Decode(src);
            if (!src.eof()) throw new EDecode(src, "More data left in array after DecodeByteArray");
        }

        public bytesink EncodeBytesink()
        {
            bytesink buf = new bytesink();
            Encode(buf);
            return buf;
        }

        public byte[] EncodeByteArray()
        {
            bytesink buf = EncodeBytesink();
            return buf.getBytes();
        }
        public byte[] getEncoded()
        {
            // Only EEncode is turned into null; other exceptions from Encode propagate.
            try
            {
                return EncodeByteArray();
            }
            catch (EEncode)
            {
                return null;
            }
        }

        public string toString()
        {
            StringBuilder buf = new StringBuilder();
            Print(buf, "");
            return buf.ToString();
        }

        // Should be defined in each token
        public abstract object Clone();

        public void CopyFrom(Codec t)
        {
            try
            {
                // Replaces this object's state by decoding the other object's encoding, so the two
                // must share a compatible ASN.1 layout. Any failure is rethrown as
                // CryptoLibException with code 999.
                DecodeByteArray(t.getEncoded());
            }
            catch (Exception e)
            {
                throw new CryptoLibException("Can't copy object " + GetType().Name + " from " + t.GetType().Name + ": " + e, 999);
            }
        }

        public bool EqualsTo(Codec t)
        {
            // Two codecs count as equal when their encoded bytes match, whatever their runtime
            // types.
            return Utils.equals(getEncoded(), t.getEncoded());
        }

        public abstract bytesource Decode(bytesource src);
        public abstract void Encode(bytesink buf);
        public abstract void Print(StringBuilder buf, string indent);

        // General functions available to all codecs
        public byte[] addPadding(byte[] data, int blockSize)
        {
            // Always adds 1..blockSize bytes, each holding the pad count: 13 bytes with blockSize
            // 8 gain three 0x03 bytes to make 16, and 16 bytes gain a full block of 0x08.
            // blockSize must be nonzero.
            int pad = blockSize - (data.Length % blockSize);
            byte[] resBuf = new byte[data.Length + pad];

            Array.Copy(data, 0, resBuf, 0, data.Length);
            for (int i = 0; i != pad; i++)
                resBuf[data.Length + i] = (byte)(pad & 0xFF);

            return resBuf;
        }
        public byte[] delPadding(byte[] data)
        {
            if (data == null || data.Length == 0) return data;
            else
            {
                // The last byte gives the pad length. If it is 0, exceeds the length, or the
                // trailing bytes differ from it, the input array is returned as is. Otherwise a
                // shorter copy is returned, so 16 bytes ending in five 0x05 give 11.
                int pad = data[data.Length - 1];

                if (pad > data.Length || pad <= 0) return data;
                else
                {
                    for (int i = data.Length - pad; i < data.Length; i++)
                    {
                        if (data[i] != data[data.Length - 1]) return data;
                    }
                    return subarray(data, 0, data.Length - pad);
                }
            }
        }

        protected Codec() { }
    }
}
