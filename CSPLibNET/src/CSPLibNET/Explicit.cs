/*
 * Wraps another token in an explicit tag: the outer tag is the expected tag with 0x20, the BER
 * constructed bit, and its body is the inner token's full encoding. Optional and updated state is
 * read from and written to the inner token, so the wrapper is encoded, printed or skipped together
 * with it.
 */
using System;
using System.Text;

namespace CSPLibNET2
{
    public class Explicit : Token
    {
        public Token inner = null;
        public Explicit(int tagexpected, Token _inner)
        {
            inner = _inner;
            if (inner.isoptional() == true)
            {
                // base.optional is used because optional is overridden below to forward to the
                // inner token.
                base.optional();
            }
            @in(tagexpected | 0x20);
        }
        public override Object Clone()
        {
            return new Explicit(tagfilter(), (Token)inner.Clone());
        }
        public override void DecodeBody(bytesource src)
        {
            inner.Decode(src);
            // The body must hold exactly one inner token; any bytes left after it raise EDecode.
            if (!src.eof())
            {
                throw new EDecode(src, "more data left in Explicit token");
            }
        }
        public override void Encode(bytesink buf)
        {
            // An optional inner token that was never set or decoded produces no bytes at all, tag
            // included.
            if (!isoptional() || isupdated())
            {
                bytesink bytes = new bytesink();

                inner.Encode(bytes);
                putBody(buf, bytes);
            }
        }
        public override void Print(StringBuilder buf, string indent)
        {
            if (!isoptional() || isupdated())
            {
                buf.Append(Codec.GetASNTagName(hastag));
                buf.Append(" EXPLICIT ");
                inner.Print(buf, indent);
            }
        }
        public override Token optional()
        {
            inner.optional();
            return this;
        }
        public override Token updated()
        {
            inner.updated();
            return this;
        }
        public override bool isoptional()
        {
            return inner.isoptional();
        }
        public override bool isupdated()
        {
            return inner.isupdated();
        }
    }
}
