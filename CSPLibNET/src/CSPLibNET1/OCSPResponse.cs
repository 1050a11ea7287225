/*
 * Wraps an OCSP response status and an optional inner response object picked by OID, which every
 * method here expects to be a BasicOCSPResponse. setUAOCSPResponseInfo turns a flat
 * UAOCSPResponseInfo of hex strings and plain values into that inner object with exactly one
 * SingleResponse, and getUAOCSPResponseInfo reads the same fields back. SetSignature and
 * VerifySignature only check the inner object's type and pass the call on to it. Call SetSignature
 * after setUAOCSPResponseInfo, because the signature is computed over the response data as it
 * stands at that moment.
 */
namespace CSPLibNET2
{
/// <summary> OCSP Response object.
/// 
/// OCSPResponse ::= SEQUENCE {
///   responseStatus         OCSPResponseStatus,
///   responseBytes          [0] EXPLICIT ResponseBytes OPTIONAL }
/// 
/// OCSPResponseStatus ::= ENUMERATED {
///      successful            (0),  --Response has valid confirmations
///      malformedRequest      (1),  --Illegal confirmation request
///      internalError         (2),  --Internal error in issuer
///      tryLater              (3),  --Try again later
///                                  --(4) is not used
///      sigRequired           (5),  --Must sign the request
///      unauthorized          (6)   --Request unauthorized
///  }
///
/// </summary>

public class OCSPResponse : Sequence
{
	public Enumerated status = new Enumerated();
	public ObjectToken responseBytes = new ObjectToken();

	// OCSPResponse
	public OCSPResponse()
	{
		@add(status);
		@add(Token.EXPLICIT(128, responseBytes.optional()).optional());
	}

	public BasicOCSPResponse getBasicOCSPResponse()
	{
		return responseBytes.getObject() as BasicOCSPResponse;
	}

	public void setUAOCSPResponseInfo(UAOCSPResponseInfo ri)
	{
		status.value = ri.status;
		// CreateObject makes the inner object from the BasicOCSPResponse OID, and the cast on the
		// next line depends on that object being a BasicOCSPResponse.
		responseBytes.CreateObject(BasicOCSPResponse.getoid());
		BasicOCSPResponse b = (BasicOCSPResponse)responseBytes.getObject();
		b.byKey.value = Utils.load(ri.signerKeyIdentifier);
		// select(1) picks the byKey alternative of responderID, the same choice
		// BasicOCSPResponse.SetSignature makes after it fills byKey.
		b.responderID.select(1);
		b.producedAt.value = ri.producedAt;
		// Clearing first leaves exactly one SingleResponse in the list, which is the only count
		// getUAOCSPResponseInfo accepts.
		b.responses.clear();
		SingleResponse sr = new SingleResponse();
		sr.certID.hashAlgorithm.CreateObject(Gost34311Hasher.getoid());
		sr.certID.serialNumber.value = Utils.load(ri.certID);
		sr.certID.issuerNameHash.value = Utils.load(ri.issuerNameHash);
		sr.certID.issuerKeyHash.value = Utils.load(ri.issuerKeyHash);
		sr.certStatus.select(ri.certStatus);
		// The revocation time and reason are filled in only for a revoked status; for any other
		// status they are not set.
		if (sr.certStatus.index == CertStatus.certRevoked)
		{
			sr.statusRevoked.time.value = ri.revocationDate;
			sr.statusRevoked.reason.value = ri.crlReason;
		}
		sr.thisUpdate.value = ri.thisUpdate;
		b.responses.@add(sr);
	}

	public UAOCSPResponseInfo getUAOCSPResponseInfo()
	{
		UAOCSPResponseInfo ri = new UAOCSPResponseInfo();
		ri.status = status.value;

		if (responseBytes.getObject() is BasicOCSPResponse)
		{
			BasicOCSPResponse bor = (BasicOCSPResponse)responseBytes.getObject();
			// A responder named by byName instead of by key is exported as an empty
			// signerKeyIdentifier rather than null.
			if (bor.byKey.isupdated())
				ri.signerKeyIdentifier = CSPLibNET2.Codec.toHexString(bor.byKey.value);
			else
				ri.signerKeyIdentifier = "";
			ri.producedAt = bor.producedAt.value;
			// Only a single response can be flattened; a list of zero or two entries raises an
			// exception and yields nothing.
			if (bor.responses.count() != 1)
				throw new CryptoLibException("OCSPResponse.getUAOCSPResponseInfo: can't export request list of size: " + bor.responses.count());
			SingleResponse sr = (SingleResponse)bor.responses.at(0);
			if (sr != null)
			{
                ri.certID = CSPLibNET2.Codec.toHexString(sr.certID.serialNumber.value);
                ri.issuerNameHash = CSPLibNET2.Codec.toHexString(sr.certID.issuerNameHash.value);
                ri.issuerKeyHash = CSPLibNET2.Codec.toHexString(sr.certID.issuerKeyHash.value);
				ri.certStatus = sr.certStatus.index;
				if (sr.certStatus.index == CertStatus.certRevoked)
				{
					ri.revocationDate = sr.statusRevoked.time.value;
					ri.crlReason = sr.statusRevoked.reason.value;
				}
				ri.thisUpdate = sr.thisUpdate.value;
			}
			return ri;
		}
		else
		{
			throw new CryptoLibException("OCSPResponse.getUAOCSPResponseInfo: no BasicOCSPResponse");
		}
	}


	public void SetSignature(PrivateKeyInfo sk, Certificate signer)
	{
		if (responseBytes.getObject() is BasicOCSPResponse)
		{
			((BasicOCSPResponse)responseBytes.getObject()).SetSignature(sk, signer);
		}
		else
		{
			throw new CryptoLibException("OCSPResponse.SetSignature: no BasicOCSPResponse");
		}
	}

	public bool VerifySignature(Certificate signer)
	{
		// hasObject is checked before getObject, so a response that has only a status and no inner
		// body reaches the exception branch.
		if (responseBytes.hasObject() && responseBytes.getObject() is BasicOCSPResponse)
		{
			return ((BasicOCSPResponse)responseBytes.getObject()).VerifySignature(signer);
		}
		else
		{
			throw new CryptoLibException("OCSPResponse.VerifySignature: no BasicOCSPResponse");
		}
	}
}
}
