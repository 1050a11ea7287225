/*
 * Stores a token body as raw bytes: DecodeBody keeps whatever src.getBytes returns, EncodeBody
 * appends it unchanged, and PrintBody shows it as hex. The two pairs of accessors,
 * getBytes/setBytes and getValue/setValue, read and write the same field, and both setters call
 * updated.
 */
using System.Text;

namespace CSPLibNET2
{
    /// <summary>
    /// Holds a body as raw bytes without interpretation.
    /// </summary>
    public class AnyToken : Token, Interface.ByteStorage
    {
        public byte[] value;
        public AnyToken()
        {
        }
        protected internal AnyToken(AnyToken a)
            : base(a)
        {
        }
        /// <summary>
        /// Goes through the protected copy constructor, which hands the source token to the Token
        /// base.
        /// </summary>
        public override object Clone()
        {
            return new AnyToken(this);
        }
        public override void DecodeBody(bytesource src)
        {
            this.value = src.getBytes();
        }
        public override void EncodeBody(bytesink buf)
        {
            buf.append(this.value);
        }
        public override void PrintBody(
          StringBuilder buf,
          string indent
        )
        {
            buf.Append(Codec.toHexString(this.value));
        }
        public byte[] getBytes()
        {
            return this.value;
        }
        public void setBytes(byte[] v)
        {
            // Marks the token changed so its encoding is rebuilt.
            this.value = v;
            this.updated();
        }
        public byte[] getValue()
        {
            return this.value;
        }
        public void setValue(byte[] v)
        {
            // Has the same effect as setBytes, including the updated call.
            this.value = v;
            this.updated();
        }
        public static AnyToken factory = new AnyToken();
    }
}
