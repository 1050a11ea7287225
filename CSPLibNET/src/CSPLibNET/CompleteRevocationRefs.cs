/*
 * Attribute value holding one sequence of CrlOcspRef entries under a fixed OID; Clone gives an
 * empty instance for decoding.
 */
namespace CSPLibNET {

public class CompleteRevocationRefs : AttributeValues {
    public Sequence s1 = new Sequence();
    public CompleteRevocationRefs() { add(s1); s1.of(new CrlOcspRef()); }

    public static string getoid() { return "1.2.840.113549.1.9.16.2.22"; }

    public override object Clone() { return new CompleteRevocationRefs(); }
}
}
