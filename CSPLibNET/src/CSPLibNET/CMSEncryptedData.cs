/*
 * Builds its inherited content as a sequence of version, encryptedContentInfo and an optional
 * implicitly tagged unprotectedAttrs list, so CMSContent's Decode and Encode process these fields
 * through the outer content wrapper.
 */
using CSPLibNET2;

namespace CSPLibNET2
{
    public class CMSEncryptedData : CMSContent
    {
        public byte[] encrKey;


        // [P7] EncryptedData

        public Sequence  contentseq =new Sequence();
        public ShortInteger version	= new ShortInteger();
        public EncryptedContentInfo  encryptedContentInfo = new EncryptedContentInfo();
        public ObjectTokenList unprotectedAttrs =new ObjectTokenList();
    
        public CMSEncryptedData()
        {
            this.content = this.contentseq;
            this.contentseq.@add(this.version);
            this.contentseq.@add(this.encryptedContentInfo);
            // The attributes list is optional and implicitly tagged, so it is written only when
            // present.
            this.contentseq.@add(Token.IMPLICIT(73601, this.unprotectedAttrs.optional()));
        }

        public static new string getoid() 
        {
	        return CMSContent.encryptedData;
	    }

        public override object Clone() 
        {
        return new CMSEncryptedData();
        }

    }
}
