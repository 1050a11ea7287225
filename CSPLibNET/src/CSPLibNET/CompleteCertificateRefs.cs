/*
 * Attribute value holding one sequence of OtherCertID entries under a fixed OID; Clone supplies
 * empty instances for decoding.
 */
namespace CSPLibNET2 {

public class CompleteCertificateRefs : AttributeValues {
    public Sequence s1 = new Sequence();

    public CompleteCertificateRefs() : base() { add(s1); s1.of(new OtherCertID()); }

    public static string getoid() { return "1.2.840.113549.1.9.16.2.21"; }

    public override object Clone() { return new CompleteCertificateRefs(); }
}
}
