
/*
 * Keeps the base class's single OCTET STRING layout under another OID; PrivateKeyInfo uses this
 * variant for PKCS#8-format keys.
 */
namespace CSPLibNET2
{
    /// <summary>
    /// Extension include public key identifier
    /// </summary>
    public class PublicKeyIdentifierAttributeP9 : PublicKeyIdentifierAttribute
    {
        public PublicKeyIdentifierAttributeP9()
        {
        }

        new public static string getoid() { return "1.2.840.113549.1.9.21"; }

        public override object Clone() { return new PublicKeyIdentifierAttributeP9(); }
    }
}
