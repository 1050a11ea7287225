/*
 * Builds, signs and reads back a certificate request as a tree of codec objects. The constructor
 * wires the field objects into the encoded structure once, so later assignments to those fields
 * change what gets encoded. Import fills the subject, public key and an extension-request
 * attribute from a UARequestInfo. SetSignature then signs the encoded request info, and
 * toUARequestInfo walks the same structure back into a UARequestInfo. The static ImportSubjectInfo
 * and ExportSubjectInfo convert between a UASubjectInfo and a subject name plus an optional
 * extension list, and getExtensions is the one place that locates that list inside the attributes.
 */
using System;

namespace CSPLibNET2
{
	class PKCS10 : Sequence
	{
		/// <summary>
		/// The signed part of the request: version, subject, public key info and the implicitly
		/// tagged attributes, in that order.
		/// </summary>
		public Sequence requestInfo = new Sequence();

		public ShortInteger version = new ShortInteger();
		public RDNSequence subject = new RDNSequence();
		public PublicKeyInfo pkinfo = new PublicKeyInfo();
		public ObjectTokenList attributes = new ObjectTokenList();
		public ObjectToken signatureAlg = new ObjectToken();
		public BitString signature = new BitString();

		public PKCS10()
		{
			// The attributes list carries implicit tag 0xA0. The outer sequence then holds the
			// request info, the algorithm without parameters, and the signature bit string.
			requestInfo.add(version).add(subject).add(pkinfo).add(Token.IMPLICIT(0xA0, attributes));
			add(requestInfo);
			add(signatureAlg.NoParams());
			add(signature);
		}

		/// <summary>
		/// Copies each UASubjectInfo field into the subject under its own name OID number. It adds
		/// the identifier and email extensions only when extensions is non-null, so a caller
		/// passing null gets the name alone.
		/// </summary>
		public static void ImportSubjectInfo(UASubjectInfo si, RDNSequence subject, ObjectTokenList extensions)
		{
			subject.setnewvalue(NameOID(3),  si.Name);
			subject.setnewvalue(NameOID(8),  si.Obl);
			subject.setnewvalue(NameOID(7),  si.Rayon);
			subject.setnewvalue(NameOID(17), si.PostalCode);
			subject.setnewvalue(NameOID(9),  si.Adres);
			subject.setnewvalue(NameOID(20), si.Tel);
			subject.setnewvalue(NameOID(46), si.Qualifier);
			subject.setnewvalue(NameOID(12), si.Title);
			subject.setnewvalue(NameOID(4),  si.Surname);
			subject.setnewvalue(NameOID(42), si.GivenName);
			subject.setnewvalue(NameOID(5),  si.SerialNumber);
			subject.setnewvalue(NameOID(10), si.OrganizationName);
			subject.setnewvalue(NameOID(11), si.OrganizationalUnitName);
			// The country is read before it is written, so an existing value is kept; when the
			// value read is empty, "UA" is written instead.
			string country = subject.getvalue(NameOID(6));
			if (country.Length == 0) country = "UA";
			subject.setnewvalue(NameOID(6), country);

			if (extensions != null)
			{
				// The subject directory attributes extension is created only if at least one of
				// the two identifiers is non-empty, and each identifier is added only when it has
				// a value.
				if (!Utils.stringEmpty(si.EDRPOU) || !Utils.stringEmpty(si.DRFO))
				{
					SubjectDirectoryAttributesExt sda = (SubjectDirectoryAttributesExt)extensions.put(SubjectDirectoryAttributesExt.getoid());
					if (sda != null)
					{
						if (!Utils.stringEmpty(si.EDRPOU))
							sda.put(EDRPOUAttributeOID, si.EDRPOU);
						if (!Utils.stringEmpty(si.DRFO))
							sda.put(DRFOAttributeOID, si.DRFO);
					}
				}
				if (!Utils.stringEmpty(si.Email))
				{
					AltNameExt sna = (AltNameExt)extensions.put(ExtOID(17));
					if (sna != null)
					{
						try
						{
							// The email goes into the alternative name list under choice 1;
							// encoding errors are rethrown as CryptoLibException carrying the
							// codec error text.
							sna.names.putvalue(1, si.Email);
						}
						catch (Codec.EEncode er)
						{
							throw new CryptoLibException("ImportSubjectInfo error: " + er);
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the request body from ri: version 0, with subject and attributes cleared so
		/// nothing from an earlier import survives, and the public key copied in. Call it before
		/// SetSignature, because the signature covers the encoded request info as it stands.
		/// </summary>
		public void Import(UARequestInfo ri, PublicKeyInfo newpkinfo)
		{
			version.value = 0;
			subject.clear();
			attributes.clear();

			// Skips the copy when the caller passed this request's own pkinfo object.
			if (pkinfo != newpkinfo)
				pkinfo.CopyFrom(newpkinfo);

			ObjectTokenList extensions = null;
			// Adds an extension-request attribute and places a fresh extension list inside it;
			// getExtensions later finds this list as the attribute's first element. If put returns
			// null, no extensions are written at all.
			ExtensionReq extReq = (ExtensionReq)attributes.put(ExtensionReq.getoid());
			if (extReq != null)
			{
				extensions = new ObjectTokenList();
				extReq.add(extensions);
			}

			ImportSubjectInfo(ri.subject, subject, extensions);

			if (extensions != null)
			{
				if (ri.KeyUsage != 0)
				{
					KeyUsageExt ku = (KeyUsageExt)extensions.put(KeyUsageExt.getoid());
					if (ku != null)
					{
						// Key usage is stored as a single byte, so only the low eight bits of
						// ri.KeyUsage survive; for example 0x1C0 becomes 0xC0.
						ku.par.value = new byte[1] { (byte)ri.KeyUsage };
					}
				}
				// Each set bit in ri.ExtKeyUsage adds one purpose OID, and toUARequestInfo maps
				// the same OIDs back to the same bits.
				if (ri.ExtKeyUsage != 0)
				{
					ExtKeyUsageExt eku = (ExtKeyUsageExt)extensions.put(ExtKeyUsageExt.getoid());
					if (eku != null)
					{
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuOCSP) != 0)			eku.put(KeyUsageOCSP);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuTSP) != 0)			eku.put(KeyUsageTSP);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAuthServer) != 0)	eku.put(KeyUsageASr);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAuthClient) != 0)	eku.put(KeyUsageACl);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAuthCode) != 0)		eku.put(KeyUsageACd);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAuthEmail) != 0)		eku.put(KeyUsageAEm);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuAnyUsage) != 0)		eku.put(KeyUsageAny);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeDir) != 0)		eku.put(KeyUsageCertTypeDir);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeBuhg) != 0)		eku.put(KeyUsageCertTypeBuhg);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeStamp) != 0)		eku.put("1.2.804.2.1.1.1.3.9");
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeSgNlNk) != 0)	eku.put(KeyUsageCertTypeSgNlNk);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeAdmReg) != 0)	eku.put(KeyUsageCertTypeAdmReg);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypePhys) != 0)		eku.put(KeyUsageCertTypePhys);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertTypeAdmCert) != 0)	eku.put(KeyUsageCertTypeAdmCert);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertType7) != 0)			eku.put(KeyUsageCertType7);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertType8) != 0)			eku.put(KeyUsageCertType8);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertType9) != 0)			eku.put(KeyUsageCertType9);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertType10) != 0)		eku.put(KeyUsageCertType10);
						if ((ri.ExtKeyUsage & TExtKeyUsage.ekuCertType11) != 0)		eku.put(KeyUsageCertType11);
					}
				}
				// A qualified request gets a critical certificate policies extension holding
				// QCPolicy; toUARequestInfo derives isQualified from that policy alone.
				if (ri.isQualified)
				{
					CertificatePoliciesExt cp = (CertificatePoliciesExt)extensions.put(CertificatePoliciesExt.getoid());
					if (cp != null)
					{
						cp.par.addOID(QCPolicy);
						cp.critical.value = true;
						cp.critical.updated();
					}
				}
				// The statements extension is created when either flag is set. Compliance is added
				// for qualified requests, and the limit value entry (currency, amount, exponent)
				// only when hasLimitValue is set.
				if (ri.isQualified || ri.hasLimitValue)
				{
					QCStatementsExt qcs = (QCStatementsExt)extensions.put(QCStatementsExt.getoid());
					if (qcs != null)
					{
						if (ri.isQualified)
							qcs.par.addOID(QcComplianceOID);
						if (ri.hasLimitValue)
						{
							QcEuLimitValue limitv = (QcEuLimitValue)qcs.par.put(QcEuLimitValue.getoid());
							limitv.currency.value = ri.currencyCode;
							limitv.amount.value = ri.amount;
							limitv.exponent.value = (int)ri.exponent;
						}
					}
				}
				// When created, the subject key identifier is filled from pkinfo.getKeyId(), the
				// same value getSubjectKeyId falls back to when the extension is absent.
				SubjectKeyIdentifierExt ski = (SubjectKeyIdentifierExt)extensions.put(SubjectKeyIdentifierExt.getoid());
				if (ski != null)
				{
					ski.id.value = pkinfo.getKeyId();
				}
				// Basic constraints mark a CA with path length 0 and are made critical; each
				// changed field is flagged with updated().
				if (ri.BasicConstraints)
				{
					BasicConstraintsExt bc = (BasicConstraintsExt)extensions.put(BasicConstraintsExt.getoid());
					if (bc != null)
					{
						bc.ca.value = true;
						bc.pathLen.value = 0;
						bc.critical.value = true;
						bc.ca.updated();
						bc.pathLen.updated();
						bc.critical.updated();
					}
				}
			}
		}

		/// <summary>
		/// Encodes requestInfo as it is now and sets the signature algorithm to the signer OID of
		/// the key's algorithm, then signs with the private key. Passing a null hasher makes
		/// EvalDataSign use the signer's own hasher.
		/// </summary>
		public void SetSignature(PrivateKeyInfo privateKey)
		{
			byte[] data = requestInfo.getEncoded();
			signatureAlg.CreateObject(pkinfo.alg.getSignerOID());
			byte[] sign = privateKey.EvalDataSign(data, signatureAlg, null);
			signature.value = sign;
		}

		/// <summary>
		/// Reverses ImportSubjectInfo for the same name OIDs, but the country is not copied out.
		/// Identifiers and email are read only when an extension list is given, and the email is
		/// the first value under choice 1.
		/// </summary>
		public static UASubjectInfo ExportSubjectInfo(RDNSequence subject, ObjectTokenList extensions)
		{
			UASubjectInfo si = new UASubjectInfo();
			si.Name = subject.getvalue(NameOID(3));
			si.Obl = subject.getvalue(NameOID(8));
			si.Rayon = subject.getvalue(NameOID(7));
			si.PostalCode = subject.getvalue(NameOID(17));
			si.Adres = subject.getvalue(NameOID(9));
			si.Tel = subject.getvalue(NameOID(20));
			si.Qualifier = subject.getvalue(NameOID(46));
			si.Title = subject.getvalue(NameOID(12));
			si.Surname = subject.getvalue(NameOID(4));
			si.GivenName = subject.getvalue(NameOID(42));
			si.SerialNumber = subject.getvalue(NameOID(5));
			si.OrganizationName = subject.getvalue(NameOID(10));
			si.OrganizationalUnitName = subject.getvalue(NameOID(11));

			if (extensions != null)
			{
				SubjectDirectoryAttributesExt sda = (SubjectDirectoryAttributesExt)extensions.get(SubjectDirectoryAttributesExt.getoid());
				if (sda != null)
				{
					si.EDRPOU = sda.get(EDRPOUAttributeOID);
					si.DRFO = sda.get(DRFOAttributeOID);
				}
				AltNameExt sna = (AltNameExt)extensions.get(ExtOID(17));
				if (sna != null)
				{
					try
					{
						si.Email = sna.names.getvalue(1, 0);
					}
					catch (Codec.EDecode er)
					{
						throw new CryptoLibException("ExportSubjectInfo error: " + er);
					}
				}
			}
			return si;
		}

		/// <summary>
		/// Converts the request back to a UARequestInfo. The algorithm kind comes from comparing
		/// the key's signer OID with the DSTU 4145 and RSA signer OIDs; any other OID gives
		/// OTHER_ALG. Key usage, qualification, limit value and basic constraints are reset and
		/// read only when an extension list exists; otherwise they keep the defaults of the new
		/// UARequestInfo.
		/// </summary>
		public UARequestInfo toUARequestInfo()
		{
			UARequestInfo ri = new UARequestInfo();
			ObjectTokenList extensions = getExtensions();
			ri.subject = ExportSubjectInfo(subject, extensions);
			ri.subjectKeyIdentifier = toHexString(getSubjectKeyId());
			ri.pkAlgOid = pkinfo.alg.getoid();
			string alg = pkinfo.alg.getSignerOID();
			if (equals(alg, Dstu4145Signer.getoid()))
			{
				ri.pkAlg = CSP.DSTU4145_ALG;
			}
			else if (equals(alg, RSASigner.getoid()))
			{
				ri.pkAlg = CSP.RSA_ALG;
			}
			else
			{
				ri.pkAlg = CSP.OTHER_ALG;
			}
			ri.ExtKeyUsage = 0;

			if (extensions != null)
			{
				ExtKeyUsageExt eku = (ExtKeyUsageExt)extensions.get(ExtOID(37));
				if (eku != null)
				{
					// Each purpose OID sets at most one bit, and OIDs not in the list are ignored.
					for (int i = 0; i < eku.par.count(); i++)
					{
						string e = eku.get(i).value;
						if (e.Equals(KeyUsageOCSP))					ri.ExtKeyUsage |= TExtKeyUsage.ekuOCSP;
						else if (e.Equals(KeyUsageTSP))				ri.ExtKeyUsage |= TExtKeyUsage.ekuTSP;
						else if (e.Equals(KeyUsageASr))				ri.ExtKeyUsage |= TExtKeyUsage.ekuAuthServer;
						else if (e.Equals(KeyUsageACl))				ri.ExtKeyUsage |= TExtKeyUsage.ekuAuthClient;
						else if (e.Equals(KeyUsageACd))				ri.ExtKeyUsage |= TExtKeyUsage.ekuAuthCode;
						else if (e.Equals(KeyUsageAEm))				ri.ExtKeyUsage |= TExtKeyUsage.ekuAuthEmail;
						else if (e.Equals(KeyUsageAny))				ri.ExtKeyUsage |= TExtKeyUsage.ekuAnyUsage;
						else if (e.Equals(KeyUsageCertTypeDir))		ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeDir;
						else if (e.Equals(KeyUsageCertTypeBuhg))	ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeBuhg;
						else if (e.Equals("1.2.804.2.1.1.1.3.9"))	ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeStamp;
						else if (e.Equals(KeyUsageCertTypeSgNlNk))	ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeSgNlNk;
						else if (e.Equals(KeyUsageCertTypeAdmReg))	ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeAdmReg;
						else if (e.Equals(KeyUsageCertTypePhys))	ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypePhys;
						else if (e.Equals(KeyUsageCertTypeAdmCert))	ri.ExtKeyUsage |= TExtKeyUsage.ekuCertTypeAdmCert;
						else if (e.Equals(KeyUsageCertType7))		ri.ExtKeyUsage |= TExtKeyUsage.ekuCertType7;
						else if (e.Equals(KeyUsageCertType8))		ri.ExtKeyUsage |= TExtKeyUsage.ekuCertType8;
						else if (e.Equals(KeyUsageCertType9))		ri.ExtKeyUsage |= TExtKeyUsage.ekuCertType9;
						else if (e.Equals(KeyUsageCertType10))		ri.ExtKeyUsage |= TExtKeyUsage.ekuCertType10;
						else if (e.Equals(KeyUsageCertType11))		ri.ExtKeyUsage |= TExtKeyUsage.ekuCertType11;
					}
				}
				ri.KeyUsage = 0;
				KeyUsageExt ku = (KeyUsageExt)extensions.get(ExtOID(15));
				if (ku != null)
					ri.KeyUsage = ku.par.value[0];
				ri.isQualified = false;
				CertificatePoliciesExt cp = (CertificatePoliciesExt)extensions.get(CertificatePoliciesExt.getoid());
				if (cp != null)
				{
					if (cp.par.hasOID(QCPolicy))
						ri.isQualified = true;
				}
				ri.hasLimitValue = false;
				QCStatementsExt qcs = (QCStatementsExt)extensions.get(QCStatementsExt.getoid());
				if (qcs != null)
				{
					QcEuLimitValue limitv = (QcEuLimitValue)qcs.par.get(QcEuLimitValue.getoid());
					if (limitv != null)
					{
						ri.currencyCode = limitv.currency.value;
						ri.amount = limitv.amount.value;
						ri.exponent = limitv.exponent.value;
						ri.hasLimitValue = true;
					}
				}
				ri.BasicConstraints = false;
				BasicConstraintsExt bc = (BasicConstraintsExt)extensions.get(ExtOID(19));
				// BasicConstraints reports the CA flag stored in the extension, not merely whether
				// the extension is present.
				if (bc != null)
					ri.BasicConstraints = bc.ca.value;
			}
			return ri;
		}

		/// <summary>
		/// Returns the extension list stored as the first element of the extension-request
		/// attribute, or null when that attribute is missing or empty.
		/// </summary>
		ObjectTokenList getExtensions()
		{
			ObjectTokenList extensions = null;
			ExtensionReq extReq = (ExtensionReq)attributes.get(ExtensionReq.getoid());
			if (extReq != null && extReq.count() > 0)
			{
				extensions = (ObjectTokenList)extReq.at(0);
			}
			return extensions;
		}

		/// <summary>
		/// Prefers the subject key identifier extension and otherwise computes the identifier from
		/// the public key info.
		/// </summary>
		public byte[] getSubjectKeyId()
		{
			ObjectTokenList extensions = getExtensions();
			if (extensions != null)
			{
				SubjectKeyIdentifierExt ski = (SubjectKeyIdentifierExt)extensions.get(SubjectKeyIdentifierExt.getoid());
				if (ski != null)
					return ski.id.value;
			}
			return pkinfo.getKeyId();
		}

	}
}
