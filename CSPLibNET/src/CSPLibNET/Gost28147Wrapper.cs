/*
 * Wraps a key under a key-encryption key with GOST 28147. The wrapped form is an 8-byte random IV,
 * the CFB-encrypted key and a 4-byte MAC, which are then reversed as a whole and encrypted again
 * in CFB mode under the fixed IV0. Decrypt undoes these steps in the opposite order and checks the
 * MAC before it returns the key.
 */
using System;

namespace CSPLibNET2
{
    internal class Gost28147Wrapper : Null, Interface.Cypher, Interface.StoreDKE
    {
        public static Gost28147Wrapper factory = new Gost28147Wrapper();
        /// <summary>
        /// When null, Gost28147Cypher.defaultdke is used.
        /// </summary>
        internal byte[] m_dke = null;
        /// <summary>
        /// Reported by GetKeyLength; Encrypt and Decrypt work from the actual array lengths.
        /// </summary>
        internal int m_keyLength;

        public Gost28147Wrapper() { this.m_keyLength = 32; }

        public byte[] Encrypt(byte[] key, byte[] kek)
        {
            // The layout before the outer pass is bytes 0 to 7 for the IV, then the key, then 4
            // MAC bytes, so a 32-byte key gives 44 bytes.
            byte[] target = new byte[key.Length + 12];
            Array.Copy(key, 0, target, 8, key.Length);
            byte[] sbox = Gost28147Cypher.dke2sbox(m_dke != null ? m_dke : Gost28147Cypher.defaultdke);
            Gost28147MAC ealg = new Gost28147MAC(sbox, kek);
            // The MAC covers the plaintext key, and on unwrap it is checked against the recovered
            // key.
            ealg.processBuffer(target, 8, key.Length);
            Array.Copy(Utils.toByteArray(ealg.getMAC()), 0, target, 8 + key.Length, 4);
            Dstu4145Rng rng = new Dstu4145Rng();
            byte[] iv = rng.NextBytes(8);
            Array.Copy(iv, 0, target, 0, 8);
            Gost28147FeedbackGamming stream = new Gost28147FeedbackGamming(sbox, kek, iv, true);
            // The inner pass encrypts key and MAC under the random IV, which stays in clear at the
            // front.
            stream.processBuffer(target, 8, target.Length - 8);
            // After reversal the IV sits at the end, and the outer pass encrypts every byte, IV
            // included.
            Codec.reverseArray(target);
            stream = new Gost28147FeedbackGamming(sbox, kek, IV0, true);
            stream.processBuffer(target, 0, target.Length);
            return target;
        }

        public byte[] Decrypt(byte[] key, byte[] kek)
        {
            byte[] target = Utils.clone(key);
            byte[] sbox = Gost28147Cypher.dke2sbox(m_dke != null ? m_dke : Gost28147Cypher.defaultdke);
            // Undoes the outer pass; the reversal that follows brings the IV back to the front.
            Gost28147FeedbackGamming stream = new Gost28147FeedbackGamming(sbox, kek, IV0, false);
            stream.processBuffer(target, 0, target.Length);
            Codec.reverseArray(target);
            byte[] iv = new byte[8];
            Array.Copy(target, 0, iv, 0, 8);
            stream = new Gost28147FeedbackGamming(sbox, kek, iv, false);
            stream.processBuffer(target, 8, target.Length - 8);
            Gost28147MAC ealg = new Gost28147MAC(sbox, kek);
            ealg.processBuffer(target, 8, target.Length - 12);
            // Only the first 4 MAC bytes are compared; a mismatch, such as from a wrong KEK or
            // DKE, raises EWrongMAC.
            if (!Utils.Equals(Codec.subarray(target, target.Length - 4, 4), Utils.toByteArray(ealg.getMAC()), 4))
            {
                throw new Interface.EWrongMAC("Gost28147Wrapper.Decrypt");
            }
            return Codec.subarray(target, 8, target.Length - 12);
        }

        public static String getoid()
        {
            return "1.2.804.2.1.1.1.1.1.1.5"; // gost28147-kw
        }

        public String getCypherOID()
        {
            return getoid();
        }

        public int GetKeyLength()
        {
            return m_keyLength;
        }

        public void SetKeyLength(int keyLength)
        {
            m_keyLength = keyLength;
        }

        public void setDKE(byte[] _dke)
        { m_dke = _dke; }

        public byte[] getDKE()
        { return m_dke; }

        public override Object Clone()
        {
            return new Gost28147Wrapper();
        }
        /// <summary>
        /// Fixed IV for the outer pass, shared by Encrypt and Decrypt.
        /// </summary>
        protected internal static byte[] IV0 = { 0x4A, 0xDD, 0xA2, 0x2C, 0x79, 0xE8, 0x21, 0x05 };
    }
}
