/*
 * Each test runs a library GOST routine and the matching BouncyCastle engine on the same inputs
 * and requires equal bytes. Where the routine has a decrypt direction, the test then runs it back
 * to the original data. BcBlocks lets BouncyCastle's block-at-a-time engines be compared with the
 * library's whole-buffer processBuffer. Lengths such as 29 and 37 leave a partial last block.
 */
using System;
using System.Linq;
using CSPLibNET2;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The library's own GOST 28147-89 / GOST 34.311-95 code against BouncyCastle with the same key,
    /// S-box (the default DKE, expanded) and data.
    /// </summary>
    public class CryptoGostTests
    {
        /// <summary>
        /// Expanded once from the default DKE for every BouncyCastle call. The library's simple
        /// replacement and hash take the unexpanded DKE, so their agreement also covers dke2sbox.
        /// </summary>
        static readonly byte[] Sbox = Gost28147Cypher.dke2sbox(Gost28147Cypher.defaultdke);
        /// <summary>
        /// 32 key bytes, each i*37+11 cut to a byte: for example, byte 7 is 270 mod 256 = 14.
        /// </summary>
        static readonly byte[] Key = Enumerable.Range(0, 32).Select(i => (byte)(i * 37 + 11)).ToArray();
        static readonly byte[] Iv = { 1, 2, 3, 4, 5, 6, 7, 250 };

        static byte[] Data(int n) => Enumerable.Range(0, n).Select(i => (byte)(i * 13 + 7)).ToArray();

        static ICipherParameters Params() => new ParametersWithSBox(new KeyParameter(Key), Sbox);

        /// <summary>
        /// Zero-pads the data to whole 8-byte blocks, processes each block in place and trims back:
        /// 29 bytes become 32 and return as 29. Dropping the padded tail is exact for the stream
        /// modes, where no output byte depends on a later input byte.
        /// </summary>
        static byte[] BcBlocks(IBlockCipher c, byte[] data)
        {
            byte[] padded = new byte[(data.Length + 7) / 8 * 8];
            Array.Copy(data, padded, data.Length);
            for (int i = 0; i < padded.Length; i += 8) c.ProcessBlock(padded, i, padded, i);
            return padded.Take(data.Length).ToArray();
        }

        [Fact]
        public void SimpleReplaceMatchesBouncyCastle()
        {
            byte[] data = Data(32), mine = (byte[])data.Clone();
            new Gost28147SimpleReplace(Gost28147Cypher.defaultdke, Key, true).processBuffer(mine, 0, mine.Length);
            var bc = new Gost28147Engine();
            bc.Init(true, Params());
            Assert.Equal(BcBlocks(bc, data), mine);
            new Gost28147SimpleReplace(Gost28147Cypher.defaultdke, Key, false).processBuffer(mine, 0, mine.Length);
            Assert.Equal(data, mine);
        }

        [Fact]
        public void GammingModesMatchBouncyCastle()
        {
            byte[] data = Data(29), ofb = (byte[])data.Clone(), cfb = (byte[])data.Clone();
            new Gost28147Gamming(Sbox, Key, Iv).processBuffer(ofb, 0, ofb.Length);
            var g = new GOfbBlockCipher(new Gost28147Engine());
            g.Init(true, new ParametersWithIV(Params(), Iv));
            Assert.Equal(BcBlocks(g, data), ofb);
            new Gost28147FeedbackGamming(Sbox, Key, Iv, true).processBuffer(cfb, 0, cfb.Length);
            var c = new CfbBlockCipher(new Gost28147Engine(), 64);
            c.Init(true, new ParametersWithIV(Params(), Iv));
            Assert.Equal(BcBlocks(c, data), cfb);
            new Gost28147FeedbackGamming(Sbox, Key, Iv, false).processBuffer(cfb, 0, cfb.Length);
            Assert.Equal(data, cfb);
        }

        [Fact]
        public void MacMatchesBouncyCastle()
        {
            byte[] data = Data(37);
            var mine = new Gost28147MAC(null, Key);
            mine.processBuffer(data, 0, data.Length);
            var bc = new Gost28147Mac();
            bc.Init(Params());
            bc.BlockUpdate(data, 0, data.Length);
            byte[] mac = new byte[4];
            bc.DoFinal(mac, 0);
            Assert.Equal(mac, Utils.toByteArray(mine.getMAC()).Take(4).ToArray());
        }

        [Fact]
        public void Gost34311MatchesBouncyCastle()
        {
            // 3 bytes is under one 32-byte hash block, 32 is exactly one block, 50 is one block
            // plus 18 bytes, and 100 is three blocks plus 4 bytes.
            foreach (int n in new[] { 3, 32, 50, 100 })
            {
                byte[] data = Data(n);
                var mine = new Gost34311(Gost28147Cypher.defaultdke, null);
                mine.Update(data, 0, 3);
                // Splitting the input after 3 bytes checks buffering across Update calls; for n =
                // 3 the second call has length 0.
                mine.Update(data, 3, (uint)n - 3);
                var bc = new Gost3411Digest(Sbox);
                bc.BlockUpdate(data, 0, n);
                byte[] h = new byte[32];
                bc.DoFinal(h, 0);
                Assert.Equal(h, mine.Final());
                Assert.Equal(h, new Gost34311Hasher().EvalHash(data));
            }
        }

        [Fact]
        public void RngFollowsItsSeed()
        {
            byte[] a = new Dstu4145Rng(null, null, null, new byte[] { 1 }).NextBytes(20);
            Assert.Equal(a, new Dstu4145Rng(null, null, null, new byte[] { 1 }).nextBytes(20));
            Assert.NotEqual(a, new Dstu4145Rng(null, null, null, new byte[] { 2 }).NextBytes(20));
            // Two generators built without a seed must give different 16-byte outputs.
            Assert.NotEqual(new Dstu4145Rng().NextBytes(16), new Dstu4145Rng().NextBytes(16));
        }
    }
}
