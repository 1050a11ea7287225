/*
 * A CrlNumberExt variant that reports its own extension OID from Codec.ExtOID. Clone returns a new
 * instance, which the constructor marks critical again.
 */
namespace CSPLibNET2
{
    public class BaseCrlNumberExt : CrlNumberExt
    {
        public override object Clone()
        {
            return new BaseCrlNumberExt();
        }
        public static string getoid()
        {
            return Codec.ExtOID(27);
        }
        public BaseCrlNumberExt()
        {
            // This extension is always marked critical.
            this.critical.value = true;
            this.critical.updated();
        }
        public static BaseCrlNumberExt factory = new BaseCrlNumberExt();
    }
}
