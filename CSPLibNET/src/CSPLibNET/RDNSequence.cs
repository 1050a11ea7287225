using System;
using Helper=CSPLibNET2;

namespace CSPLibNET2
{
    /// <summary>
    /// Relative Distinguished Name
    /// for name with multi-parts
    /// </summary>
    /// <remarks>
    /// See OpenSSL 509 guide
    /// List of tested Object identifiers see in RDN.cs
    ///
    /// sequence for get-set rdn's
    ///     Name ::= CHOICE { RDNSequence }
    ///
    ///     RDNSequence ::= SEQUENCE OF RelativeDistinguishedName
    ///
    ///     RelativeDistinguishedName ::=
    ///         SET SIZE (1 .. MAX) OF AttributeTypeAndValue
    /// </remarks>
    public class RDNSequence : Sequence
    {
        /// <summary> 
        /// Raw value is a byte fragment containing BER encoded information
        /// </summary>
        public byte[] rawvalue;

		public RDNSequence():base()
		{of(RDN.factory);}

        public override Object Clone()
        {
            return new RDNSequence();
        }

        ///<summary>
        /// DER - rule of encoding is a SEQUENCE
        ///</summary>
        public override void DecodeBody(bytesource src)
        {
            // Retain raw value,try to decode body 
            rawvalue=src.getBytes();
            // rawvalue holds the bytes returned by src.getBytes() before the body is decoded.
            base.DecodeBody(src);
        }

        /// <summary>
        /// Get string value from RDN
        /// </summary>
        /// <param name="oid">oid the value</param>
        /// <returns>the string value of RDN</returns>
        public String getvalue(String oid)
        {
            // Only an existing RDN is looked up here (newtag 0). When the OID is absent, an empty
            // string is returned, not null.
            RDN tmpRDN = find(oid, 0);
            if (tmpRDN == null) return "";
            return tmpRDN.str.value;
        }

        /// <summary>
        /// Set string value in RDN
        /// </summary>
        /// <remarks>
        /// Method finds
        ///  <list type="bullet">
        ///     <item> For every nonempty string sets or 
        ///     creates a corresponding new RDN with the oid. </item>
        ///     <item> For an empty string removes the existing RDN value.</item>
        ///  </list>
        /// </remarks>
        /// <param name="oid">oid the value</param>
        /// <param name="value">String value is a String value, may be Empty for removing the value</param>
        public void setvalue(String oid, String value)
        {
            // A null or empty value removes the first RDN with this OID. Other RDNs with the same
            // OID stay in place.
            if (value == null || value == "")
            {
                RDN tmpRDN = find(oid, 0);
                if (tmpRDN != null)
                    children.RemoveAt(children.IndexOf(tmpRDN));
            }
            else find(oid, 12).str.value = value;
        }

        /// <summary>
        /// Set SubjectName field 
        /// </summary>
        /// <remarks>
        /// Method sets or creates a corresponding new RDN with the oid.
        /// For a new oid empty string creates empty RDN value.
        /// For an existed oid does not modify RDN.
        /// </remarks>
        /// <param name="oid">RDN halue identifier</param>
        /// <param name="value">value is a String value, if it is Empty do nothing</param>
        public void setnewvalue(String oid, String value) // Utf8String
        {
            // A null or empty value is ignored and nothing is removed. Otherwise the value is set
            // on an existing or new RDN.
            if (value != null && value != "")
                find(oid, 12).str.value = value;
        }

        // Method finds or creates RDN in the sequence.
        internal RDN find(String oid, int newtag)
        {
            RDN aRDN = null;
            // Only the first RDN whose OID matches is returned.
            for (int i = 0; i < count(); i++)
            {
                aRDN = (RDN)at(i);
                if (aRDN != null && Helper.Codec.Equals(aRDN.oid.value, oid))
                    break;
                else
                    aRDN = null;
            }

            // A newtag of 0 means lookup only. Any other value creates an RDN with that string
            // tag, which is appended at the end.
            if (aRDN == null && newtag != 0)
            {
                aRDN = (RDN)newItem();
                aRDN.oid.value = oid;
                // setvalue and setnewvalue pass 12 here, the UTF8String tag, so new values are
                // written as UTF8String.
                aRDN.str.hastag = (byte)newtag;
                this.children.Add(aRDN);
            }
            return aRDN;
        }


    }//RDNSequence
}
