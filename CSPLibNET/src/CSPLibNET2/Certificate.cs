/*
 * Models a certificate as an ASN.1 Sequence whose constructor adds the public fields as children,
 * in the order of the header comment. tbsCertificate is the part that is signed. SetSignature
 * signs its encoding with a private key, and VerifySignature checks that encoding against the
 * issuer certificate's public key, after first matching key identifiers and algorithm OIDs.
 * Extensions are looked up by OID to answer the key-identifier accessors and to flatten the
 * certificate into UASubjectInfo and UACertificateInfo. During that flattening, decode errors are
 * rethrown as CryptoLibException with numeric codes.
 */
using System;

namespace CSPLibNET2
{
/************************* Публічний ключ ******************************/
/*
	Certificate ::= SEQUENCE {
		tbsCertificate			TBSCertificate,
		signatureAlg			AlgorithmIdentifier,
		signatureValue			BIT STRING  }
	TBSCertificate ::= SEQUENCE {
		version			[0]		EXPLICIT Version OPTIONAL,
		serialNumber			CertificateSerialNumber,
		signature				AlgorithmIdentifier,
		issuer					Name,
		validity				 Validity,
		subject				 Name,
		subjectPublicKeyInfo	 SubjectPublicKeyInfo,
	[3]		EXPLICIT SEQUENCE OF Extension	OPTIONAL }
*/
	public class Certificate: Sequence
	{
		// --- members
		public Sequence				tbsCertificate = new Sequence();			// p+ - войдёт
		/// <summary>
		/// Wrapped in an explicit [0] tag (0x80) by the constructor.
		/// </summary>
		public ShortInteger			version = new ShortInteger();
		public UaSerialNumber		serialNumber = new UaSerialNumber();		// p+ - войдёт
		/// <summary>
		/// Sits at the signature AlgorithmIdentifier slot inside tbsCertificate. The accessors,
		/// EvalDataHash and VerifyDataSign use it as this certificate's key algorithm, and
		/// VerifySignature reads it from the issuer certificate.
		/// </summary>
		public ObjectToken			publicKeyOID = new ObjectToken();			// p+ - частично войдёт
		public RDNSequence			issuer = new RDNSequence();					// p+ - войдет
		public Time					notBefore = new Time();						// p+ - войдёт
		public Time					notAfter = new Time();						// p+ - войдёт
		public RDNSequence			subject = new RDNSequence();				// p+ - войдёт
		public PublicKeyInfo		pkinfo = new PublicKeyInfo();				// p+ - войдёт
		/// <summary>
		/// Wrapped in an explicit [3] tag (0x83); each element is built from ExtensionToken.
		/// </summary>
		public ObjectTokenList		extensions = new ObjectTokenList();			// p- - не войдёт
		/// <summary>
		/// The outer algorithm, outside tbsCertificate; SetSignature fills it from the signer's
		/// OID.
		/// </summary>
		public ObjectToken			signatureAlg = new ObjectToken();
		/// <summary>
		/// Written only by SetSignature and read only by VerifySignature.
		/// </summary>
		private BitString			signature = new BitString();

		/// <summary>
		/// Prototype passed to extensions.of, so that list elements are ObjectTokens created
		/// through Extension.factory.
		/// </summary>
		public static ObjectToken	ExtensionToken = new ObjectToken( Extension.factory);	// Extension
		public static Certificate	factory = new Certificate();

	// --- constructor(s)
		public Certificate()
		{
			// The add order fixes the element order of the sequence, so it must follow
			// TBSCertificate field by field.
			tbsCertificate
				.add(Token.EXPLICIT(0x80, version))
				.add(serialNumber)
				.add(publicKeyOID.NoParams())
				.add(issuer)
				.add(new Sequence().add(notBefore).add(notAfter)) // Validity
				.add(subject)
				.add(pkinfo)
				.add(Token.EXPLICIT(0x83, extensions.of(ExtensionToken)));
			add(tbsCertificate);
			add(signatureAlg.NoParams());
			add(signature);
		}

	// --- public properties (abstract Asn1 implementations)
		public override object Clone()
		{
			// Returns a new empty Certificate; no field values are carried over.
			return new Certificate();
		}

		// --- public operations
		public string GetPublicKeyOID()
		{
			return publicKeyOID.getoid();
		}

		public ObjectToken GetPublicKeyAlgorithm()
		{
			return publicKeyOID;
		}

		public byte[] getSubjectKeyId()
		{
			SubjectKeyIdentifierExt	skid = (SubjectKeyIdentifierExt)extensions.get(SubjectKeyIdentifierExt.getoid());
			// With no SubjectKeyIdentifier extension, falls back to a key ID taken from the public
			// key info.
			if (skid == null) return pkinfo.getKeyId();
			else return skid.id.value;
		}

		public byte[] getAuthorityKeyId()
		{
			AuthorityKeyIdentifierExt	akid = (AuthorityKeyIdentifierExt)extensions.get(AuthorityKeyIdentifierExt.getoid());
			// Returns null when there is no AKID extension. VerifySignature then skips the
			// identifier check, and SetSignature leaves the AKID alone.
			if (akid == null) return null;
			else return akid.id.value;
		}

		public void setAuthorityKeyId(byte[] keyid)
		{
			AuthorityKeyIdentifierExt	akid = (AuthorityKeyIdentifierExt)extensions.get(AuthorityKeyIdentifierExt.getoid());
			// put creates the extension when it is missing, so the assignment below always has an
			// entry to fill.
			if (akid == null) akid = (AuthorityKeyIdentifierExt)extensions.put(AuthorityKeyIdentifierExt.getoid());
			akid.id.value = keyid;
		}

		public byte[] EvalDataHash(byte[] message)
		{
			// Builds a fresh algorithm object from publicKeyOID. Only Signer algorithms are
			// accepted, and their parameters must validate against pkinfo's before the signer's
			// hasher runs.
			ObjectToken	alg = new ObjectToken();
			alg.CreateObject(publicKeyOID.getoid());

			if (alg.getObject() is Signer)
			{
				Signer	signer = (Signer)alg.getObject();
				if (signer.ValidateParameters(pkinfo.alg.getObject())) return	signer.getHasher().EvalHash(message);
				else throw new CryptoLibException("Certificate::EvalDataHash: invalid hash parameters");
			}
			else
			{
				throw new CryptoLibException("Certificate::EvalDataHash: unknown signature algorithm");
			}
		}

		public bool VerifyDataSign(byte[] message, byte[] sign)
		{
			return pkinfo.VerifyDataSign(message, sign, publicKeyOID, null);
		}

		public bool VerifySignature(Certificate issuer_cert)
		{
			// The identifiers are compared only when both certificates have one, and a mismatch
			// throws 2001.
			byte[]	issuer_id = issuer_cert.getSubjectKeyId(); 
			byte[]	authority_id = getAuthorityKeyId();
			if ((issuer_id != null) && (authority_id != null))
			{ // next condition only by AKID
				if (!Codec.equals(issuer_id, authority_id)) throw new CryptoLibException(2001, "Certificate.VerifySignature: improper issuer. Needs:" + Codec.toHexString(authority_id) + ", got:" + Codec.toHexString(issuer_id));
			}
			// The issuer's key algorithm must equal this certificate's outer signatureAlg,
			// otherwise 2002 is thrown.
			if (!Codec.equals(issuer_cert.publicKeyOID.getoid(), signatureAlg.getoid())) throw new CryptoLibException(2002, "Certificate.VerifySignature: wrong signature algorithm");
			// The signature covers the encoding of tbsCertificate, so changing any field inside it
			// afterwards breaks verification.
			return issuer_cert.pkinfo.VerifyDataSign(tbsCertificate.getEncoded(), signature.value, signatureAlg, null);
		}

		public void SetSignature(PrivateKeyInfo sk)
		{
			// The algorithm is set outside the try, so failures here are not wrapped as 2007.
			signatureAlg.CreateObject(((Signer)sk.alg.getObject()).getSignerOID());

			try
			{
				// An existing AKID that differs from the signing key is replaced before
				// tbsCertificate is encoded, because the extensions are part of the signed data. A
				// missing AKID is not added.
				byte[] authority_id = getAuthorityKeyId();
				if ((authority_id != null) && (!Codec.equals(authority_id,sk.getPublicKeyId()))) 
				{
					setAuthorityKeyId(sk.getPublicKeyId());
				}
				signature.value = sk.EvalDataSign(tbsCertificate.getEncoded(), signatureAlg ,null);
			}
			catch(Exception e)
			{
				throw new CryptoLibException(2007, "Certificate.SetSignature: " + e);
			}
		}


		/** 
		  * Натуральные представления полей
		  */


		public static UASubjectInfo getUASubjectInfo(RDNSequence subject) 
		{
			  // Each attribute is read by its Codec.NameOID number. setUASubjectInfo writes the
			  // same numbers, so the two lists must stay in step.
			  UASubjectInfo	  result = new UASubjectInfo();
			  result.Name = subject.getvalue(Codec.NameOID(3)); // Name
			  result.Obl = subject.getvalue(Codec.NameOID(8));
			  result.Rayon = subject.getvalue(Codec.NameOID(7));
			  result.PostalCode = subject.getvalue(Codec.NameOID(17));
			  result.Adres = subject.getvalue(Codec.NameOID(9));
			  result.Tel = subject.getvalue(Codec.NameOID(20));
			  result.Qualifier = subject.getvalue(Codec.NameOID(46));
			  result.Title = subject.getvalue(Codec.NameOID(12));
			  result.Surname = subject.getvalue(Codec.NameOID(4));
			  result.GivenName = subject.getvalue(Codec.NameOID(42));
			  result.SerialNumber = subject.getvalue(Codec.NameOID(5));
			  result.OrganizationName = subject.getvalue(Codec.NameOID(10));
			  result.OrganizationalUnitName = subject.getvalue(Codec.NameOID(11));
			  return result;
		}

	  public static void setUASubjectInfo(UASubjectInfo si, RDNSequence subject)
	  {
			  subject.setvalue(Codec.NameOID(3), si.Name); // Name
			  subject.setvalue(Codec.NameOID(8), si.Obl); // Обд
			  subject.setvalue(Codec.NameOID(7), si.Rayon);
			  subject.setvalue(Codec.NameOID(17), si.PostalCode); // индекс
			  subject.setvalue(Codec.NameOID(9), si.Adres); // адрес
			  subject.setvalue(Codec.NameOID(20), si.Tel); // Телефон 
			  subject.setvalue(Codec.NameOID(46), si.Qualifier); // статус
			  subject.setvalue(Codec.NameOID(12), si.Title); // должность
			  subject.setvalue(Codec.NameOID(4), si.Surname); // фамилия
			  subject.setvalue(Codec.NameOID(42), si.GivenName); // инициалы
			  subject.setvalue(Codec.NameOID(5), si.SerialNumber); // номер
			  subject.setvalue(Codec.NameOID(10), si.OrganizationName); // организация
			  subject.setvalue(Codec.NameOID(11), si.OrganizationalUnitName); // Подразделение
	  }

	  private static String decodeUtf8String(bytesource encodedToken) 
	  {
		 // Decodes the bytes as an ASN.1 UTF8String and returns its text.
		 AnyString	  asnToken = AnyString.newUTF8String();
		 asnToken.Decode(encodedToken);
		 return asnToken.value;
	  }
	  public UASubjectInfo getUASubjectInfo() 
	  {
			  // Starts from the subject name, then overrides fields from extensions. EDRPOU and
			  // DRFO come from the subject directory attributes, and Adres and Tel are replaced by
			  // the alternative-name values when present.
			  UASubjectInfo	  result = getUASubjectInfo(subject);

			  SubjectDirectoryAttributesExt SDA = (SubjectDirectoryAttributesExt)extensions.get(SubjectDirectoryAttributesExt.getoid());
			  if (SDA != null)
			  {
				  result.EDRPOU = SDA.get(EDRPOUAttributeOID);
				  result.DRFO = SDA.get(DRFOAttributeOID);
			  }
			  try 
			  {
				  // Email is reset to "", so without an alt-name extension it is empty rather than
				  // null.
				  result.Email = "";
				  AltNameExt altT = (AltNameExt) extensions.get(Codec.ExtOID(17));
				  if (altT != null) 
				  {
					  result.Email = altT.names.getvalue(1, 0);
					  bytesource	an = altT.names.getOtherName(altNameAddressOID);
					  if (an != null) result.Adres = decodeUtf8String(an);
					  bytesource	an1 = altT.names.getOtherName(altNamePhoneOID);
					  if (an1 != null) result.Tel = decodeUtf8String(an1);
				  }
			  } 
			  catch (Codec.EDecode e) 
			  {
				  // Alt-name decode errors are rethrown as 2101.
				  throw new CryptoLibException(2101, "Certificate. Error decode SubjectAltName: " + e);
			  }
			  return result;
	  }
	  public UACertificateInfo toUACertificateInfo()
	  {
			UACertificateInfo	result = new UACertificateInfo();
			result.subject = this.getUASubjectInfo();

			result.serialNumber = Codec.toHexString(serialNumber.value);

			result.subjectKeyIdentifier = Codec.toHexString(getSubjectKeyId());
			result.authorityKeyIdentifier = Codec.toHexString(getAuthorityKeyId());
			// The issuer fields reuse NameOID 3 and 5, the same numbers read for Name and
			// SerialNumber in the subject.
			result.issuer = issuer.getvalue(Codec.NameOID(3));
			result.issuerID = issuer.getvalue(Codec.NameOID(5));
			result.dtBeg = notBefore.value;
			result.dtEnd = notAfter.value;
			result.ExtKeyUsage =  0;
			// --- EXTENDED KEY USAGE
			ExtKeyUsageExt EKU = (ExtKeyUsageExt)extensions.get(Codec.ExtOID(37));
			if (EKU != null)
			{
				// Each EKU OID is matched against the known constants, and the matching flags are
				// OR-ed together. The else-if chain sets at most one flag per OID, and unknown
				// OIDs are ignored.
				for (int i = 0; i < EKU.par.count(); i++)
				{
					String s = EKU.get(i).value;
					if ( s.Equals(KeyUsageOCSP) ) result.ExtKeyUsage |= TExtKeyUsage.ekuOCSP;
					else if ( s.Equals(KeyUsageTSP) ) result.ExtKeyUsage |= TExtKeyUsage.ekuTSP;
					else if ( s.Equals(KeyUsageASr) ) result.ExtKeyUsage |= TExtKeyUsage.ekuAuthServer;
					else if ( s.Equals(KeyUsageACl) ) result.ExtKeyUsage |= TExtKeyUsage.ekuAuthClient;
					else if ( s.Equals(KeyUsageACd) ) result.ExtKeyUsage |= TExtKeyUsage.ekuAuthCode;
					else if ( s.Equals(KeyUsageAEm) ) result.ExtKeyUsage |= TExtKeyUsage.ekuAuthEmail;
					else if ( s.Equals(KeyUsageAny) ) result.ExtKeyUsage |= TExtKeyUsage.ekuAnyUsage;
					else if ( s.Equals(KeyUsageCertTypeDir) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeDir;
					else if ( s.Equals(KeyUsageCertTypeBuhg) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeBuhg;
					else if ( s.Equals("1.2.804.2.1.1.1.3.9") ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeStamp;
					else if ( s.Equals(KeyUsageCertTypeSgNlNk) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeSgNlNk;
					else if ( s.Equals(KeyUsageCertTypeAdmReg) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeAdmReg;
					else if ( s.Equals(KeyUsageCertTypePhys) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertTypePhys;
					else if ( s.Equals(KeyUsageCertTypeAdmCert) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeAdmCert;
					else if ( s.Equals(KeyUsageCertType7) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertType7;
					else if ( s.Equals(KeyUsageCertType8) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertType8;
					else if ( s.Equals(KeyUsageCertType9) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertType9;
					else if ( s.Equals(KeyUsageCertType10) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertType10;
					else if ( s.Equals(KeyUsageCertType11) ) result.ExtKeyUsage |= TExtKeyUsage.ekuCertType11;
				}
			}
	 
			result.KeyUsage =  0;
			// --- KEY USAGE
			KeyUsageExt KU = (KeyUsageExt)extensions.get(Codec.ExtOID(15));
			// Only the first byte of the key-usage bit string is kept; a missing or empty
			// extension leaves the value at 0.
			if (KU != null) if ((KU.par != null) && (KU.par.value != null) && (KU.par.value.Length > 0)) result.KeyUsage = KU.par.value[0];

			result.BasicConstraints =  false;
			// --- BASIC CONSTRAINTS
			BasicConstraintsExt BC = (BasicConstraintsExt)extensions.get(Codec.ExtOID(19));
			if (BC != null) result.BasicConstraints = BC.ca.value;

			// ---
			try
			{
			  // Distribution point names are joined with ";". Decode errors in either CRL
			  // extension map to 2104.
			  FreshestCRLExt	FRSE = (FreshestCRLExt)extensions.get(Codec.ExtOID(46));
			  if (FRSE != null) result.CRLDeltaDistributionPoints = FRSE.getFullNames(";");
			}
			catch (Codec.EDecode de)
			{
			  throw new CryptoLibException(2104, "Certificate. Error decode FreshestCRLExt: " + de);
			}

			try
			{
			  CRLDistributionPointsExt	CDP = (CRLDistributionPointsExt)extensions.get(Codec.ExtOID(31));
			  if (CDP != null) result.CRLDistributionPoints = CDP.getFullNames(";");
			}
			catch (Codec.EDecode de)
			{
			  throw new CryptoLibException(2104, "Certificate. Error decode CRLDistributionPointsExt: " + de);
			}

			try
			{
			  // Access locations are reset to null first, and only the first general name, index
			  // 0, of each access method is taken.
			  result.accessCaRepository = null;
			  result.accessTimeStamping = null;
			  InfoAccessExt	SIA = (InfoAccessExt)extensions.get(SubjectInfoAccessOID);
			  if (SIA != null)
			  {
				GeneralName	gn1;
				gn1 = SIA.get(ad_caRepositoryOID, 0);
				if (gn1 != null) result.accessCaRepository = gn1.getString();
				gn1 = SIA.get(ad_timestampingOID, 0);
				if (gn1 != null) result.accessTimeStamping = gn1.getString();
			  }
			}
			catch (Codec.EDecode de)
			{
			  throw new CryptoLibException(2103, "Certificate. Error decode SubjectInfoAccessOID: " + de);
			}

			try
			{
			  result.accessOCSP = null;
			  result.accessCaIssuers = null;
			  InfoAccessExt	AIA = (InfoAccessExt)extensions.get(AuthorityInfoAccessOID);
			  if (AIA != null)
			  {
				GeneralName	gn1;
				gn1 = AIA.get(ad_ocspOID, 0);
				if (gn1 != null) result.accessOCSP = gn1.getString();
				gn1 = AIA.get(ad_caIssuersOID, 0);
				if (gn1 != null) result.accessCaIssuers = gn1.getString();
			  }
			}
			catch (Codec.EDecode de)
			{
			  throw new CryptoLibException(2103, "Certificate. Error decode AuthorityInfoAccessOID: " + de);
			}

			try
			{
			  result.isQualified = false;
			  CertificatePoliciesExt	CP = (CertificatePoliciesExt)extensions.get(CertificatePoliciesExt.getoid());
			  if (CP != null)
			  {
				// The certificate is marked qualified only when the policies contain QCPolicy.
				if (CP.par.hasOID(QCPolicy)) result.isQualified=true;
			  }
			}
			catch (Codec.EDecode de)
			{
			  throw new CryptoLibException(2103, "Certificate. Error decode CertificatePoliciesExt: " + de);
			}

			try
			{
				result.hasLimitValue = false;
				QCStatementsExt	QS = (QCStatementsExt)extensions.get(QCStatementsExt.getoid());
				if (QS != null)
				{
					QcEuLimitValue	QE = (QcEuLimitValue)QS.par.get(QcEuLimitValue.getoid());
					if (QE != null) 
					{
						result.currencyCode = QE.currency.value;
						result.amount =       QE.amount.value;
						result.exponent =     QE.exponent.value;
						// Set only after currency, amount and exponent are all copied; otherwise
						// those three fields keep whatever value result started with.
						result.hasLimitValue = true;
					}
				}
			}
			catch (Codec.EDecode de)
			{
			  throw new CryptoLibException(2103, "Certificate. Error decode QCStatementsExt: " + de);
			}

			return result;
	  }
	} // Certificate
}
