/*
 * Models the EncryptedContentInfo sequence: a content type, an encryption algorithm and an
 * optional, implicitly tagged octet string holding the encrypted content.
 */
namespace CSPLibNET2 {
	public class EncryptedContentInfo : Sequence {
		// EncryptedContentInfo
		public ObjectIdentifier type = new ObjectIdentifier(); // OBJECT IDENTIFIER
		
		public ObjectToken encrAlg = new ObjectToken(); // ObjectToken
		
		public OctetString encrContent = new OctetString(); // OCTET STRING
		
		public EncryptedContentInfo()
		{
			add(type); // contentType
			add(encrAlg); // contentEncryptionAlgorithm
			// The encrypted content may be absent, and its own tag is replaced by the implicit
			// one.
			add(Token.IMPLICIT(128, encrContent.optional())); // encryptedContent				
		}

		// -- Methods
		public override object Clone()
		{
			// Clone returns a new, empty instance and does not copy the field values.
			return new EncryptedContentInfo();
		}

		public static EncryptedContentInfo factory = new EncryptedContentInfo(); // factory		
	}
}
