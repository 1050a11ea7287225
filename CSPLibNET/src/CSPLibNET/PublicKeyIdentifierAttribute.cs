/*
 * Defines a SET holding one OCTET STRING for a public key identifier, tied to the OID returned by
 * getoid; Clone gives a fresh instance.
 */
using Interface;

namespace CSPLibNET
{
    /// <summary>
    /// Extension include public key identifier
    /// </summary>
    public class PublicKeyIdentifierAttribute : Set
    {
        public OctetString id = new OctetString();
        public PublicKeyIdentifierAttribute()
        {
            this.add(id);
        }

        /// <summary>
        /// getoid is declared with new, so the OID used depends on the class named at the call
        /// site.
        /// </summary>
        new public static string getoid() { return "1.3.6.1.4.1.129129.1.1.2.1"; }

        public override object Clone() { return new PublicKeyIdentifierAttribute(); }

        public static PublicKeyIdentifierAttribute factory = new PublicKeyIdentifierAttribute();
    }
}
