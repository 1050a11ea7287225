/*
 * A SafeBag subtype built with base arguments 4 and 4; Clone returns a new CrlBag.
 */
namespace CSPLibNET2
{
    public class CrlBag: SafeBag
    {
        public CrlBag(): base(4,4)
        {}
        public static string getoid() {
            return "1.2.840.113549.1.12.10.1.4";
        }
        public override object Clone()
        {
            return new CrlBag();
        }
    }
}
