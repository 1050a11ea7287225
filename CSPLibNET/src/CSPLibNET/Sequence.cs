namespace CSPLibNET2
{
    /// <summary>
    /// Sequence is an ASN1 stracture with alternativey coded children
    /// </summary>
    public class Sequence : Constructed
    {
        /// <summary>
        /// Tag 0x30 is the universal constructed SEQUENCE tag.
        /// </summary>
        public Sequence()
        { this.@in(0x30);}
    }//Sequence
}
