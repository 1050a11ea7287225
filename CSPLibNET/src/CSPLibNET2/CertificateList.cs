/*
 * Holds an X.509 certificate revocation list as an ASN.1 sequence of tbsCertList, signature
 * algorithm and signature bits; the constructor wires the to-be-signed fields into tbsCertList in
 * schema order. SetSignature and VerifySignature both work on the encoding of tbsCertList at call
 * time, so its fields must be filled before signing. toUACRL reads the decoded fields and
 * extensions into a UACRL, turning byte values into hex strings. CertListEntry describes one
 * revoked certificate inside revokedCertificates.
 */
using System;

namespace CSPLibNET2
{
	// CertificateList  ::=  SEQUENCE  {
	//          tbsCertList          TBSCertList,
	//          signatureAlgorithm   SignatureAlgorithmIdentifier,
	//          signatureValue       BIT STRING  }
 
	// TBSCertList  ::=  SEQUENCE  {
	//          version                 Version OPTIONAL,
	//                               -- if present, MUST be v2
	//          signature               SignatureAlgorithmIdentifier,
	//          issuer                  Name,
	//          thisUpdate              Time,
	//          nextUpdate              Time OPTIONAL,
	//          revokedCertificates     SEQUENCE OF SEQUENCE  {
	//                   userCertificates         UserCertificate,
	//                   revocationDate           Time,
	//                   crlEntryExtensions       Extensions OPTIONAL
	//                                         -- if present, MUST be v2
	//                                         }  OPTIONAL,
	//          crlExtensions           [0] EXPLICIT Extensions OPTIONAL
	//                                         -- if present, MUST be v2
	//                                         } 

	public class CertificateList: Sequence
	{
		public Sequence
			tbsCertList = new Sequence();
		public ShortInteger
			version = new ShortInteger();
		public ObjectToken
			publicKeyOID = new ObjectToken();
		public RDNSequence
			issuer = new RDNSequence();				
		public Time
			thisUpdate = new Time(false);
		public Time
			nextUpdate = new Time(false);
		public Sequence
			revokedCertificates = new Sequence();
		public ObjectTokenList
			extensions = new ObjectTokenList();
		public ObjectToken
			signatureAlg = new ObjectToken();
		/// <summary>
		/// Private: written by SetSignature and read by VerifySignature.
		/// </summary>
		private	BitString
			signature = new BitString();

		public CertificateList() {
			tbsCertList
				.add(version)
				.add(publicKeyOID.NoParams())
				.add(issuer)
				.add(thisUpdate)
				.add(nextUpdate.optional())
				.add(revokedCertificates.of(CertListEntry.factory).optional())
				.add(Token.EXPLICIT(TAG_CTX_PRIMITIVE+0, extensions.of(Certificate.ExtensionToken).optional()));
			// The outer sequence holds tbsCertList, the algorithm and the signature in this order,
			// which is also the decoding order.
			add(tbsCertList);
			add(signatureAlg.NoParams());
			add(signature);
			// Version starts at 0 until a decoded or assigned value replaces it.
			version.value = 0;
		}

		public override  object Clone() {
			return new CertificateList();
    }

		public static CertificateList factory = new CertificateList();

    public bool VerifySignature(Certificate issuer_cert)
    {
			// The issuer certificate's public key algorithm OID must equal this list's signature
			// algorithm OID exactly, or error 2302 is thrown before any verification.
			if (!equals(issuer_cert.publicKeyOID.getoid(), signatureAlg.getoid()))
				throw new CryptoLibException(2302, "CertificateList.VerifySignature: wrong signature algorithm");
			return issuer_cert.pkinfo.VerifyDataSign(tbsCertList.getEncoded(), signature.value, signatureAlg, null);
		}

		public void SetSignature(PrivateKeyInfo sk) {
			// Only signatureAlg, outside the signed bytes, is set here; publicKeyOID inside
			// tbsCertList keeps whatever value it had.
			signatureAlg.CreateObject(((Signer)sk.alg.getObject()).getSignerOID());
			try {
				// Any failure while signing is rethrown as error 2303 with the original message.
				signature.value = sk.EvalDataSign(tbsCertList.getEncoded(), signatureAlg, null);
			}
			catch (Exception x) {
				throw new CryptoLibException(2303, "CertificateList.SetSignature: " + x);
			}
		}

		public UACRL toUACRL()
		{
			UACRL crl = new UACRL();
			AuthorityKeyIdentifierExt akid = (AuthorityKeyIdentifierExt)extensions.get(AuthorityKeyIdentifierExt.getoid());
			if (akid != null)
				crl.keyIdentifier = toHexString(akid.id.value);
			CrlNumberExt crlNumber = (CrlNumberExt)extensions.get(CrlNumberExt.getoid());
			if (crlNumber != null)
				crl.serialNumber = toHexString(crlNumber.par.value);
			BaseCrlNumberExt baseCrlNumber = (BaseCrlNumberExt)extensions.get(BaseCrlNumberExt.getoid());
			if (baseCrlNumber != null)
				crl.baseSerialNumber = toHexString(baseCrlNumber.par.value);
			try
			{
				FreshestCRLExt freshest = (FreshestCRLExt)extensions.get(ExtOID(OID_FRESHEST_CRL_EXT));
				// Multiple full names are joined with ";", and decode failures become error 2104.
				if (freshest != null)
					crl.freshestCrl = freshest.getFullNames(";");
			}
			catch (EDecode x)
			{
				throw new CryptoLibException(2104, "Certificate. Error decode FreshestCRLExt: " + x);
			}
			try
			{
				CRLDistributionPointsExt crldp = (CRLDistributionPointsExt)extensions.get(ExtOID(OID_CRL_DIST_POINTS_EXT));
				if (crldp != null)
					crl.crlDistributionPoints = crldp.getFullNames(";");
			}
			catch (EDecode x)
			{
				throw new CryptoLibException(2104, "Certificate. Error decode CRLDistributionPointsExt: " + x);
			}
			try
			{
				InfoAccessExt iae = (InfoAccessExt)extensions.get(AuthorityInfoAccessOID);
				if (iae != null)
				{
					// Only the first CA issuers access description is read, and it is kept only
					// when it is a URI.
					GeneralName gn = iae.get(ad_caIssuersOID, 0);
					if (gn.gettype() == GeneralName.GN_uniformResourceIdentifier)
					{
						crl.issuerCertLocation = gn.getString();
					}
				}
			}
			catch (EDecode x)
			{
				throw new CryptoLibException(2104, "Certificate. Error decode AuthorityInfoAccess: " + x);
			}
			crl.issuer = Certificate.getUASubjectInfo(issuer);
			crl.thisUpdate = thisUpdate.value;
			crl.nextUpdate = nextUpdate.value;
			// The array has one slot per entry, and a null entry leaves its slot null.
			crl.revokedCertArray = new UARevokedCert[revokedCertificates.count()];
			for (int i=0; i<revokedCertificates.count(); i++) {
				CertListEntry e = (CertListEntry)revokedCertificates.at(i);
				if (e != null)
				{
					UARevokedCert c = new UARevokedCert();
					c.serialNumber = toHexString(e.userCertificates.value);
					c.revocationDate = e.revocationDate.value;
					CrlReasonsExt reason = (CrlReasonsExt)e.extensions.get(CrlReasonsExt.getoid());
					if (reason != null)
						c.crlReason = (int)reason.par.value;
					SubjectKeyIdentifierExt subjectKeyIdentifier = (SubjectKeyIdentifierExt)e.extensions.get(SubjectKeyIdentifierExt.getoid());
					if (subjectKeyIdentifier != null)
						c.subjectKeyIdentifier = toHexString(subjectKeyIdentifier.id.value);
					InvalidityDateExt invalidityDate = (InvalidityDateExt)e.extensions.get(InvalidityDateExt.getoid());
					if (invalidityDate != null)
						c.invalidityDate = invalidityDate.par.value;
					crl.revokedCertArray[i] = c;
				}
			}
			return crl;
		}
	}

	public class CertListEntry: Sequence
	{
		public UaSerialNumber
			userCertificates = new UaSerialNumber();
		public Time
			revocationDate = new Time(false);
		public ObjectTokenList
			extensions = new ObjectTokenList();
		/// <summary>
		/// Holds the serial number, the revocation date and optional per-entry extensions, decoded
		/// in this order.
		/// </summary>
		public CertListEntry() {
			add(userCertificates);
			add(revocationDate);
			add(extensions.optional());
		}

		public override  object Clone() {
			return new CertListEntry();
    }

		public static CertListEntry factory = new CertListEntry();
	}
}
