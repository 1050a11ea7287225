/*
 * Builds and reads OCSP requests as nested Sequence codecs. The constructors lay out the encoding
 * once. Import fills it from certificates, SetSignature signs the encoded tbsRequest, and the
 * getUAOCSPRequestInfo methods flatten the decoded tree into hex-string summaries. Import reads
 * includeVersion and includeNonce, so set them before calling it. Import calls optional() on the
 * signature block and SetSignature calls updated() on it, so a signed request needs Import first
 * and SetSignature after.
 */
using System;

namespace CSPLibNET2
{
	/// <summary>
	/// Request for Ocsp responce encoding
	/// CSPLibNET Framework
	/// File created on 08.09.2004 19:01:14
	/// </summary>
	public class Request : Sequence
	{
		public CertificateId reqCert = new CertificateId();
		public ObjectTokenList extensions = new ObjectTokenList();
		public Request()
			: base()
		{
			add(reqCert);
			// Per-request extensions sit under explicit context tag 0 (0x80) and are optional.
			add(EXPLICIT(0x80, extensions.of(Certificate.ExtensionToken).optional()).optional());
		}
		public override Object Clone()
		{
			// Returns a fresh empty Request, not a copy of this one's fields.
			return new Request();
		}
		/// <summary>
		/// Passed to requestList.of in OCSPRequest as the element kind of the request list.
		/// </summary>
		public static Request factory = new Request();
	}
	/// <summary>
	/// OCSPRequest syntax:
	/// </summary>
	public class OCSPRequest : Sequence
	{
		public Sequence tbsRequest = new Sequence();
		public Sequence optSignature = new Sequence();
		public ShortInteger version = new ShortInteger();
		public GeneralNames requestorName = new GeneralNames();
		public Sequence requestList = new Sequence();//of Request
		public ObjectTokenList extensions = new ObjectTokenList();
		public static OCSPRequest factory = new OCSPRequest();
		public ObjectToken signatureAlg = new ObjectToken();
		public BitString signature = new BitString();
		public Sequence certs = new Sequence();
		/// <summary>
		/// includeCert is read by SetSignature; includeVersion and includeNonce are read by Import.
		/// </summary>
		public bool includeCert = false;
		public bool includeVersion = false;
		public bool includeNonce = true;
		public OCSPRequest()
			: base()
		{
			// tbsRequest holds version under [0], requestorName implicitly tagged 0xa1, the
			// Request list, and extensions under [2] (0x82). Only this part is signed and
			// verified.
			tbsRequest.add(EXPLICIT(0x80, version.optional()).optional()).
				add(IMPLICIT(0xa1 /* CONSTRUCTED+CONTEXT+1 */, requestorName.optional()).optional()).
				add(requestList.of(Request.factory)).
				add(EXPLICIT(0x82, extensions.of(Certificate.ExtensionToken).optional()).optional());
			optSignature.add(signatureAlg.NoParams()).
				add(signature).
				add(EXPLICIT(0x80, certs.of(Certificate.factory).optional()).optional());
			add(tbsRequest);
			// The whole signature block is optional under explicit [0], so an unsigned request can
			// encode tbsRequest alone.
			add(EXPLICIT(0x80, optSignature.optional()).optional());
		}
		public override Object Clone()
		{
			return new OCSPRequest();
		}
		public void Import(Certificate cert)
		{
			if (includeVersion)
			{
				version.value = 0;
			}
			else
				version.optional();

			// Clearing first makes each Import replace, rather than append to, earlier requests
			// and the requestor name.
			requestList.clear();
			requestorName.clear();
			Request ro = new Request();
			// issuerKeyHash is taken from the certificate's authority key id, and issuerNameHash
			// is computed over the encoded issuer name with the certificate's own key info.
			ro.reqCert.hashAlgorithm.CreateObject(Gost34311Hasher.getoid());
			ro.reqCert.issuerKeyHash.value = cert.getAuthorityKeyId();
			ro.reqCert.issuerNameHash.value = cert.pkinfo.EvalDataHash(cert.issuer.getEncoded());
			ro.reqCert.serialNumber.value = cert.serialNumber.value;
			requestList.add(ro);
			extensions.clear();
			extensions.optional();
			if (includeNonce)
			{
				// put adds the extension and returns its codec. That codec is checked for null
				// before the 20-byte random nonce is stored.
				OcspNonceExt nonce = (OcspNonceExt)extensions.put(OcspNonceExt.getoid());
				if (nonce != null)
					nonce.setNonce(new Dstu4145Rng().nextBytes(20));
			}
			optSignature.optional();
		}
		/// <summary>
		/// Same steps as Import(Certificate), with one Request per array element in array order. An
		/// empty array gives an empty request list.
		/// </summary>
		public void Import(Certificate[] certs)
		{
			if (includeVersion)
			{
				version.value = 0;
			}
			else
				version.optional();

			requestList.clear();
			requestorName.clear();
			for (int i = 0; i < certs.Length; i++)
			{
				Certificate cert = certs[i];
				Request ro = new Request();
				ro.reqCert.hashAlgorithm.CreateObject(Gost34311Hasher.getoid());
				ro.reqCert.issuerKeyHash.value = cert.getAuthorityKeyId();
				ro.reqCert.issuerNameHash.value = cert.pkinfo.EvalDataHash(cert.issuer.getEncoded());
				ro.reqCert.serialNumber.value = cert.serialNumber.value;
				requestList.add(ro);
			}
			extensions.clear();
			extensions.optional();
			if (includeNonce)
			{
				OcspNonceExt nonce = (OcspNonceExt)extensions.put(OcspNonceExt.getoid());
				if (nonce != null)
					nonce.setNonce(new Dstu4145Rng().nextBytes(20));
			}
			optSignature.optional();
		}
		public UAOCSPRequestInfo getUAOCSPRequestInfo()
		{
			UAOCSPRequestInfo ri = new UAOCSPRequestInfo();
			// Only the first request and the first embedded certificate are summarized here.
			ri.isSigned = optSignature.isupdated();
			if (ri.isSigned)
			{
				if (certs.count() > 0 && certs.at(0) is Certificate)
				{
					Certificate crt = (Certificate)certs.at(0);
					// Any failure to read the subject key id leaves signerKeyIdentifier null
					// rather than failing the summary.
					try
					{
						ri.signerKeyIdentifier = toHexString(crt.getSubjectKeyId());
					}
					catch (Exception)
					{
					}
				}
			}
			if (requestList.count() >= 1 && requestList.at(0) is Request)
			{
				Request ro = (Request)requestList.at(0);
				ri.issuerNameHash = toHexString(ro.reqCert.issuerNameHash.value);
				ri.issuerKeyHash = toHexString(ro.reqCert.issuerKeyHash.value);
				ri.certID = toHexString(ro.reqCert.serialNumber.value);
			}
			if (extensions.isupdated())
			{
				OcspNonceExt nonce = (OcspNonceExt)extensions.get(OcspNonceExt.getoid());
				if (nonce != null)
				{
					ri.nonce = nonce.getNonce();
				}
			}
			return ri;
		}

		public UAOCSPRequestInfos getUAOCSPRequestInfos()
		{
			// certInfos is sized to the request count and stays null when the list is empty.
			UAOCSPRequestInfos ri = new UAOCSPRequestInfos(requestList.count());

			if (optSignature.isupdated())
			{
				ri.isSigned = true;
				if (certs.count() > 0 && certs.at(0) is Certificate)
				{
					Certificate crt = (Certificate)certs.at(0);
					try
					{
						ri.signerKeyIdentifier = toHexString(crt.getSubjectKeyId());
					}
					catch (Exception)
					{
					}
				}
			}

			if (extensions.isupdated())
			{
				OcspNonceExt nonce = (OcspNonceExt)extensions.get(OcspNonceExt.getoid());
				if (nonce != null)
				{
					ri.nonce = nonce.getNonce();
				}
			}

			for (int i = 0; i < requestList.count(); i++)
			{
				// Entries that are not Request objects leave their certInfos slot null.
				if (requestList.at(i) is Request)
				{
					Request ro = (Request)requestList.at(i);
					UAOCSPRequestInfo ci = new UAOCSPRequestInfo();
					ci.issuerNameHash = toHexString(ro.reqCert.issuerNameHash.value);
					ci.issuerKeyHash = toHexString(ro.reqCert.issuerKeyHash.value);
					ci.certID = toHexString(ro.reqCert.serialNumber.value);
					ri.certInfos[i] = ci;
				}
			}

			return ri;
		}

		public void SetSignature(Certificate signer, PrivateKeyInfo sk)
		{
			try
			{
				certs.clear();
				if (includeCert)
					certs.add(copy(signer));
				else
					certs.optional();
				certs.clear();
				if (signer != null)
					certs.add(copy(signer));
				signatureAlg.CreateObject(signer.publicKeyOID.getoid());
				// Signs the encoded tbsRequest only, using the signer's public key OID as the
				// algorithm.
				signature.value = sk.EvalDataSign(tbsRequest.EncodeByteArray(), signer.publicKeyOID, null);
				optSignature.updated();
			}
			catch (Exception e)
			{
				// Any failure is rethrown as CryptoLibException code 2014 with the original
				// exception text appended.
				throw new CryptoLibException(2014, "OCSPRequest.SetSignature:" + e);
			}
		}
		public bool VerifySignature(Certificate signer)
		{
			if (optSignature.isupdated())
			{
				// An explicit signer wins. Otherwise embedded certificates are tried in order, and
				// the first check that does not throw CryptoLibException decides the result.
				if (signer != null)
				{
					return signer.pkinfo.VerifyDataSign(tbsRequest.getEncoded(), signature.value, signatureAlg, null);
				}
				for (int i = 0; i < certs.count(); i++)
				{
					Certificate c = (Certificate)certs.at(i);
					if (c != null)
					{
						try
						{
							return c.pkinfo.VerifyDataSign(tbsRequest.getEncoded(), signature.value, signatureAlg, null);
						}
						catch (CryptoLibException)
						{
							continue;
						}
					}

				}
				// Reached when certs is empty, holds only nulls, or every check threw.
				throw new ENoInfo("OCSPRequest.VerifySignature: can't find signer. ");

			}
			// An unsigned request throws ENoSignature instead of returning false.
			throw new ENoSignature("OCSPRequest.VerifySignature:");
		}


	}
}
