/*
 * Builds, signs and checks a basic OCSP response as nested ASN.1 sequences wired up in the
 * constructor. SetSignature chooses the responder ID, then signs the encoding of tbsResponseData,
 * so it must run after the response fields are set. VerifySignature checks that same encoding
 * against a given certificate or a matching one from certs.
 */
using System;

namespace CSPLibNET2
{
	/// <summary>
	/// Basic OCSP response syntax:
	/// key identification mode MUST is imByKeyId
	/// CSPLibNET Framework
	/// File created on 31.08.2004 13:48:40
	/// </summary>

	public class BasicOCSPResponse : Constructed
	{
		public Sequence basicOCSPResponse = new Sequence();
		public Sequence tbsResponseData = new Sequence();
		public ShortInteger version = new ShortInteger();
		public Choice responderID = new Choice();
		public RDNSequence byName = new RDNSequence();
		public OctetString byKey = new OctetString();
		public Time producedAt = new Time();
		public Sequence responses = new Sequence();
		public ObjectTokenList extensions = new ObjectTokenList();
		public ObjectToken signatureAlg = new ObjectToken();
		public BitString signature = new BitString();
		public Sequence certs = new Sequence();
		public bool includeCert = true;
		public bool includeVersion = true;
		public IdentificationMode signerIdent = IdentificationMode.imByKeyId;
		public static BasicOCSPResponse factory = new BasicOCSPResponse();
		private BasicOCSPResponse()
			: base()
		{
			IN(4);
			add(basicOCSPResponse);
			basicOCSPResponse.add(tbsResponseData).
				add(signatureAlg.NoParams()).
				add(signature).
				add(EXPLICIT(0x80, certs.of(Certificate.factory).optional()).optional());
			tbsResponseData.add(EXPLICIT(0x80, version.optional()).optional()).
				add(responderID.add(EXPLICIT(0x81, byName)).
				add(EXPLICIT(0x82, byKey))).
				add(producedAt).
				add(responses.of(SingleResponse.factory)).
				add(EXPLICIT(0x81, extensions.optional()).optional());
			version.value = 1;
		}
		public void SetSignature(PrivateKeyInfo sk, Certificate signer)
		{
			certs.clear();
			if (signer != null)
			{
				certs.add((Token)copy(signer));
			}
			// The subject name is used only in serial-number mode with a signer; otherwise the key
			// ID from sk is used. Select indexes follow the order the alternatives were added in
			// the constructor: 0 is byName, 1 is byKey.
			if (signerIdent == IdentificationMode.imBySerialNumber && signer != null)
			{
				byName.CopyFrom(signer.subject);
				responderID.select(0);
			}
			else
			{
				byKey.value = sk.getPublicKeyId();
				responderID.select(1);
			}
			// Without a signer certificate the key's own algorithm is used.
			ObjectToken keyAlg = signer != null ? signer.publicKeyOID : sk.alg;
			signatureAlg.CreateObject(keyAlg.getoid());
			try
			{
				// The responder ID is set before this encoding, so it is covered by the signature.
				Byte[] toSign = tbsResponseData.EncodeByteArray();
				signature.value = sk.EvalDataSign(toSign, keyAlg, null);
			}
			catch (Exception e)
			{
				throw new CryptoLibException(2013, "BasicOCSPResponse.SetSignature: " + e);
			}
		}
		public bool VerifySignature(Certificate signer)
		{
			if (signer != null)
				return signer.pkinfo.VerifyDataSign(tbsResponseData.getEncoded(), signature.value, signatureAlg, null);
			for (int i = 0; i < certs.count(); i++)
			{
				Certificate c = (Certificate)certs.at(i);
				if (c != null)
				{
					// Certificates whose subject or key ID does not match the selected responder
					// ID are skipped. The first match decides, and its result is returned even
					// when it is false.
					if (responderID.index == 0 && !byName.EqualsTo(c.subject))
					{
						continue;
					}
					else if (responderID.index == 1 && !equals(byKey.value, c.getSubjectKeyId()))
					{
						continue;
					}
					else if (responderID.index == -1)
					{
						// With no responder ID selected, the search ends without a signer.
						break;
					}
					return c.pkinfo.VerifyDataSign(tbsResponseData.getEncoded(), signature.value, signatureAlg, null);
				}
			}
			// Reached when certs is empty or no certificate matches.
			throw new ENoInfo("BasicOCSPResponse.VerifySignature: can't find signer. ");
		}
		public static string getoid()
		{
			return "1.3.6.1.5.5.7.48.1.1";
		}
		public override Object Clone()
		{
			return new BasicOCSPResponse();
		}
	}
}
