namespace CSPLibNET2
{
	/// <summary>
	/// Token in ASN.1 for OCTET STRING: the body bytes as they are.
	/// </summary>
	public class OctetString : AnyToken
	{
		public OctetString()
		{
			@in(Constants.OCTET_STRING);
		}

		public OctetString(byte[] v) : this()
		{
			value = v;
		}

		public override object Clone()
		{
			return new OctetString();
		}
	}
}
