/*
 * Builds a CAdES OtherCertID for a certificate: the constructor nests the issuer name and serial
 * number inside the optional issuerSerial, and setCertID fills every part from one certificate by
 * hashing its full encoding into certHash and copying its issuer and serial.
 */
namespace CSPLibNET2
{
	/// <summary>
	/// CAdES OtherCertID ::= SEQUENCE { otherCertHash OtherHash, issuerSerial IssuerSerial OPTIONAL },
	/// IssuerSerial ::= SEQUENCE { issuer GeneralNames (one directoryName), serialNumber }.
	/// </summary>
	public class OtherCertID : Sequence
	{
		public OtherHash certHash = new OtherHash();
		public Sequence issuerSerial = new Sequence();
		public Sequence issuerNames = new Sequence();
		public RDNSequence issuer = new RDNSequence();
		public UaSerialNumber serialNumber = new UaSerialNumber();

		public OtherCertID()
		{
			add(certHash);
			add(issuerSerial.optional());
			issuerSerial.add(issuerNames).add(serialNumber);
			// The issuer goes under an explicit context tag of 128 + directoryName, the tag of
			// that GeneralName alternative.
			issuerNames.add(Token.EXPLICIT(128 + GeneralName.directoryName, issuer));
		}

		public override object Clone()
		{
			return new OtherCertID();
		}

		public void setCertID(Certificate cert)
		{
			certHash.EvalHash(cert.EncodeByteArray());
			issuer.CopyFrom(cert.issuer);
			serialNumber.CopyFrom(cert.serialNumber);
			issuerSerial.updated();
		}
	}
}
