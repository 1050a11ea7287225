/*
 * An ASN.1 sequence pairing an issuer name with a serial number, added in that order. Clone
 * returns a new empty instance.
 */
namespace CSPLibNET2
{
	/* IssuerAndSerialNumber
		NAME issuer,
		serialNumber SN
	*/
	public class IssuerAndSerialNumber: Sequence
	{
		public RDNSequence		issuer = new RDNSequence();
		public UaSerialNumber sn = new UaSerialNumber(); 
        public static IssuerAndSerialNumber factory = new IssuerAndSerialNumber();

		public IssuerAndSerialNumber()
		{
			add(issuer).add(sn);
		}

		public override object Clone()
		{
			return new IssuerAndSerialNumber();
		}
	} // IssuerAndSerialNumber
}
