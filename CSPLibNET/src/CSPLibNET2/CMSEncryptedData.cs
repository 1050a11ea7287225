/*
 * Models CMS EncryptedData. The constructor builds a sequence of version, encrypted content info
 * and optional implicit [1] unprotected attributes, and makes it the content that CMSContent
 * encodes and decodes.
 */
namespace CSPLibNET2
{
	// EncryptedData ::= SEQUENCE {
	// 				version CMSVersion,
	// 				encryptedContentInfo EncryptedContentInfo,
	// 				unprotectedAttrs [1] IMPLICIT UnprotectedAttributes OPTIONAL }

	public class  CMSEncryptedData : CMSContent
	{
		public byte[] encrKey;
		
		public Sequence
			contentseq = new Sequence();
		public ShortInteger
			version = new ShortInteger();
		public EncryptedContentInfo
			encryptedContentInfo = new EncryptedContentInfo();
		public ObjectTokenList
			unprotectedAttrs = new ObjectTokenList();

		public CMSEncryptedData() {
			content = contentseq;
			contentseq.add(version)
				.add(encryptedContentInfo)
				.add(Token.IMPLICIT(TAG_CTX_PRIMITIVE+1,unprotectedAttrs.optional()));
		}

		public static string getoid() {
			return CMSContent.encryptedData;
		}

		public override  object Clone() {
			// Returns an empty instance, not a copy.
			return new CMSEncryptedData();
    }
	
		
	}
}
