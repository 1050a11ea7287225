/*
 * Wraps a response status and an optional BasicOCSPResponse held in responseBytes. It converts
 * between that tree and the flat UAOCSPResponseInfo and UAOCSPResponseInfos summaries, which carry
 * serials and hashes as hex strings. The set methods create a fresh BasicOCSPResponse, copy
 * includeCert, includeVersion and signerIdent onto it, and add one SingleResponse per certificate
 * entry; the get methods read the entries back out. SetSignature and VerifySignature pass through
 * to the BasicOCSPResponse. A set method must therefore have run, or a response must have been
 * decoded, or they throw.
 */
using System;

namespace CSPLibNET2
{
	/// <summary>
	/// Ocsp responce encoding
	/// CSPLibNET Framework
	/// File created on 08.09.2004 19:01:10
	/// </summary>
	public class OCSPResponse : Sequence
	{
		public Enumerated status = new Enumerated();
		public ObjectToken responseBytes = new ObjectToken();
		/// <summary>
		/// These defaults are copied onto the BasicOCSPResponse by the set methods.
		/// setUAOCSPResponseInfos overwrites signerIdent from whichever signer field it finds.
		/// </summary>
		public bool includeCert = true;
		public bool includeVersion = true;
		public IdentificationMode signerIdent = IdentificationMode.imBySerialNumber;
		public OCSPResponse()
			: base()
		{
			add(status);
			// responseBytes is optional under explicit [0], so a status can be encoded without a
			// body.
			add(EXPLICIT(0x80, responseBytes.optional()).optional());
		}

		public override Object Clone()
		{
			return new OCSPResponse();
		}

		public BasicOCSPResponse getBasicOCSPResponse()
		{
			// Returns null when responseBytes holds no BasicOCSPResponse.
			return responseBytes.getObject() as BasicOCSPResponse;
		}

		public void setUAOCSPResponseInfo(UAOCSPResponseInfo ri)
		{
			status.value = ri.status;
			// CreateObject by OID supplies a new body, so fields from an earlier call are not
			// reused.
			responseBytes.CreateObject(BasicOCSPResponse.getoid());
			BasicOCSPResponse rs = (BasicOCSPResponse)responseBytes.getObject();
			rs.responderID.select(-1);
			rs.producedAt.value = ri.producedAt;
			rs.responses.clear();
			rs.includeCert = includeCert;
			rs.includeVersion = includeVersion;
			rs.signerIdent = signerIdent;
			SingleResponse sr = new SingleResponse();
			sr.certID.hashAlgorithm.CreateObject(Gost34311Hasher.getoid());
			sr.certID.serialNumber.value = fromHexString(ri.certID);
			sr.certID.issuerNameHash.value = fromHexString(ri.issuerNameHash);
			sr.certID.issuerKeyHash.value = fromHexString(ri.issuerKeyHash);
			// The certStatus index follows the SingleResponse choice order: 0 is good, 1 is
			// revoked, 2 is unknown. Only index 1 gets a revocation date and reason.
			sr.certStatus.select(ri.certStatus);
			if (sr.certStatus.index == 1)
			{
				sr.statusRevoked.time.value = ri.revocationDate;
				sr.statusRevoked.reason.value = ri.crlReason;
			}
			// A null thisUpdate throws before the SingleResponse is added to rs.responses.
			if (ri.thisUpdate == null) throw new CryptoLibException("OCSPResponse.setUAOCSPResponseInfo: thisUpdate field must be set");
			sr.thisUpdate.value = ri.thisUpdate;
			rs.responses.add(sr);
			// The nonce is echoed into the response only when ri.nonce is set.
			if (ri.nonce != null)
			{
				OcspNonceExt nonce = (OcspNonceExt)rs.extensions.put(OcspNonceExt.getoid());
				if (nonce != null)
				{
					nonce.setNonce(ri.nonce);
				}
			}
			// A null producedAt becomes the current UTC time as fourteen digits followed by Z. The
			// value is also written back into ri, so the caller sees it.
			if (ri.producedAt == null)
				ri.producedAt = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmssZ");
			rs.producedAt.value = ri.producedAt;
		}

		public void setUAOCSPResponseInfos(UAOCSPResponseInfos responseInfos)
		{
			UAOCSPBasicResponseInfo basicInfo = responseInfos.basicInfo;
			UAOCSPCertInfo[] certInfos = responseInfos.certInfos;

			status.value = basicInfo.status;
			responseBytes.CreateObject(BasicOCSPResponse.getoid());
			BasicOCSPResponse rs = (BasicOCSPResponse)responseBytes.getObject();
			// Responder id: a key id (alternative 1) is preferred over a subject name (alternative
			// 0). With neither, no alternative is selected and signerIdent becomes imAsIs.
			if (basicInfo.signerKeyIdentifier != null)
			{
				rs.responderID.select(1);
				rs.byKey.setBytes(fromHexString(basicInfo.signerKeyIdentifier));
				signerIdent = IdentificationMode.imByKeyId;
			}
			else if (basicInfo.signerSubject != null)
			{
				rs.responderID.select(0);
				Certificate.setUASubjectInfo(basicInfo.signerSubject, rs.byName);
				signerIdent = IdentificationMode.imBySerialNumber;
			}
			else
			{
				rs.responderID.select(-1);
				signerIdent = IdentificationMode.imAsIs;
			}			
			rs.producedAt.value = basicInfo.producedAt;
			rs.responses.clear();
			rs.includeCert = includeCert;
			rs.includeVersion = includeVersion;
			rs.signerIdent = signerIdent;
			
			// A null certInfos gives a response with no entries. Otherwise each element becomes
			// one SingleResponse, in order.
			if (certInfos != null)
			{
				for (int i = 0; i < certInfos.Length; i++)
				{
					UAOCSPCertInfo certInfo = certInfos[i];

					SingleResponse sr = new SingleResponse();
					sr.certID.hashAlgorithm.CreateObject(Gost34311Hasher.getoid());
					sr.certID.serialNumber.value = fromHexString(certInfo.certID);
					sr.certID.issuerNameHash.value = fromHexString(certInfo.issuerNameHash);
					sr.certID.issuerKeyHash.value = fromHexString(certInfo.issuerKeyHash);
					sr.certStatus.select(certInfo.certStatus);
					if (sr.certStatus.index == 1)
					{
						sr.statusRevoked.time.value = certInfo.revocationDate;
						sr.statusRevoked.reason.value = certInfo.crlReason;
					}
					// Throws at the first entry without thisUpdate; entries before it stay in
					// rs.responses.
					if (certInfo.thisUpdate == null) throw new CryptoLibException("OCSPResponse.setUAOCSPResponseInfo: thisUpdate field must be set");
					sr.thisUpdate.value = certInfo.thisUpdate;
					rs.responses.add(sr);
				}
			}
			if (basicInfo.nonce != null)
			{
				OcspNonceExt nonce = (OcspNonceExt)rs.extensions.put(OcspNonceExt.getoid());
				if (nonce != null)
				{
					nonce.setNonce(basicInfo.nonce);
				}
			}
			// Same default as in setUAOCSPResponseInfo, written back into basicInfo.
			if (basicInfo.producedAt == null)
				basicInfo.producedAt = DateTime.Now.ToUniversalTime().ToString("yyyyMMddHHmmssZ");
			rs.producedAt.value = basicInfo.producedAt;
		}

		public UAOCSPResponseInfo getUAOCSPResponseInfo()
		{
			UAOCSPResponseInfo ri = new UAOCSPResponseInfo();
			ri.status = status.value;
			if (responseBytes.getObject() is BasicOCSPResponse)
			{
				BasicOCSPResponse rs = (BasicOCSPResponse)responseBytes.getObject();
				ri.signerKeyIdentifier = null;
				ri.signerName = null;
				// Alternative 0 yields a subject name and 1 a key id. A response with neither is
				// rejected.
				switch (rs.responderID.index)
				{
					case 0:
						ri.signerName = Certificate.getUASubjectInfo(rs.byName);
						break;
					case 1:
						if (rs.byKey.value != null) ri.signerKeyIdentifier = toHexString(rs.byKey.value);
						break;
					default:
						throw new CryptoLibException("OCSPResponse.getUAOCSPResponseInfo: No signer identification in Ocsp response");
				}
				ri.producedAt = rs.producedAt.value;
				// This single-entry view requires exactly one SingleResponse, so zero or several
				// throw.
				if (!(rs.responses.count() == 1)) throw new CryptoLibException("OCSPResponse.getUAOCSPResponseInfo: can't export request list of size: " + rs.responses.count());
				SingleResponse sr = (SingleResponse)rs.responses.at(0);
				if (sr != null)
				{
					ri.certID = toHexString(sr.certID.serialNumber.value);
					ri.issuerNameHash = toHexString(sr.certID.issuerNameHash.value);
					ri.issuerKeyHash = toHexString(sr.certID.issuerKeyHash.value);
					ri.certStatus = sr.certStatus.index;
					// For any status other than 1, the revocation fields keep their defaults (null
					// date, zero reason).
					if (sr.certStatus.index == 1)
					{
						ri.revocationDate = sr.statusRevoked.time.value;
						ri.crlReason = sr.statusRevoked.reason.value;
					}
					ri.thisUpdate = sr.thisUpdate.value;
				}
				return ri;
			}
			else
				throw new CryptoLibException("OCSPResponse.getUAOCSPResponseInfo: no BasicOCSPResponse");
		}

		public UAOCSPResponseInfos getUAOCSPResponseInfos()
		{
			UAOCSPBasicResponseInfo basicInfo = new UAOCSPBasicResponseInfo();
			basicInfo.status = status.value;
			if (responseBytes.getObject() is BasicOCSPResponse)
			{
				BasicOCSPResponse rs = (BasicOCSPResponse)responseBytes.getObject();
				switch (rs.responderID.index)
				{
					case 0:
						basicInfo.signerSubject = Certificate.getUASubjectInfo(rs.byName);
						break;
					case 1:
						if (rs.byKey.value != null) basicInfo.signerKeyIdentifier = toHexString(rs.byKey.value);
						break;
					default:
						throw new CryptoLibException("OCSPResponse.getUAOCSPResponseInfos: No signer identification in Ocsp response");
				}
				basicInfo.producedAt = rs.producedAt.value;
				// The nonce is read only when the extensions field is not in its optional state.
				if (!rs.extensions.isoptional())
				{
					OcspNonceExt nonce = (OcspNonceExt)rs.extensions.get(OcspNonceExt.getoid());
					if (nonce != null)
					{
						basicInfo.nonce = nonce.getNonce();
					}
				}

				// certInfos stays null for zero entries. A null SingleResponse still gets an empty
				// UAOCSPCertInfo in its slot.
				UAOCSPCertInfo[] certInfos = null;
				if (rs.responses.count() > 0)
				{
					certInfos = new UAOCSPCertInfo[rs.responses.count()];
					for (int i = 0; i < rs.responses.count(); i++)
					{
						SingleResponse sr = (SingleResponse)rs.responses.at(i);
						UAOCSPCertInfo certInfo = new UAOCSPCertInfo();
						if (sr != null)
						{
							certInfo.certID = toHexString(sr.certID.serialNumber.value);
							certInfo.issuerNameHash = toHexString(sr.certID.issuerNameHash.value);
							certInfo.issuerKeyHash = toHexString(sr.certID.issuerKeyHash.value);
							certInfo.certStatus = sr.certStatus.index;
							if (sr.certStatus.index == 1)
							{
								certInfo.revocationDate = sr.statusRevoked.time.value;
								certInfo.crlReason = sr.statusRevoked.reason.value;
							}
							certInfo.thisUpdate = sr.thisUpdate.value;
						}
						certInfos[i] = certInfo;
					}
				}
				return new UAOCSPResponseInfos(basicInfo, certInfos);
			}
			else
				throw new CryptoLibException("OCSPResponse.getUAOCSPResponseInfo: no BasicOCSPResponse");
		}

		public void SetSignature(PrivateKeyInfo sk, Certificate signer)
		{
			if (responseBytes.getObject() is BasicOCSPResponse)
			{
				((BasicOCSPResponse)responseBytes.getObject()).SetSignature(sk, signer);
			}
			else
				throw new CryptoLibException("OCSPResponse.SetSignature: no BasicOCSPResponse");
		}
		public bool VerifySignature(Certificate signer)
		{
			// hasObject is checked first, so an absent body gives the same error as a body of
			// another kind.
			if (responseBytes.hasObject() && responseBytes.getObject() is BasicOCSPResponse)
			{
				return ((BasicOCSPResponse)responseBytes.getObject()).VerifySignature(signer);
			}
			else
				throw new CryptoLibException("OCSPResponse.VerifySignature: no BasicOCSPResponse");
		}
	}
}
