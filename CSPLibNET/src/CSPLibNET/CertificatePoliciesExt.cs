/*
 * Certificate policies extension whose content is the par list, marked critical on construction.
 */
using CSPLibNET;

namespace CSPLibNET
{
    public class	CertificatePoliciesExt: Extension
    {
        public ObjectTokenList par = new ObjectTokenList();
    
        public CertificatePoliciesExt()
        {
            this.content = this.par;
            this.critical.value = true;
            // Records the flag as updated, so the critical value is treated as set.
            this.critical.updated();
        }


        public override object Clone() 
        {
        return new CertificatePoliciesExt();
        }

        public static string getoid() {
            return Codec.ExtOID(Extension.CERTIFICATEPOLICIESEXT);
        }
    

	public static CertificatePoliciesExt factory = new CertificatePoliciesExt();
    }
}
