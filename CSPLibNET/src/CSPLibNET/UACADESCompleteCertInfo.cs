/*
 * Carries one certificate together with its CRLs and OCSP responses as raw byte arrays, each
 * exposed through a getter and setter pair.
 */
namespace CSPLibNET
{
    public class UACADESCompleteCertInfo
    {
        public byte[] cert;
        public byte[][] crls;
        public byte[][] ocsps;

        /// <summary>
        /// Keeps the given arrays as they are, without copying them or checking for null, so the
        /// caller shares them with this object.
        /// </summary>
        public UACADESCompleteCertInfo(byte[] cert_, byte[][] crls_, byte[][] ocsps_)
        {
            cert = cert_;
            crls = crls_;
            ocsps = ocsps_;
        }

        public byte[] getCert()
        {
            return cert;
        }


        public void setCert(byte[] cert)
        {
            this.cert = cert;
        }

        public byte[][] getCrls()
        {
            return crls;
        }

        public void setCrls(byte[][] crls)
        {
            this.crls = crls;
        }

        public byte[][] getOcsps()
        {
            return ocsps;
        }

        public void setOcsps(byte[][] ocsps)
        {
            this.ocsps = ocsps;
        }

    }
}
