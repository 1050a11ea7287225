/*
 * Builds the signature policy identifier attribute value: one inner sequence holding the policy
 * OID followed by an optional list of policy qualifiers, with getoid giving the attribute's OID.
 */
using System;
using Helpers=CSPLibNET;

namespace CSPLibNET
{

    /// <summary>
    /// signature policy identifier attribute
    /// </summary>
    public class SignaturePolicyIdentifier : AttributeValues
    {
        // value
        public Sequence s1 = new Sequence();
        // policy OID
        public ObjectIdentifier sigPolicyId = new ObjectIdentifier();
        // policy qualifier
        public ObjectTokenList sigPolicyQualifiers = new ObjectTokenList();

        /// <summary>
        /// Constructor
        /// </summary>
        public SignaturePolicyIdentifier()
        {
            add(s1);
            s1.add(sigPolicyId);
            // Qualifiers are optional, so a value with only the policy OID is complete.
            s1.add(sigPolicyQualifiers.optional());
        }

        public static String getoid()
        {
            return "1.2.840.113549.1.9.16.2.15";
        }

        public override Object Clone()
        {
            return new SignaturePolicyIdentifier();
        }


    }//SignaturePolicyIdentifier
}
