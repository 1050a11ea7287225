/*
 * Reuses the CRL distribution points structure unchanged, differing only in its OID (extension 46)
 * and in the type Clone returns.
 */
using System;

namespace CSPLibNET2
{
    public class FreshestCRLExt : CRLDistributionPointsExt
    {
        public static FreshestCRLExt factory = new FreshestCRLExt();

        public override Object Clone()
        {
            return new FreshestCRLExt();
        }

        public static String getoid()
        {
            return Codec.ExtOID(46);  // 2.5.29.46
        }
    }
}
