using System;

namespace CSPLibNET
{
    /// <summary>
    /// one certificate check in OCSP response
    /// </summary>
    public class Request : Sequence
    {
        /// <summary>
        /// information to check the certificate: serial number, issuer name etc. 
        /// </summary>
        public CertificateId reqCert = new CertificateId();
        public ObjectTokenList extensions = new ObjectTokenList();
        public Request()
        {
            add(reqCert);
            // The single-request extensions are optional and explicitly tagged 0x80. Each element
            // is decoded as a certificate extension.
            add(Token.EXPLICIT(0x80,
                               extensions.of(Certificate.ExtensionToken).optional()));
        }

        public override Object Clone()
        {
            return new Request();
        }

        public static Request factory = new Request();
    }//Request
}
