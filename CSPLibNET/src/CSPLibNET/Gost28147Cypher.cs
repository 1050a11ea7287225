/*
 * Implements the GOST 28147 cipher in ECB, OFB or CFB mode and also serves as the ASN.1 codec for
 * its parameters, a sequence of an IV and an optional 64-byte DKE. Each time a cipher engine is
 * built, the DKE is first expanded into a 128-entry S-box by dke2sbox. Crypt, Encrypt and Decrypt
 * process a whole buffer in one call. For streaming, InitCypher is followed by any number of
 * ProcessCypher calls and then FinalCypher, which finishes the BlockStream tail. Padding applies
 * only to ECB, and OFB and CFB need iv set beforehand by Decode or GenerateKey.
 */
using System;
using System.Text;

namespace CSPLibNET2
{
    public class Gost28147Cypher : Codec, Interface.Cypher, Interface.StreamCypher, Interface.SymmetricKeyGenerator, Interface.StoreOid, Interface.StoreDKE
    {
        public const int s_blockSize = 8;

        public const string ECBOID_OLD = "1.2.804.2.1.1.1.1.1.1";
        public const string OFBOID_OLD = "1.2.804.2.1.1.1.1.1.2";
        public const string CFBOID_OLD = "1.2.804.2.1.1.1.1.1.3";
        public const string ECBOID = "1.2.804.2.1.1.1.1.1.1.1";
        public const string OFBOID = "1.2.804.2.1.1.1.1.1.1.2";
        public const string CFBOID = "1.2.804.2.1.1.1.1.1.1.3";
        /// <summary>
        /// Values 0, 2 and 3 pick the engine; any other value makes Crypt and InitCypher throw
        /// error 103.
        /// </summary>
        public int mode; // ECB=0, OFB=2, CFB=3
        public byte[] iv;
        /// <summary>
        /// Starts as the shared defaultdke array; setDKE and Decode replace the reference.
        /// </summary>
        public byte[] dke = defaultdke;

        public static readonly byte[] defaultdke =
        {
            0xa9, 0xd6, 0xeb, 0x45, 0xf1, 0x3c, 0x70, 0x82, 0x80, 0xc4, 0x96, 0x7b, 0x23, 0x1f, 0x5e, 0xad,
            0xf6, 0x58, 0xeb, 0xa4, 0xc0, 0x37, 0x29, 0x1d, 0x38, 0xd9, 0x6b, 0xf0, 0x25, 0xca, 0x4e, 0x17,
            0xf8, 0xe9, 0x72, 0x0d, 0xc6, 0x15, 0xb4, 0x3a, 0x28, 0x97, 0x5f, 0x0b, 0xc1, 0xde, 0xa3, 0x64,
            0x38, 0xb5, 0x64, 0xea, 0x2c, 0x17, 0x9f, 0xd0, 0x12, 0x3e, 0x6d, 0xb8, 0xfa, 0xc5, 0x79, 0x04
        };

        protected internal Gost28147 cypher = null;
        /// <summary>
        /// When true, Encode writes the DKE even if it matches the default; the OptDke instances
        /// leave it out in that case.
        /// </summary>
        protected internal bool m_storeDefaultDke = false;
        protected internal Utils.BlockStream blockStream = null;
        /// <summary>
        /// Set by InitCypher so that FinalCypher knows whether to pad the tail before processing it
        /// or strip padding afterwards.
        /// </summary>
        protected bool encryptDirection = false;

        /// <summary>
        /// Static shared instances: iv, dke and engine state set on one of them are seen by all
        /// code that uses it.
        /// </summary>
        public static Gost28147Cypher ECB = new Gost28147Cypher(0, true);
        public static Gost28147Cypher OFB = new Gost28147Cypher(2, true);
        public static Gost28147Cypher CFB = new Gost28147Cypher(3, true);
        public static Gost28147Cypher ECBOptDke = new Gost28147Cypher(0, false);
        public static Gost28147Cypher OFBOptDke = new Gost28147Cypher(2, false);
        public static Gost28147Cypher CFBOptDke = new Gost28147Cypher(3, false);

        public Gost28147Cypher(int _mode, bool storeDefaultDke)
        {
            mode = _mode;
            m_storeDefaultDke = storeDefaultDke;
        }

        public override Object Clone()
        {
            // Copies only the mode and the DKE-storing flag; iv and dke start from their defaults.
            return new Gost28147Cypher(mode, m_storeDefaultDke);
        }

        /// <summary>
        /// The OID is derived from mode, so a stored OID is ignored.
        /// </summary>
        public virtual void setOID(string _oid) { }

        public virtual string getOID()
        {
            switch (mode)
            {
                case 0: return ECBOID;
                case 2: return OFBOID;
                case 3: return CFBOID;
                default: return "";
            }
        }

        public virtual string getCypherOID()
        {
            return getOID();
        }

        public virtual int GetKeyLength()
        { return 32; }

        public virtual byte[] getDKE()
        { return dke; }

        public virtual void setDKE(byte[] _dke)
        { dke = _dke; }

        public override bytesource Decode(bytesource src)
        {
            Sequence dseq = new Sequence();
            OctetString ivtag = new OctetString();
            OctetString dketag = new OctetString();
            // The DKE octet string is optional, so parameters that hold only an IV still decode.
            dseq.add(ivtag).add(dketag.optional());
            dseq.Decode(src);
            if ((mode == 2) || (mode == 3))
            {
                // ECB uses no IV, so the IV field is read but not kept.
                iv = ivtag.value;
            }
            // Only a 64-byte DKE replaces the current one; an absent value or one of another size
            // leaves dke unchanged.
            if (dketag.isupdated() && (dketag.value.Length == 64))
            {
                dke = dketag.value;
            }
            return new bytesource(src);
        }

        public override void Encode(bytesink buf)
        {
            Sequence pseq = new Sequence();
            OctetString ivtag = new OctetString();
            OctetString dketag = new OctetString();
            pseq.add(ivtag);
            // ivtag is always added, but it gets a value only for OFB and CFB.
            if ((mode == 2) || (mode == 3))
            {
                ivtag.value = iv;
            }
            if (m_storeDefaultDke || !Equals(dke, defaultdke))
            {
                dketag.value = dke;
                pseq.add(dketag);
            }
            pseq.Encode(buf);
        }

        public override void Print(StringBuilder buf, string indent)
        {
            buf.Append("GOST28147 ");
            buf.Append(Constants.cypherModesName[mode]);
            if ((mode == 2) || (mode == 3))
            {
                buf.Append(" IV:");
                buf.Append(toHexString(iv));
            }
        }

        public byte[] Crypt(byte[] data, byte[] key, bool encrypt)
        {
            // The key must be exactly 32 bytes; null or any other length raises error 101.
            if ((key == null) || (key.Length != 32))
            {
                throw new CryptoLibException(101, this.GetType()?.ToString()+":Error KZU format");
            }
            byte[] sbox = dke2sbox(dke);
            cypher = null;
            switch (mode)
            {
                case 0:  // ECB
                    {
                        cypher = new Gost28147SimpleReplace(sbox, key, encrypt);
                        break;
                    }
                case 2:  // OFB
                    {
                        cypher = new Gost28147Gamming(sbox, key, iv);
                        break;
                    }
                case 3:  // CFB
                    {
                        cypher = new Gost28147FeedbackGamming(sbox, key, iv, encrypt);
                        break;
                    }
                default: throw new CryptoLibException(103, this.GetType()?.ToString() +":Error mode");
            }
            // The engine works in place on the buffer from Utils.getCopy, and that buffer is
            // returned.
            byte[] buffer = Utils.getCopy(data);
            cypher.processBuffer(buffer, 0, buffer.Length);
            return buffer;
        }

        public virtual byte[] Encrypt(byte[] data, byte[] key)
        {
            // In ECB, addPadding is given the 8-byte block size before encryption; OFB and CFB
            // pass the data straight through.
            return Crypt(AddPadding(data), key, true);
        }

        public virtual byte[] Decrypt(byte[] data, byte[] key)
        {
            // Padding is stripped after decryption, which reverses the order used in Encrypt.
            return DelPadding(Crypt(data, key, false));
        }

        public virtual byte[] GenerateKey(byte[] enthropy)
        {
            // The generator is seeded with the current DKE's S-box and the GOST 34.311 hash of the
            // entropy. The first 8 bytes drawn become iv and the next 32 become the key, so
            // swapping the two draws would change both.
            Dstu4145Rng rng = new Dstu4145Rng(null, null, dke2sbox(dke), (new Gost34311Hasher()).EvalHash(enthropy));
            iv = rng.NextBytes(8);
            return rng.NextBytes(32);
        }

        public virtual void InitCypher(byte[] key, bool encrypt)
        {
            // Clearing the old engine and stream first leaves the object uninitialised if the key
            // check below throws.
            cypher = null;
            blockStream = null;
            if ((key == null) || (key.Length != 32))
            {
                throw new CryptoLibException(101, this.GetType()?.ToString() +":Error KZU format");
            }
            byte[] sbox = dke2sbox(dke);
            encryptDirection = encrypt;
            switch (mode)
            {
                case 0:  // ECB
                    {
                        cypher = new Gost28147SimpleReplace(sbox, key, encrypt);
                        break;
                    }
                case 2:  // OFB
                    {
                        cypher = new Gost28147Gamming(sbox, key, iv);
                        break;
                    }
                case 3:  // CFB
                    {
                        cypher = new Gost28147FeedbackGamming(sbox, key, iv, encrypt);
                        break;
                    }
                default: throw new CryptoLibException(103, this.GetType()?.ToString() +":Error mode");
            }
            // The second argument is true only when decrypting in ECB, the one case where
            // FinalCypher strips padding from the tail.
            blockStream = new Utils.BlockStream(s_blockSize, (!encrypt) && usePadding());
        }

        public virtual byte[] ProcessCypher(byte[] data)
        {
            if (cypher == null || blockStream == null)
            {
                throw new CryptoLibException("Gost28147Cypher not initialized while ProcessCypher");
            }
            byte[] part = blockStream.nextBlocks(data);

            // When nextBlocks returns null, nothing is processed and null goes back to the caller.
            if (part != null)
            {
                cypher.processBuffer(part, 0, part.Length);
            }
            return part;
        }

        public int GetBlockSize()
        { return 8; }

        public virtual byte[] FinalCypher()
        {
            if (cypher == null || blockStream == null)
            {
                throw new CryptoLibException("Gost28147Cypher not initialized while FinalCypher");
            }

            // Encryption pads the tail and then processes it, while decryption processes it and
            // then removes padding; in OFB and CFB both padding helpers return the data unchanged.
            if (encryptDirection)
            {
                blockStream.tail = AddPadding(blockStream.tail);
                cypher.processBuffer(blockStream.tail, 0, blockStream.tail.Length);
            }
            else
            {
                cypher.processBuffer(blockStream.tail, 0, blockStream.tail.Length);
                blockStream.tail = DelPadding(blockStream.tail);
            }
            // With the engine dropped, any further ProcessCypher or FinalCypher call throws until
            // InitCypher runs again.
            cypher = null;
            return blockStream.tail;
        }

        public static byte[] dke2sbox(byte[] a)
        {
            if (a == null)
            {
                return null;
            }
            // A 128-byte array is taken as already expanded and returned as is; null gives null.
            if (a.Length == 128)
            {
                return a;
            }
            if (a.Length != 64)
            {
                throw new CryptoLibException(101, "Error dke length: " + a.Length.ToString());
            }
            byte[] sbox = new byte[128];
            for (int i = 0; i < 128; i++) sbox[i] = 0;
            // Each DKE byte becomes two S-box entries, high nibble first: 0x3F gives 0x03 and then
            // 0x0F, so 64 bytes fill all 128 entries.
            int ilong = 0;
            int inp = 0;
            for (int iword = 0; iword < 8; iword++)
            {
                for (int i = 0; i < 8; i++)
                {
                    sbox[ilong++] = (byte)((a[inp] >> 4) & 0x0F);
                    sbox[ilong++] = (byte)(a[inp++] & 0x0F);
                }
            }
            return sbox;
        }

        protected internal byte[] AddPadding(byte[] data)
        {
            if (!usePadding())
            {
                return data;
            }
            return addPadding(data, Gost28147Cypher.s_blockSize);
        }

        protected internal byte[] DelPadding(byte[] data)
        {
            if (!usePadding())
            {
                return data;
            }
            return delPadding(data);
        }

        protected internal bool usePadding()
        {
            // Only ECB pads; OFB and CFB keep the data length.
            return mode == 0; // ECB
        }
    }
}
