/*
 * Provides single DES and three-key triple DES in the mode selected by mode, using the token's
 * octet-string value as the IV. procbuf serves Encrypt and Decrypt in a single call. The streaming
 * path needs InitCypher, then any number of ProcessCypher calls, then FinalCypher, which clears
 * cypher so the sequence must start again. GenerateKey creates the IV (none for mode 0) and
 * returns a new key.
 */
using System;

namespace CSPLibNET2
{
    public class DESCypher : OctetString, Interface.Cypher, StreamCypher, SymmetricKeyGenerator
    {
        public static int s_blockSize = 8;
        public static readonly String[] OID = /* ECB,CBC,CFB,OFB */
        new String[]{
        "1.3.14.3.2.6",
        "1.3.14.3.2.7",
        "1.3.14.3.2.8",
        "1.3.14.3.2.9",
        "1.3.14.3.2.10"};
        public static readonly String[] TDEAOID = /* ECB,CBC,CFB,OFB */
        new String[]{
        "1.2.840.113549.3.6",
        "1.2.840.113549.3.7",
        "1.2.840.113549.3.8",
        "1.2.840.113549.3.9",
        "1.2.840.113549.3.10"};

        /// <summary>
        /// When true, keys are 24 bytes split into three 8-byte DES keys; otherwise only the first
        /// 8 bytes are used.
        /// </summary>
        public bool tripple;
        ///<summary> Cypher mode.May be ECB[10.1x] or CBC [10.2x] or CFB[10.3x] or OFB[10.4x]</summary>
        public int mode;
        protected internal DES cypher;
        protected internal Utils.BlockStream blockStream;
        protected internal bool encryptDirection;
        protected internal bool usePadding = true;

        public override object Clone()
        {
            return new DESCypher(mode, tripple, usePadding);
        }
        public DESCypher(int _mode, bool _tripple, bool _usePadding = true)
        {
            mode = _mode;
            tripple = _tripple;
            usePadding = _usePadding;
            // Mode 0 uses no IV, so the value is marked optional.
            if (mode == /*ECB*/0) optional();
        }

        /// <summary>
        /// Creates a new DES instance for each call and sets cypher back to null afterwards, which
        /// also ends any stream started by InitCypher.
        /// </summary>
        internal byte[] procbuf(byte[] data, byte[] iv, byte[] key, bool encryption)
        {
            cypher = new DES();
            blockStream = null;
            if (tripple) {
                // tri-DES телешифрование ключом длиной 24 октета
                cypher.Init(Codec.subarray(key, 0, 8), Codec.subarray(key, 8, 8),
                                Codec.subarray(key, 16, 8),
                                encryption, mode, iv);
            } else {
                cypher.Init(Codec.subarray(key, 0, 8), encryption, mode, iv);
            }
            byte[] r;
            if (encryption) {
                // With usePadding set, encryption pads to 8-byte blocks. Without padding, the
                // caller's array itself is processed and returned.
                r = usePadding ? addPadding(data, 8) : data;
                cypher.ProcessBuffer(r, 0, r.Length);
                cypher = null;
                return r;
            } else {
                // Decryption works on a copy, leaving data untouched, and strips the padding after
                // deciphering.
                r = Utils.getCopy(data);
                cypher.ProcessBuffer(r, 0, r.Length);
                cypher = null;
                return usePadding ? delPadding(r) : r;
            }
        }
        public virtual byte[] Encrypt(byte[] data, byte[] key)
        {
            return procbuf(data, value, key, true);
        }
        public virtual byte[] Decrypt(byte[] data, byte[] key)
        {
            return procbuf(data, value, key, false);
        }
        /// <summary>
        /// mode is used as an index into the single or triple OID table, so it must lie between 0
        /// and 4.
        /// </summary>
        public virtual string getCypherOID()
        {
            if (!tripple)
                return OID[mode];
            return TDEAOID[mode];
        }
        /** Длина ключа. */
        public virtual int GetKeyLength()
        {
            if (!tripple)
                return 8;
            return 24;
        }
        /** Длина блока. */
        public int GetCypherBlockSize()
        {
            return s_blockSize;
        }

        public virtual byte[] GenerateKey(byte[] enthropy)
        {
            Dstu4145Rng rng = new Dstu4145Rng();

            // Non-zero modes get a fresh 8-byte random IV in value, and mode 0 is marked optional
            // instead. The returned key is 8 or 24 random bytes from the same generator.
            if (mode != 0) {
                value = rng.NextBytes(8);
                updated();
            } else
                optional();

            return rng.NextBytes(GetKeyLength());
        }


        public virtual void InitCypher(byte[] key, bool encrypt)
        {
            cypher = new DES();
            blockStream = null;
            if (tripple) {
                // Longer keys are accepted, but only the leading 8 or 24 bytes are used.
                if (key == null || key.Length < 24)
                    throw new CryptoLibException(2006, this.GetType() + ":Error KZU format");
                cypher.Init(Codec.subarray(key, 0, 8), Codec.subarray(key, 8, 8),
                                Codec.subarray(key, 16, 8),
                                encrypt, mode, value);
            } else {
                if (key == null || key.Length < 8)
                    throw new CryptoLibException(2006, this.GetType() + ":Error KZU format");
                cypher.Init(Codec.subarray(key, 0, 8), encrypt, mode, value);
            }
            encryptDirection = encrypt;
            // The second argument is true only when decrypting.
            blockStream = new Utils.BlockStream(s_blockSize, !encrypt);

        }

        public virtual byte[] ProcessCypher(byte[] data)
        {
            if (cypher == null)
                throw new CryptoLibException("DESCypher not initialized while ProcessCypher");
            // nextBlocks can return null; in that case nothing is processed and null is passed
            // back to the caller.
            byte[] r = blockStream.nextBlocks(data);
            if (r != null)
                cypher.ProcessBuffer(r, 0, r.Length);
            return r;
        }

        public int GetBlockSize()
        {
            return s_blockSize;
        }
        



        public virtual byte[] FinalCypher()
        {
            if (cypher == null || blockStream == null)
                throw new CryptoLibException("DESCypher not initialized while FinalCypher");
            // When encrypting, padding is added to the held tail before it is enciphered; when
            // decrypting, padding is removed after the tail is deciphered.
            if (encryptDirection) {
                if (usePadding)
                    blockStream.tail = addPadding(blockStream.tail, s_blockSize);
                cypher.ProcessBuffer(blockStream.tail, 0, blockStream.tail.Length);

            } else {
                cypher.ProcessBuffer(blockStream.tail, 0, blockStream.tail.Length);
                if (usePadding)
                    blockStream.tail = delPadding(blockStream.tail);
            }
            cypher = null;
            return blockStream.tail;
        }


    }
}
