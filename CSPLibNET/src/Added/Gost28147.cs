using System;

namespace CSPLibNET2
{
    /// <summary>
    /// GOST 28147-89 core: S-box, key schedule and the 32 rounds on a 64-bit block held as two
    /// little-endian words. Subclasses give the modes: simple replacement uses processBlock as it
    /// is, the gamming modes override processBlock, the MAC overrides mainLoop.
    /// </summary>
    public abstract class Gost28147
    {
        protected uint[] m_sync = new uint[2];
        protected uint[] m_key = new uint[32];
        /// <summary>
        /// Substitution of one byte lane each (S-box pair and the 11-bit rotation already applied).
        /// </summary>
        uint[] m_table = new uint[4 * 256];

        /// <summary>
        /// The DKE comes packed (64 bytes, two entries a byte, high nibble first) or expanded
        /// (128 bytes); null means the default DKE. Table j (entries 16*j..16*j+15) replaces bits
        /// 4*j..4*j+3 of the word.
        /// </summary>
        protected void setDKE(byte[] dke)
        {
            byte[] sbox = Gost28147Cypher.dke2sbox(dke != null ? dke : Gost28147Cypher.defaultdke);
            for (int lane = 0; lane < 4; lane++)
            {
                for (int b = 0; b < 256; b++)
                {
                    uint v = (uint)(sbox[32 * lane + (b & 0x0F)] & 0x0F) | ((uint)(sbox[32 * lane + 16 + (b >> 4)] & 0x0F) << 4);
                    v <<= 8 * lane;
                    m_table[256 * lane + b] = (v << 11) | (v >> 21);
                }
            }
        }

        /// <summary>
        /// Key schedule from a 32-byte key: K0..K7 three times then K7..K0 for encryption, the
        /// reverse order for decryption.
        /// </summary>
        protected void setRKE(byte[] key, bool encrypt)
        {
            setRKE(toWords(key, 0, key.Length), encrypt);
        }

        protected void setRKE(uint[] key, bool encrypt)
        {
            for (int i = 0; i < 24; i++)
            {
                m_key[encrypt ? i : 31 - i] = key[i % 8];
            }
            for (int i = 0; i < 8; i++)
            {
                m_key[encrypt ? 24 + i : 7 - i] = key[7 - i];
            }
        }

        protected void setIV(byte[] iv)
        {
            m_sync = toWords(iv, 0, 8);
        }

        /// <summary>
        /// Round function: S-box substitution and rotation left by 11 bits.
        /// </summary>
        protected uint tableFunc(uint x)
        {
            return m_table[x & 0xFF] ^ m_table[256 + ((x >> 8) & 0xFF)] ^ m_table[512 + ((x >> 16) & 0xFF)] ^ m_table[768 + (x >> 24)];
        }

        /// <summary>
        /// 32 rounds in place; the halves come out swapped after the last round, as the standard has it.
        /// </summary>
        protected virtual void mainLoop(uint[] block64)
        {
            uint n1 = block64[0], n2 = block64[1];
            for (int i = 0; i < 32; )
            {
                n2 ^= tableFunc(n1 + m_key[i++]);
                n1 ^= tableFunc(n2 + m_key[i++]);
            }
            block64[0] = n2;
            block64[1] = n1;
        }

        public virtual void processBlock(uint[] block64)
        {
            mainLoop(block64);
        }

        /// <summary>
        /// Processes len bytes in place, block by block; a last partial block is zero-padded for the
        /// step and only its own bytes are written back.
        /// </summary>
        public void processBuffer(byte[] buf, int off, int len)
        {
            for (int i = 0; i < len; i += 8)
            {
                int n = Math.Min(8, len - i);
                uint[] block = toWords(buf, off + i, n);
                processBlock(block);
                for (int j = 0; j < n; j++)
                {
                    buf[off + i + j] = (byte)(block[j >> 2] >> (8 * (j & 3)));
                }
            }
        }

        public void ProcessBlocks(byte[] data)
        {
            processBuffer(data, 0, data.Length);
        }

        public void Eval(byte[] data)
        {
            processBuffer(data, 0, data.Length);
        }

        static uint[] toWords(byte[] src, int off, int len)
        {
            uint[] words = new uint[(len + 7) / 8 * 2];
            for (int j = 0; j < len; j++)
            {
                words[j >> 2] |= (uint)src[off + j] << (8 * (j & 3));
            }
            return words;
        }
    }
}
