/*
 * Describes a revocation reference of three optional parts, each wrapped in an implicit context
 * tag: [0] (160) is a sequence of CRL identifiers, [1] (161) is a sequence of OCSP response
 * identifiers, and [2] (162) is a single object token.
 */
namespace CSPLibNET2 {
    public class CrlOcspRef : Sequence {
        public Sequence crls = new Sequence();
        public Sequence ocspResponses = new Sequence();
        public ObjectToken otherRev = new ObjectToken();
        public CrlOcspRef() {
            // Both the inner sequence and its tagged wrapper are marked optional, so either may be
            // absent when decoding.
            add(Token.IMPLICIT(160, crls.of(new CrlValidatedID()).optional()))
                .optional();
            add(Token.IMPLICIT(161, ocspResponses.of(new OcspResponsesID()).optional()))
                .optional();
            add(Token.IMPLICIT(162, otherRev).optional());
        }
        public override object Clone() {
            return new CrlOcspRef();
        }
    }
}
