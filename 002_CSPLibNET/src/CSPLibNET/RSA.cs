using Org.BouncyCastle.Math;

namespace CSPLibNET2
{
    /// <summary>
    /// Raw modular exponentiation with no padding, on little-endian byte arrays.
    /// </summary>
    public class RSA
    {
        public RSA()
        {

        }


        /// <summary>
        /// Reversed to big-endian with sign 1, so every input is read as non-negative.
        /// </summary>
        private static BigInteger toBI(byte[] a)
        {
            return new BigInteger(1, Utils.reverse(a));
        }

        private static byte[] fromBI(BigInteger n)
        {
            // Leading zeros are dropped, so the result may be shorter than the modulus.
            return Utils.reverse(n.ToByteArrayUnsigned());
        }

        private static BigInteger Function(BigInteger m, BigInteger e, BigInteger n)
        {
            return m.ModPow(e, n);
        }

        public static byte[] Function(byte[] m, byte[] e, byte[] n)
        {
            return fromBI(Function(toBI(m), toBI(e), toBI(n)));
        }


    }
}
