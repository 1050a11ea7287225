/*
 * ASN.1 entry for one revoked certificate. It holds the serial as a raw INTEGER token, then the
 * revocation date and an optional extensions list. Clone and the static factory give empty
 * instances.
 */
using System;

namespace CSPLibNET2
{
    public class CertListEntry : Sequence
    {
        public AnyToken        userCertificates = new AnyToken();
        public Time            revocationDate = new Time(false);
        public ObjectTokenList extensions = new ObjectTokenList();

        public static CertListEntry factory = new CertListEntry();
        public CertListEntry()
        {
            add(userCertificates.IN(Codec.INTEGER));
            add(revocationDate);
            add(extensions.optional());
        }
        public override Object Clone() { return new CertListEntry(); }
    }
}
