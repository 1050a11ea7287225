/*
 * Implements an AES cipher whose parameters are an ASN.1 choice: either a single IV, or a sequence
 * of an IV and an optional bit count. The first alternative is selected by index 0. The mode picks
 * both the IV handling and the entry in the OID tables, and mode 0 carries no IV at all. Data can
 * be processed in two ways. Encrypt and Decrypt handle a whole buffer in one call. The streaming
 * path must run InitCypher first, then ProcessCypher for each chunk, then FinalCypher once, which
 * applies or strips the padding.
 */
using System;

namespace CSPLibNET2
{
    public class AESCypher : Choice, Interface.Cypher, Interface.StreamCypher, Interface.SymmetricKeyGenerator
    {
        /// <summary>
        /// Choice alternative 0, the IV that GetIv returns when index is 0.
        /// </summary>
        public OctetString iv1 = new OctetString();
        public Sequence seq = new Sequence();
        /// <summary>
        /// IV inside the second alternative, returned by GetIv when index is not 0.
        /// </summary>
        public OctetString iv2 = new OctetString();
        public ShortInteger bits = new ShortInteger();
        public static int s_blockSize = 16;
        /// <summary>
        /// Each OID table has five entries and is indexed by mode, so mode must be 0 to 4.
        /// </summary>
        public static readonly string[] OID128 = new string[]{
          "2.16.840.1.101.3.4.1.1",
          "2.16.840.1.101.3.4.1.2",
          "2.16.840.1.101.3.4.1.3",
          "2.16.840.1.101.3.4.1.4",
          "2.16.840.1.101.3.4.1.5"};
        public static readonly string[] OID192 = new string[]{
          "2.16.840.1.101.3.4.1.21",
          "2.16.840.1.101.3.4.1.22",
          "2.16.840.1.101.3.4.1.23",
          "2.16.840.1.101.3.4.1.24",
          "2.16.840.1.101.3.4.1.25"};
        public static readonly string[] OID256 = new string[]{
          "2.16.840.1.101.3.4.1.41",
          "2.16.840.1.101.3.4.1.42",
          "2.16.840.1.101.3.4.1.43",
          "2.16.840.1.101.3.4.1.44",
          "2.16.840.1.101.3.4.1.45"};
        public int keybytes;
        public int mode;
        protected internal AES cypher;
        protected internal Utils.BlockStream blockStream;
        protected internal bool encryptDirection;
        /// <summary>
        /// Builds a fresh instance with the same mode and key size, turning keybytes back into
        /// bits; the IV is not carried over.
        /// </summary>
        public override object Clone()
        {
            return new CSPLibNET2.AESCypher(this.mode, this.keybytes * 8);
        }
        /// <summary>
        /// Mode 0 has no IV, so null is passed on to AES.
        /// </summary>
        public byte[] GetIv()
        {
            if (this.mode != 0)
            {
                if (this.index != 0)
                {
                    return iv2.value;
                }
                else
                {
                    return iv1.value;
                }
            }
            return null;
        }
        /// <summary>
        /// Forces the first choice alternative so that GetIv returns this value.
        /// </summary>
        public void SetIv(byte[] iv)
        {
            this.index = 0;
            this.iv1.value = iv;
            this.iv1.updated();
        }
        /// <summary>
        /// Example: keybits 256 gives keybytes 32. Mode 0 marks the whole choice optional, since it
        /// has no parameters to encode.
        /// </summary>
        public AESCypher(int _mode, int keybits)
        {
            add(iv1);
            add(seq.add(iv2).add(bits.optional()));
            this.index = 0;
            this.mode = _mode;
            this.keybytes = keybits / 8;
            if (_mode == 0)
            {
                this.optional();
            }
        }
        internal byte[] procbuf(byte[] data, byte[] iv, byte[] key, bool encryption)
        {
            // A key longer than keybytes is cut to its first keybytes bytes.
            if (key.Length != this.keybytes)
            {
                byte[] nkey = new byte[this.keybytes];
                Array.Copy(key, 0, nkey, 0, nkey.Length);
                key = nkey;
            }
            AES aes = new AES(key, encryption, this.mode, iv);
            if (encryption)
            {
                // The buffer is padded to a multiple of 16 and then encrypted in place.
                byte[] temp = this.addPadding(data, 16);
                aes.ProcessBuffer(temp, 0, temp.Length);
                return temp;
            }
            else
            {
                byte[] temp = Utils.getCopy(data);
                aes.ProcessBuffer(temp, 0, temp.Length);
                // Padding is removed only after decryption, because it is only visible in
                // plaintext.
                return this.delPadding(temp);
            }
        }
        public virtual byte[] Encrypt(byte[] data, byte[] key)
        {
            return procbuf(data, GetIv(), key, true);
        }
        public virtual byte[] Decrypt(byte[] data, byte[] key)
        {
            return procbuf(data, GetIv(), key, false);
        }
        /// <summary>
        /// Example: keybits 192 with mode 2 gives keybytes 24, which returns the third entry of
        /// OID192. Any size other than 24 or 32 falls back to OID128.
        /// </summary>
        public virtual string getCypherOID()
        {
            // Picks from the OID list that matches keybytes.
            if (this.keybytes == 24)
            {
                return OID192[this.mode];
            }
            if (this.keybytes == 32)
            {
                return OID256[this.mode];
            }
            return OID128[this.mode];
        }
        public virtual int GetKeyLength()
        {
            return this.keybytes;
        }
        public virtual byte[] GenerateKey(byte[] enthropy)
        {
            // The IV is drawn before the key, so both come from the same generator in that order.
            Dstu4145Rng grng = new Dstu4145Rng();
            if (this.mode != 0)
            {
                SetIv(grng.NextBytes(16));
                // Marks the choice as changed so the new IV is encoded.
                updated();
            }
            else
            {
                optional();
            }
            return grng.NextBytes(this.keybytes);
        }
        public virtual void InitCypher(byte[] key, bool encrypt)
        {
            // The old stream is discarded so that no tail from an earlier run is carried into this
            // one.
            this.blockStream = null;
            if (key.Length != this.keybytes)
            {
                byte[] nkey = new byte[this.keybytes];
                Utils.bytearraycopy(key, 0, nkey, 0, nkey.Length);
                key = nkey;
            }
            this.cypher = new AES(key, encrypt, this.mode, GetIv());
            this.encryptDirection = encrypt;
            // The flag passed is true when decrypting. FinalCypher then processes whatever is left
            // in tail.
            this.blockStream = new Utils.BlockStream(s_blockSize, !encrypt);
        }
        public int GetBlockSize()
        {
            return s_blockSize;
        }
        public virtual byte[] ProcessCypher(byte[] data)
        {
            if (cypher == null)
            {
                throw new CryptoLibException("AESCypher not initialized while ProcessCypher");
            }
            // Only whole blocks come back and are processed in place. A null result is returned
            // unchanged to the caller.
            byte[] temp = blockStream.nextBlocks(data);
            if (temp != null)
            {
                cypher.ProcessBuffer(temp, 0, temp.Length);
            }
            return temp;
        }
        public virtual byte[] FinalCypher()
        {
            if ((cypher == null) || (blockStream == null))
            {
                throw new CryptoLibException("AESCypher not initialized while FinalCypher");
            }
            if (encryptDirection)
            {
                // When encrypting, the leftover tail is padded to a full block before it is
                // processed.
                this.blockStream.tail = this.addPadding(this.blockStream.tail, s_blockSize);
                this.cypher.ProcessBuffer(this.blockStream.tail, 0, this.blockStream.tail.Length);
            }
            else
            {
                this.cypher.ProcessBuffer(this.blockStream.tail, 0, this.blockStream.tail.Length);
                this.blockStream.tail = this.delPadding(this.blockStream.tail);
            }
            // The cipher is cleared, so further ProcessCypher or FinalCypher calls throw until
            // InitCypher runs again.
            cypher = null;
            return this.blockStream.tail;
        }
    }
}
