namespace CSPLibNET2
{
	/* CertID
		algorithm hash algorithm used to generate the hash
		issuerNameHash hash of Issuer’s DN
		issuerKeyHash hash of Issuer’s public key (excluding tag and length fields, but including unused bits in BIT STRING).
		serialNumber serial number of the Cert for which status is being requested.
	*/
	public class CertificateId: Sequence
	{
		public ObjectToken		hashAlgorithm = new ObjectToken();
		public OctetString		issuerNameHash = new OctetString();
		public OctetString		issuerKeyHash = new OctetString();
		public UaSerialNumber	serialNumber = new UaSerialNumber(); 

		public CertificateId()
		{
			add(hashAlgorithm.NoParams()).add(issuerNameHash).add(issuerKeyHash).add(serialNumber);
		}

		// --- public properties (abstract Asn1 implementations)
		public override object Clone()
		{
			// Returns an empty CertificateId, not a copy of this one.
			return new CertificateId();
		}
	} // CertificateId
}
