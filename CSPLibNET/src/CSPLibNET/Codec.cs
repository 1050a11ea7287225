/*
 * Serves as the abstract base for ASN.1 values. Each subclass supplies Decode, Encode, Print and
 * Clone, and the base turns those into whole-array decoding, byte-array encoding, ToString,
 * comparison by encoding, and copying. Copying chains Clone, to make an empty object, with
 * CopyFrom, which encodes the source and decodes the bytes into it. Static helpers handle
 * byte-array slicing, joining and reversal, UTF-8, IA5 and hex text, tag names, OID strings and
 * block padding.
 */
using System;
using System.Text;

namespace CSPLibNET {
public abstract class Codec
{
    public const string TAB = "  ";
    public const string EOL = "\n";
    public abstract Object Clone();
    public abstract bytesource Decode(bytesource src);
    public abstract void Encode(bytesink buf);
    public abstract void Print(StringBuilder buf, string indent);

    public static string IntToString(int c) { return Convert.ToString(c); }
    public static int StringToInt(string s) { return int.Parse(s); }
    public static string LongToString(long c) { return Convert.ToString(c); }
    public static bool Equals(byte[] a, byte[] b) { return Utils.Equals(a, b); }
    /// <summary>
    /// Has no bounds check of its own; a range past the end of a throws IndexOutOfRangeException.
    /// </summary>
    public static byte[] subarray(byte[] a, int from, int len)
    {
        byte[] b = new byte[len];
        for (int i = 0; i < len; i++)
        {
            b[i] = a[(from + i)];
        }
        return b;
    }

    public static byte[] concat(byte[] a, byte[] b)
    {
        byte[] c = new byte[a.Length + b.Length];
        for (int i = 0; i < a.Length; i++)
        {
            c[i] = a[i];
        }
        for (int i = 0; i < b.Length; i++)
        {
            c[(i + a.Length)] = b[i];
        }
        return c;
    }
    public static bool Equals(string a, string b) { return a.Equals(b); }
    public static bool StartsWith(string s, string subs) { return s.StartsWith(subs); }
    public static byte[] reverse(byte[] a) { return Utils.reverse(a); }
    public static byte[] reverse(byte[] a, bool doReverse) 
    { 
        if (doReverse) return reverse(a);
        return Utils.getCopy(a);
    }
    /// <summary>
    /// Swaps from both ends toward the middle. For example, from 2 with len 4 swaps indexes 2 and
    /// 5, then 3 and 4; len 0 or 1 changes nothing.
    /// </summary>
    public static void reverseArray(byte[] src, int from, int len)
    {
        for (int i = (from + len - 1), j = from; j < i; j++, i--)
        {
            byte x = src[j];
            src[j] = src[i];
            src[i] = x;
        }
    }

    public static void reverseArray(byte[] src) { reverseArray(src, 0, src.Length); }

    /// <summary>
    /// Works in two passes. The first sizes the array by counting UTF-16 units: two for a four-byte
    /// lead and one otherwise. The second pass decodes, and a lead byte without enough following
    /// bytes makes it index past the array and throw.
    /// </summary>
    public static string StrFromUTF8(byte[] bytes)
    {
        int i = 0;
        // First determine how big the original buffer is
        int final = 0;
        while (i < bytes.Length)
        {
            final++;
            if ((bytes[i] & 0xf0) == 0xf0) // 4, must be a surrogate pair. let the char constructor do its work
            {
                final++;
                i += 4;
            }
            else if ((bytes[i] & 0xe0) == 0xe0) // 3
                i += 3;
            else if ((bytes[i] & 0xc0) == 0xc0) // 2
                i += 2;
            else i++; // 1
        }

        char[] chars = new char[final];
        i = 0;
        final = 0;
        while (i < bytes.Length)
        {
            char c;
            if ((bytes[i] & 0xf0) == 0xf0) // 4, must be a surrogate pair. let the char constructor do its work
            {
                // Example: F0 9F 98 80 gives cc 0xF600, so h is 0xD83D and l is 0xDE00.
                int cc = (((bytes[i] & 0x3) << 18) |
                    ((bytes[i + 1] & 0x3f) << 12) |
                    ((bytes[i + 2] & 0x3f) << 6) |
                    (bytes[i + 3] & 0x3f)) - 0x10000;
                char h = (char)(0xD800 | (cc >> 10));
                ushort l = (ushort)(0xDC00 | cc & 0x3FF);
                chars[final++] = h;
                c = (char)l;
                i += 4;
            }
            else if ((bytes[i] & 0xe0) == 0xe0) // 3
            {
                c = (char)(((bytes[i] & 0xf) << 12) |
                    ((bytes[i + 1] & 0x3f) << 6) |
                    (bytes[i + 2] & 0x3f));
                i += 3;
            }
            else if ((bytes[i] & 0xd0) == 0xd0) // 2
            {
                c = (char)(((bytes[i] & 0x1f) << 6) |
                    (bytes[i + 1] & 0x3f));
                i += 2;
            }
            else if ((bytes[i] & 0xc0) == 0xc0) // 2
            {
                c = (char)(((bytes[i] & 0x1f) << 6) |
                    (bytes[i + 1] & 0x3f));
                i += 2;
            }
            else
            {
                c = (char)(bytes[i] & 0xff);
                i += 1;
            }
            chars[final++] = c;
        }
        return new string(chars);
    }

    /// <summary>
    /// The buffer is sized at four bytes per char, the worst case, then trimmed to the bytes
    /// written. An empty string gives an empty array.
    /// </summary>
    public static byte[] StrToUTF8(string @string)
    {
        char[] chars = @string.ToCharArray();
        byte[] bytes = new byte[chars.Length * 4];
        int outPos = 0;
        for (int i = 0; i < chars.Length; i++)
        {
            char c = chars[i];
            if (c < 0x80)
                bytes[outPos++] = (byte)c;
            else if (c < 0x0800)
            {
                bytes[outPos++] = (byte)(0xC0 | (c >> 6));
                bytes[outPos++] = (byte)(0x80 | (c & 0x3f));
            }
            else if (c >= 0xD800 && c <= 0xDFFF)
            {
                // A surrogate needs a following char, and the first of the pair must be a high
                // surrogate up to 0xDBFF; otherwise InvalidOperationException is thrown.
                if (i + 1 >= chars.Length)
                    throw new InvalidOperationException("Invalid UTF-16 codepoint");
                char h = c;
                c = chars[++i];
                char l = c;
                if (h > 0xDBFF)
                    throw new InvalidOperationException("Invalid UTF-16 codepoint");
                // Example: 0xD83D and 0xDE00 give cc 0x1F600, which is written as F0 9F 98 80.
                int cc = (((h & 1023) << 10) | (l & 1023)) + 0x10000;


                bytes[outPos++] = (byte)(0xF0 | (cc >> 18));
                bytes[outPos++] = (byte)(0x80 | ((cc >> 12) & 0x3F));
                bytes[outPos++] = (byte)(0x80 | ((cc >> 6) & 0x3F));
                bytes[outPos++] = (byte)(0x80 | (cc & 0x3F));

            }
            else
            { // 3
                bytes[outPos++] = (byte)(0xE0 | (c >> 12));
                bytes[outPos++] = (byte)(0x80 | ((c >> 6) & 0x3F));
                bytes[outPos++] = (byte)(0x80 | (c & 0x3F));
            }
        }
        return Utils.subarray(bytes, 0, outPos);
    }

    /// <summary>
    /// Null gives an empty string; each byte maps to the char with the same value, 0 to 255.
    /// </summary>
    public static string StrFromIA5(byte[] arr)
    {
        if (arr == null) return "";
        char[] c = new char[arr.Length];
        for (int i = 0; i != c.Length; i++)
            c[i] = (char)(arr[i] & 0xff);
        return new string(c);
    }

    /// <summary>
    /// Keeps only the low eight bits of each char, so a char such as 0x100 becomes byte 0. Null
    /// gives null.
    /// </summary>
    public static byte[] StrToIA5(string str)
    {
        if (str == null) return null;
        char[] c = str.ToCharArray();
        byte[] b = new byte[c.Length];
        for (int i = 0; i < c.Length; i++)
            b[i] = (byte)(c[i] & 0xff);
        return b;
    }

    public static readonly char[] HexChars = new char[]{'0', '1', '2', '3', '4', '5', '6', '7', '8',
                                                        '9', 'a', 'b', 'c', 'd', 'e', 'f'};
    /// <summary>
    /// Lowercase, two digits per byte, high nibble first: 0x3A gives "3a". Null gives an empty
    /// string.
    /// </summary>
    public static string toHexString(byte[] a)
    {
        if (a == null) return "";
        StringBuilder hex = new StringBuilder();
        for (int i = 0; i < a.Length; i++)
        {
            int b = a[i];
            hex.Append(HexChars[((int)(((uint)b) >> 4) & 0xF)]);
            hex.Append(HexChars[(b & 0xF)]);
        }
        return hex.ToString();
    }

    public static byte[] fromHexString(string a)
    {
        if (a == null) return null;
        return reverse(Utils.load(a));
    }

    /// <summary>
    /// The two class bits pick the prefix, the low five bits give the number, and the 0x20 bit adds
    /// "..". Example: 0xA0 gives "CONTEXT[0]..", and 0x30 gives "SEQUENCE.." from the name table.
    /// </summary>
    public static string GetASNTagName(byte tag)
    {
        switch (tag & 0xC0)
        {
            case (byte)Constants.APPLICATION: return "APPLICATION["+IntToString(tag & 0x1f)+"]" + ((tag & (byte)Constants.CONSTRUCTED) != 0 ? ".." : "");
            case (byte)Constants.CONTEXT: return "CONTEXT["+IntToString(tag & 0x1f) + "]" + ((tag & (byte)Constants.CONSTRUCTED) != 0 ? ".." : "");
            case (byte)Constants.PRIVATE: return "PRIVATE["+IntToString(tag & 0x1f) + "]" + ((tag & (byte)Constants.CONSTRUCTED) != 0 ? ".." : "");
            default: return Constants.ASNTagNames[(tag & 0x1f)] + ((tag & (byte)Constants.CONSTRUCTED) != 0 ? ".." : "");
        }
    }

    public static string ExtOID(int n) { return Constants.CertificateExtensionOID + "." + IntToString(n); }
    public static string NameOID(int n) { return "2.5.4." + IntToString(n); }
    /// <summary>
    /// Returns null on any failure, including a CopyFrom error, so callers must check the result.
    /// </summary>
    public static Codec copy(Codec t)
    {
        try
        {
            Codec r = (Codec)t.Clone();
            r.CopyFrom(t);
            return r;
        }
        catch (Exception)
        {
            return null;
        }
    }
    // decoding from arbitrary bytearray
    public void DecodeByteArray(byte[] arr)
    {
        bytesource src = new bytesource(arr);
        Decode(src);
        // The whole array must be consumed; trailing bytes raise EDecode.
        if (!src.eof()) throw new EDecode(src, "More data left in array after DecodeByteArray");
    }

    public bytesink EncodeBytesink()
    {
        bytesink buf = new bytesink();
        Encode(buf);
        return buf;
    }
    public byte[] EncodeByteArray() { return EncodeBytesink().getBytes(); }

    /// <summary>
    /// Only EEncode is turned into null; other exceptions propagate.
    /// </summary>
    public byte[] getEncoded() { 
        try { return EncodeByteArray(); } 
        catch (EEncode) { return  null; } 
    }

    /// <summary>
    /// Sealed, so subclasses change their text only through Print.
    /// </summary>
    public sealed override String ToString()
    {
        StringBuilder buf = new StringBuilder();
        Print(buf, "");
        return buf.ToString();
    }

    /// <summary>
    /// Round-trips through the encoding, so only what Encode writes is copied. Failures become
    /// CryptoLibException 2006.
    /// </summary>
    public void CopyFrom(Codec t) 
    { 
        try { 
            DecodeByteArray(t.EncodeByteArray()); 
        } catch (Exception e) {
            throw new CryptoLibException(2006, "Can't copy object " + this.GetType() + " from " + t.GetType() + ": " + e);
        } 
    }

    /// <summary>
    /// Compares encoded bytes, not references or field values.
    /// </summary>
    public bool EqualsTo(Codec t) { return Utils.Equals(getEncoded(), t.getEncoded()); }
    /* helper padding functions */
    internal byte[] addPadding(byte[] data, int blockSize) {
        // Always adds 1 to blockSize bytes, each holding the count. For example, 13 bytes with
        // block 8 get three 0x03 bytes, and 16 bytes get a full block of 0x08.
        int paddingAmount = blockSize - data.Length % blockSize;

        byte[] res = new byte[data.Length + paddingAmount];
        Array.Copy(data, 0, res, 0, data.Length);
        for (int i = 0; i < paddingAmount; i++) {
            res[data.Length + i] = (byte)(paddingAmount & 0xFF);
        }
        return res;
    }

    internal byte[] delPadding(byte[] data) {
        if (data == null || data.Length == 0) return data;
        // Lenient: the data is returned unchanged if the last byte is 0 or larger than the length,
        // or if the trailing bytes differ from it.
        int paddingAmount = data[data.Length - 1];
        if (paddingAmount > data.Length || paddingAmount <= 0) return data;
        for (int i = data.Length - paddingAmount; i < data.Length; i++) {
            if (data[i] != data[data.Length - 1]) return data;
        }
        return subarray(data, 0, data.Length - paddingAmount);
    }
}
}
