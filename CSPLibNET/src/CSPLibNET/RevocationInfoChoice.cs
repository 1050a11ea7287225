using System;

namespace CSPLibNET2
{
    /// <summary>
    /// signed data CRL information
    /// </summary>
    public class RevocationInfoChoice : Choice
    {
        public CertificateList crl = new CertificateList();
        public ObjectToken other = new ObjectToken();
        public RevocationInfoChoice()
        {
            // A CRL is untagged. The other form is recognized by the implicit 0xA1 tag.
            add(crl);
            add(Token.IMPLICIT(0xA1, other));
        }

        public override Object Clone()
        {
            return new RevocationInfoChoice();
        }

        /// <summary>
        /// Static RevocationInfoChoice for Eror2Obj
        /// </summary>
        public static RevocationInfoChoice factory = new RevocationInfoChoice();
    }//RevocationInfoChoice
}
