/*
 * ASN.1 sequence that identifies a certificate by hash algorithm, hashes of the issuer name and
 * key, and serial number. The fields are encoded in the order the constructor adds them.
 */
using System;

namespace CSPLibNET1
{
    public class CertificateId : Sequence
    {
        public ObjectToken hashAlgorithm = new ObjectToken();
        public OctetString issuerNameHash = new OctetString();
        public OctetString issuerKeyHash = new OctetString();
        public LongInteger serialNumber = new LongInteger();
        public CertificateId()
        {
            add(hashAlgorithm);
            add(issuerNameHash);
            add(issuerKeyHash);
            add(serialNumber);
        }
        public override Object Clone() { return new CertificateId(); }
    }
}
