/*
 * Encodes and decodes the content part of a CMS ContentInfo, whose body under tag 160 holds
 * contenttoken. In this class content starts null; once it is set, Decode and Encode route through
 * that typed object instead of the raw token bytes. Plain data is carried as an octet string.
 * getBytes and setBytes move between the typed object and raw bytes. getObject and getName are
 * virtual, and getObject throws here.
 */
using System;
using System.Text;

namespace CSPLibNET1
{
/*
    ContentInfo {oid} ::= SEQUENCE {
 contentType ContentType ({oid}),
 content [0] EXPLICIT {oid}.&Type ...}
where {oid} represents a specific object identifier defined in a
specification that itself implements Abstract Syntax Notation One
(ASN.1) and represents the content of type {oid}
*/
    public class CMSContent : Codec, StoreOid, ByteStorage
    {
        /// <summary>
        /// OID strings for the CMS content types, all built on one shared prefix.
        /// </summary>
        public static string 
            CMS = "1.2.840.113549.1.7.",
            dataOID = CMS+"1",
            signedDataOID = CMS+"2",
            envelopedDataOID = CMS+"3",
            signedAndEnvelopedData = CMS+"4",
            digestedData = CMS+"5",
            encryptedData = CMS+"6";

        public static CMSContent factory = new CMSContent();

        protected string oid;
        protected Token content = null;
        public    AnyToken contenttoken = new AnyToken();
        public bool useCMS = false;

        public CMSContent( )
        { }
    	
    	public CMSContent(byte[] data) : this()
    	{ oid = dataOID; contenttoken.IN(Codec.OCTETSTRING); contenttoken.value = data;  }

        public static string getoid() { return dataOID; }
        public override Object Clone() { return new CMSContent(); }
        public virtual CMSContent getObject()
        { 
            throw new CryptoLibException(2110, 
                    "Can't get incapsulated CMSContent from CMS " + getName () );
        }

        public override bytesource Decode(bytesource src)
        { 
            // Decoding contenttoken from a copy of s keeps s at its position for the second read.
            // Typed content is decoded from what contenttoken.Decode returns when the token was an
            // OCTET STRING, otherwise from s itself.
            bytesource s = new Token().IN(160).Decode(src);
            bytesource cs = contenttoken.Decode(new bytesource(s));
            if (content!=null) 
            {
              if (contenttoken.hastag==Codec.OCTETSTRING) 
               {
               return content.Decode(cs);
               }
              else 
               {
               return content.Decode(s);
               } 
            }
            else return cs;
        }

        public override void Encode(bytesink buf)
        { 
            Token body = new Token();
            body.IN(160);
            bytesink bs = new bytesink();
            // Typed content is encoded first, and contenttoken.value keeps that encoding. It is
            // wrapped in an octet string when the token already has that tag or useCMS is set;
            // otherwise the raw encoding becomes the body.
            if (content!=null) {
                content.Encode(bs);
                contenttoken.value = bs.getBytes(); 
                if (contenttoken.hastag==Codec.OCTETSTRING || useCMS) {bs = new bytesink(); contenttoken.IN(Codec.OCTETSTRING).Encode(bs); }
                }
            else contenttoken.Encode(bs);
            body.putBody(buf, bs);
        }
    	
        public void setOID(string _oid) { oid = _oid; }
        public string getOID() { return oid; }
        public byte[] getBytes()
        { 
            if (content!=null)
            {
                // Re-encodes typed content so the returned bytes reflect its current state. Encode
                // errors become CryptoLibException.
                try { contenttoken.value = content.EncodeByteArray(); }
                catch (Codec.EEncode e) { throw new CryptoLibException("CMSContent.getBytes: " + e); }
            }
            return contenttoken.value; 
        }

        public void setBytes(byte[] value) 
        { content = null; contenttoken.value = value; contenttoken.IN(Codec.OCTETSTRING); }

        public virtual string getName()
        { return "Data"; }

        public override void Print(StringBuilder buf, String indent)
        { 
            buf.Append (getName())
            	.Append (" ");
            
                if (content!=null) content.Print(buf, indent);
                else contenttoken.Print(buf, indent);
        }
    };
}
