/*
 * Computes m^e mod n on byte arrays by converting each operand to a BouncyCastle BigInteger,
 * calling ModPow, and converting the result back.
 */
using Org.BouncyCastle.Math;

namespace CSPLibNET2
{
    public class RSA
    {
        public RSA()
        {

        }


        /// <summary>
        /// The bytes go through Utils.reverse before being read as an unsigned big-endian
        /// magnitude; sign 1 keeps every value non-negative.
        /// </summary>
        private static Org.BouncyCastle.Math.BigInteger toBI(byte[] a)
        {
            return new Org.BouncyCastle.Math.BigInteger(1, Utils.reverse(a));
        }

        /// <summary>
        /// ToByteArrayUnsigned drops leading zero bytes, so the result is not padded to the modulus
        /// length before Utils.reverse is applied.
        /// </summary>
        private static byte[] fromBI(Org.BouncyCastle.Math.BigInteger n)
        {
            return Utils.reverse(n.ToByteArrayUnsigned());
        }

        private static Org.BouncyCastle.Math.BigInteger Function(Org.BouncyCastle.Math.BigInteger m, Org.BouncyCastle.Math.BigInteger e, Org.BouncyCastle.Math.BigInteger n)
        {
            return m.ModPow(e, n);
        }

        public static byte[] Function(byte[] m, byte[] e, byte[] n)
        {
            return fromBI(Function(toBI(m), toBI(e), toBI(n)));
        }


    }
}
