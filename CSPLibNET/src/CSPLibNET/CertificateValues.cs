/*
 * Attribute value holding a sequence of certificates, with each element decoded from a Certificate
 * prototype.
 */
using System;
using CSPLibNET;

namespace CSPLibNET
{
    public class CertificateValues : AttributeValues
    {
        public Sequence s1 = new  Sequence();
        public CertificateValues()
        {
            add(s1);
            s1.of( new Certificate());
        }

        public static String getoid() 
        {
            return "1.2.840.113549.1.9.16.2.23";
        }

        public override  object Clone() 
        {
            return new CertificateValues();
        }
    }
}
