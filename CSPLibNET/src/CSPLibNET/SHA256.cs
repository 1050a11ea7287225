/*
 * Computes a 32-byte SHA-256 digest over 64-byte blocks, keeping eight 32-bit chaining words in
 * m_digest and the message bit count in m_countLo and m_countHi. ProcessBlock mixes one 16-word
 * block into m_digest. digest pads the buffered tail in m_data through PadLastBlock, stores the
 * bit count in the last two words, runs that final block and returns the chaining words as bytes.
 * init must run before any block is processed; digest calls reset afterwards so the same object
 * can start a new message.
 */
namespace CSPLibNET
{
	public class SHA256 : SHA
    {
      /// <summary>
      /// Output size in bytes: eight 32-bit chaining words.
      /// </summary>
      public override int getDigestLength() {
        return 32;
      }

      /// <summary>
      /// Block size in bytes, matching the 16 words ProcessBlock reads from data.
      /// </summary>
      public override int getBlockSize() {
        return 64;
      }

      /// <summary>
      /// The 64 round constants; round r adds K[r], and the unrolled loop reaches K[0] through
      /// K[63].
      /// </summary>
      internal uint[] K = {0x428a2f98u, 0x71374491u, 0xb5c0fbcfu, 0xe9b5dba5u, 0x3956c25bu, 0x59f111f1u, 0x923f82a4u, 0xab1c5ed5u, 0xd807aa98u, 0x12835b01u, 0x243185beu, 0x550c7dc3u, 0x72be5d74u, 0x80deb1feu, 0x9bdc06a7u, 0xc19bf174u, 0xe49b69c1u, 0xefbe4786u, 0x0fc19dc6u, 0x240ca1ccu, 0x2de92c6fu, 0x4a7484aau, 0x5cb0a9dcu, 0x76f988dau, 0x983e5152u, 0xa831c66du, 0xb00327c8u, 0xbf597fc7u, 0xc6e00bf3u, 0xd5a79147u, 0x06ca6351u, 0x14292967u, 0x27b70a85u, 0x2e1b2138u, 0x4d2c6dfcu, 0x53380d13u, 0x650a7354u, 0x766a0abbu, 0x81c2c92eu, 0x92722c85u, 0xa2bfe8a1u, 0xa81a664bu, 0xc24b8b70u, 0xc76c51a3u, 0xd192e819u, 0xd6990624u, 0xf40e3585u, 0x106aa070u, 0x19a4c116u, 0x1e376c08u, 0x2748774cu, 0x34b0bcb5u, 0x391c0cb3u, 0x4ed8aa4au, 0x5b9cca4fu, 0x682e6ff3u, 0x748f82eeu, 0x78a5636fu, 0x84c87814u, 0x8cc70208u, 0x90befffau, 0xa4506cebu, 0xbef9a3f7u, 0xc67178f2u};

      public SHA256() {
        init();
      }

      /// <summary>
      /// Zeroes the bit count and loads the starting chaining values into a newly allocated array,
      /// so no state from an earlier message remains.
      /// </summary>
      protected void init() {
        m_countLo = m_countHi = 0;
        m_digest = new uint[8];
        m_digest[0] = 0x6a09e667u;
        m_digest[1] = 0xbb67ae85u;
        m_digest[2] = 0x3c6ef372u;
        m_digest[3] = 0xa54ff53au;
        m_digest[4] = 0x510e527fu;
        m_digest[5] = 0x9b05688cu;
        m_digest[6] = 0x1f83d9abu;
        m_digest[7] = 0x5be0cd19u;
      }

      public override void reset() {
        init();
      }

      /// <summary>
      /// Runs 64 rounds over the 16 words in data and adds the result into m_digest; data must hold
      /// at least 16 words.
      /// </summary>
      internal override void ProcessBlock(uint[] data) {
        // W is a rolling 16-word message schedule: slot j holds word t where t mod 16 equals j, so
        // only 16 words are kept instead of 64.
        uint[] W = new uint[16];
        // a holds the eight working variables, starting from m_digest.
        uint[] a = Utils.getCopy(m_digest);

		int i = 0;
        // Each pass runs 16 rounds, so i takes the values 0, 16, 32 and 48. Instead of shifting
        // the eight variables every round, their roles rotate through the slots: in round 0, a[0]
        // to a[7] play A to H; in round 1 the new A is in a[7] and the new E in a[3]; after eight
        // rounds the mapping is back at the start.
        while (i < 64) {
			// T1 = H + Sigma1(E) + Ch(E,F,G) + K; the form G ^ (E & (F ^ G)) takes each bit from F
			// where E has a 1 and from G where E has a 0, the same as (E & F) ^ (~E & G).
			uint T1 = a[7] + (Utils.rotrFixed(a[4], 6) ^ Utils.rotrFixed(a[4], 11) ^ Utils.rotrFixed(a[4], 25)) + (a[6] ^ (a[4] & (a[5] ^ a[6]))) + K[i];

			// The first pass takes schedule words straight from the block; later passes grow each
			// slot in place.
			if (i == 0) {
				W[0] = data[0];
			} else {
				// W[0] still holds word t-16, so adding sigma1 of slot 14 (t-2), slot 9 (t-7) and
				// sigma0 of slot 1 (t-15) turns it into word t; at i = 16 this builds word 16 from
				// words 14, 9, 1 and 0.
				W[0] += (Utils.rotrFixed(W[14], 17) ^ Utils.rotrFixed(W[14], 19) ^ (W[14] >> 10)) + W[9] + (Utils.rotrFixed(W[1], 7) ^ Utils.rotrFixed(W[1], 18) ^ W[1] >> 3);
			}
			T1 += W[0];

			// D += T1 gives the new E. H becomes T1 + Sigma0(A) + Maj(A,B,C), the new A; (A & B) |
			// (C & (A | B)) sets each bit that is set in at least two of A, B and C.
			a[3] += T1;
			a[7] = T1 + ((Utils.rotrFixed(a[0], 2) ^ Utils.rotrFixed(a[0], 13) ^ Utils.rotrFixed(a[0], 22)) + (a[0] & a[1] | a[2] & (a[0] | a[1])));

			// The roles have moved down one slot: H is now a[6], E is a[3], and the new A just
			// written sits in a[7].
			T1 = a[6] + (Utils.rotrFixed(a[3], 6) ^ Utils.rotrFixed(a[3], 11) ^ Utils.rotrFixed(a[3], 25)) + (a[5] ^ (a[3] & (a[4] ^ a[5]))) + K[1 + i];
			if (i == 0) {
				W[1] = data[1];
			} else {
				W[1] += (Utils.rotrFixed(W[15], 17) ^ Utils.rotrFixed(W[15], 19) ^ (W[15] >> 10)) + W[10] + (Utils.rotrFixed(W[2], 7) ^ Utils.rotrFixed(W[2], 18) ^ W[2] >> 3);
			}
			T1 += W[1];
			a[2] += T1;
			a[6] = T1 + ((Utils.rotrFixed(a[7], 2) ^ Utils.rotrFixed(a[7], 13) ^ Utils.rotrFixed(a[7], 22)) + (a[7] & a[0] | a[1] & (a[7] | a[0])));

			T1 = a[5] + (Utils.rotrFixed(a[2], 6) ^ Utils.rotrFixed(a[2], 11) ^ Utils.rotrFixed(a[2], 25)) + (a[4] ^ (a[2] & (a[3] ^ a[4]))) + K[2 + i];
			if (i == 0) {
				W[2] = data[2];
			} else {
				W[2] += (Utils.rotrFixed(W[0], 17) ^ Utils.rotrFixed(W[0], 19) ^ (W[0] >> 10)) + W[11] + (Utils.rotrFixed(W[3], 7) ^ Utils.rotrFixed(W[3], 18) ^ W[3] >> 3);
			}
			T1 += W[2];
			a[1] += T1;
			a[5] = T1 + ((Utils.rotrFixed(a[6], 2) ^ Utils.rotrFixed(a[6], 13) ^ Utils.rotrFixed(a[6], 22)) + (a[6] & a[7] | a[0] & (a[6] | a[7])));

			T1 = a[4] + (Utils.rotrFixed(a[1], 6) ^ Utils.rotrFixed(a[1], 11) ^ Utils.rotrFixed(a[1], 25)) + (a[3] ^ (a[1] & (a[2] ^ a[3]))) + K[3 + i];
			if (i == 0) {
				W[3] = data[3];
			} else {
				W[3] += (Utils.rotrFixed(W[1], 17) ^ Utils.rotrFixed(W[1], 19) ^ (W[1] >> 10)) + W[12] + (Utils.rotrFixed(W[4], 7) ^ Utils.rotrFixed(W[4], 18) ^ W[4] >> 3);
			}
			T1 += W[3];
			a[0] += T1;
			a[4] = T1 + ((Utils.rotrFixed(a[5], 2) ^ Utils.rotrFixed(a[5], 13) ^ Utils.rotrFixed(a[5], 22)) + (a[5] & a[6] | a[7] & (a[5] | a[6])));

			T1 = a[3] + (Utils.rotrFixed(a[0], 6) ^ Utils.rotrFixed(a[0], 11) ^ Utils.rotrFixed(a[0], 25)) + (a[2] ^ (a[0] & (a[1] ^ a[2]))) + K[4 + i];
			if (i == 0) {
				W[4] = data[4];
			} else {
				W[4] += (Utils.rotrFixed(W[2], 17) ^ Utils.rotrFixed(W[2], 19) ^ (W[2] >> 10)) + W[13] + (Utils.rotrFixed(W[5], 7) ^ Utils.rotrFixed(W[5], 18) ^ W[5] >> 3);
			}
			T1 += W[4];
			a[7] += T1;
			a[3] = T1 + ((Utils.rotrFixed(a[4], 2) ^ Utils.rotrFixed(a[4], 13) ^ Utils.rotrFixed(a[4], 22)) + (a[4] & a[5] | a[6] & (a[4] | a[5])));

			T1 = a[2] + (Utils.rotrFixed(a[7], 6) ^ Utils.rotrFixed(a[7], 11) ^ Utils.rotrFixed(a[7], 25)) + (a[1] ^ (a[7] & (a[0] ^ a[1]))) + K[5 + i];
			if (i == 0) {
				W[5] = data[5];
			} else {
				W[5] += (Utils.rotrFixed(W[3], 17) ^ Utils.rotrFixed(W[3], 19) ^ (W[3] >> 10)) + W[14] + (Utils.rotrFixed(W[6], 7) ^ Utils.rotrFixed(W[6], 18) ^ W[6] >> 3);
			}
			T1 += W[5];
			a[6] += T1;
			a[2] = T1 + ((Utils.rotrFixed(a[3], 2) ^ Utils.rotrFixed(a[3], 13) ^ Utils.rotrFixed(a[3], 22)) + (a[3] & a[4] | a[5] & (a[3] | a[4])));

			T1 = a[1] + (Utils.rotrFixed(a[6], 6) ^ Utils.rotrFixed(a[6], 11) ^ Utils.rotrFixed(a[6], 25)) + (a[0] ^ (a[6] & (a[7] ^ a[0]))) + K[6 + i];
			if (i == 0) {
				W[6] = data[6];
			} else {
				W[6] += (Utils.rotrFixed(W[4], 17) ^ Utils.rotrFixed(W[4], 19) ^ (W[4] >> 10)) + W[15] + (Utils.rotrFixed(W[7], 7) ^ Utils.rotrFixed(W[7], 18) ^ W[7] >> 3);
			}
			T1 += W[6];
			a[5] += T1;
			a[1] = T1 + ((Utils.rotrFixed(a[2], 2) ^ Utils.rotrFixed(a[2], 13) ^ Utils.rotrFixed(a[2], 22)) + (a[2] & a[3] | a[4] & (a[2] | a[3])));

			T1 = a[0] + (Utils.rotrFixed(a[5], 6) ^ Utils.rotrFixed(a[5], 11) ^ Utils.rotrFixed(a[5], 25)) + (a[7] ^ (a[5] & (a[6] ^ a[7]))) + K[7 + i];
			if (i == 0) {
				W[7] = data[7];
			} else {
				// Slot 7 reads slot 0 as its t-7 word; (7 + 9) mod 16 wraps to 0, and slot 0 was
				// already rewritten in this pass, so it holds the needed word.
				W[7] += (Utils.rotrFixed(W[5], 17) ^ Utils.rotrFixed(W[5], 19) ^ (W[5] >> 10)) + W[0] + (Utils.rotrFixed(W[8], 7) ^ Utils.rotrFixed(W[8], 18) ^ W[8] >> 3);
			}
			T1 += W[7];
			a[4] += T1;
			a[0] = T1 + ((Utils.rotrFixed(a[1], 2) ^ Utils.rotrFixed(a[1], 13) ^ Utils.rotrFixed(a[1], 22)) + (a[1] & a[2] | a[3] & (a[1] | a[2])));

			// The mapping has come back round, so a[0] to a[7] play A to H again for the second
			// half of the pass.
			T1 = a[7] + (Utils.rotrFixed(a[4], 6) ^ Utils.rotrFixed(a[4], 11) ^ Utils.rotrFixed(a[4], 25)) + (a[6] ^ (a[4] & (a[5] ^ a[6]))) + K[8 + i];
			if (i == 0) {
				W[8] = data[8];
			} else {
				W[8] += (Utils.rotrFixed(W[6], 17) ^ Utils.rotrFixed(W[6], 19) ^ (W[6] >> 10)) + W[1] + (Utils.rotrFixed(W[9], 7) ^ Utils.rotrFixed(W[9], 18) ^ W[9] >> 3);
			}
			T1 += W[8];
			a[3] += T1;
			a[7] = T1 + ((Utils.rotrFixed(a[0], 2) ^ Utils.rotrFixed(a[0], 13) ^ Utils.rotrFixed(a[0], 22)) + (a[0] & a[1] | a[2] & (a[0] | a[1])));

			T1 = a[6] + (Utils.rotrFixed(a[3], 6) ^ Utils.rotrFixed(a[3], 11) ^ Utils.rotrFixed(a[3], 25)) + (a[5] ^ (a[3] & (a[4] ^ a[5]))) + K[9 + i];
			if (i == 0) {
				W[9] = data[9];
			} else {
				W[9] += (Utils.rotrFixed(W[7], 17) ^ Utils.rotrFixed(W[7], 19) ^ (W[7] >> 10)) + W[2] + (Utils.rotrFixed(W[10], 7) ^ Utils.rotrFixed(W[10], 18) ^ W[10] >> 3);
			}
			T1 += W[9];
			a[2] += T1;
			a[6] = T1 + ((Utils.rotrFixed(a[7], 2) ^ Utils.rotrFixed(a[7], 13) ^ Utils.rotrFixed(a[7], 22)) + (a[7] & a[0] | a[1] & (a[7] | a[0])));

			T1 = a[5] + (Utils.rotrFixed(a[2], 6) ^ Utils.rotrFixed(a[2], 11) ^ Utils.rotrFixed(a[2], 25)) + (a[4] ^ (a[2] & (a[3] ^ a[4]))) + K[10 + i];
			if (i == 0) {
				W[10] = data[10];
			} else {
				W[10] += (Utils.rotrFixed(W[8], 17) ^ Utils.rotrFixed(W[8], 19) ^ (W[8] >> 10)) + W[3] + (Utils.rotrFixed(W[11], 7) ^ Utils.rotrFixed(W[11], 18) ^ W[11] >> 3);
			}
			T1 += W[10];
			a[1] += T1;
			a[5] = T1 + ((Utils.rotrFixed(a[6], 2) ^ Utils.rotrFixed(a[6], 13) ^ Utils.rotrFixed(a[6], 22)) + (a[6] & a[7] | a[0] & (a[6] | a[7])));

			T1 = a[4] + (Utils.rotrFixed(a[1], 6) ^ Utils.rotrFixed(a[1], 11) ^ Utils.rotrFixed(a[1], 25)) + (a[3] ^ (a[1] & (a[2] ^ a[3]))) + K[11 + i];
			if (i == 0) {
				W[11] = data[11];
			} else {
				W[11] += (Utils.rotrFixed(W[9], 17) ^ Utils.rotrFixed(W[9], 19) ^ (W[9] >> 10)) + W[4] + (Utils.rotrFixed(W[12], 7) ^ Utils.rotrFixed(W[12], 18) ^ W[12] >> 3);
			}
			T1 += W[11];
			a[0] += T1;
			a[4] = T1 + ((Utils.rotrFixed(a[5], 2) ^ Utils.rotrFixed(a[5], 13) ^ Utils.rotrFixed(a[5], 22)) + (a[5] & a[6] | a[7] & (a[5] | a[6])));

			T1 = a[3] + (Utils.rotrFixed(a[0], 6) ^ Utils.rotrFixed(a[0], 11) ^ Utils.rotrFixed(a[0], 25)) + (a[2] ^ (a[0] & (a[1] ^ a[2]))) + K[12 + i];
			if (i == 0) {
				W[12] = data[12];
			} else {
				W[12] += (Utils.rotrFixed(W[10], 17) ^ Utils.rotrFixed(W[10], 19) ^ (W[10] >> 10)) + W[5] + (Utils.rotrFixed(W[13], 7) ^ Utils.rotrFixed(W[13], 18) ^ W[13] >> 3);
			}
			T1 += W[12];
			a[7] += T1;
			a[3] = T1 + ((Utils.rotrFixed(a[4], 2) ^ Utils.rotrFixed(a[4], 13) ^ Utils.rotrFixed(a[4], 22)) + (a[4] & a[5] | a[6] & (a[4] | a[5])));

			T1 = a[2] + (Utils.rotrFixed(a[7], 6) ^ Utils.rotrFixed(a[7], 11) ^ Utils.rotrFixed(a[7], 25)) + (a[1] ^ (a[7] & (a[0] ^ a[1]))) + K[13 + i];
			if (i == 0) {
				W[13] = data[13];
			} else {
				W[13] += (Utils.rotrFixed(W[11], 17) ^ Utils.rotrFixed(W[11], 19) ^ (W[11] >> 10)) + W[6] + (Utils.rotrFixed(W[14], 7) ^ Utils.rotrFixed(W[14], 18) ^ W[14] >> 3);
			}
			T1 += W[13];
			a[6] += T1;
			a[2] = T1 + ((Utils.rotrFixed(a[3], 2) ^ Utils.rotrFixed(a[3], 13) ^ Utils.rotrFixed(a[3], 22)) + (a[3] & a[4] | a[5] & (a[3] | a[4])));

			T1 = a[1] + (Utils.rotrFixed(a[6], 6) ^ Utils.rotrFixed(a[6], 11) ^ Utils.rotrFixed(a[6], 25)) + (a[0] ^ (a[6] & (a[7] ^ a[0]))) + K[14 + i];
			if (i == 0) {
				W[14] = data[14];
			} else {
				W[14] += (Utils.rotrFixed(W[12], 17) ^ Utils.rotrFixed(W[12], 19) ^ (W[12] >> 10)) + W[7] + (Utils.rotrFixed(W[15], 7) ^ Utils.rotrFixed(W[15], 18) ^ W[15] >> 3);
			}
			T1 += W[14];
			a[5] += T1;
			a[1] = T1 + ((Utils.rotrFixed(a[2], 2) ^ Utils.rotrFixed(a[2], 13) ^ Utils.rotrFixed(a[2], 22)) + (a[2] & a[3] | a[4] & (a[2] | a[3])));

			T1 = a[0] + (Utils.rotrFixed(a[5], 6) ^ Utils.rotrFixed(a[5], 11) ^ Utils.rotrFixed(a[5], 25)) + (a[7] ^ (a[5] & (a[6] ^ a[7]))) + K[15 + i];
			if (i == 0) {
				W[15] = data[15];
			} else {
				// Slot 0, already rewritten in this pass, holds word i, which is exactly t-15 for
				// t = i + 15.
				W[15] += (Utils.rotrFixed(W[13], 17) ^ Utils.rotrFixed(W[13], 19) ^ (W[13] >> 10)) + W[8] + (Utils.rotrFixed(W[0], 7) ^ Utils.rotrFixed(W[0], 18) ^ W[0] >> 3);
			}
			T1 += W[15];
			a[4] += T1;
			a[0] = T1 + ((Utils.rotrFixed(a[1], 2) ^ Utils.rotrFixed(a[1], 13) ^ Utils.rotrFixed(a[1], 22)) + (a[1] & a[2] | a[3] & (a[1] | a[2])));

			// After 16 rounds the slot mapping is back at its start, so the next pass can reuse
			// the same code.
			i += 16;
		}

		// Adds the working variables into the chaining values, with each sum kept to 32 bits.
		m_digest[0] = (m_digest[0] + a[0]) & 0xFFFFFFFFu;
		m_digest[1] = (m_digest[1] + a[1]) & 0xFFFFFFFFu;
		m_digest[2] = (m_digest[2] + a[2]) & 0xFFFFFFFFu;
		m_digest[3] = (m_digest[3] + a[3]) & 0xFFFFFFFFu;
		m_digest[4] = (m_digest[4] + a[4]) & 0xFFFFFFFFu;
		m_digest[5] = (m_digest[5] + a[5]) & 0xFFFFFFFFu;
		m_digest[6] = (m_digest[6] + a[6]) & 0xFFFFFFFFu;
		m_digest[7] = (m_digest[7] + a[7]) & 0xFFFFFFFFu;
      }

      /// <summary>
      /// Finishes the message: pads, appends the bit count, runs the final block, converts the
      /// state to 32 bytes and resets.
      /// </summary>
      public override byte[] digest() {
		// PadLastBlock gets the offset where the length field starts, m_blockSize - 8 (56 for a
		// 64-byte block), and 128, which is the 0x80 padding byte.
		PadLastBlock(m_blockSize - 8, 128);
		// Byte order is reversed over the first m_blockSize - 8 bytes only, so the two count words
		// written next keep the order in which they are stored.
		Utils.byteReverse(m_data, m_data, m_blockSize - 8);
		// High word first, so the 64-bit count fills words 14 and 15 from high to low.
		m_data[14] = m_countHi;
		m_data[15] = m_countLo;
		ProcessBlock(m_data);

		// The eight words are byte-reversed before toByteArray builds the 32-byte result.
		Utils.byteReverse(m_digest, m_digest, getDigestLength());
		byte[] Result = Utils.toByteArray(m_digest);

		// Result is built before reset, so it comes from the finished state, and the object is
		// left ready for a new message.
		reset();
		return Result;
      }
    }
}
