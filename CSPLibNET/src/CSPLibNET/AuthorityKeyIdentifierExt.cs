/*
 * Defines an extension whose content is a sequence of an implicitly tagged octet-string identifier
 * and two optional, implicitly tagged fields.
 */
namespace CSPLibNET
{
    public class AuthorityKeyIdentifierExt : Extension
    {
        public Sequence par = new Sequence();
        public OctetString id = new OctetString();
        public AnyToken authorityCertIssuer = new AnyToken();
        public AnyToken authoritySerialNumber = new AnyToken();
        public AuthorityKeyIdentifierExt()
        {
            // par becomes the content before its fields are added, and the order of the add calls
            // is the order of the encoded fields.
            this.content = par;
            par.add(Token.IMPLICIT(128, id));
            // The two trailing fields are optional and may be absent.
            par.add(Token.IMPLICIT(73601, authorityCertIssuer.optional()));
            par.add(Token.IMPLICIT(73602, authoritySerialNumber.optional()));
        }
        public override object Clone()
        {
            return new AuthorityKeyIdentifierExt();
        }
        public static string getoid()
        {
            // The OID comes from the shared codec table rather than a literal.
            return Codec.ExtOID(35);
        }
        public static AuthorityKeyIdentifierExt factory = 
            new AuthorityKeyIdentifierExt();
    }
}
