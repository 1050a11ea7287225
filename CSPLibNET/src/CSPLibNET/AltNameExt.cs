/*
 * Defines an extension whose content is a list of general names, with a static prototype instance.
 */
namespace CSPLibNET
{
    public class AltNameExt : Extension
    {
        public GeneralNames names = new GeneralNames();
        public AltNameExt()
        {
            // Encoding and decoding go through names because it is the extension content.
            this.content = this.names;
        }
        public override object Clone()
        {
            return new AltNameExt();
        }
        /// <summary>
        /// Shared prototype; Clone gives a fresh, empty copy of it.
        /// </summary>
        public static AltNameExt factory = new AltNameExt();
    }
}
