/*
 * Maps an extended key usage bit set to one of the certificate type codes defined here, or to -1
 * when none of the six known bits is set.
 */
namespace CryptoIO
{
    public class CertificateType
    {
        public const int enCertTypeUndef = -1;
        public const int enCertTypeDir = 0;
        public const int enCertTypeBuhg = 1;
        public const int enCertTypeStamp = 2;
        public const int enCertTypeSgNlNk = 3;
        public const int enCertTypeAdmReg = 5;
        public const int enCertTypePhys = 6;

        const int ekuCertTypeDir= 0x00010000;
        const int ekuCertTypeBuhg= 0x00020000;
        const int ekuCertTypeStamp= 0x00040000;
        const int ekuCertTypeSgNlNk= 0x00080000;
        const int ekuCertTypeAdmReg= 0x00100000;
        const int ekuCertTypePhys= 0x00200000;

        /// <summary>
        /// Tests the bits in a fixed order and returns on the first match. For example, 0x00050000
        /// has both the Dir and Stamp bits set and gives enCertTypeDir (0). Code 4 has no bit, so
        /// this method never returns it.
        /// </summary>
        public static int get(int ExtKeyUsage)
        {
            if ((ExtKeyUsage & ekuCertTypeDir) != 0)
                return enCertTypeDir;
            if ((ExtKeyUsage & ekuCertTypeBuhg) != 0)
                return enCertTypeBuhg;
            if ((ExtKeyUsage & ekuCertTypeStamp) != 0)
                return enCertTypeStamp;
            if ((ExtKeyUsage & ekuCertTypeSgNlNk) != 0)
                return enCertTypeSgNlNk;
            if ((ExtKeyUsage & ekuCertTypeAdmReg) != 0)
                return enCertTypeAdmReg;
            if ((ExtKeyUsage & ekuCertTypePhys) != 0)
                return enCertTypePhys;
            return enCertTypeUndef;
        }
    }
}
