namespace CSPLibNET1
{
using System;

/// <summary> Basic OCSP Response object.
/// 
/// BasicOCSPResponse ::= SEQUENCE {
///    tbsResponseData  ResponseData,
///    signatureAlgorithm   AlgorithmIdentifier,
///    signature        BIT STRING,
///    certs        [0] EXPLICIT SEQUENCE OF Certificate OPTIONAL }
/// 
/// ResponseData ::= SEQUENCE {
///    version          [0] EXPLICIT Version DEFAULT v1,
///    responderID          ResponderID,
///    producedAt           GeneralizedTime,
///    responses            SEQUENCE OF SingleResponse,
///    responseExtensions   [1] EXPLICIT Extensions OPTIONAL }
/// 
/// where Version, Certificate and Extensions
/// are defined in this JUA Library .
/// 
/// ResponderID ::= CHOICE {
/// byName [1] EXPLICIT RDNSequence
/// byKey  [2] EXPLICIT KeyHash }
/// 
/// SingleResponse ::= SEQUENCE {
///   certID CertificateID, 
///   certStatus CertStatus, 
///   thisUpdate  GeneralizedTime, 
///   nextUpdate          [0] EXPLICIT GeneralizedTime OPTIONAL, 
///   extensions          [1] EXPLICIT Extensions OPTIONAL }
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
	public Sequence extensions = new Sequence();
	public ObjectToken signatureAlg = new ObjectToken();
	public BitString signature = new BitString();
	public Sequence certs = new Sequence(); // of ANY

	public static BasicOCSPResponse factory = new BasicOCSPResponse();

	// private constructor
	private BasicOCSPResponse()
	{
		IN(4);
		@add(basicOCSPResponse);
		basicOCSPResponse.@add(tbsResponseData).
			@add(signatureAlg).
			@add(signature).
			@add(Token.EXPLICIT(128, certs.of(Certificate.factory).optional()).optional());

		tbsResponseData.
			@add(Token.EXPLICIT(128, version.optional()).optional()).
			@add(responderID.@add(Token.EXPLICIT(129, byName)).@add(Token.EXPLICIT(130, byKey))).

			@add(producedAt).
			@add(responses.of(SingleResponse.factory)).
			@add(Token.EXPLICIT(129, extensions.of(new AnyToken()).optional()).optional());
		version.value = 1;
	}

	/// <summary> Makes signature value and signature algorithm for BasicOCSPResponse object 
	/// and (optionally) updates certs[] with given signer certificate.
	/// </summary>
	/// <param name="sk">     PrivateKey object.
	/// </param>
	/// <param name="signer"> Signer certificate.
	/// </param>
    /// <exception cref="CryptoLibException"> if an error reported by CSP.
	/// </exception>
	public void SetSignature(PrivateKeyInfo sk, Certificate signer)
	{
		certs.clear();
		if (signer != null)
		{
			certs.@add(Codec.copy(signer));
		}
		byKey.value = sk.getPublicKeyId();
		responderID.select(1);
		// Without a signer certificate the key's own algorithm is used.
		ObjectToken keyAlg = signer != null ? signer.publicKeyOID : sk.alg;
		signatureAlg.CreateObject(keyAlg.getoid());
		try
		{
			byte[] b = tbsResponseData.EncodeByteArray();
			signature.value = sk.EvalDataSign(b, keyAlg, null);
		}
		catch (System.Exception e)
		{
			throw new CryptoLibException(2013, "BasicOCSPResponse.SetSignature: " + e);
		}	
	}

	/// <summary> VerifySignature of created Basic OCSPResponse.
	/// </summary>
	/// <param name="signer">if not null - use extenal signer.
	/// </param>
	/// <returns> true - if siganture is valid, false - in other cases
	/// 
	/// </returns>
    /// <exception cref="CryptoLibException"> if an error reported by CSP.
	/// </exception>
	public bool VerifySignature(Certificate signer)
	{
		if (signer != null)
			return signer.pkinfo.VerifyDataSign(tbsResponseData.getEncoded(), signature.value, signatureAlg, null);

		for (int i = 0; i < certs.count(); i++)
		{
			Certificate certObj = (Certificate)certs.at(i);
			if (certObj != null)
			{
				if ((byKey.isupdated() && Codec.equals(byKey.value, certObj.pkinfo.getKeyId())) ||
					(byName.isupdated() && byName.EqualsTo(certObj.subject)))
						return certObj.pkinfo.VerifyDataSign(tbsResponseData.getEncoded(), signature.value, signatureAlg, null);
			}
		}
		throw new ENoInfo("BasicOCSPResponse.VerifySignature: can't find signer. ");
	}

	public static string getoid()
	{
		return "1.3.6.1.5.5.7.48.1.1";
	}

    public override System.Object Clone()
    {
        return new BasicOCSPResponse();
    }
}
}
