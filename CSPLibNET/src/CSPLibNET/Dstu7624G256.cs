/*
 * Wraps a DSTU 7624 block cypher with 256-bit block and key as an ASN.1 sequence whose only
 * element, in CBC, OFB and CFB modes, is the IV. Mode numbers map to 0 ECB, 1 CBC, 2 OFB and 3
 * CFB. Data goes either through one-shot Encrypt and Decrypt, which pad only in ECB and CBC, or
 * through InitCypher, repeated ProcessCypher calls and FinalCypher, which pads in every mode. The
 * static mode instances are shared objects, so their iv and stream state are shared by all their
 * users.
 */
using System;
using System.Linq;
using System.Text;

namespace CSPLibNET2
{
    public class Dstu7624G256 : Sequence, Interface.StreamCypher, Interface.Cypher, Interface.SymmetricKeyGenerator, Interface.StoreOid
    {
        public static readonly String ECBOID = "1.2.804.2.1.1.1.1.1.3.1.2";
        public static readonly String CFBOID = "1.2.804.2.1.1.1.1.1.3.3.2";
        public static readonly String OFBOID = "1.2.804.2.1.1.1.1.1.3.6.2";
        public static readonly String CBCOID = "1.2.804.2.1.1.1.1.1.3.5.2";
        public static readonly String MACOID = "1.2.804.2.1.1.1.1.1.2.4.2";
        public static readonly Dstu7624G256 ECB = new Dstu7624G256(0);
        public static readonly Dstu7624G256 OFB = new Dstu7624G256(2);
        public static readonly Dstu7624G256 CFB = new Dstu7624G256(3);
        public static readonly Dstu7624G256 CBC = new Dstu7624G256(1);
        
        protected internal Dstu7624Mode cypher;
        protected internal String oid;
        protected internal Utils.BlockStream blockStream;
        protected internal bool encryptDirection;
        protected internal int mode;

        public override Object Clone()
        {
            return new Dstu7624G256(mode);
        }

        public OctetString iv = new OctetString();

        /// <summary>
        /// Bytes, not bits: 32 bytes is the 256-bit block.
        /// </summary>
        protected internal int s_blockSize = 32;

        /// <summary>
        /// ECB adds no IV element; the other three modes add iv as their one element. Any other
        /// mode number throws code 1020.
        /// </summary>
        public Dstu7624G256(int cypherMode)
        {
            this.mode = cypherMode;
            switch (cypherMode)
            {
                case 0:
                    cypher = new Dstu7624ModeECB(256, 256);
                    oid = ECBOID;
                    break;
                case 2:
                    cypher = new Dstu7624ModeOFB(256, 256);
                    oid = OFBOID;
                    add(iv);
                    break;
                case 3:
                    cypher = new Dstu7624ModeCFB(256, 256);
                    oid = CFBOID;
                    add(iv);
                    break;
                case 1:
                    cypher = new Dstu7624ModeCBC(256, 256);
                    oid = CBCOID;
                    add(iv);
                    break;
                default:
                    throw new CryptoLibException(1020, GetType()?.ToString() + ":Error mode " + mode);
            }
        }

        public override void Print(StringBuilder buf, String indent)
        {
            buf.Append("DSTU7624 ");
            buf.Append(Constants.cypherModesName[mode]);
            // The IV is printed only for the modes that carry one.
            if (mode == 3 || mode == 2 || mode == 1)
            {
                buf.Append(" IV:");
                buf.Append(Codec.toHexString(iv.value));
            }
        }

        /// <summary>
        /// Re-initialises the cypher with the current IV on every call, so no chaining state
        /// survives between calls. It neither pads nor unpads.
        /// </summary>
        public byte[] Crypt(byte[] data, byte[] key, bool encrypt)
        {
            cypher.init(key, encrypt, iv.value);
            var result = cypher.doFinal(data, 0, data.Length);
            return result;
        }

        /// <summary>
        /// Strips padding after decryption, mirroring Encrypt, which pads before encryption; both
        /// do so only in ECB and CBC.
        /// </summary>
        public byte[] Decrypt(byte[] data, byte[] key)
        {
            return DelPadding(Crypt(data, key, false));
        }

        public byte[] Encrypt(byte[] data, byte[] key)
        {
            return Crypt(AddPadding(data), key, true);
        }

        public String getCypherOID()
        {
            return oid;
        }

        public int GetKeyLength()
        {
            return cypher.getKeySize();
        }

        /// <summary>
        /// Starts a streamed operation: the cypher is keyed with the current IV, and a fresh
        /// BlockStream of 32-byte blocks replaces any unfinished earlier stream.
        /// </summary>
        public void InitCypher(byte[] key, bool encrypt)
        {
            this.blockStream = null;
            this.encryptDirection = encrypt;
            cypher.init(key, encrypt, iv.value);
            blockStream = new Utils.BlockStream(s_blockSize, !encrypt);
        }

        public int GetBlockSize()
        {
            return s_blockSize;
        }

        /// <summary>
        /// Only the whole blocks the stream releases go through the cypher, and that same array is
        /// returned after processing. A null from the stream means nothing is ready yet and is
        /// returned without touching the cypher.
        /// </summary>
        public byte[] ProcessCypher(byte[] data)
        {
            if (cypher == null || blockStream == null)
            {
                throw new CryptoLibException("Dstu7624G256 not initialized while ProcessCypher");
            }
            var res = blockStream.nextBlocks(data);
            if (res != null)
            {
                cypher.ProcessBlocks(res);
            }
            return res;
        }

        public byte[] FinalCypher()
        {
            if (cypher == null || blockStream == null)
            {
                throw new CryptoLibException("Dstu7624G256 not initialized while FinalCypher");
            }
            // Encryption pads the leftover tail to a 32-byte multiple before the last cypher call.
            // Decryption runs the cypher first and then strips padding from the tail.
            if (encryptDirection)
            {
                blockStream.tail = addPadding(blockStream.tail, s_blockSize);
                cypher.doFinal(blockStream.tail, 0, blockStream.tail.Length);
            }
            else
            {
                cypher.doFinal(blockStream.tail, 0, blockStream.tail.Length);
                blockStream.tail = delPadding(blockStream.tail);
            }
            // After finishing, the block stream is cleared, so the next call to ProcessCypher or FinalCypher
            // throws until InitCypher runs again.
            var tail = blockStream.tail;
            blockStream = null;
            return tail;
        }

        protected byte[] AddPadding(byte[] data)
        {
            // Only ECB and CBC need whole blocks; CFB and OFB data passes through unchanged.
            if (cypher is Dstu7624ModeECB || cypher is Dstu7624ModeCBC)
            {
                return addPadding(data, cypher.getBlockSize());
            }
            else
            {
                return data;
            }
        }

        protected byte[] DelPadding(byte[] data)
        {
            if (cypher is Dstu7624ModeECB || cypher is Dstu7624ModeCBC)
            {
                return delPadding(data);
            }
            return data;
        }

        /// <summary>
        /// Derives IV and key from a DSTU 4145 RNG seeded with the GOST 34.311 hash of the entropy.
        /// The IV is drawn first and only when unset, so the key bytes depend on whether an IV was
        /// already present.
        /// </summary>
        public byte[] GenerateKey(byte[] enthropy)
        {
            Dstu4145Rng rng = new Dstu4145Rng((uint[])null, (uint[])null, (byte[])null, new Gost34311Hasher().EvalHash(enthropy));
            if (iv.value == null)
            {
                iv.setValue(rng.NextBytes(cypher.getBlockSize()));
            }
            return rng.NextBytes(cypher.getKeySize());
        }

        public void setOID(String _oid)
        {
            oid = _oid;
        }

        public String getOID()
        {
            return oid;
        }

        /// <summary>
        /// Round-trips 77 random bytes, not a whole number of 32-byte blocks, through CBC, CFB and
        /// OFB with a random key and IV. It overwrites the IV on the shared static instances. ECB
        /// is not checked.
        /// </summary>
        public static bool validate()
        {
            Dstu7624G256[] modes = { Dstu7624G256.CBC, Dstu7624G256.CFB, Dstu7624G256.OFB };
            foreach (var m in modes)
            {
                var data = CSP.GenerateRandom(77);
                var key = CSP.GenerateRandom(32);
                m.iv.setBytes(CSP.GenerateRandom(m.GetBlockSize()));
                if (!Codec.Equals(m.Decrypt(m.Encrypt(data, key), key), data))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
