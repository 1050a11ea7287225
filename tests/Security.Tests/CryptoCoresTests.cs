/*
 * Compares the library's hashes, CBC cyphers and PBKDF2 either with fixed expected values or with
 * BouncyCastle on identical inputs. Each cypher's output must equal BouncyCastle's, and the cypher
 * must then decrypt it back to the original data.
 */
using System;
using System.Linq;
using System.Text;
using CSPLibNET2;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Xunit;

namespace Security.Tests
{
    // The block-cipher, hash and PBKDF2 cores of 002 (SHA, BaseHasher, Dstu7564/7624, DES, AES, PBKDF2).
    public class CryptoCoresTests
    {
        /// <summary>
        /// A fixed seed makes keys, IVs and data the same on every run, and distinct seeds keep
        /// them apart.
        /// </summary>
        static byte[] Bytes(int n, int seed) { var b = new byte[n]; new Random(seed).NextBytes(b); return b; }

        [Fact]
        public void HashesMatchPublishedVectors()
        {
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad",
                Convert.ToHexString(BaseHasher.SHA256.EvalHash(Encoding.ASCII.GetBytes("abc"))).ToLowerInvariant());
            // DSTU 7564, 256-bit hash of the bytes 00..3F
            Assert.Equal("08F4EE6F1BE6903B324C4E27990CB24EF69DD58DBE84813EE0A52F6631239875",
                Convert.ToHexString(BaseHasher.DSTU256.EvalHash(Enumerable.Range(0, 64).Select(i => (byte)i).ToArray())));
        }

        // Encrypt through the library's cypher, compare with BouncyCastle (CBC, PKCS#7 padding), decrypt back.
        static void SameAsBouncyCastle(Interface.Cypher cypher, IBlockCipher engine, byte[] key, byte[] iv)
        {
            // 77 bytes is not a whole number of blocks, so PKCS#7 adds a partial block: the output
            // is 80 bytes for the 16-byte AES and 8-byte triple-DES blocks, and 96 bytes for the
            // 32-byte Kalyna block.
            byte[] data = Bytes(77, 3);
            var bc = new PaddedBufferedBlockCipher(new CbcBlockCipher(engine), new Pkcs7Padding());
            bc.Init(true, new ParametersWithIV(new KeyParameter(key), iv));
            // Only the key is passed here, so the cypher must already hold the same IV that
            // BouncyCastle was given.
            byte[] enc = cypher.Encrypt(data, key);
            Assert.Equal(bc.DoFinal(data), enc);
            Assert.Equal(data, cypher.Decrypt(enc, key));
        }

        [Fact]
        public void CyphersEqualBouncyCastle()
        {
            byte[] iv32 = Bytes(32, 4), iv16 = Bytes(16, 5), iv8 = Bytes(8, 6);
            var kalyna = (Dstu7624G256)Dstu7624G256.CBC.Clone();
            kalyna.iv.setValue(iv32);
            SameAsBouncyCastle(kalyna, new Dstu7624Engine(256), Bytes(32, 7), iv32);
            var aes = new AESCypher(1, 256);
            aes.SetIv(iv16);
            SameAsBouncyCastle(aes, new AesEngine(), Bytes(32, 8), iv16);
            var tdea = new DESCypher(1, true);
            tdea.setValue(iv8);
            // With a 24-byte key, DesEdeEngine runs three-key triple DES.
            SameAsBouncyCastle(tdea, new DesEdeEngine(), Bytes(24, 9), iv8);
            // DSTU 7624 key wrap (CFB and MAC) known answer
            Assert.True(Dstu7624Wrapper.validate());
        }

        [Fact]
        public void Pbkdf2MatchesRfc6070()
        {
            var kdf = new PBKDF2();
            // In the DER, 30 09 opens a 9-byte SEQUENCE that holds 04 04 plus four salt bytes (6
            // bytes) and 02 01 02 (3 bytes).
            kdf.DecodeByteArray(Convert.FromHexString("30090404" + "73616C74" + "020102")); // salt "salt", 2 iterations
            // 20 bytes is the output length of the RFC 6070 two-iteration vector, whose PRF is
            // HMAC-SHA1.
            Assert.Equal("ea6c014dc72d6f8ccd1ed92ace1d41f0d8de8957",
                Convert.ToHexString(kdf.DeriveKey(Encoding.ASCII.GetBytes("password"), 20)).ToLowerInvariant());
        }
    }
}
