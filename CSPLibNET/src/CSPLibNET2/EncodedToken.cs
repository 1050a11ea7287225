/*
 * Reads and writes a token whose subclass handles its own header. Decode hands DecodeBody a span
 * that starts at the tag byte rather than at the body. Encode lets EncodeBody write the whole
 * encoding, with no tag or length added here.
 */
namespace CSPLibNET2
{
	using System;

	public class EncodedToken : AnyToken 
	{
		public EncodedToken()
		{
		}

		protected EncodedToken(EncodedToken a) : base(a)
		{
		}
	
		public EncodedToken(byte[] encodedValue)
		{
			value=encodedValue;
		}

		public override object Clone()
		{
			return new EncodedToken(this);
		}	
		
		public override bytesource Decode(bytesource src)
		{
			try
			{
				if (isoptional() && (src.eof() || ! tagExpected(src.peek())))
				{				
					optional();
					return  new bytesource();
				}
				updated();
				bytesource startadr = new bytesource(src);
				bytesource body = getBody(src);
				if (!tagExpected(hastag)) throw (new ENoToken(body,hastag,tag));
				// startadr was copied before getBody advanced src, so this span begins at the tag
				// byte instead of at the body.
				bytesource encoded = new bytesource(startadr,0,src.length()+src.offset() - startadr.offset());
				DecodeBody(encoded);
				return  body;
			}
			catch (Exception e) 
			{ 
				throw (new EDecode(src,"in "+this.GetType().Name+" "+GetASNTagName(hastag)+" after \n"+e.ToString()));
			}
		}

		public override void Encode(bytesink buf)
		{
			try 
			{
				if (!isoptional() || isupdated()) 
				{
					EncodeBody(buf);
				}
			} 
			catch (Exception e) { throw (new EEncode(GetASNTagName(hastag)+", "+e.ToString())); }
		}
    }
}
