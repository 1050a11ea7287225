/*
 * Computes SHA-256 hashes by supplying the algorithm-specific parts to the SHA base class: digest
 * and block sizes, the initial state, the compression of one 16-word block, and the final padding
 * step. The base class owns the shared fields m_data, m_blockSize, m_countLo and m_countHi and
 * hands blocks of 32-bit words to ProcessBlock, which folds each block into the eight-word
 * m_digest. digest() finishes the last block with the length words, runs it through ProcessBlock,
 * turns m_digest into 32 bytes and then calls reset(), so the instance can start a new message
 * right away.
 */
namespace CSPLibNET2 {
    public class SHA256 : SHA {
        /// <summary>
        /// 32 bytes is the eight 32-bit words of m_digest; digest() also passes this value as the
        /// count to byteReverse over m_digest.
        /// </summary>
        public override int getDigestLength() {
            return 32;
        }
        /// <summary>
        /// 64 bytes is 16 words, matching the data[0] to data[15] reads in ProcessBlock and the
        /// length slots m_data[14] and m_data[15] used by digest().
        /// </summary>
        public override int getBlockSize() {
            return 64;
        }

        /// <summary>
        /// Holds one constant per round. Entries are read as K[j + n], with j taking 0, 16, 32 and
        /// 48 and n running 0 to 15, so each of the 64 entries is used exactly once per block.
        /// </summary>
        private uint[] K = {
            0x428a2f98,0x71374491,0xb5c0fbcf,0xe9b5dba5,0x3956c25b,0x59f111f1,
            0x923f82a4,0xab1c5ed5,0xd807aa98,0x12835b01,0x243185be,0x550c7dc3,
            0x72be5d74,0x80deb1fe,0x9bdc06a7,0xc19bf174,0xe49b69c1,0xefbe4786,
            0x0fc19dc6,0x240ca1cc,0x2de92c6f,0x4a7484aa,0x5cb0a9dc,0x76f988da,
            0x983e5152,0xa831c66d,0xb00327c8,0xbf597fc7,0xc6e00bf3,0xd5a79147,
            0x06ca6351,0x14292967,0x27b70a85,0x2e1b2138,0x4d2c6dfc,0x53380d13,
            0x650a7354,0x766a0abb,0x81c2c92e,0x92722c85,0xa2bfe8a1,0xa81a664b,
            0xc24b8b70,0xc76c51a3,0xd192e819,0xd6990624,0xf40e3585,0x106aa070,
            0x19a4c116,0x1e376c08,0x2748774c,0x34b0bcb5,0x391c0cb3,0x4ed8aa4a,
            0x5b9cca4f,0x682e6ff3,0x748f82ee,0x78a5636f,0x84c87814,0x8cc70208,
            0x90befffa,0xa4506ceb,0xbef9a3f7,0xc67178f2
        };

        /// <summary>
        /// reset() must run here because m_digest is only allocated there, and ProcessBlock would
        /// fail on a null state.
        /// </summary>
        public SHA256() {
            reset();
        }
        /// <summary>
        /// Zeroes the message counters and installs a fresh eight-word starting state; digest()
        /// calls this after producing a result, so a second digest() call without new input hashes
        /// an empty message.
        /// </summary>
        public override void reset() {
            m_countLo = m_countHi = 0;
            m_digest = new uint[8];
            m_digest[0] = 0x6a09e667;
            m_digest[1] = 0xbb67ae85;
            m_digest[2] = 0x3c6ef372;
            m_digest[3] = 0xa54ff53a;
            m_digest[4] = 0x510e527f;
            m_digest[5] = 0x9b05688c;
            m_digest[6] = 0x1f83d9ab;
            m_digest[7] = 0x5be0cd19;
        }

        /// <summary>
        /// Runs all 64 rounds, unrolled 16 per loop pass. Instead of shifting eight variables each
        /// round, every step writes into whichever variable plays the "h" role, and the roles
        /// rotate one place per step. After 8 steps they return to their starting letters, so each
        /// 16-step pass ends with A to H back in their original roles. All additions rely on uint
        /// wrapping modulo 2^32.
        /// </summary>
        protected override void ProcessBlock(uint[] data) {
            // Acts as a 16-word circular message schedule: word i of the full 64-word schedule
            // lives in W[i mod 16], overwritten in place as later rounds need it.
            uint[] W = new uint[16];

            uint A = m_digest[0];
            uint B = m_digest[1];
            uint C = m_digest[2];
            uint D = m_digest[3];
            uint E = m_digest[4];
            uint F = m_digest[5];
            uint G = m_digest[6];
            uint H = m_digest[7];

            // On the first pass (j == 0) each step copies data[n] into W[n]; on later passes each
            // step expands W[n] from earlier words, so the steps must stay in this order.
            for (int j = 0; j < 64; j += 16) {
                // Example of the expansion at step 0 of a later pass: the new W[0] adds sigma1 of
                // W[14] (two back, mod 16), W[9] (seven back) and sigma0 of W[1] (fifteen back) to
                // the old W[0] (sixteen back). G ^ (E & (F ^ G)) picks F where E has a 1 bit and G
                // where it has a 0 bit.
                H += (Utils.rotrFixed(E, 6) ^ Utils.rotrFixed(E, 11) ^ Utils.rotrFixed(E, 25)) + (G ^ (E & (F ^ G))) + K[j + 0] + (j == 0 ? (W[0] = data[0]) : (W[0] += (Utils.rotrFixed(W[14], 17) ^ Utils.rotrFixed(W[14], 19) ^ (W[14] >> 10)) + W[9] + (Utils.rotrFixed(W[1], 7) ^ Utils.rotrFixed(W[1], 18) ^ (W[1] >> 3))));
                // Adding the partial sum into D produces the next round's "e" value; H then
                // becomes the next "a" once the following line adds its second term.
                D += H;
                // (A & B) | (C & (A | B)) takes the majority bit of A, B and C at each position.
                H += (Utils.rotrFixed(A, 2) ^ Utils.rotrFixed(A, 13) ^ Utils.rotrFixed(A, 22)) + ((A & B) | (C & (A | B)));
                // Same round with roles shifted by one: D is now "e", G is "h" and C receives the
                // next "e".
                G += (Utils.rotrFixed(D, 6) ^ Utils.rotrFixed(D, 11) ^ Utils.rotrFixed(D, 25)) + (F ^ (D & (E ^ F))) + K[j + 1] + (j == 0 ? (W[1] = data[1]) : (W[1] += (Utils.rotrFixed(W[15], 17) ^ Utils.rotrFixed(W[15], 19) ^ (W[15] >> 10)) + W[10] + (Utils.rotrFixed(W[2], 7) ^ Utils.rotrFixed(W[2], 18) ^ (W[2] >> 3))));
                C += G;
                G += (Utils.rotrFixed(H, 2) ^ Utils.rotrFixed(H, 13) ^ Utils.rotrFixed(H, 22)) + ((H & A) | (B & (H | A)));
                F += (Utils.rotrFixed(C, 6) ^ Utils.rotrFixed(C, 11) ^ Utils.rotrFixed(C, 25)) + (E ^ (C & (D ^ E))) + K[j + 2] + (j == 0 ? (W[2] = data[2]) : (W[2] += (Utils.rotrFixed(W[0], 17) ^ Utils.rotrFixed(W[0], 19) ^ (W[0] >> 10)) + W[11] + (Utils.rotrFixed(W[3], 7) ^ Utils.rotrFixed(W[3], 18) ^ (W[3] >> 3))));
                B += F;
                F += (Utils.rotrFixed(G, 2) ^ Utils.rotrFixed(G, 13) ^ Utils.rotrFixed(G, 22)) + ((G & H) | (A & (G | H)));
                E += (Utils.rotrFixed(B, 6) ^ Utils.rotrFixed(B, 11) ^ Utils.rotrFixed(B, 25)) + (D ^ (B & (C ^ D))) + K[j + 3] + (j == 0 ? (W[3] = data[3]) : (W[3] += (Utils.rotrFixed(W[1], 17) ^ Utils.rotrFixed(W[1], 19) ^ (W[1] >> 10)) + W[12] + (Utils.rotrFixed(W[4], 7) ^ Utils.rotrFixed(W[4], 18) ^ (W[4] >> 3))));
                A += E;
                E += (Utils.rotrFixed(F, 2) ^ Utils.rotrFixed(F, 13) ^ Utils.rotrFixed(F, 22)) + ((F & G) | (H & (F | G)));
                D += (Utils.rotrFixed(A, 6) ^ Utils.rotrFixed(A, 11) ^ Utils.rotrFixed(A, 25)) + (C ^ (A & (B ^ C))) + K[j + 4] + (j == 0 ? (W[4] = data[4]) : (W[4] += (Utils.rotrFixed(W[2], 17) ^ Utils.rotrFixed(W[2], 19) ^ (W[2] >> 10)) + W[13] + (Utils.rotrFixed(W[5], 7) ^ Utils.rotrFixed(W[5], 18) ^ (W[5] >> 3))));
                H += D;
                D += (Utils.rotrFixed(E, 2) ^ Utils.rotrFixed(E, 13) ^ Utils.rotrFixed(E, 22)) + ((E & F) | (G & (E | F)));
                C += (Utils.rotrFixed(H, 6) ^ Utils.rotrFixed(H, 11) ^ Utils.rotrFixed(H, 25)) + (B ^ (H & (A ^ B))) + K[j + 5] + (j == 0 ? (W[5] = data[5]) : (W[5] += (Utils.rotrFixed(W[3], 17) ^ Utils.rotrFixed(W[3], 19) ^ (W[3] >> 10)) + W[14] + (Utils.rotrFixed(W[6], 7) ^ Utils.rotrFixed(W[6], 18) ^ (W[6] >> 3))));
                G += C;
                C += (Utils.rotrFixed(D, 2) ^ Utils.rotrFixed(D, 13) ^ Utils.rotrFixed(D, 22)) + ((D & E) | (F & (D | E)));
                B += (Utils.rotrFixed(G, 6) ^ Utils.rotrFixed(G, 11) ^ Utils.rotrFixed(G, 25)) + (A ^ (G & (H ^ A))) + K[j + 6] + (j == 0 ? (W[6] = data[6]) : (W[6] += (Utils.rotrFixed(W[4], 17) ^ Utils.rotrFixed(W[4], 19) ^ (W[4] >> 10)) + W[15] + (Utils.rotrFixed(W[7], 7) ^ Utils.rotrFixed(W[7], 18) ^ (W[7] >> 3))));
                F += B;
                B += (Utils.rotrFixed(C, 2) ^ Utils.rotrFixed(C, 13) ^ Utils.rotrFixed(C, 22)) + ((C & D) | (E & (C | D)));
                A += (Utils.rotrFixed(F, 6) ^ Utils.rotrFixed(F, 11) ^ Utils.rotrFixed(F, 25)) + (H ^ (F & (G ^ H))) + K[j + 7] + (j == 0 ? (W[7] = data[7]) : (W[7] += (Utils.rotrFixed(W[5], 17) ^ Utils.rotrFixed(W[5], 19) ^ (W[5] >> 10)) + W[0] + (Utils.rotrFixed(W[8], 7) ^ Utils.rotrFixed(W[8], 18) ^ (W[8] >> 3))));
                E += A;
                A += (Utils.rotrFixed(B, 2) ^ Utils.rotrFixed(B, 13) ^ Utils.rotrFixed(B, 22)) + ((B & C) | (D & (B | C)));
                H += (Utils.rotrFixed(E, 6) ^ Utils.rotrFixed(E, 11) ^ Utils.rotrFixed(E, 25)) + (G ^ (E & (F ^ G))) + K[j + 8] + (j == 0 ? (W[8] = data[8]) : (W[8] += (Utils.rotrFixed(W[6], 17) ^ Utils.rotrFixed(W[6], 19) ^ (W[6] >> 10)) + W[1] + (Utils.rotrFixed(W[9], 7) ^ Utils.rotrFixed(W[9], 18) ^ (W[9] >> 3))));
                D += H;
                H += (Utils.rotrFixed(A, 2) ^ Utils.rotrFixed(A, 13) ^ Utils.rotrFixed(A, 22)) + ((A & B) | (C & (A | B)));
                G += (Utils.rotrFixed(D, 6) ^ Utils.rotrFixed(D, 11) ^ Utils.rotrFixed(D, 25)) + (F ^ (D & (E ^ F))) + K[j + 9] + (j == 0 ? (W[9] = data[9]) : (W[9] += (Utils.rotrFixed(W[7], 17) ^ Utils.rotrFixed(W[7], 19) ^ (W[7] >> 10)) + W[2] + (Utils.rotrFixed(W[10], 7) ^ Utils.rotrFixed(W[10], 18) ^ (W[10] >> 3))));
                C += G;
                G += (Utils.rotrFixed(H, 2) ^ Utils.rotrFixed(H, 13) ^ Utils.rotrFixed(H, 22)) + ((H & A) | (B & (H | A)));
                F += (Utils.rotrFixed(C, 6) ^ Utils.rotrFixed(C, 11) ^ Utils.rotrFixed(C, 25)) + (E ^ (C & (D ^ E))) + K[j + 10] + (j == 0 ? (W[10] = data[10]) : (W[10] += (Utils.rotrFixed(W[8], 17) ^ Utils.rotrFixed(W[8], 19) ^ (W[8] >> 10)) + W[3] + (Utils.rotrFixed(W[11], 7) ^ Utils.rotrFixed(W[11], 18) ^ (W[11] >> 3))));
                B += F;
                F += (Utils.rotrFixed(G, 2) ^ Utils.rotrFixed(G, 13) ^ Utils.rotrFixed(G, 22)) + ((G & H) | (A & (G | H)));
                E += (Utils.rotrFixed(B, 6) ^ Utils.rotrFixed(B, 11) ^ Utils.rotrFixed(B, 25)) + (D ^ (B & (C ^ D))) + K[j + 11] + (j == 0 ? (W[11] = data[11]) : (W[11] += (Utils.rotrFixed(W[9], 17) ^ Utils.rotrFixed(W[9], 19) ^ (W[9] >> 10)) + W[4] + (Utils.rotrFixed(W[12], 7) ^ Utils.rotrFixed(W[12], 18) ^ (W[12] >> 3))));
                A += E;
                E += (Utils.rotrFixed(F, 2) ^ Utils.rotrFixed(F, 13) ^ Utils.rotrFixed(F, 22)) + ((F & G) | (H & (F | G)));
                D += (Utils.rotrFixed(A, 6) ^ Utils.rotrFixed(A, 11) ^ Utils.rotrFixed(A, 25)) + (C ^ (A & (B ^ C))) + K[j + 12] + (j == 0 ? (W[12] = data[12]) : (W[12] += (Utils.rotrFixed(W[10], 17) ^ Utils.rotrFixed(W[10], 19) ^ (W[10] >> 10)) + W[5] + (Utils.rotrFixed(W[13], 7) ^ Utils.rotrFixed(W[13], 18) ^ (W[13] >> 3))));
                H += D;
                D += (Utils.rotrFixed(E, 2) ^ Utils.rotrFixed(E, 13) ^ Utils.rotrFixed(E, 22)) + ((E & F) | (G & (E | F)));
                C += (Utils.rotrFixed(H, 6) ^ Utils.rotrFixed(H, 11) ^ Utils.rotrFixed(H, 25)) + (B ^ (H & (A ^ B))) + K[j + 13] + (j == 0 ? (W[13] = data[13]) : (W[13] += (Utils.rotrFixed(W[11], 17) ^ Utils.rotrFixed(W[11], 19) ^ (W[11] >> 10)) + W[6] + (Utils.rotrFixed(W[14], 7) ^ Utils.rotrFixed(W[14], 18) ^ (W[14] >> 3))));
                G += C;
                C += (Utils.rotrFixed(D, 2) ^ Utils.rotrFixed(D, 13) ^ Utils.rotrFixed(D, 22)) + ((D & E) | (F & (D | E)));
                B += (Utils.rotrFixed(G, 6) ^ Utils.rotrFixed(G, 11) ^ Utils.rotrFixed(G, 25)) + (A ^ (G & (H ^ A))) + K[j + 14] + (j == 0 ? (W[14] = data[14]) : (W[14] += (Utils.rotrFixed(W[12], 17) ^ Utils.rotrFixed(W[12], 19) ^ (W[12] >> 10)) + W[7] + (Utils.rotrFixed(W[15], 7) ^ Utils.rotrFixed(W[15], 18) ^ (W[15] >> 3))));
                F += B;
                B += (Utils.rotrFixed(C, 2) ^ Utils.rotrFixed(C, 13) ^ Utils.rotrFixed(C, 22)) + ((C & D) | (E & (C | D)));
                // Last step of the pass, W[15] is expanded from W[13], W[8] and W[0]; W[0] was
                // already rewritten earlier in this pass, which is the correct word fifteen
                // positions back.
                A += (Utils.rotrFixed(F, 6) ^ Utils.rotrFixed(F, 11) ^ Utils.rotrFixed(F, 25)) + (H ^ (F & (G ^ H))) + K[j + 15] + (j == 0 ? (W[15] = data[15]) : (W[15] += (Utils.rotrFixed(W[13], 17) ^ Utils.rotrFixed(W[13], 19) ^ (W[13] >> 10)) + W[8] + (Utils.rotrFixed(W[0], 7) ^ Utils.rotrFixed(W[0], 18) ^ (W[0] >> 3))));
                E += A;
                A += (Utils.rotrFixed(B, 2) ^ Utils.rotrFixed(B, 13) ^ Utils.rotrFixed(B, 22)) + ((B & C) | (D & (B | C)));
            }

            // Adds the working variables into the running state, so each block's result depends on
            // all earlier blocks.
            m_digest[0] += A;
            m_digest[1] += B;
            m_digest[2] += C;
            m_digest[3] += D;
            m_digest[4] += E;
            m_digest[5] += F;
            m_digest[6] += G;
            m_digest[7] += H;
        }

        public override byte[] digest() {
            // Pads the buffered tail with a 0x80 marker, filling up to the last 8 bytes of the
            // block and leaving the final two words for the length.
            PadLastBlock(m_blockSize - 8, 0x80);
            // Reorders the bytes of the padded data ahead of the length slots so ProcessBlock
            // reads them as big-endian words.
            Utils.byteReverse(m_data, m_data, m_blockSize - 8);
            // The high count word goes in m_data[14] and the low in m_data[15], giving a 64-bit
            // big-endian length at the end of the block.
            m_data[14] = m_countHi;
            m_data[15] = m_countLo;
            ProcessBlock(m_data);
            // Reorders the bytes of the state words so the 32 output bytes come out big-endian.
            Utils.byteReverse(m_digest, m_digest, getDigestLength());
            byte[] result = Utils.toByteArray(m_digest);
            // The state is reset only after the result array has been built, because that array is
            // produced from m_digest, which reset() replaces.
            reset();
            return result;
        }
    }
}
