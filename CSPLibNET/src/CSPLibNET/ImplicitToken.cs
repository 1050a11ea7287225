/*
 * Wraps another token under a replacement tag. Body decoding, encoding and printing are passed to
 * the inner token. The optional and updated flags are read from and set on the inner token, so
 * marking either object affects both.
 */
namespace CSPLibNET2
{
	public class ImplicitToken : Token
	{
		public Token inner;

		//------------------------------------------
		public ImplicitToken(int tagexpected, Token _inner)
		{
			inner = _inner;
			if (inner.isoptional())
			{
				// Calls base.optional() because the overridden optional() only forwards to inner,
				// which is already optional.
				base.optional();
			}
			@in(tagexpected);
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			// tagfilter() supplies the tag this wrapper was built with, and the inner token is
			// cloned as well.
			return new ImplicitToken(tagfilter(), (Token)inner.Clone());
		}

		//------------------------------------------
		public override void DecodeBody(bytesource src)
		{
			inner.DecodeBody(src);
		}

		//------------------------------------------
		public override void Encode(bytesink buf)
		{
			// An optional wrapper whose inner token was never updated writes nothing. Otherwise
			// the inner body is encoded into a scratch sink and written under this token's tag.
			if (!isoptional() || isupdated())
			{
				bytesink s = new bytesink();
				inner.EncodeBody(s);
				putBody(buf, s);
			}
		}

		//------------------------------------------
		public override void Print(System.Text.StringBuilder buf, string indent)
		{
			if (!isoptional() || isupdated())
			{
				buf.Append(Codec.GetASNTagName(hastag));
                buf.Append(" IMPLICIT ");
				inner.Print(buf, indent);
			}
		}

		//------------------------------------------
		public override Token optional()
		{
			inner.optional();
			return this;
		}

		//------------------------------------------
		public override Token updated()
		{
			inner.updated();
			return this;
		}

		//------------------------------------------
		public override bool isoptional()
		{
			return inner.isoptional();
		}

		//------------------------------------------
		public override bool isupdated()
		{
			return inner.isupdated();
		}
	}
}
