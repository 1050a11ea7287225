namespace CSPLibNET2
{
using System;

/// <summary> OCSP Online certificate status check Request object.
/// 
/// 
/// OCSPRequest ::= SEQUENCE {
///   tbsRequest   TBSRequest
///   optionalSignature  [0] EXPLICIT Signature OPTIONAL }
///
/// TBSRequest      ::=     SEQUENCE {
///   version         [0] EXPLICIT Version DEFAULT v1,
///   requestorName       [1] EXPLICIT GeneralName OPTIONAL,
///   requestList         SEQUENCE OF Request,
///   requestExtensions   [2] EXPLICIT Extensions OPTIONAL  
///
/// Signature       ::=     SEQUENCE {
///    signatureAlgorithm  AlgorithmIdentifier,
///    signature           BIT STRING,
///    certs           [0] EXPLICIT SEQUENCE OF Certificate OPTIONAL } 
/// 
///
/// Where Version,  AlgorithmIdentifier, Certificate, Name, Extensions
/// are defined in this JUA Library 
/// </summary>

public class OCSPRequest : Sequence
{
	public Sequence tbsRequest = new Sequence();
	public Sequence optSignature = new Sequence();
	public ShortInteger version = new ShortInteger();
	public GeneralNames requestorName = new GeneralNames();
	public Sequence requestList = new Sequence();
	public ObjectTokenList extensions = new ObjectTokenList();
	public ObjectToken signatureAlg = new ObjectToken();
	public BitString signature = new BitString();
	public Sequence certs = new Sequence();

	public static OCSPRequest factory = new OCSPRequest();

	// OCSPRequst
	public OCSPRequest()
	{
		@add(tbsRequest);
		@add(optSignature.optional());
		tbsRequest.@add(Token.EXPLICIT(128, version)).
			@add(Token.IMPLICIT(161, requestorName.optional()).optional()).
			@add(requestList.of(Request.factory)).
			@add(Token.EXPLICIT(130, extensions.of(Certificate.ExtensionToken).optional()).optional());

		optSignature.@add(signatureAlg).
			@add(signature).
			@add(Token.EXPLICIT(128, certs.of(Certificate.factory).optional()).optional());
	}

    public override System.Object Clone()
	{
		return new OCSPRequest();
	}


	/// <summary>  Import subject info and create request list from Certificate class object.
	/// </summary>
	/// <param name="cert">Certificate object for import.
	/// </param>
    /// <exception> CryptoLibException if an error reported by CSP.
	/// </exception>
	public void Import(Certificate cert)
	{
		version.value = 0;
		requestList.clear();
		requestorName.clear();

		Request req = new Request();
		req.reqCert.hashAlgorithm.CreateObject(Gost34311Hasher.getoid());
		req.reqCert.issuerKeyHash.value = cert.getAuthorityKeyId();
		req.reqCert.issuerNameHash.value = cert.pkinfo.EvalDataHash(cert.issuer.getEncoded());
		req.reqCert.serialNumber.value = cert.serialNumber.value;
		requestList.@add(req);
		optSignature.optional();

	}


	/// <summary>  getUAOCSPRequestInfo.
	/// Now only requestList with one Request with Gost34311Hasher is possible
	/// Signature added always signerKeyIdentifier Can be null
	/// </summary>
	/// <returns>UAOCSPRequestInfo
	/// </returns>
    /// <exception> CryptoLibException if an error reported by CSP.
	/// </exception>
	public UAOCSPRequestInfo getUAOCSPRequestInfo()
	{
		UAOCSPRequestInfo RequestInfo = new UAOCSPRequestInfo();

		RequestInfo.isSigned = optSignature.isupdated();
		if (RequestInfo.isSigned)
		{
			if (certs.count() > 0)
			{
				if (certs.at(0) is Certificate)
				{
					Certificate c = (Certificate)certs.at(0);
					// получаем идентификатор подписчика
					try
					{
						RequestInfo.signerKeyIdentifier = CSPLibNET2.Codec.toHexString(c.getSubjectKeyId());
					}
					catch (System.Exception)
					{
					}
				}
			}
		}

		if (requestList.count() == 1)
		{
			if (requestList.at(0) is Request)
			{
				Request r = (Request)requestList.at(0);
                RequestInfo.issuerNameHash = CSPLibNET2.Codec.toHexString(r.reqCert.issuerNameHash.value);
                RequestInfo.issuerKeyHash = CSPLibNET2.Codec.toHexString(r.reqCert.issuerKeyHash.value);
                RequestInfo.certID = CSPLibNET2.Codec.toHexString(r.reqCert.serialNumber.value);
			}
		}
		return RequestInfo;
	}


	/// <summary> SetSignature to OCSPRequest.
	/// </summary>
	/// <param name="signer">  signer certificate.
	/// </param>
	/// <param name="sk">      PrivateKey object.
	/// </param>
    /// <exception> CryptoLibException if an error reported by CSP.
	/// </exception>
	public void SetSignature(Certificate signer, Interface.PrivateKeyInfo sk)
	{
		try
		{
            requestorName.putvalue(GeneralName.rfc822Name, " ");
			certs.clear();
			if (signer != null)
				certs.@add((Token)Codec.copy(signer));
			signatureAlg.CreateObject(signer.publicKeyOID.getoid());
            signature.value = sk.EvalDataSign(tbsRequest.EncodeByteArray(), signer.publicKeyOID, null);
			optSignature.updated();
		}
		catch (System.Exception e)
		{
			throw new CryptoLibException(2014, "OCSPRequest.SetSignature:" + e);
		}
	}

	/// <summary> VerifySignature of created OCSPrequest.
	/// 
	/// </summary>
	/// <param name="signer">  if not null -use this signer 
	/// 
	/// </param>
	/// <returns> true - if siganture is valid, false - in other cases.
	/// 
	/// </returns>
	/// <exception> CryptoLibException if an error reported by CSP
	/// </exception>
	/// <exception> ENoSignature - if OCSPRequest haven't sigrature
	/// </exception>
	/// <exception> ENoInfo - if signer not found
	/// </exception>
	public bool VerifySignature(Certificate signer)
	{

		if (this.optSignature.isupdated())
		{
			if (signer != null)
				return signer.pkinfo.VerifyDataSign(tbsRequest.getEncoded(), signature.value, signatureAlg, null);

			for (int i = 0; i < certs.count(); i++)
			{
				Certificate c = (Certificate)certs.at(i);
				if (c != null)
				{
					try
					{
						return 	c.pkinfo.VerifyDataSign(tbsRequest.getEncoded(), signature.value, signatureAlg, null);
					}
					catch (CryptoLibException)
					{
					}
				}
			}
			throw new ENoInfo("OCSPRequest.VerifySignature: can't find signer. ");
		}
		else
		{
			throw new ENoSignature("OCSPRequest.VerifySignature:");
		}
	}

}
}
