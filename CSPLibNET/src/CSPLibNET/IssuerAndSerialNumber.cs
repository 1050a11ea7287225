/*
 * Encodes a SEQUENCE of the issuer's distinguished name followed by a serial number, in that
 * order.
 */
namespace CSPLibNET
{
	public class IssuerAndSerialNumber : Sequence
	{
		public RDNSequence issuer = new RDNSequence();
		public UaSerialNumber sn = new UaSerialNumber();

		public IssuerAndSerialNumber()
		{
			add(issuer).add(sn);
		}

		public override System.Object Clone()
		{
			return new IssuerAndSerialNumber();
		}

		public static IssuerAndSerialNumber factory = new IssuerAndSerialNumber();
	}
}
