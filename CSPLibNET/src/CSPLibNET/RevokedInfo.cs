using System;

namespace CSPLibNET
{
    /// <summary>
    /// crl revocation entry
    /// </summary>
    public class RevokedInfo : Sequence
    {
        /// <summary>
        /// crl revocation date
        /// </summary>
        public Time time = new Time(true);
        /// <summary>
        /// revocation reason
        /// </summary>
        public EnumeratedOrInteger reason = new EnumeratedOrInteger();

        public RevokedInfo()
        {
            add(time);
            // The reason is optional and explicitly tagged.
            add(Token.EXPLICIT(123040, reason.optional()));
        }

        public override Object Clone()
        {
            return new RevokedInfo();
        }
    }//RevokedInfo
}
