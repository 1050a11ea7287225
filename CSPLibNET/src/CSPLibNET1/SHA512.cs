/*
 * Implements the SHA-512 and SHA-384 hash algorithms on top of MessageDigest. update() collects
 * input in a 128-byte buffer and compresses each full block into the eight-word chaining state.
 * digest() pads the final block, appends the bit length, compresses it, returns the leading
 * getDigestLength() bytes of the state and then resets. SHA384 reuses all of this and changes only
 * the starting state and the output length. Callers may make any number of update() calls before
 * digest(). The state is then ready for a new message.
 */
using System;
using System.Security.Cryptography;

namespace CSPLibNET1
{ 
    public class SHA512 : MessageDigest
    {
        /// <summary>
        /// Total message length in bits. Shifting it right by 3 gives bytes, and masking with 127
        /// gives the fill position inside the current block.
        /// </summary>
        protected ulong m_counter;
        public override int  getDigestLength(){
            return 64;
        }
        /// <summary>
        /// Chaining state of eight 64-bit words. TransformBlock adds into it for each block, and
        /// digest() serialises it.
        /// </summary>
        protected ulong[] m_digest = new ulong[8];
        protected int m_blockSize = 128;
        /// <summary>
        /// Sixteen words form the 128-byte block buffer. update() and PadLastBlock write into it by
        /// byte offset, and TransformBlock reads it as words.
        /// </summary>
        protected ulong[] m_data = new ulong[16];
        /// <summary>
        /// Round constants, one per round, read as K[j + outer] over the 80 rounds.
        /// </summary>
        private static readonly ulong[] K = {
            0x428a2f98d728ae22L, 0x7137449123ef65cdL, 0xb5c0fbcfec4d3b2fL, 0xe9b5dba58189dbbcL, 
            0x3956c25bf348b538L, 0x59f111f1b605d019L, 0x923f82a4af194f9bL, 0xab1c5ed5da6d8118L, 
            0xd807aa98a3030242L, 0x12835b0145706fbeL, 0x243185be4ee4b28cL, 0x550c7dc3d5ffb4e2L, 
            0x72be5d74f27b896fL, 0x80deb1fe3b1696b1L, 0x9bdc06a725c71235L, 0xc19bf174cf692694L, 
            0xe49b69c19ef14ad2L, 0xefbe4786384f25e3L, 0x0fc19dc68b8cd5b5L, 0x240ca1cc77ac9c65L, 
            0x2de92c6f592b0275L, 0x4a7484aa6ea6e483L, 0x5cb0a9dcbd41fbd4L, 0x76f988da831153b5L, 
            0x983e5152ee66dfabL, 0xa831c66d2db43210L, 0xb00327c898fb213fL, 0xbf597fc7beef0ee4L, 
            0xc6e00bf33da88fc2L, 0xd5a79147930aa725L, 0x06ca6351e003826fL, 0x142929670a0e6e70L, 
            0x27b70a8546d22ffcL, 0x2e1b21385c26c926L, 0x4d2c6dfc5ac42aedL, 0x53380d139d95b3dfL, 
            0x650a73548baf63deL, 0x766a0abb3c77b2a8L, 0x81c2c92e47edaee6L, 0x92722c851482353bL, 
            0xa2bfe8a14cf10364L, 0xa81a664bbc423001L, 0xc24b8b70d0f89791L, 0xc76c51a30654be30L, 
            0xd192e819d6ef5218L, 0xd69906245565a910L, 0xf40e35855771202aL, 0x106aa07032bbd1b8L, 
            0x19a4c116b8d2d0c8L, 0x1e376c085141ab53L, 0x2748774cdf8eeb99L, 0x34b0bcb5e19b48a8L, 
            0x391c0cb3c5c95a63L, 0x4ed8aa4ae3418acbL, 0x5b9cca4f7763e373L, 0x682e6ff3d6b2b8a3L, 
            0x748f82ee5defb2fcL, 0x78a5636f43172f60L, 0x84c87814a1f0ab72L, 0x8cc702081a6439ecL, 
            0x90befffa23631e28L, 0xa4506cebde82bde9L, 0xbef9a3f7b2c67915L, 0xc67178f2e372532bL, 
            0xca273eceea26619cL, 0xd186b8c721c0c207L, 0xeada7dd6cde0eb1eL, 0xf57d4f7fee6ed178L, 
            0x06f067aa72176fbaL, 0x0a637dc5a2c898a6L, 0x113f9804bef90daeL, 0x1b710b35131c471bL, 
            0x28db77f523047d84L, 0x32caab7b40c72493L, 0x3c9ebe0a15c9bebcL, 0x431d67c49c100d4cL, 
            0x4cc5d4becb3e42b6L, 0x597f299cfc657e2aL, 0x5fcb6fab3ad6faecL, 0x6c44198c4a475817L };

        public SHA512()
        {
            reset();
        }
        /// <summary>
        /// Restores the starting chaining values and clears the counter and buffer. The constructor
        /// calls it, and digest() calls it after producing output. SHA384 overrides it with its own
        /// starting values.
        /// </summary>
        public override void reset()
        {
            m_counter = 0L;
            m_digest[0] = 0x6a09e667f3bcc908;
            m_digest[1] = 0xbb67ae8584caa73b;
            m_digest[2] = 0x3c6ef372fe94f82b;
            m_digest[3] = 0xa54ff53a5f1d36f1;
            m_digest[4] = 0x510e527fade682d1;
            m_digest[5] = 0x9b05688c2b3e6c1f;
            m_digest[6] = 0x1f83d9abfb41bd6b;
            m_digest[7] = 0x5be0cd19137e2179;
            Utils.arrayset(m_data, 0, m_data.Length, 0L);
        }
        public override void update(byte[] input, int offset, int len)
        {
	        int inputOffset = offset;
	        // Example: after 100 bytes the counter is 800, so idx = 100 & 127 = 100. An update of
	        // 50 bytes then fills 28 bytes to finish that block and compresses it. The remaining
	        // 22 bytes are stored from offset 0.
	        int idx = ((int)(m_counter >> 3)) & (m_blockSize - 1);
            m_counter += (ulong)(len << 3);
	        // Bytes from an earlier call are pending. Either top up the block and compress it, or
	        // just append and return when the block still isn't full.
	        if (idx != 0) {
		        if (idx + len >= m_blockSize) {
                    Utils.bytearraycopy(input, inputOffset, m_data, idx, m_blockSize - idx);
			        // The whole block is byte-reversed before TransformBlock reads m_data as
			        // words.
			        Utils.byteReverse(m_data, m_data, m_blockSize);
			        TransformBlock();
			        inputOffset += m_blockSize - idx;
			        len -= m_blockSize - idx;
			        idx = 0;
		        }
		        else {
                    Utils.bytearraycopy(input, inputOffset, m_data, idx, len);
			        return;
		        }
	        }
	        // Full 128-byte blocks are compressed straight from the input until fewer than 128
	        // bytes remain.
	        if (len >= m_blockSize) {
		        do {
                    Utils.bytearraycopy(input, inputOffset, m_data, idx, m_blockSize);
			        Utils.byteReverse(m_data, m_data, m_blockSize);
			        TransformBlock();
			        inputOffset += m_blockSize;
			        len -= (int)m_blockSize;
		        } while (!(len < m_blockSize));
	        }
            // The leftover tail of 0..127 bytes goes to the start of the buffer. The next call
            // finds its length again through m_counter.
            Utils.bytearraycopy(input, inputOffset, m_data, 0, len);

        }
        public override byte[] digest(){
            // Appends the 0x80 marker and zero-fills up to byte 112. This reserves the last 16
            // bytes for the length field.
            PadLastBlock(m_blockSize - 16, 0x80);
            Utils.byteReverse(m_data, m_data, m_blockSize - 16);
	        // The length field spans two words. The high word is zero and the low word is the bit
	        // count. Both are written as words after the byte reversal, so they need no swapping.
	        m_data[m_blockSize/8-2] = 0;
            m_data[m_blockSize / 8 - 1] = m_counter;
	        TransformBlock();
            // Only the first getDigestLength() bytes are reversed and copied. SHA384 therefore
            // outputs 48 bytes, which is the first six state words.
            Utils.byteReverse(m_digest, m_digest, getDigestLength());
	        byte[] digestTmp = new  byte[ getDigestLength()];
            System.Array.Copy(Utils.toByteArray(m_digest), 0, digestTmp, 0, digestTmp.Length);
            // Resetting after copying the result makes the object reusable. It also means digest()
            // can only be called once per message.
            reset();
	        return digestTmp;
        }
        /// <summary>
        /// SHA-512 compression of m_data into m_digest. It works on a local copy of the state and
        /// adds it back once all 80 rounds are done.
        /// </summary>
        private void TransformBlock() {
            ulong[] W = new ulong[16];
            ulong[] localData = new ulong[8];
            {
                Array.Copy(m_digest, localData, m_digest.Length);
            }
            // Five passes of 16 rounds each. The first pass takes W straight from the block. Later
            // passes rebuild W in place as a 16-word circular schedule.
            for (int outer = 0; outer < 80; outer += 16) {
                for (int j = 0; j < 16; j++) {
                    // Instead of shifting eight working variables each round, the roles rotate by
                    // index. For j = 0, a = 0 and h = 7. For j = 1, a = 7 and h = 6.
                    int ia = (8 - j) & 7;
                    int ib = (9 - j) & 7;
                    int ic = (10 - j) & 7;
                    int id = (11 - j) & 7;
                    int ie = (12 - j) & 7;
                    int iff = (13 - j) & 7;
                    int ig = (14 - j) & 7;
                    int ih = (15 - j) & 7;
                    if (outer == 0) {
                        W[j] = m_data[j];
                    }
                    else {
                        // With t the round number, (j+14)&15 holds W[t-2], (j+1)&15 holds W[t-15],
                        // (j+9)&15 holds W[t-7], and W[j] still holds W[t-16] before it is
                        // overwritten.
                        ulong w2 = W[(j + 14) & 15];
                        ulong w15 = W[(j + 1) & 15];
                        W[j] = 
                            W[j] +
                            ((Utils.rotrFixed(w2, 19) ^ Utils.rotrFixed(w2, 61)) ^ (w2 >> 6)) +
                            W[(j + 9) & 15] +
                            ((Utils.rotrFixed(w15, 1) ^ Utils.rotrFixed(w15, 8)) ^ (w15 >> 7));
                    }
                    // h accumulates T1 from e, f, g, K and W. It is then added into d, and T2 from
                    // a, b and c is added to h. After the index rotation, h becomes the next
                    // round's a.
                    localData[ih] +=
                        ((Utils.rotrFixed(localData[ie], 14) ^ Utils.rotrFixed(localData[ie], 18)) ^ Utils.rotrFixed(localData[ie], 41)) +
                        (localData[ig] ^ (localData[ie] & (localData[iff] ^ localData[ig]))) +
                        K[j + outer] +
                        W[j];
                    localData[id] +=
                        localData[ih];
                    localData[ih] +=
                        ((Utils.rotrFixed(localData[ia], 28) ^ Utils.rotrFixed(localData[ia], 34)) ^ Utils.rotrFixed(localData[ia], 39)) +
                        ((localData[ia] & localData[ib]) | (localData[ic] & (localData[ia] | localData[ib])));
                }
            }
            m_digest[0] += localData[0];
            m_digest[1] += localData[1];
            m_digest[2] += localData[2];
            m_digest[3] += localData[3];
            m_digest[4] += localData[4];
            m_digest[5] += localData[5];
            m_digest[6] += localData[6];
            m_digest[7] += localData[7];
        }
        /// <summary>
        /// Writes padFirst at the current fill position and zero-fills up to lastBlockSize.
        /// Example: at idx 111 the marker takes byte 111 and the length still fits. At idx 112 the
        /// marker pushes past 112, so the rest is zeroed, that block is compressed, and a fresh
        /// zeroed block is started.
        /// </summary>
        private void PadLastBlock(int lastBlockSize, byte padFirst){
                int idx = (int)(m_counter>>3) & (m_blockSize - 1);
                Utils.setByte(m_data, idx++, padFirst);
                if (idx > lastBlockSize) {
                    Utils.bytearrayset(m_data, idx, 0, (m_blockSize - idx));
                    Utils.byteReverse(m_data, m_data,m_blockSize);
                    TransformBlock();
                    Utils.bytearrayset(m_data, 0, 0, lastBlockSize);
                }
                else
                {
                    Utils.bytearrayset(m_data, idx, 0, lastBlockSize - idx);
                }
        }
    }

    /// <summary>
    /// SHA-384 variant. It differs only in its starting chaining values and in getDigestLength()
    /// returning 48, which makes digest() truncate the state.
    /// </summary>
    public class SHA384 : SHA512 
    {
        public SHA384(){
            reset();
        }
        public override int  getDigestLength ()
        {
            return 48;
        }
        public override void reset()
        {
            m_counter = 0L;
            m_digest[0] = 0xcbbb9d5dc1059ed8;
            m_digest[1] = 0x629a292a367cd507;
            m_digest[2] = 0x9159015a3070dd17;
            m_digest[3] = 0x152fecd8f70e5939;
            m_digest[4] = 0x67332667ffc00b31;
            m_digest[5] = 0x8eb44a8768581511;
            m_digest[6] = 0xdb0c2e0d64f98fa7;
            m_digest[7] = 0x47b5481dbefa4fa4;
            Utils.arrayset(m_data, 0, m_data.Length, 0L);
        }
    }
}
