/*
 * Describes one key-agreement recipient as a sequence of a recipient identifier and the encrypted
 * key octet string. The identifier is a Choice between an IssuerAndSerialNumber and an implicitly
 * tagged sequence holding a subject key identifier with optional date and other fields; factory is
 * a shared template instance.
 */
using System;

namespace CSPLibNET2
{
    /// <summary>
    /// pkcs7 type RecipientEncryptedKey
    /// </summary>
    public class RecipientEncryptedKey : Sequence
    {
        public Choice rid = new Choice(); //IssuerAndSerialNumber
        public IssuerAndSerialNumber issuerAndSerialNumber = new IssuerAndSerialNumber(); 
        public Sequence rKeyId = new Sequence();
        public OctetString subjectKeyIdentifier = new OctetString();

        public Time date = new Time(true);
        public ObjectToken other = new ObjectToken();
        public OctetString encryptedKey = new OctetString();

        public RecipientEncryptedKey()
        {
            add(
                rid.add(issuerAndSerialNumber).
              add(Token.IMPLICIT(73632, rKeyId.add(subjectKeyIdentifier).add(date.optional()).add(other.optional()))));
            add(encryptedKey);
        }

        /**
        * Clone method
        * @return new object
        */
        public override Object Clone()
        {
            return new RecipientEncryptedKey();
        }

        public static RecipientEncryptedKey factory = new RecipientEncryptedKey();
    }//RecipientEncryptedKey
}
