/*
 * Builds and reads a certification request made of requestInfo (version, subject name, public key
 * info and attributes under an implicit tag), a signature algorithm and a signature. Import clears
 * the request, copies the key, writes the subject name through ImportSubjectInfo, and places every
 * requested extension in one list held inside an ExtensionReq attribute. SetSignature then signs
 * the encoding of requestInfo, so it must run after Import and after any later edit, or the
 * signature will not match. toUARequestInfo goes the other way: getExtensions finds that same
 * list, ExportSubjectInfo reads the name, and the extension values are turned back into flags and
 * fields of UARequestInfo.
 */
namespace CSPLibNET1
{
using System;

/// <summary> Certification Request type.
/// 
/// CertificationRequest ::= SEQUENCE {
///      certificationRequestInfo CertificationRequestInfo,
///     signatureAlgorithm                   AlgorithmIdentifier,
///     signature         		BIT STRING
/// 
/// CertificationRequestInfo ::= SEQUENCE { 
/// version INTEGER,
/// subject Name,
/// subjectPKInfo SubjectPKInfo,
/// attributes [0] IMPLICIT Attributes } 
/// 
/// where Name, SubjectPKInfo, Attribute and Extensions
/// are defined in this JUA Library
/// </summary>

class PKCS10 : Sequence
{
	// TBS init
	public Sequence requestInfo = new Sequence();
	public ShortInteger version = new ShortInteger();
	public RDNSequence subject = new RDNSequence();
	public PublicKeyInfo pkinfo = new PublicKeyInfo();
	public ObjectTokenList attributes = new ObjectTokenList();

	// signature init
	public ObjectToken signatureAlg = new ObjectToken();
	public BitString signature = new BitString();

	public PKCS10() : base()
	{
		// The order in which the fields are added is the order in which they are encoded, and it
		// follows the CertificationRequestInfo layout given above.
		requestInfo.@add(version).@add(subject).@add(pkinfo).@add(Token.IMPLICIT(0xa0, attributes));
		@add(requestInfo);
		@add(signatureAlg);
		@add(signature);
	}


	// ==============================
	// Import to ASN1 methods
	// // ==============================

	public static void ImportSubjectInfo(UASubjectInfo si, RDNSequence subject, ObjectTokenList extensions)
	{
		// Each name attribute is written under its own OID with setnewvalue, and the country is
		// handled separately below.
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDCommonName), si.Name);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDState), si.Obl);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDLocality), si.Rayon);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDPostalCode), si.PostalCode);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDStreetAddress), si.Adres);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDTelephoneNumber), si.Tel);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDQualifier), si.Qualifier);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDTitle), si.Title);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDSurname), si.Surname);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDGivenName), si.GivenName);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDSerialNumber), si.SerialNumber);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDOrganizationName), si.OrganizationName);
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDOrganizationalUnitName), si.OrganizationalUnitName);
		string c = subject.getvalue(Codec.NameOID(TName.AttributeOIDCountryName));
		// The country is read back from the subject; if it is empty, "UA" is written, and
		// otherwise the existing value is written again unchanged.
		if (c.Length == 0) c = "UA";
		subject.setnewvalue(Codec.NameOID(TName.AttributeOIDCountryName), c);

		if (extensions != null)
		{
			// The SubjectDirectoryAttributes extension is created only when at least one of EDRPOU
			// or DRFO is non-empty, and each value is added only if that value itself is set.
			if (!Utils.stringEmpty(si.EDRPOU) || !Utils.stringEmpty(si.DRFO))
			{
				// put creates or returns the extension object for the given OID, and a null result
				// makes the code skip filling it instead of failing.
				SubjectDirectoryAttributesExt sdae = (SubjectDirectoryAttributesExt)extensions.put(SubjectDirectoryAttributesExt.getoid());
				if (sdae != null)
				{
					if (!Utils.stringEmpty(si.EDRPOU))
						sdae.put(EDRPOUAttributeOID, si.EDRPOU);
					if (!Utils.stringEmpty(si.DRFO))
						sdae.put(DRFOAttributeOID, si.DRFO);
				}
			}

			if (!Utils.stringEmpty(si.Email))
			{
				// Email becomes an rfc822Name entry in the alternative-name extension, and an
				// encoding failure is rethrown as a CryptoLibException.
				AltNameExt ne = (AltNameExt)extensions.put(Codec.ExtOID(TExtension.X509v3AltName));
				if (ne != null)
				{
					try
					{
						ne.names.putvalue(GeneralName.rfc822Name, si.Email);
					}
					catch (Codec.EEncode e)
					{
						throw new CryptoLibException("ImportSubjectInfo error: " + e);
					}
				}
			}
		}
	}



	// Import PKCS10 from request info
	public void Import(UARequestInfo ri, PublicKeyInfo newpkinfo)
	{
		version.value = 0;
		subject.clear();
		attributes.clear();

		// The identity check skips CopyFrom when the caller passes this request's own pkinfo, so
		// the key is never copied onto itself.
		if (((object)pkinfo != (object)newpkinfo))
			pkinfo.CopyFrom(newpkinfo);



		ObjectTokenList extensions = null;
		// The extension list is added into the ExtensionReq attribute, and getExtensions later
		// reads it back as that attribute's first element. If put returns null, extensions stays
		// null and every extension step below is skipped, including the ones inside
		// ImportSubjectInfo.
		ExtensionReq extensionsRequest = (ExtensionReq)attributes.put(ExtensionReq.getoid());
		if (extensionsRequest != null)
		{
			extensions = new ObjectTokenList();
			extensionsRequest.add(extensions);
		}

		ImportSubjectInfo(ri.subject, subject, extensions);

		if (extensions != null)
		{


			if (ri.KeyUsage != 0)
			{
				KeyUsageExt par = (KeyUsageExt)extensions.put(KeyUsageExt.getoid());
				if (par != null)
				{
					// KeyUsage is stored as a single byte, so only its low eight bits are kept;
					// for example, 0x1C0 is stored as 0xC0. toUARequestInfo reads back only that
					// first byte.
					par.par.value = new byte[]{(byte) ri.KeyUsage};
				}
			}

			if (ri.ExtKeyUsage != 0)
			{
				ExtKeyUsageExt par = (ExtKeyUsageExt)extensions.put(ExtKeyUsageExt.getoid());
				if (par != null)
				{
					// ExtKeyUsage is a bit mask, and each bit that is set adds one purpose OID;
					// for example, ekuOCSP together with ekuTSP adds two entries.
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuOCSP) != 0) par.put(KeyUsageOCSP);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuTSP) != 0) par.put(KeyUsageTSP);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAuthServer) != 0) par.put(KeyUsageASr);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAuthClient) != 0) par.put(KeyUsageACl);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAuthCode) != 0) par.put(KeyUsageACd);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAuthEmail) != 0) par.put(KeyUsageAEm);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAnyUsage) != 0) par.put(KeyUsageAny);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeDir) != 0) par.put(KeyUsageCertTypeDir);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeBuhg) != 0) par.put(KeyUsageCertTypeBuhg);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeStamp) != 0) par.put("1.2.804.2.1.1.1.3.9");
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeSgNlNk) != 0) par.put(KeyUsageCertTypeSgNlNk);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeAdmReg) != 0) par.put(KeyUsageCertTypeAdmReg);
					if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypePhys) != 0) par.put(KeyUsageCertTypePhys);
				}
			}

			if (ri.isQualified)
			{
				// The qualified-certificate policy is added and marked critical, and updated()
				// flags critical as set so that it is written out.
				CertificatePoliciesExt par = (CertificatePoliciesExt)extensions.put(CertificatePoliciesExt.getoid());	
				if (par != null)
				{
					par.par.addOID(QCPolicy);
					par.critical.value = true;
					par.critical.updated();
				}
			}

			// The QC statements extension is created when either condition holds; the compliance
			// OID is added only for a qualified request, and the limit value only when
			// hasLimitValue is set.
			if (ri.isQualified || ri.hasLimitValue)
			{
				QCStatementsExt par = (QCStatementsExt)extensions.put(QCStatementsExt.getoid());
				if (par != null)
				{
					if (ri.isQualified)
						par.par.addOID(QcComplianceOID);

					if (ri.hasLimitValue)
					{
						QcEuLimitValue value = (QcEuLimitValue)par.par.put(QcEuLimitValue.getoid());
						value.currency.value = ri.currencyCode;
						value.amount.value = ri.amount;
						value.exponent.value = ri.exponent;
					}
				}
			}

			// The subject key identifier is added whenever an extension list exists, and it is
			// taken from pkinfo after the copy above, so it belongs to the new key.
			SubjectKeyIdentifierExt par1 = (SubjectKeyIdentifierExt)extensions.put(SubjectKeyIdentifierExt.getoid());
			if (par1 != null)
			{
				par1.id.value = pkinfo.getKeyId();
			}

			if (ri.BasicConstraints)
			{
				// The BasicConstraints extension marks a CA with pathLen 0 and is critical; each
				// updated() call flags one value as set.
				BasicConstraintsExt par2 = (BasicConstraintsExt)extensions.put(BasicConstraintsExt.getoid());
				if (par2 != null)
				{
					par2.ca.value = true;
					par2.pathLen.value = 0;
					par2.critical.value = true;
					par2.ca.updated();
					par2.pathLen.updated();
					par2.critical.updated();
				}
			}
		}
	}


	/// <summary> Sets signature of request
	/// </summary>
	/// <param name="privateKey">   Private key for signing
	/// </param>
	/// <exception> CryptoLibException if an error reported by CSP.
	/// </exception>
	public void SetSignature(PrivateKeyInfo privateKey)
	{
		// TBS
		byte[] b = requestInfo.getEncoded();

		// The algorithm OID comes from the key's signer OID, and the bytes that get signed are the
		// requestInfo encoding taken just above.
		signatureAlg.CreateObject(pkinfo.alg.getSignerOID());
		byte[] sign = privateKey.EvalDataSign(b, signatureAlg, null);
		signature.value = sign;
	}

	/// <summary>
	/// Reverses ImportSubjectInfo for the name fields and the extensions, but the country value is
	/// not exported. Email comes only from the first rfc822Name entry (index 0).
	/// </summary>
	public static UASubjectInfo ExportSubjectInfo(RDNSequence subject, ObjectTokenList extensions)
	{
		UASubjectInfo si = new UASubjectInfo();
		si.Name = subject.getvalue(Codec.NameOID(TName.AttributeOIDCommonName));
		si.Obl = subject.getvalue(Codec.NameOID(TName.AttributeOIDState));
		si.Rayon = subject.getvalue(Codec.NameOID(TName.AttributeOIDLocality));
		si.PostalCode = subject.getvalue(Codec.NameOID(TName.AttributeOIDPostalCode));
		si.Adres = subject.getvalue(Codec.NameOID(TName.AttributeOIDStreetAddress));
		si.Tel = subject.getvalue(Codec.NameOID(TName.AttributeOIDTelephoneNumber));
		si.Qualifier = subject.getvalue(Codec.NameOID(TName.AttributeOIDQualifier));
		si.Title = subject.getvalue(Codec.NameOID(TName.AttributeOIDTitle));
		si.Surname = subject.getvalue(Codec.NameOID(TName.AttributeOIDSurname));
		si.GivenName = subject.getvalue(Codec.NameOID(TName.AttributeOIDGivenName));
		si.SerialNumber = subject.getvalue(Codec.NameOID(TName.AttributeOIDSerialNumber));
		si.OrganizationName = subject.getvalue(Codec.NameOID(TName.AttributeOIDOrganizationName));
		si.OrganizationalUnitName = subject.getvalue(Codec.NameOID(TName.AttributeOIDOrganizationalUnitName));

		if (extensions != null)
		{
			SubjectDirectoryAttributesExt sdae = (SubjectDirectoryAttributesExt)extensions.get(SubjectDirectoryAttributesExt.getoid());
			if (sdae != null)
			{
				si.EDRPOU = sdae.get(EDRPOUAttributeOID);
				si.DRFO = sdae.get(DRFOAttributeOID);
			}

			AltNameExt ne = (AltNameExt)extensions.get(Codec.ExtOID(TExtension.X509v3AltName));
			if (ne != null)
			{
				try
				{
					si.Email = ne.names.getvalue(GeneralName.rfc822Name, 0);
				}
				catch (Codec.EDecode e)
				{
					throw new CryptoLibException("ExportSubjectInfo error: " + e);
				}
			}
		}

		return si;
	}


	/// <summary> Gets request info of the certification request.
	/// 
	/// </summary>
	/// <returns> UARequestInfo contains request data.
	/// 
	/// </returns>
	/// <exception> CryptoLibException if an error reported by CSP.
	/// </exception>
	public UARequestInfo toUARequestInfo()
	{
		UARequestInfo ri = new UARequestInfo();
		ObjectTokenList extensions = getExtensions();

		ri.subject = ExportSubjectInfo(subject, extensions);
		// getSubjectKeyId uses the subject key identifier extension when one exists and otherwise
		// falls back to pkinfo.getKeyId().
		ri.subjectKeyIdentifier = Codec.toHexString(getSubjectKeyId());

		ri.pkAlgOid = pkinfo.alg.getoid();

        String _oid = pkinfo.alg.getSignerOID();
		// The algorithm is classified by its signer OID; any OID other than DSTU4145 or RSA gives
		// OTHER_ALG.
		if (Codec.equals(_oid, Dstu4145Signer.getoid()))
		{
			ri.pkAlg = CSP.DSTU4145_ALG;
		}
		else if (Codec.equals(_oid, RSASigner.getoid()))
		{
			ri.pkAlg = CSP.RSA_ALG;
		}
		else
		{
			ri.pkAlg = CSP.OTHER_ALG;
		}

		// spInfo
		ri.ExtKeyUsage = TExtKeyUsage.ekuNone;
		if (extensions != null)
		{
			ExtKeyUsageExt exkeyuseext = (ExtKeyUsageExt)extensions.get(Codec.ExtOID(TExtension.X509v3ExtendedKeyUsage));
			if (exkeyuseext != null)
			{
				// Each purpose OID sets exactly one flag through the else-if chain, and OIDs that
				// match no known purpose are ignored.
				for (int i = 0; i < exkeyuseext.par.count(); i++)
				{
					String oid = exkeyuseext.get(i).value;
					if (oid.Equals(KeyUsageOCSP)) ri.ExtKeyUsage |= TExtKeyUsage.ekuOCSP;
					else if (oid.Equals(KeyUsageTSP)) ri.ExtKeyUsage |= TExtKeyUsage.ekuTSP;
					else if (oid.Equals(KeyUsageASr)) ri.ExtKeyUsage |= TExtKeyUsage.ekuAuthServer;
					else if (oid.Equals(KeyUsageACl)) ri.ExtKeyUsage |= TExtKeyUsage.ekuAuthClient;
					else if (oid.Equals(KeyUsageACd)) ri.ExtKeyUsage |= TExtKeyUsage.ekuAuthCode;
					else if (oid.Equals(KeyUsageAEm)) ri.ExtKeyUsage |= TExtKeyUsage.ekuAuthEmail;
					else if (oid.Equals(KeyUsageAny)) ri.ExtKeyUsage |= TExtKeyUsage.ekuAnyUsage;
					else if (oid.Equals(KeyUsageCertTypeDir)) ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeDir;
					else if (oid.Equals(KeyUsageCertTypeBuhg)) ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeBuhg;
					else if (oid.Equals("1.2.804.2.1.1.1.3.9")) ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeStamp;
					else if (oid.Equals(KeyUsageCertTypeSgNlNk)) ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeSgNlNk;
					else if (oid.Equals(KeyUsageCertTypeAdmReg)) ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeAdmReg;
					else if (oid.Equals(KeyUsageCertTypePhys)) ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypePhys;
				}
			}

			// KeyUsage, isQualified, hasLimitValue and BasicConstraints are reset only inside this
			// branch; without extensions they keep the defaults of UARequestInfo.
			ri.KeyUsage = CPExtensionParamsKeyUsage.kuNone;
			KeyUsageExt keyuseext = (KeyUsageExt)extensions.get(Codec.ExtOID(TExtension.X509v3KeyUsage));
			if (keyuseext != null) ri.KeyUsage = keyuseext.par.value[0];

			ri.isQualified = false;
			CertificatePoliciesExt certpolext = (CertificatePoliciesExt)extensions.get(CertificatePoliciesExt.getoid());
			if (certpolext != null)
			{
				// isQualified depends only on the QC policy in the certificate policies extension,
				// not on the QC statements extension.
				if (certpolext.par.hasOID(QCPolicy))
					ri.isQualified = true;
			}

			ri.hasLimitValue = false;
			QCStatementsExt qcstmtsext = (QCStatementsExt)extensions.get(QCStatementsExt.getoid());
			if (qcstmtsext != null)
			{
				QcEuLimitValue QcLimit = (QcEuLimitValue)qcstmtsext.par.get(QcEuLimitValue.getoid());
				// hasLimitValue becomes true only when a limit value entry is present, and then
				// currency, amount and exponent are copied together.
				if (QcLimit != null)
				{
					ri.currencyCode = QcLimit.currency.value;
					ri.amount = QcLimit.amount.value;
					ri.exponent = QcLimit.exponent.value;
					ri.hasLimitValue = true;
				}
			}

			ri.BasicConstraints = false;
			BasicConstraintsExt basext = (BasicConstraintsExt)extensions.get(Codec.ExtOID(TExtension.X509v3BasicConstraints));
			if (basext != null)
				ri.BasicConstraints = basext.ca.value;
		}

		return ri;
	}

	/// <summary>
	/// Returns the first element of the ExtensionReq attribute, the slot where Import stores the
	/// extension list, or null when the attribute is missing or empty.
	/// </summary>
	private ObjectTokenList getExtensions()
	{
		ObjectTokenList extensions = null;
		ExtensionReq extensionsRequest = (ExtensionReq)attributes.get(ExtensionReq.getoid());
		if (extensionsRequest != null && extensionsRequest.count() > 0)
		{
			extensions = (ObjectTokenList)extensionsRequest.at(0);
		}
		return extensions;
	}

	/// <summary> Gets subject key identifier
	/// </summary>
	/// <returns> subject key identifier if it setted, pkinfo.getKeyId() in other cases
	/// 
	/// </returns>
	public byte[] getSubjectKeyId()
	{
		ObjectTokenList extensions = getExtensions();

		if (extensions != null)
		{
			SubjectKeyIdentifierExt par = (SubjectKeyIdentifierExt)extensions.get(SubjectKeyIdentifierExt.getoid());
			if (par != null)
				return par.id.value;
		}

		return pkinfo.getKeyId();
	}

} // of class PKCS10
} // of namespace
