/*
 * Wraps and unwraps key material with DSTU 7624 (256-bit block and key) in two CFB layers under
 * the same key. Encrypt appends a CMAC of the data, encrypts that under a random 32-byte IV,
 * prepends the IV, reverses the whole buffer and encrypts it again under the fixed iv1. Decrypt
 * undoes these steps in reverse order and then checks the CMAC. The class derives from Null, so as
 * a parameter token it carries no value.
 */
using System;
using System.Text;

namespace CSPLibNET2
{
    public class Dstu7624Wrapper : Null, Interface.Cypher
    {
        public const string OID = "1.2.804.2.1.1.1.1.1.3.11";

        private const int s_blockSize = 32;
        private const int s_keySize = 32;

        public override Object Clone()
        {
            return new Dstu7624Wrapper();
        }

        public string getCypherOID()
        {
            return OID;
        }

        public static String getoid()
        {
            return OID;
        }

        public int GetKeyLength()
        {
            return s_keySize;
        }

        public override void PrintBody(StringBuilder buf, String indent)
        {
            buf.Append("Dstu7624Wrapper ");
            base.PrintBody(buf, indent);
        }

        /// <summary>
        /// Fixed IV for the outer CFB layer. Encrypt and Decrypt must use the same bytes, or data
        /// wrapped earlier cannot be unwrapped.
        /// </summary>
        private static readonly byte[] iv1 = { 0x69, 0x73, 0x27, 0x1D, 0x6E, 0x61, 0x1D, 0x06, 0x61, 0x67,
            0x15, 0x04, 0x6C, 0x65, 0x50, 0x4C, 0x20, 0x20, 0x00, 0x4F, 0x6D, 0x68, 0x01, 0x1F, 0x65, 0x61,
            0x0C, 0x0C, 0x73, 0x73, 0x47, 0x14};

        public byte[] Encrypt(byte[] data, byte[] key)
        {
            byte[] data1 = data, key1 = key;
            var cmac = new Dstu7624CMAC();
            cmac.init(key1);
            // The MAC is taken over the plain data with the wrapping key itself; Decrypt expects
            // it to be 32 bytes long.
            byte[] mac = cmac.Eval(data1);
            // Fresh random inner IV. It travels inside the outer layer as the first 32 bytes
            // before reversal.
            var cc = new Dstu4145Rng().NextBytes(s_blockSize);
            byte[] data2 = Codec.concat(data1, mac), key2 = key1, iv2 = cc;

            var cipher1 = new Dstu7624ModeCFB(256, 256);
            cipher1.init(key2, true, iv2);
            byte[] data3 = Codec.concat(iv2, cipher1.doFinal(data2));
            // Reversing moves the inner IV to the end before the outer pass. Output length is data
            // length plus 64, e.g. 32 bytes wrap to 96.
            byte[] data4 = Codec.reverse(data3), key4 = key1, iv4 = iv1;

            var cipher2 = new Dstu7624ModeCFB(256, 256);
            cipher2.init(key4, true, iv4);
            return cipher2.doFinal(data4);
        }

        public byte[] Decrypt(byte[] data, byte[] key)
        {
            byte[] key1 = key;
            var cipher1 = new Dstu7624ModeCFB(256, 256);
            cipher1.init(key1, false, iv1);

            // After the outer pass the reversal is undone, leaving the IV, the encrypted data and
            // the MAC in that order.
            byte[] data2 = Codec.reverse(cipher1.doFinal(data)),
                key2 = key1,
                iv2 = Utils.subarray(data2, 0, s_blockSize);
            var cipher2 = new Dstu7624ModeCFB(256, 256);
            cipher2.init(key2, false, iv2);
            byte[] data3 = cipher2.doFinal(Utils.subarray(data2, s_blockSize, data2.Length - s_blockSize));
            // The last 32 bytes of the inner plaintext are the MAC; everything before them is the
            // wrapped data.
            byte[] data4 = Utils.subarray(data3, 0, data3.Length - s_blockSize);
            byte[] mac = Utils.subarray(data3, data3.Length - s_blockSize, s_blockSize);
            byte[] data5 = data4, key5 = key2;
            var cmac = new Dstu7624CMAC();
            cmac.init(key5);
            byte[] mac1 = cmac.Eval(data5);
            // A MAC mismatch throws code 1016 instead of returning data.
            if (!Utils.Equals(mac, mac1))
            {
                throw new CryptoLibException(1016);
            }
            return data4;
        }

        /// <summary>
        /// Known-answer test: the 96-byte d3 must unwrap under k2 to the 32-byte d1, matching the
        /// 32 plus 64 size rule of Encrypt.
        /// </summary>
        public static bool validate()
        {
            byte[] d1 = { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F,
                         0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18, 0x19, 0x1A, 0x1B, 0x1C, 0x1D, 0x1E, 0x1F };
            byte[] k2 = { 0x1F, 0x1E, 0x1D, 0x1C, 0x1B, 0x1A, 0x19, 0x18, 0x17, 0x16, 0x15, 0x14, 0x13, 0x12, 0x11, 0x10,
                          0x0F, 0x0E, 0x0D, 0x0C, 0x0B, 0x0A, 0x09, 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01, 0x00 };

            byte[] d3 = { 0x08, 0x2C, 0x9D, 0x0B, 0x3C, 0x1E, 0xD3, 0x3C, 0x85, 0xC8,
                          0xFD, 0x42, 0x6B, 0x2F, 0xB5, 0x75, 0xB4, 0xA5, 0xCE, 0x53,
                          0xDE, 0xC8, 0x0C, 0xCF, 0xA5, 0x64, 0x42, 0xDE, 0xBC, 0x40,
                          0x34, 0x22, 0x3E, 0xAD, 0x34, 0xFB, 0xAF, 0x58, 0x94, 0x7C,
                          0x37, 0xD0, 0x02, 0x44, 0x21, 0x75, 0xB4, 0x2D, 0xDD, 0x12,
                          0x2A, 0x75, 0xEB, 0x29, 0x6C, 0x8A, 0x25, 0x41, 0xB3, 0xF8,
                          0xCD, 0x45, 0xC2, 0xD1, 0xA4, 0xA2, 0x3D, 0x0E, 0x53, 0xEB,
                          0x8F, 0x92, 0xEE, 0xAF, 0x63, 0xF3, 0xE0, 0x0C, 0x96, 0xB9,
                          0xA5, 0x35, 0x7B, 0x03, 0x41, 0x4C, 0x3C, 0xA0, 0x2D, 0xF8,
                          0xFB, 0x81, 0x16, 0xD3, 0x94, 0x02
                        };

            Dstu7624Wrapper wrapper = new Dstu7624Wrapper();
            return Utils.Equals(wrapper.Decrypt(d3, k2), d1);
        }

        public Dstu7624Wrapper() : base()
        {
        }

        /// <summary>
        /// Shared default instance. Each call builds its own cyphers and MAC, so no per-call state
        /// is kept on it.
        /// </summary>
        public static Dstu7624Wrapper factory = new Dstu7624Wrapper();
    }

}
