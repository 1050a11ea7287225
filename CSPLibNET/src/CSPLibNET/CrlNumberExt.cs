/*
 * An extension whose content is the UaSerialNumber in par; CrlValidatedID reads par.value when
 * recording or matching a CRL's number.
 */
namespace CSPLibNET
{
    public class CrlNumberExt: Extension
    {
        internal UaSerialNumber par = new UaSerialNumber();

        public CrlNumberExt()
        {
            content=par;
        }
        public override object Clone()
        {
            return new CrlNumberExt();
        }
        public static string getoid()
        {
            return Codec.ExtOID(20);
        }
        public static CrlNumberExt factory = new CrlNumberExt();
    } 
}
