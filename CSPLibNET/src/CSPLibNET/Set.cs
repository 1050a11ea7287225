using System;

namespace CSPLibNET2
{
    /// <summary>
    /// Set is an ASN1 pattern for constructed object 
    /// -- REGULAR and OPTIONAL children in any order 
    /// </summary>
    public class Set : Constructed
    {

        /// <summary>
        /// Tag 0x31 is the SET tag. The base comment says children may be in any order.
        /// </summary>
        public Set()
        { @in(0x31); }

        public override Object Clone()
        {
            return new Set();
        }
    }//Set
}
