/*
 * Decodes and encodes a bag body: the value bytes wrapped in a [0] token (0xA0), optionally inside
 * one more token tagged innerTag, followed by an optional SET (0x31) of bag attributes. Decode and
 * Encode mirror each other, and value holds the innermost body bytes.
 */
using System;
using System.Text;

namespace CSPLibNET2
{
    /// <summary>
    /// supports safe transfer of certificates and keys
    /// </summary>
    public class SafeBag : Codec
    {
        public enum SafeBagType { certType = 3 }
        public int bagId;
        public byte[] value;

        protected internal int innerTag;

        public ObjectTokenList bagAttributes = new ObjectTokenList();


        public SafeBag(int _bagId, int _innerTag)
        {
            bagId = _bagId;
            innerTag = _innerTag;
            bagAttributes.@in(0x31).optional();
        }

        public override Object Clone()
        {
            // Clone keeps bagId and innerTag but not value or attributes.
            return new SafeBag(bagId, innerTag);
        }

        public override bytesource Decode(bytesource src)
        {
            bytesource body, val;
            try
            {
                body = new Token().@in(0xA0).getBody(src);
                // With innerTag 0x10000 the [0] body itself is the value; any other tag unwraps
                // one more level.
                if (innerTag == 0x10000)
                    val = body;
                else
                    val = new Token().@in(innerTag).getBody(body);
                this.value = val.getBytes();
            }
            catch (bytesource.ENoData)
            {
                // Running out of input is reported as a decode error of the bag format.
                throw new EDecode(src, "Wrong SafeBag format");
            }
            // Attributes are read from src after the [0] token, not from its body, and are
            // optional.
            bagAttributes.Decode(src);
            return val;
        }



        public override void Encode(bytesink buf)
        {
            bytesink inner_buf = new bytesink();
            if (innerTag == 0x10000)
            {
                inner_buf.append(value);

            }
            else
            {
                bytesink inner2 = new bytesink();
                inner2.append(value);
                (new Token()).
              @in(innerTag).putBody(inner_buf, inner2);
            }
            (new Token()).
           @in(0xA0).putBody(buf, inner_buf);
            // An empty attribute list is left out entirely instead of being written as an empty
            // SET.
            if (bagAttributes.count() > 0) bagAttributes.Encode(buf);
        }

        public override void Print(System.Text.StringBuilder buf, string indent)
        {
            buf.Append(value.ToString());
            bagAttributes.Print(buf, indent);
        }



    }//SafeBag
}
