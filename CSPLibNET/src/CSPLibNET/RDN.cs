using System;

namespace CSPLibNET2
{

    /// <summary>
    /// RDN for V1 and V2
    /// </summary>
    /// <remarks>
    /// See X.509 
    /// object identfier and the value
    ///
    ///     AttributeTypeAndValue ::=    SEQUENCE {
    ///       type    AttributeType,
    ///       value    AttributeValue } * 
    ///
    /// used with ASN1 SET OF declaration
    ///    RelativeDistinguishedName ::= SET OF AttributeTypeAndValue
    /// </remarks>
    public class RDN : Set
    {/**
      * Define SEQUENCE pattern
      */
        // AttributeTypeAndValue 
        public Sequence seq = new Sequence();
        // AttributeType
        public ObjectIdentifier oid = new ObjectIdentifier();
        // AttributeValue
        public AnyString str = AnyString.newDirectoryString();

        /// <summary>
        /// Each RDN built here holds exactly one AttributeTypeAndValue: type first, then value.
        /// </summary>
        public RDN()
        { add(seq.add(oid).add(str)); }

        public override Object Clone()
        {
            return new RDN();
        }

        /** Static RDN for Eror2Obj */
        public static RDN factory = new RDN();
    }
}
