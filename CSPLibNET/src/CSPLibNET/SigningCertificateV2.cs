/*
 * Builds the signing-certificate-v2 attribute value as one sequence holding a SEQUENCE OF
 * ESSCertIDv2. addCertId appends entries and returns this for chaining, and getCertId casts the
 * entry at a zero-based index back to ESSCertIDv2.
 */
namespace CSPLibNET
{
    /*
 SigningCertificateV2 ::= SEQUENCE {
 certs        SEQUENCE OF ESSCertIDv2,
 policies     SEQUENCE OF PolicyInformation OPTIONAL
 } 
 */
    public class SigningCertificateV2 : AttributeValues
    {

        public Sequence s1 = new Sequence();
        public Sequence certs = new Sequence();

        public SigningCertificateV2() 
        {
            add(s1); 
            // The ESSCertIDv2 passed to of is the element pattern for the list.
            s1.add(certs.of(new ESSCertIDv2()));
        }

        public SigningCertificateV2 addCertId(ESSCertIDv2 certId)
        {
            certs.add(certId);
            return this;
        }

        public ESSCertIDv2 getCertId(int i) 
        {
            return (ESSCertIDv2) certs.at(i);
        }



        public static string getoid()
        {
            return "1.2.840.113549.1.9.16.2.47";
        }

        public override object Clone()
        {
            return new SigningCertificateV2();
        }


    }//SigningCertificateV2
}
