/*
 * Defines an attribute value holding one sequence of three optional implicitly tagged parts. Tag
 * [0] (160) holds CRLs, tag [1] (161) holds cached basic OCSP responses, and tag [2] (162) holds
 * other revocation values. getoid gives the attribute identifier.
 */
namespace CSPLibNET2 {
    public class RevocationValues : AttributeValues {
        public Sequence s1 = new Sequence();
        public Sequence crlVals = new Sequence();
        public Sequence ocspVals = new Sequence();
        public ObjectTokenList otherRevVals = new ObjectTokenList();
        public RevocationValues() {
            add(s1);
            s1.add(Token.IMPLICIT(160, crlVals.of(new CertificateList()).optional()))
                .add(Token.IMPLICIT(161, ocspVals.of(new BasicOCSPResponseCache()).optional()))
                .add(Token.IMPLICIT(162, otherRevVals.optional()));
        }
        public static string getoid() {
            return "1.2.840.113549.1.9.16.2.24";
        }
        public override object Clone() {
            return new RevocationValues();
        }
    }
}
