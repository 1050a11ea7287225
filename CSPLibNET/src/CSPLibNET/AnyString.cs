/*
 * An ASN.1 string token that accepts a chosen set of universal string tags, held as a bitmask, and
 * picks a text codec from the tag in hastag. The mask is set by the constructors or the preset
 * factories, and can be edited in place with newtags, addtag and deltag, which return the same
 * instance so calls can chain. tagExpected tests an incoming tag against the mask, and DecodeBody
 * and EncodeBody turn bytes into value and back.
 */
using System.Text;

namespace CSPLibNET2
{
    /// <summary>
    /// An ASN.1 string accepting any universal tag whose bit is set in tags_allowed.
    /// </summary>
    public class AnyString : Token
    {
        /// <summary>
        /// Bit n stands for universal tag n; tagExpected masks the tag number to 0..31, so only
        /// those bits are ever tested.
        /// </summary>
        protected internal int tags_allowed;
        public string value;
        /// <summary>
        /// Clears every bit so later addtag calls build the list from nothing, e.g.
        /// newtags().addtag(12).addtag(19) leaves 0x1000 | 0x80000 = 0x81000.
        /// </summary>
        public AnyString newtags()
        {
            this.tags_allowed = 0;
            return this;
        }
        public AnyString addtag(int tagid)
        {
            this.tags_allowed |= 1 << tagid;
            return this;
        }
        public AnyString deltag(int tagid)
        {
            this.tags_allowed &= ~(1 << tagid);
            return this;
        }
        /// <summary>
        /// Copies the mask and default tag only; value is not carried over, and Clone behaves the
        /// same way.
        /// </summary>
        public AnyString(AnyString t) :
          this(t.tags_allowed, t.hastag)
        {
        }
        protected internal AnyString(
          int tags_bitmap,
          int defaulttag
        )
        {
            this.tags_allowed = tags_bitmap;
            this.hastag = (byte)defaulttag;
        }
        /// <summary>
        /// Default allows several universal string tags, numbers 12, 18 to 22 and 25 to 27, and
        /// encodes as tag 19.
        /// </summary>
        public AnyString() :
          this(
            (1 << 12) |
            (1 << 18) |
            (1 << 19) |
            (1 << 20) |
            (1 << 21) |
            (1 << 22) |
            (1 << 25) |
            (1 << 26) |
            (1 << 27),
            19)
        {
        }
        public override object Clone()
        {
            return new AnyString(this.tags_allowed, this.hastag);
        }
        public static AnyString newUTF8String()
        {
            return new AnyString(1 << 12, 12);
        }
        /// <summary>
        /// Tag 30 here is the one DecodeBody and EncodeBody handle as big-endian UCS-2, while
        /// encoding defaults to UTF-8.
        /// </summary>
        public static AnyString newDirectoryString()
        {
            return new AnyString(
              (1 << 12) |
              (1 << 19) |
              (1 << 22) |
              (1 << 30),
              12
            );
        }
        public static AnyString newPrintableString()
        {
            return new AnyString(
              1 << 19,
              19
            );
        }
        /// <summary>
        /// Only universal, primitive tags (top three bits zero) whose number bit is set are
        /// accepted.
        /// </summary>
        public override bool tagExpected(byte trytag)
        {
            // For example, 0x13 has its top three bits clear and number 19, which is set in the
            // default mask, so it is accepted; 0x30 has bit 0x20 set and is rejected.
            return (
              ((trytag & 0xE0) == 0) &&
              ((1 << ((int)trytag & 0x1F)
                & this.tags_allowed)
                !=
                0
              )
            );
        }
        public override void DecodeBody(bytesource src)
        {
            // Tag 12 is handled as UTF-8 and tag 30 (BMPString) as UCS-2; every other allowed tag
            // goes through the IA5 codec.
            if (this.hastag == 12)
            {
                this.value = Codec.StrFromUTF8(src.getBytes());
            }
            else if (this.hastag == 30)
            {
                this.value = Encoding.BigEndianUnicode.GetString(src.getBytes());
            }
            else
            {
                this.value = Codec.StrFromIA5(src.getBytes());
            }
        }
        /// <summary>
        /// Uses the same tag split as DecodeBody, so text encoded under one tag decodes back
        /// through the matching codec.
        /// </summary>
        public override void EncodeBody(bytesink buf)
        {
            if (this.hastag == 12)
            {
                buf.append(Codec.StrToUTF8(this.value));
            }
            else if (this.hastag == 30)
            {
                buf.append(Encoding.BigEndianUnicode.GetBytes(this.value));
            }
            else
            {
                buf.append(Codec.StrToIA5(this.value));
            }
        }
        public override void PrintBody(
          StringBuilder buf,
          string indent
        )
        {
            buf.Append(this.value);
        }
        public static AnyString factory = new AnyString();
    }
}
