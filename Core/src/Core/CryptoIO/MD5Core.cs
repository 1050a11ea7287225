/*
 * Returns the 16-byte MD5 digest of a byte array, with a new hasher for each call.
 */
using System.Security.Cryptography;

namespace Core.CryptoIO
{
    public static class MD5Core
    {
        public static byte[] GetHash(byte[] input)
        {
            using (MD5 md5 = MD5.Create())
                return md5.ComputeHash(input);
        }
    }
}
