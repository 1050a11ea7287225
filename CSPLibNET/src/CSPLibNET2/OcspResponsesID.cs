/*
 * Identifies an OCSP response by a sequence of its responder ID, which is a choice between an
 * explicitly tagged name or key, and an optional production time, plus an optional hash. setOcspID
 * fills these fields from a BasicOCSPResponse, and isOcspID compares them against one.
 */
namespace CSPLibNET2 {
    public class OcspResponsesID : Sequence {
        public Sequence ocspIdentifier = new Sequence();
        public Choice ocspResponderID = new Choice();
        public RDNSequence byName = new RDNSequence();
        public OctetString byKey = new OctetString();
        public Time producedAt = new Time(true);
        public OtherHash ocspRepHash = new OtherHash();
        public OcspResponsesID() {
            add(ocspIdentifier);
            add(ocspRepHash.optional());
            ocspIdentifier.add(ocspResponderID).add(producedAt.optional());
            ocspResponderID.add(Token.EXPLICIT(129, byName))
                .add(Token.EXPLICIT(130, byKey));
        }
        public override object Clone() {
            return new OcspResponsesID();
        }
        public void setOcspID(BasicOCSPResponse ocsp) {
            ocspRepHash.EvalHash(ocsp.EncodeByteArray());
            ocspResponderID.CopyFrom(ocsp.responderID);
            producedAt.setValue(ocsp.producedAt.getValue());
        }
        /// <summary>
        /// Returns true only when at least one part was compared and every compared part matched.
        /// The responder ID is checked only when both choices use the same alternative. So
        /// differing alternatives with no hash and no time present give false.
        /// </summary>
        public bool isOcspID(BasicOCSPResponse ocsp) {
            bool a = false;
            if (ocspResponderID.index == ocsp.responderID.index) {
                a = true;
                if (!ocspResponderID.EqualsTo(ocsp.responderID)) return false;
            }
            if (ocspRepHash.present()) {
                a = true;
                if (!ocspRepHash.VerifyHash(ocsp.EncodeByteArray())) return false;
            }
            if (producedAt.present()) {
                a = true;
                if (producedAt.getValue() != ocsp.producedAt.getValue()) return false;
            }
            return a;
        }
    }
}
