/*
 * Provides an abstract base for type-value encoders and decoders, plus static helpers for byte
 * arrays, strings, hex output and ASN.1 tag names. Subclasses supply Decode (read from a
 * bytesource), Encode (write to a bytesink), Print and Clone. The base class builds byte-array
 * round trips on top of these four methods. DecodeByteArray requires the whole input to be
 * consumed, copy clones an instance and then refills it by re-decoding the source's encoding, and
 * EqualsTo compares encodings. Decoding failures are reported through nested exception types that
 * record the bytesource offset where they were raised.
 */
using System;
using System.IO;
using System.Text;

namespace CSPLibNET1
{

/// <summary>
///  super class for all Codec (Type-Value-encoder/decoder) classes.
/// </summary>
public abstract class Codec : Constants /* for some integer constants */
{
    public static String TAB="  ";
    public static String EOL="\r\n";
    /// <summary>
    /// Lower-case digits, indexed by a 4-bit value in toHexString.
    /// </summary>
    public static char[] HexChars=
        { '0','1','2','3','4','5','6','7','8','9','a','b','c','d','e','f' };

    public abstract Object Clone();
    public abstract bytesource Decode(bytesource src);
    public abstract void Encode(bytesink buf);
    public abstract void Print(StringBuilder buf, String indent);

    /* public converters */
    public static String IntToString(int c) { return (""+c); }
    public static int StringToInt(String s) { return Int32.Parse(s); }
    public static String ULongToString(ulong c) { return (""+c); }

    /* data trivia */
    public static bool equals(byte[] a,byte[] b) { return Utils.equals(a,b); }




    /// <summary>
    /// Copies len bytes starting at from into a new array; a range past the end of a throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static byte[] subarray(byte[] a, int from, int len)
    { 
        byte[] b=new byte[len];
        for(int k=0;k<len;k++) b[k]=a[from+k];
        return b;
    }
    /// <summary>
    /// The result holds a's bytes followed by b's, for example {1,2} and {3} give {1,2,3}.
    /// </summary>
    public static byte[] concat(byte[] a,byte[] b)
    {
        byte[] c=new byte[a.Length+b.Length];
        for(int k=0;k<a.Length;k++) c[k]=a[k];
        for(int k=0;k<b.Length;k++) c[k+a.Length]=b[k];
        return c;
    }
    public static bool equals(String a,String b) { return a.Equals(b); }

    /*
     * reverse a byte array:
     */
    public static byte[] reverse(byte[] a)
    {
        byte[] b=new byte[a.Length];
        // j walks down from the last slot while k walks up, so {1,2,3} becomes {3,2,1} in a new
        // array and the input is left untouched.
        for(int j=b.Length-1,k=0;k<a.Length;k++,j--) b[j]=a[k];
        return b;
    }
    public static byte[] reverse(byte[] a,bool doReverse)
    {
        // When doReverse is false, the call is delegated to Utils.getCopy instead of reversing.
        if(doReverse) return reverse(a);
        else return Utils.getCopy(a);
    }
    public static void reverseArray(byte[] src,int from,int len)
    {
        // Swaps in place from both ends of the range until the indices meet; a length of 0 or 1
        // does no swaps. For example, from=1 and len=3 on {a,b,c,d} swaps slots 1 and 3, giving
        // {a,d,c,b}.
        for(int i=from+len-1,j=from;j<i;j++,i--)
        {
            byte t=src[j];
            src[j]=src[i];
            src[i]=t;
        }
    }
    public static void reverseArray(byte[] src) { reverseArray(src,0,src.Length); }

    /*
     * For Exceptions
     */

    public class EDecode : Exception
    {
        public int offset;
        /// <summary>
        /// The source offset is read at construction time, for both the message and the offset
        /// field, so the exception should be created at the point where decoding failed.
        /// </summary>
        public EDecode(bytesource src,String message) : base("EDecode at "+src.offset()+": "+message) { offset=src.offset(); }
    }
    public class ENoToken: EDecode
    {
        public ENoToken(bytesource src) : base (src,"token not found") {}
        /// <summary>
        /// Both tag bytes are rendered with GetASNTagName, so a context tag 0xA3 shows as
        /// CONTEXT[3]..
        /// </summary>
        public ENoToken(bytesource src,byte TagEncountered,byte TagExpected)
        :base(src,"token absent:"+GetASNTagName(TagExpected)+", encountered:"+GetASNTagName(TagEncountered)) {}
    }
    public class EEncode : Exception
    {
        public EEncode(String message) : base("EEncode: "+message) { }
    }

    /* other trivia methods */

    public static String StrFromUTF8(byte[] bytes)
    {
        // The first pass counts the UTF-16 chars needed. A lead byte with its top four bits set
        // counts as two chars (a surrogate pair) and skips 4 bytes, 1110 skips 3, 110 skips 2, and
        // any other byte counts as one.
        int i=0;
        int count = 0;
        while (i < bytes.Length)
        {
            count ++;
            if ((bytes[i] & 240)==240)
            {
                count++; i+=4;
            }
            else if ((bytes[i] & 224)==224)
            {
                i+=3;
            }
            else if ((bytes[i] & 192)==192)
            {
                i+=2;
            }
            else
            {
                i++;
            }
        }
        // The array size must match the first pass exactly, because the second pass fills it slot
        // by slot. A sequence cut off at the end of bytes throws IndexOutOfRangeException.
        char[] chars = new char[count];
        i = 0;
        int chc = 0;
        while (i < bytes.Length)
        {
            char ch;
            if ((bytes[i] & 240)==240)
            {
                // The four bytes F0 9F 98 80 give v=0x1F600 and u=0xF600. The high 10 bits, 0x3D,
                // give w1=0xD83D, and the low 10 bits, 0x200, give w2=0xDE00.
                int v = ((int)(bytes[i] & 3) << 18) | ((int)(bytes[i + 1] & 0x3F) << 12)
                | ((int)(bytes[i + 2] & 0x3F) << 6) | ((int)bytes[i + 3] & 0x3F);
                int u = v - 0x10000;
                char w1 = (char)(0xD800 | ((u >> 10))); //high
                char w2 = (char)(0xDC00 | (u & 0x3FF)); //low
                // The high surrogate is stored at once and the low one through ch below; this is
                // why the first pass counted two slots.
                chars[chc++]=w1;ch = w2;
                i += 4;
            }
            else if ((bytes[i] & 224)==224)
            {
                // Four lead bits and two 6-bit payloads are combined; E2 82 AC decodes to 0x20AC.
                ch = (char)(((bytes[i] & 0x0F) << 12) | ((bytes[i + 1] & 0x3F) << 6) | (bytes[i + 2] & 0x3F));
                i += 3;
            }
            else if ((bytes[i] & 208)==208)
            {
                // Decodes exactly as the branch below, so a lead byte matching either branch gives
                // the same 5+6-bit value; C3 A9 decodes to 0xE9.
                ch = (char)(((bytes[i] & 0x1F) << 6) | (bytes[i + 1] & 0x3F));
                i += 2;
            }
            else if ((bytes[i] & 192)==192)
            {
                ch = (char)(((bytes[i] & 0x1F) << 6) | (bytes[i + 1] & 0x3F));
                i += 2;
            }
            else
            {
                // Any remaining byte, including a stray continuation byte, becomes the char with
                // the same value 0..255.
                ch = (char)(bytes[i] & 0xFF);
                i++;
            }
            chars[chc++]=ch;
        }
        return new String(chars);
    }

    /// <summary>
    /// Encodes one UTF-16 char at a time: below 0x80 as one byte, below 0x800 as two, a surrogate
    /// pair as four, and everything else as three.
    /// </summary>
    public static byte[] StrToUTF8(string s)
    {
        MemoryStream stream = new MemoryStream();
        char[] charArray=s.ToCharArray();
        for (int i = 0; i < charArray.Length; i++)
        {
            char ch = charArray[i];
            if (ch < 0x80)
            {
                // 1-byte sequence: 000000000xxxxxxx = 0xxxxxxx
                stream.WriteByte((byte)ch);
            }
            else if (ch < 0x0800)
            {
                // 2-byte sequence: 00000yyyyyxxxxxx = 110yyyyy 10xxxxxx
                stream.WriteByte((byte)(0xC0 | (ch >> 6)));
                stream.WriteByte((byte)(0x80 | (ch & 0x3F)));
            }
            else if (ch >= 0xD800 && ch <= 0xDfff)
            {
                // 1101 1000 0000 0000
                // 1101 1111 1111 1111
                if (i + 1 >= charArray.Length)
                    throw new CryptoLibException("Invalid UTF-16 codepoint");
                // A surrogate must be followed by another char, and the first one must not be a
                // low surrogate (above 0xDBFF); otherwise CryptoLibException is thrown.
                char w1 = (char)ch;
                ch = charArray[++i];
                char w2 = (char)ch;
                if (w1 > 0xDBFF)
                    throw new CryptoLibException("Invalid UTF-16 codepoint");
                // The pair D83D DE00 gives ((0x3D<<10)|0x200)+0x10000 = 0x1F600, written as F0 9F
                // 98 80, the inverse of the StrFromUTF8 example.
                int value = (((w1 & 0x3FF) << 10) | (w2 & 0x3FF)) + 0x10000;
                stream.WriteByte((byte)(0xF0 | (value >> 18)));
                stream.WriteByte((byte)(0x80 | ((value >> 12) & 0x3F)));
                stream.WriteByte((byte)(0x80 | ((value >> 6) & 0x3F)));
                stream.WriteByte((byte)(0x80 | (value & 0x3F)));
            }
            else
            {
                // 3-byte sequence: zzzzyyyyyyxxxxxx = 1110zzzz 10yyyyyy 10xxxxxx
                stream.WriteByte((byte)(0xE0 | (ch >> 12)));
                stream.WriteByte((byte)(0x80 | ((ch >> 6) & 0x3F)));
                stream.WriteByte((byte)(0x80 | (ch & 0x3F)));
            }
        }
        return stream.ToArray();
    }

    /// <summary>
    /// Maps each byte to the char with the same value; a null array gives an empty string.
    /// </summary>
    public static String StrFromIA5(byte[] arr)
    {
         if(arr==null) return "";
         char[] chars=new char[arr.Length];
         for(int i=0;i!=chars.Length;i++)
             {
                 chars[i]=(char)((int)(arr[i])&0xFF);
             }
         return new String(chars);
    }
    /// <summary>
    /// Keeps only the low 8 bits of each char, so 0x141 becomes 0x41; null input returns null
    /// rather than an empty array.
    /// </summary>
    public static byte[] StrToIA5(String str)
    {
        if (str==null) return null;
        char[] chars=str.ToCharArray();
        byte[] arr=new byte[chars.Length];
        for (int i=0;i<chars.Length;i++)
        {
            arr[i]=(byte)(((int)chars[i])&0xFF);
        }
        return arr;
    }

    /// <summary>
    /// Writes two lower-case digits per byte, high nibble first: {0x0A,0xFF} gives "0aff". Null
    /// gives the marker "&lt;null&gt;".
    /// </summary>
    public static String toHexString(byte[] arr)
    {
        if (arr==null) return "<null>";
        StringBuilder buf=new StringBuilder();
        for (int i=0;i<arr.Length;i++)
        {
            uint v=arr[i];
            buf.Append(HexChars[(int)((v>>4)&15)]);
            buf.Append(HexChars[(int)(v&15)]);
        }
        return buf.ToString();
    }

    /// <summary>
    /// Splits the tag byte into a number (low 5 bits), a constructed flag (0x20, shown as "..") and
    /// a class (top 2 bits). For example, 0x30 gives "SEQUENCE.." and 0xA3 gives "CONTEXT[3]..".
    /// Because n is at most 31, it stays within the 32-entry ASNTagNames table.
    /// </summary>
    public static String GetASNTagName(byte tag)
    {
        int n=tag&31;
        String dotdot=( (tag&32)==0 )? "" : "..";
        switch(tag&192)
        {
        case 0: return ASNTagNames[n]+dotdot;
        case 64: return "APPLICATION["+IntToString(n)+"]"+dotdot;
        case 128: return "CONTEXT["+IntToString(n)+"]"+dotdot;
            default: return "PRIVATE["+IntToString(n)+"]"+dotdot;
        }
    }

    /* conversion from a numeric name of X.509v3 extension */
    public static String ExtOID(int n)
    {return "2.5.29."+IntToString(n); }

    public static String NameOID(int n)
    {return "2.5.4."+IntToString(n); }



    /* public methods */

    public static Codec copy(Codec t)
    {
        // Clone supplies an instance of the subclass's choosing, and CopyFrom then fills it by
        // decoding t's encoding. Any exception during these steps, including the
        // CryptoLibException thrown by CopyFrom, makes copy return null.
        try
        {
            Codec copy;
            copy=(Codec)t.Clone();
            copy.CopyFrom(t);
            return copy;
        }
        catch(Exception)
        {return null;
        }
    }
    public void DecodeByteArray(byte[] arr)
    {
        bytesource src=new bytesource(arr);
        Decode(src);
        // Trailing bytes are an error even when Decode succeeded; the exception's offset marks
        // where decoding stopped.
        if(!src.eof()) throw new Codec.EDecode(src,"More data left in array after DecodeByteArray");
    }
    public bytesink EncodeBytesink()
    {
        // A new sink is created on each call, so repeated encodes do not accumulate output.
        bytesink sink=new bytesink();
        Encode(sink);return sink;
    }
    public byte[] EncodeByteArray()
    {
        return (EncodeBytesink()).getBytes();
    }
    public byte[] getEncoded()
    {
        // Only EEncode is turned into null; any other exception from Encode propagates.
        try { return EncodeByteArray(); }
        catch(EEncode) {return null;}
    }
    /// <summary>
    /// This method is not an override of Object.ToString, so string concatenation and ToString() do
    /// not call it.
    /// </summary>
    public String toString()
    {
        StringBuilder buf=new StringBuilder();
        Print(buf,"");
        return buf.ToString();
    }
    public void CopyFrom(Codec t)
    {
        // Copying is a round trip through the encoded form, so it works only for data that t can
        // encode and this object can decode. Failures are wrapped with code 999 and both type
        // names.
        try
        {DecodeByteArray(t.getEncoded());}
        catch(Exception e)
        {throw new CryptoLibException("Can't copy object "+this.GetType().Name+" from "+t.GetType().Name+": "+e,999);}
    }
    public bool EqualsTo(Codec t)
    {
        // Equality means byte-for-byte identical encodings, not field-by-field comparison.
        return Utils.equals(getEncoded(),t.getEncoded());
    }

    /*
     * Paddings
     */
    public byte[] addPadding(byte[] data,int blockSize)
    {
        // The pad count, blockSize - len%blockSize, is always between 1 and blockSize, and each
        // pad byte holds that count. For example, 13 bytes with a block size of 8 gain three 0x03
        // bytes (16 in total), and 16 bytes gain a full block of 0x08. A blockSize of 0 throws
        // DivideByZeroException.
        int blocks=blockSize-data.Length%blockSize;
        byte[] padded=new byte[data.Length+blocks];
        Array.Copy(data,0,padded,0,data.Length);
        for(int k=0;k<blocks;k++) padded[data.Length+k]=(byte)(blocks&0xFF);
        return padded;
    }
    public byte[] delPadding(byte[] data)
    {
        // Only the last byte is read as the pad count. A count of 0, or one larger than the array,
        // returns the same array unchanged; otherwise that many bytes are cut, so 16 bytes ending
        // in 0x03 give 13. An empty array throws IndexOutOfRangeException.
        int blocks=data[data.Length-1];
        if(blocks>data.Length || blocks<=0) return data;
        return subarray(data,0,data.Length-blocks);
    }
}
}
