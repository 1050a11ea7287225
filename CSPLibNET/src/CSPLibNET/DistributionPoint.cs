/*
 * Lays out one distribution point: an optional, explicitly tagged name choice holding either
 * fullName or nameRelativeToCRLIssuer, followed by optional reasons and cRLIssuer under implicit
 * tags. setFullNames in CRLDistributionPointsExt selects fullName before filling it.
 */
namespace CSPLibNET
{
    public class DistributionPoint : Sequence
    {
        public Choice name = new Choice();
        public RDN nameRelativeToCRLIssuer = new RDN();
        public GeneralNames fullName = new GeneralNames();

        public GeneralNames cRLIssuer = new GeneralNames();
        public BitString reasons = new BitString();

        public DistributionPoint()
        {
            add(EXPLICIT(0x80, name
                .add(IMPLICIT(122784, fullName))
                .add(IMPLICIT(122785, nameRelativeToCRLIssuer)).optional()));
            add(IMPLICIT(129, reasons).optional());
            add(IMPLICIT(130, cRLIssuer).optional());
        }

        public override object Clone()
        {
            return new DistributionPoint();
        }
        public static DistributionPoint factory = new DistributionPoint();



    }
}
