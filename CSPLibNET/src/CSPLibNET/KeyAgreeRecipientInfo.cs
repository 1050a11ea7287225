/*
 * Lays out a key-agreement recipient as an ASN.1 sequence of five parts: a version, an explicitly
 * tagged originator choice, an optional ukm, the encryption algorithm and a list of encrypted
 * keys.
 */
namespace CSPLibNET2
{
	public class KeyAgreeRecipientInfo : Sequence
	{
		public ShortInteger version = new ShortInteger();

		public Choice originator = new Choice();
		public IssuerAndSerialNumber issuerAndSerialNumber = new IssuerAndSerialNumber();
		public OctetString subjectKeyIdentifier = new OctetString();
		public PublicKeyInfo originatorKey = new PublicKeyInfo();

		public OctetString ukm = new OctetString();
		public ObjectToken encrAlg = new ObjectToken();
		public Sequence keys = new Sequence();

		//------------------------------------------
		public KeyAgreeRecipientInfo()
		{
			add(version);
			// The originator is a [0] EXPLICIT choice of three forms: issuer and serial number, a
			// [0] IMPLICIT key identifier, or a constructed [1] IMPLICIT public key info (161 is
			// 0xA1).
			add(Token.EXPLICIT(128, originator.add(issuerAndSerialNumber).add(Token.IMPLICIT(128, subjectKeyIdentifier)).add(Token.IMPLICIT(161, originatorKey))));
			// The ukm is explicitly tagged [1] and optional: it is encoded once set or decoded.
			add(Token.EXPLICIT(129, ukm.optional()));
			add(encrAlg);
			// keys is a sequence whose items use RecipientEncryptedKey.factory as their prototype.
			add(keys.of(RecipientEncryptedKey.factory));
		}

		//------------------------------------------
		public override System.Object Clone()
		{
			return new KeyAgreeRecipientInfo();
		}


		public static KeyAgreeRecipientInfo factory = new KeyAgreeRecipientInfo();
	}
}
