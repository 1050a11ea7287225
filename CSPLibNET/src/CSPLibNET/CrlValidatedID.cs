/*
 * Identifies a CRL by a hash of its encoding plus an optional issuer, issue time and CRL number.
 * setCrlID fills these fields from a CertificateList, and isCrlID checks a CertificateList against
 * them.
 */
using System;

namespace CSPLibNET2
{
    public class CrlValidatedID:Sequence
    {
        public OtherHash crlHash= new OtherHash();
        public Sequence crlIdentifier = new Sequence();
        public RDNSequence crlIssuer = new RDNSequence();
        public Time crlIssuedTime = new Time(false);
        public UaSerialNumber crlNumber = new UaSerialNumber();
        public CrlValidatedID()
        {
            add(crlHash);
            add(crlIdentifier.optional());
            crlIdentifier.add(crlIssuer);
            crlIdentifier.add(crlIssuedTime);
            crlIdentifier.add(crlNumber.optional());
        }

        public override object Clone()
        {
            return new CrlValidatedID();
        }
        public void setCrlID(CertificateList crl)
        {
            // The CRL number is copied only when the CRL carries a CrlNumberExt, but crlIdentifier
            // is marked updated in every case.
            crlHash.EvalHash(crl.EncodeByteArray());
            crlIssuer.CopyFrom(crl.issuer);
            crlIssuedTime.setValue(crl.thisUpdate.getValue());
            CrlNumberExt numExt = (CrlNumberExt)crl.extensions.get(CrlNumberExt.getoid());
            if (numExt != null) {
                crlNumber.setValue(numExt.par.value);
            }
            crlIdentifier.updated();
        }
        public bool isCrlID(CertificateList crl)
        {
            if (!crlHash.VerifyHash(crl.EncodeByteArray()))
                return false;
            // Without the identifier part, a matching hash alone is enough.
            if (!crlIdentifier.present())
                return true;
            if (!crlIssuer.EqualsTo(crl.issuer))
                return false;

            if (!Utils.Equals(crlIssuedTime.getValue(),crl.thisUpdate.getValue()))
                return false;

            // A stored number is compared only when the CRL also has the extension; a CRL without
            // it is not rejected at this step.
            if (crlNumber.present()) {
                CrlNumberExt numExt = (CrlNumberExt)crl.extensions.get(CrlNumberExt.getoid());
                if (numExt != null && !Utils.Equals(crlNumber.getValue(),numExt.par.value))
                    return false;
            }
            return true;
        }

    }
}
