/*
 * Holds a DER INTEGER of at most four content bytes as an int, and re-encodes it byte for byte
 * while it is unchanged since decoding. DecodeBody records the original body length in valuelen
 * and the decoded value in oldvalue. EncodeBody compares them with value to choose between
 * reproducing the original length and a minimal encoding.
 */
using System;
using System.Text;
using Helpers = CSPLibNET2;

namespace CSPLibNET2
{
    /// <summary>
    /// Container for short integer (value.compareTo(Integer.MAX_VALUE))
    /// </summary>
    public class ShortInteger : Token
    {
        public int value;
        internal int oldvalue, valuelen;


        public ShortInteger()
            : base()
        {
            @in(2);
            // oldvalue -1 and valuelen 0 mark a value that was never decoded, so EncodeBody takes
            // the minimal-encoding path.
            oldvalue = -1;
            valuelen = 0;
        }

        protected internal ShortInteger(int tag)
        {
            @in(tag);
            oldvalue = -1;
            valuelen = 0;
        }


        public override Object Clone()
        {
            return new ShortInteger();
        }

        ///<summary>
        /// Decodes integer body of at most four significant bytes
        ///</summary>
        public override void DecodeBody(bytesource src)
        {
            valuelen = src.length();
            try
            {
                // A leading 00 is dropped only when the next byte has its top bit set, so 00 80
                // leaves the single byte 80; a five-byte body can therefore still fit.
                if (src.length() > 1 && ((src.at(0) == 0x00) && ((src.at(1) & 0x80) != 0))) src.get();
            }
            catch (bytesource.ENoData) { }

            // More than four remaining bytes cannot fit an int and are rejected.
            if (src.length() > 4)
                throw new EDecode(src, " too big Integer to decode as ShortInteger");
            // decode as int


            int i;
            value = 0;
            try
            {
                // Bytes accumulate big-endian: a body 01 02 gives (1 << 8) | 2 = 258.
                while (!src.eof())
                {
                    i = Utils.byteToInt(src.get());
                    value <<= 8;
                    value |= i;
                }
            }
            catch (System.Exception) { };

            oldvalue = value;
        }


        public override void EncodeBody(bytesink buf)
        {
            if (oldvalue != value || valuelen == 0)
            {
                // A changed value is encoded in the fewest bytes that keep its top bit clear, so
                // that DER reads it as positive. For example, 0x80 becomes 00 80. Negative values
                // take the four-byte branch.
                if (value == 0)
                    buf.append((byte)0);

                else if (value < 0 || value > 0x007fffff)
                    buf.append(new byte[] { (byte)(value >> 24),
                          (byte)(value >> 16), (byte)(value >> 8), (byte)value });

                else if (value > 0x00007fff)
                    buf.append(new byte[] { (byte)(value >> 16), (byte)(value >> 8), (byte)value });
                else if (value > 0x0000007f)
                    buf.append(new byte[] { (byte)(value >> 8), (byte)value });
                else
                    buf.append((byte)value);
            }
            else
            {  // write the same value
                // Reproduces the decoded length: a five-byte body gets its stripped 00 back, and a
                // non-minimal body such as 00 05 (valuelen 2, value 5) is written again as 00 05.
                if (valuelen == (int)5)
                    buf.append(new byte[] { (byte)0, (byte)(value >> 24), (byte)(value >> 16),
                          (byte)(value >> 8), (byte)value });
                else if (valuelen == (int)4)
                    buf.append(new byte[] { (byte)(value >> 24), (byte)(value >> 16),
                          (byte)(value >> 8), (byte)value });
                else if (valuelen == (int)3)
                    buf.append(new byte[] { (byte)(value >> 16), (byte)(value >> 8), (byte)value });
                else if (valuelen == (int)2)
                    buf.append(new byte[] { (byte)(value >> 8), (byte)value });
                else
                    buf.append((byte)value);
            }
        }

        public override void PrintBody(StringBuilder buf, string indent)
        {
            buf.Append(Helpers.Codec.IntToString(this.value));
        }

    }//ShortInteger
}
