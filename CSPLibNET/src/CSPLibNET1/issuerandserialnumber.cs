/*
 * ASN.1 sequence that pairs an issuer name with a serial number kept as a raw INTEGER token. Clone
 * and the static factory give empty instances.
 */
using System;

namespace CSPLibNET1
{
    public class IssuerAndSerialNumber : Sequence
    {
        public static IssuerAndSerialNumber factory = new IssuerAndSerialNumber();
        public RDNSequence  issuer = new RDNSequence();
        public AnyToken     sn = new AnyToken();
        public IssuerAndSerialNumber()
        {   add(issuer).add(sn.IN(Codec.INTEGER)); }
        public override Object Clone() { return new IssuerAndSerialNumber(); }
    }
}
