namespace CSPLibNET2
{
	/// <summary>
	/// A BasicOCSPResponse kept as its encoded bytes (an item of RevocationValues.ocspVals), so that
	/// the signed structure is written back unchanged.
	/// </summary>
	public class BasicOCSPResponseCache : EncodedToken
	{
		public BasicOCSPResponseCache()
		{
		}

		public override object Clone()
		{
			return new BasicOCSPResponseCache();
		}

		/// <summary>
		/// The cached response wrapped in a successful OCSPResponse:
		/// SEQUENCE { ENUMERATED 0, [0] EXPLICIT SEQUENCE { id-pkix-ocsp-basic, OCTET STRING } }.
		/// </summary>
		public byte[] getEncodedOCSPResponse()
		{
			byte[] basic = ((AnyToken)this).value;
			if (basic == null)
				throw new EEncode("BasicOCSPResponseCache: no response");
			Sequence response = new Sequence();
			Enumerated status = new Enumerated();
			Sequence responseBytes = new Sequence();
			responseBytes.add(new ObjectIdentifier(BasicOCSPResponse.getoid())).add(new OctetString(basic));
			response.add(status).add(Token.EXPLICIT(128, responseBytes));
			status.value = 0;
			return response.EncodeByteArray();
		}
	}
}
