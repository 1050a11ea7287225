/*
 * Reads and writes DER tag-length-value tokens with one-byte tags. Decode reads the tag and length
 * through getBody, checks the tag against tag and mask, and passes the body to the overridable
 * DecodeBody. Encode has EncodeBody fill a scratch sink, then putBody adds the tag and length in
 * front. An optional token that is absent on decode is marked skipped and is left out of Encode
 * and Print.
 */
namespace CSPLibNET2
{
       
    using System;
    using System.Text;

	public class Token : Codec 
	{

		/// <summary>
		/// Bits in flags: fOptionalSkipped stays set from optional() until updated() clears it, so
		/// present and isupdated are false for an optional token not yet filled.
		/// </summary>
		public static int fOptional = 1;
		public static int fOptionalSkipped = 2;
		public static int fNoHeader = 8;

		public byte hastag = 0;
		public byte tag = 0;
		public byte mask = 0;
		public byte flags = 0;
		public byte unused = 0;


		public Token(Token a)  
		{
			hastag = a.hastag;
			tag=a.tag;
			mask = a.mask;
			flags = a.flags;
			unused = a.unused;
		}

		public override object Clone()
		{
			return new Token(this);
		}
		
		public Token() 
		{
		}


		public  bytesource getBody(bytesource bt)
		{
			hastag = bt.get();
			int len = decodeLength(bt);
			if (len<0) throw (new EDecode(bt,"indefinite length - conflict with DER!"));
			// For a BIT STRING the first content byte counts unused bits; it is kept in unused and
			// taken off the length, so length 5 leaves a 4-byte body.
			if (hastag==0x03 /*BITSTRING*/) 
			{
				unused = bt.get();
				len--;
			}
			return  bt.get(len);
		}

		public void putBody(bytesink buf, bytesink body)
		{
			buf.append(hastag);
			if (hastag==0x03 /*BITSTRING*/)
			{
				encodeLength(buf,body.length()+1);
				buf.append(unused);
			}
			else encodeLength(buf,body.length());
			buf.append(body);
		}
		
		public virtual bool tagExpected(byte trytag)
		{
			// With mask 0xFF the tag must match exactly, and cleared mask bits are ignored.
			return ( (tag & mask) == (trytag & mask) );
		}

		public virtual void DecodeBody(bytesource src)
		{

		}

		public virtual void EncodeBody(bytesink buf)
		{

		}

		public virtual void PrintBody(StringBuilder buf, string indent) 
		{ 
			buf.Append("?");
		}

		public override bytesource Decode(bytesource src)
		{
			try
			{
				int offset = src.offset();
				// A missing optional token consumes nothing and returns an empty source instead of
				// failing.
				if (isoptional() && (src.eof() || ! tagExpected(src.peek())))
				{				
					optional();
					return  new bytesource();
				}
				updated();
				bytesource body = getBody(src);
				if (!tagExpected(hastag)) throw (new ENoToken(body,hastag,tag));
				DecodeBody(body);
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
					bytesink body = new bytesink();
					EncodeBody(body);
					putBody(buf,body);
				}
			} 
			catch (Exception e) { throw (new EEncode(GetASNTagName(hastag)+", "+e.ToString())); }
		}

		public override void Print(StringBuilder buf, string indent)
		{
			if (!isoptional() || isupdated()) 
			{
				if ((flags & fNoHeader) == 0 ) buf.Append(GetASNTagName(hastag) + " ");
				PrintBody(buf,indent);
			}
		}

		/// <summary>
		/// Counts the significant bytes of value, e.g. 300 (0x012C) gives 2.
		/// </summary>
		private static int BytePrecision(int value)
		{
			int i;
			for (i=4;i>0;i--)
				if (((value >> ((i-1) * 8))) != 0) break;
			return i;
		}

		public  static int decodeLength(bytesource bt)
		{
			byte length = bt.get();
			// Short form is a byte below 0x80. In long form the low seven bits count the length
			// bytes that follow, so 0x82 0x01 0x2C gives 300.
			if ((length & 0x80)==0) return length;
			else
			{
				int bc = length & 0x7F;
				if (bc==0) return -1; //not DER encoding!
				int result = 0;
				while (bc-->0)
				{ 
					// Throws before a shift would pass 24 bits, which limits lengths to three
					// significant bytes.
					if (result>>16!=0) throw (new EDecode(bt,"length overflow!"));
					result = result<<8 | bt.get() & 0xFF;
				}
				return result;
			}
		}

		public static void encodeLength(bytesink bt, int length)
		{
			if (length<=127) bt.append( (byte)length );
			else 
			{
				bt.append ( (byte) (BytePrecision(length) | 0x80) );
				for (int bc = BytePrecision(length); bc>0; bc--)
					bt.append ( (byte)(length >> ((bc-1) * 8)) );
			}
		}

		public static Token IMPLICIT(int tagexpected, Token t)
		{
			return t.IN(tagexpected);
		}

		public static Token EXPLICIT(int tagexpected, Token t)
		{
			return new Explicit(tagexpected,t);
		}

		public Token IN(int tagfilter)
		{
			this.hastag = this.tag = (byte)(tagfilter & 0xFF);
			// If the filter has checkNONE bits set, its second byte becomes the mask; tagfilter
			// packs the tag and mask back into this layout.
			mask = (byte)( ((tagfilter & checkNONE)!=0)?((tagfilter>>8) &0xFF):0xFF);
			return this;
		}

		public int tagfilter()
		{
			return tag | (mask<<8);
		}

        public Token optional()
        {
            flags |= (byte)(fOptional | fOptionalSkipped);
            return this;
        }

        public Token updated()
        {
            flags &= unchecked((byte)~fOptionalSkipped);
            return this;
        }

        public bool isoptional()
        {
            return (flags & fOptional) != 0;
        }

        public bool present()
        {
            return (flags & fOptionalSkipped) == 0;
        }

        public bool isupdated()
        {
            return (flags & fOptionalSkipped) == 0;
        }
    }
}
