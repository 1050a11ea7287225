/*
 * Defines an attribute value made of one sequence whose elements all follow a Certificate
 * template, with getoid giving its attribute identifier and Clone returning a fresh empty
 * instance.
 */
namespace CSPLibNET2 {
    public class CertificateValues : AttributeValues {
        public Sequence s1 = new Sequence();
        public CertificateValues() {
            add(s1);
            s1.of(new Certificate());
        }
        public static string getoid() {
            return "1.2.840.113549.1.9.16.2.23";
        }
        public override object Clone() {
            return new CertificateValues();
        }
    }
}
