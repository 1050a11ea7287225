/*
 * Turns a sequence of DistributionPoint entries into an extension's content, and converts that
 * sequence to and from a delimited string of full names. The constructor makes par the content and
 * gives it DistributionPoint.factory as its item pattern, so decoding builds one DistributionPoint
 * per element. getFullNames reads these entries back, and setFullNames replaces all of them.
 */
using System;
using System.Linq;
using System.Text;

namespace CSPLibNET
{
    public class CRLDistributionPointsExt: Extension
    {
        public Sequence par = new Sequence();

        public CRLDistributionPointsExt() {
            content = par;
            par.of(DistributionPoint.factory);
        }
        public override object Clone()
        {
            return new CRLDistributionPointsExt();
        }
        public static string getoid()
        {
            return Codec.ExtOID(31);
        } 
        public static CRLDistributionPointsExt factory = new CRLDistributionPointsExt();
        /// <summary>
        /// Returns null instead of throwing when i is past the end or the element is not a
        /// DistributionPoint.
        /// </summary>
        public DistributionPoint get(int i)
        {
            if (i >= par.count() || !(par.at(i) is DistributionPoint)) return null;
            return (DistributionPoint)par.at(i);
        }
        /// <summary>
        /// Only points whose fullName isupdated are included. The first flag puts the delimiter
        /// between names only: names A and B with ";" give "A;B", and no qualifying entries give
        /// "".
        /// </summary>
        public string getFullNames(string delimeter)
        {
            StringBuilder sl = new StringBuilder();
            bool first = true;
            for (int i = 0; i < par.count(); i++) {
                DistributionPoint dp = get(i);
                if (dp != null && dp.fullName.isupdated()) {
                    if (!first) {
                        sl.Append(delimeter);
                    } else
                        first = false;
                    sl.Append(dp.fullName.getvalue(65536, 0));
                }
            }
            return sl.ToString();
        }
        public void setFullNames(string nameList, string delimiter)
        {
            // Empty pieces are dropped, so "A;;B" with ";" yields two points.
            string[] names = nameList.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
            par.clear();
            for (int i = 0; i < names.Length; i++) {
                DistributionPoint dp = new DistributionPoint();
                dp.name.select(dp.fullName);
                // A name whose putvalue throws EEncode is skipped and its point is not added; the
                // remaining names are still processed.
                try {
                    dp.fullName.putvalue(134, names[i]);
                    par.add(dp);
                } catch (EEncode) {
                }
            }
        }
    }
}
