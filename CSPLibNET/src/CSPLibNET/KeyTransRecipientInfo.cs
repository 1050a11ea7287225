/*
 * Describes a key-transport recipient as a version, a recipient identifier choice, an algorithm
 * and an encrypted key. Import fills all four from a recipient certificate.
 */
using System;

namespace CSPLibNET2
{
	public class KeyTransRecipientInfo : Sequence
	{
		public ShortInteger version = new ShortInteger();

		public Choice rid = new Choice();
		public IssuerAndSerialNumber issuerAndSerialNumber = new IssuerAndSerialNumber();
		public OctetString subjectKeyIdentifier = new OctetString();

		public ObjectToken encrAlg = new ObjectToken();
		public OctetString encryptedKey = new OctetString();

		//------------------------------------------
		public KeyTransRecipientInfo()
		{
			add(version);
			add(rid.add(issuerAndSerialNumber).add(Token.IMPLICIT(128, subjectKeyIdentifier)));
			add(encrAlg);
			add(encryptedKey);
		}

		public override System.Object Clone()
		{
			return new KeyTransRecipientInfo();
		}

		//------------------------------------------
		public void Import(byte[] key, Certificate recipient)
		{
			version.value = 2;
			// Version 2 goes with identifying the recipient by subject key identifier rather than
			// by issuer and serial number, and the next step fills that identifier.
			rid.select(1);
			subjectKeyIdentifier.value = Utils.getCopy(recipient.getSubjectKeyId());
			encrAlg.CopyFrom(recipient.pkinfo.alg);
			// The key is encrypted with the recipient certificate's public key info, which is also
			// where encrAlg comes from.
			encryptedKey.value = recipient.pkinfo.EncryptKey(key);
		}
	}
}
