/*
 * Reads and writes ASN.1 elements as DER tag-length-value triples. Token handles the header, the
 * length, tag matching and optional elements, and subclasses supply the content through
 * DecodeBody, EncodeBody and PrintBody. Decode peeks at the next tag: a missing optional element
 * is marked skipped and consumes nothing. Otherwise Decode reads the header, checks the tag
 * against the mask and hands the content to DecodeBody. Encode and Print emit only elements that
 * are required or were filled in. EncodedToken differs: DecodeBody receives the whole element
 * including its header, and Encode writes EncodeBody output with no header added.
 */
using System;
using System.Text;

namespace CSPLibNET1
{
    public class Token : Codec
    {
        public byte hastag = 0;  //position eind in flags NIET VERANDEREN
        /// <summary>
        /// tag is the expected tag, while hastag holds the tag actually read, or the one to be
        /// written.
        /// </summary>
        public byte tag = 0;
        /// <summary>
        /// Selects which tag bits tagExpected compares; 0xff demands an exact match.
        /// </summary>
        public byte mask = 0;
        public byte flags = 0;
        public byte unused = 0;
        static public int fOptional = 1;
        /// <summary>
        /// When set, an optional element is currently absent; updated clears it.
        /// </summary>
        static public int fOptionalSkipped = 2;
        static public int fNoHeader = 8;

        /** copy constructor
         */
        public Token(Token a)
        {
            hastag = a.hastag;
            tag = a.tag;
            mask = a.mask;
            flags = a.flags;
            unused = a.unused;
        }
        public override object Clone()
        {
            return new Token(this);
        }
        public Token() { }
        public bytesource getBody(bytesource bt)
        {
            // For a BIT_STRING the first content byte is the unused-bit count and is kept out of
            // the body, e.g. 03 03 00 AB CD gives unused 0 and body AB CD.
            hastag = bt.get();
            int len = Token.decodeLength(bt);
            if (len < 0) throw new EDecode(bt, "indefinite length - conflict with DER!");
            if (hastag == BIT_STRING)
            {
                unused = bt.get();   //number of unused bits
                --len;
            }
            return bt.get(len);
        }
        public void putBody(bytesink buf, bytesink body)
        {
		
            buf.append(hastag);
            if (hastag == BIT_STRING)
            {
                // The +1 counts the unused-bits byte written just below.
                encodeLength(buf, body.length() + 1);
                buf.append(unused); //number of unused bits
            }
            else encodeLength(buf, body.length());
            buf.append(body);
        }
        public virtual bool tagExpected(byte trytag)
        {
            // Example: tag 0xA0 with mask 0xE0 accepts 0xA3 but rejects 0x30.
            return (tag & mask) == (trytag & mask);
        }
        public virtual void DecodeBody(bytesource src)
        { }
        public virtual void EncodeBody(bytesink buf)
        { }
        public virtual void PrintBody(StringBuilder buf,string indent)
        {
            buf.Append("?");
        }

        //encoding
        public override bytesource Decode(bytesource src)
        {
            try
            {
                int point = src.offset();
                // peek consumes nothing, so a skipped optional element leaves src at the next
                // element.
                if (isoptional() && (src.eof() || !tagExpected(src.peek())))
                {
                    optional();
                    return new bytesource();
                }
                updated();
                bytesource body = getBody(src);
                // The mismatch is detected only after the header and content are consumed.
                if (!tagExpected(hastag)) throw new ENoToken(body, hastag, tag);
                DecodeBody(body);
                return body;
            }
            catch (Exception e)
            {
                // Every exception, including a nested EDecode, is rewrapped, so nested failures
                // build a chain naming each enclosing type and tag.
                throw new EDecode(src, "in " + GetType().Name + " " + GetASNTagName(hastag) + " after \n" + e.ToString());
            }
        }


        public override void Encode(bytesink buf)
        {
            try
            {
                // An optional token that was never decoded or updated is left out entirely.
                if (!isoptional() || isupdated())
                {
                    bytesink body = new bytesink();
                    EncodeBody(body);
                    putBody(buf, body);
                }
            }
            catch (Exception e)
            {
                throw new EEncode(GetASNTagName(hastag) + ", " + e.ToString());
            }
        }

        public override void Print(StringBuilder buf, string indent)
        {
            if (!isoptional() || isupdated())
            {
                if ((flags & fNoHeader) == 0) buf.Append(GetASNTagName(hastag) + " ");
                PrintBody(buf, indent);
            }
        }

        /// <summary>
        /// Counts significant bytes, e.g. 0x1234 gives 2 and 0 gives 0.
        /// </summary>
        static private int BytePrecision(int value)
        {
            int i;
            for (i = 4; i > 0; --i)
                if (value >> ((i - 1) * 8) != 0) break;
            return i;
        }

        /// <summary>
        /// Short form returns the byte itself; long form gives the byte count in the low seven
        /// bits, e.g. 82 01 F4 gives 500.
        /// </summary>
        public static int decodeLength(bytesource bt)
        {
            byte lenbyte = bt.get();
            if ((lenbyte & 0x80) == 0) return lenbyte;
            int l = lenbyte & 0x7f;
            if (l == 0)
                return -1; /* indefinite length - beyond scope of DER */
		
            int length = 0;
            while (l-- > 0)
            {
                // Rejects lengths needing more than three significant bytes, which keeps the
                // result a non-negative int.
                if (length >> 16 != 0) throw new EDecode(bt, "length overflow!");
                length = (length << 8) | (bt.get() & 0xff);
            }
            return length;
        }

        public static void encodeLength(bytesink bt, int length)
        {
            if (length <= 0x7f)
                bt.append((byte)length);
            else
            {
                // Example: 300 is written as 82 01 2C.
                bt.append((byte)(BytePrecision(length) | 0x80));
                for (int i = BytePrecision(length); i > 0; --i)
                    bt.append((byte)(length >> ((i - 1) * 8)));
            }
        }

        public static Token IMPLICIT(int tagexpected, Token t)
        {
            return t.IN(tagexpected);
        }
        public static Token EXPLICIT(int tagexpected, Token t)
        {
            return new Explicit(tagexpected, t);
        }
        public Token IN(int tagfilter)
        {
            // Setting hastag as well means Encode writes the chosen tag.
            hastag = tag = (byte)(tagfilter & 0xff);
            // The high byte becomes the mask only when tagfilter shares a bit with checkNONE;
            // otherwise the match is exact.
            mask = (byte)((tagfilter & checkNONE) != 0 ? tagfilter >> 8 : 0xff);
            return this;
        }
        public int tagfilter()
        {
            return tag | (mask << 8);
        }
        public Token optional()
        {
            // Marks the token optional and absent until updated is called.
            flags |= (byte)(fOptional | fOptionalSkipped);
            return this;
        }
        public Token updated()
        {
            unchecked
            {
                // unchecked is needed because ~ on an int yields a negative value before the byte
                // cast.
                flags &= (byte)~fOptionalSkipped;
            }
            return this;
        }
        public bool isoptional()
        {
            return (flags & fOptional) != 0;
        }
        public bool isupdated()
        {
            return (flags & fOptionalSkipped) == 0;
        }
    }
    
    public class EncodedToken : AnyToken
    {
        public byte[] value;

        public EncodedToken()
        {}
        protected EncodedToken(EncodedToken a)
            :base(a)
        {
        }
        public EncodedToken(byte[] encodedValue)
        {
            value = encodedValue;
        }
        public override object Clone()
        {
            return new EncodedToken(this);
        }
        //encoding
        public override bytesource Decode(bytesource src)
        {
            try
            {
                if (isoptional() && (src.eof() || !tagExpected(src.peek())))
                {
                    optional();
                    return new bytesource();
                }
                updated();
                // The copy remembers where the element began, before its header.
                bytesource srcpoint = new bytesource(src); // -- take a copy for later
                bytesource body = getBody(src);
                if (!tagExpected(hastag)) throw new ENoToken(body, hastag, tag);
                // reconstruct Encoded token as hastag (1 byte) plus length (<=4 bytes) followed by value
                bytesource bodypoint = new bytesource(srcpoint, 0, src.length() + src.offset() - srcpoint.offset());  
                DecodeBody(bodypoint);

                return body;
            }
            catch (Exception e)
            {
                throw new EDecode(src, "in " + GetType().Name + " " + GetASNTagName(hastag) + " after \n" + e.ToString());
            }
        }


        public override void Encode(bytesink buf)
        {
            try
            {
                if (!isoptional() || isupdated())
                {
                    // No header is added here, so whatever EncodeBody writes goes into buf as is.
                    EncodeBody(buf);
                }
            }
            catch (Exception e)
            {
                throw new EEncode(GetASNTagName(hastag) + ", " + e.ToString());
            }
        }
    }
}
