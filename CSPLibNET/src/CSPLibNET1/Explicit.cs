using System;
using System.Text;

namespace CSPLibNET1
{
	/// <summary> Tags that wrap another token (Explicit tags)
	/// 
	/// [UNIVERSAL 16] Contents of type
	/// [UNIVERSAL 17] Contents of type
	/// 
	/// [...] Explicit x
	/// 
	/// An explicitly tagged object has two tags
	/// one inner tag and one outer tag, this class deals with the outer tag
	/// and leaves the nested object as is, it can be replaced by any object
	/// that implements Token interface, which indicates that the contents of
	/// this tagged object.<br></br><br></br>
	/// 
	/// <b>NOTES</b> For the creation of an Explicit tag we need the outer
	/// explicit wrapper tag, and the contents.
	/// 
	/// @see Token
	/// 
	/// 
	/// </summary>
    public class Explicit : Token
    {
        /// <summary> A explicit tag contains one inner tag, nested inside the outer tag.
        /// This variable contains the inner (nested) tag.
        /// </summary>
        public Token inner = null;

        public Explicit(int tagexpected, Token _inner)
        {
            inner = _inner;
            // The optional and updated flags live only on the inner token, so the wrapper and the
            // wrapped token always report the same state.
            if (inner.isoptional()) optional();
            // The outer tag of an explicit wrapper is always constructed, so bit 0x20 of the
            // identifier is set here whatever tag number the caller passes.
            IN(tagexpected | 32);
        }

        /// <summary>
        /// Returns deep copy of this Explicit object.
        /// </summary>
        ///<returns>Cloned <code>Explicit</code> instance </returns>
        public override System.Object Clone()
        {
            // The inner token is cloned too, so the copy and the original never share decode or
            // update state.
            return new Explicit(tagfilter(), (Token)inner.Clone());
        }

        public override void DecodeBody(bytesource src)
        {
            inner.Decode(src);
            // The body must hold exactly one inner token; trailing bytes make decoding fail.
            if (!src.eof()) throw (new Codec.EDecode(src, "more data left in Explicit token"));
        }

        public override void Encode(bytesink buf)
        {
            // An optional field that was never set writes nothing and prints nothing.
            if ((!isoptional()) || (isupdated()))
            {
                bytesink b = new bytesink();
                // The inner encoding is collected in its own sink so it can be handed to putBody
                // whole as the outer body.
                inner.Encode(b);
                putBody(buf, b);
                return;
            }
        }

        public override void Print(System.Text.StringBuilder buf, System.String indent)
        {
            if ((!isoptional()) || (isupdated()))
            {
                buf.Append(Codec.GetASNTagName(hastag));
                buf.Append(" EXPLICIT ");
                inner.Print(buf, indent);
                return;
            }
        }

        public Token optional()
        {
            inner.optional();
            return this;
        }

        public Token updated()
        {
            inner.updated();
            return this;
        }

        public bool isoptional()
        {
            return inner.isoptional();
        }

        public bool isupdated()
        {
            return inner.isupdated();
        }
    }
}
