/*
 * Computes a SHA-256 digest on top of the SHA base class, which supplies the block buffer m_data,
 * the counters m_countLo and m_countHi, m_blockSize and the padding helper. The constructor and
 * reset load the starting state, and ProcessBlock mixes each block of sixteen 32-bit words into
 * m_digest. digest pads the final block and writes the two count words into its last two slots. It
 * runs one more ProcessBlock, byte-swaps the eight state words and returns them as bytes. It then
 * resets, so one instance can hash message after message, with m_digest and the counters as the
 * state carried between calls.
 */
namespace CSPLibNET1
{
	/// <summary>
	/// The SHA 256 message digest checksum class.
	/// </summary>

	public class SHA256 : SHA
	{
		/// <summary>
		/// Eight 32-bit state words give 8 × 4 = 32 bytes. digest also passes this value to
		/// byteReverse as the byte count over m_digest.
		/// </summary>
		public override int getDigestLength()
		{
			return (32);
		}

		/// <summary>
		/// The 64 round constants, read by ProcessBlock as K[n + i]. Pass i = 16 and round n = 3
		/// uses K[19].
		/// </summary>
		private uint[] K = {
							   0x428a2f98, 0x71374491, 0xb5c0fbcf, 0xe9b5dba5, 0x3956c25b, 0x59f111f1,
							   0x923f82a4, 0xab1c5ed5, 0xd807aa98, 0x12835b01, 0x243185be, 0x550c7dc3,
							   0x72be5d74, 0x80deb1fe, 0x9bdc06a7, 0xc19bf174, 0xe49b69c1, 0xefbe4786,
							   0x0fc19dc6, 0x240ca1cc, 0x2de92c6f, 0x4a7484aa, 0x5cb0a9dc, 0x76f988da,
							   0x983e5152, 0xa831c66d, 0xb00327c8, 0xbf597fc7, 0xc6e00bf3, 0xd5a79147,
							   0x06ca6351, 0x14292967, 0x27b70a85, 0x2e1b2138, 0x4d2c6dfc, 0x53380d13,
							   0x650a7354, 0x766a0abb, 0x81c2c92e, 0x92722c85, 0xa2bfe8a1, 0xa81a664b,
							   0xc24b8b70, 0xc76c51a3, 0xd192e819, 0xd6990624, 0xf40e3585, 0x106aa070,
							   0x19a4c116, 0x1e376c08, 0x2748774c, 0x34b0bcb5, 0x391c0cb3, 0x4ed8aa4a,
							   0x5b9cca4f, 0x682e6ff3, 0x748f82ee, 0x78a5636f, 0x84c87814, 0x8cc70208,
							   0x90befffa, 0xa4506ceb, 0xbef9a3f7, 0xc67178f2
						   };

		/// <summary>
		/// Constructor. Starts with a freshly reset state.
		/// </summary>
		public SHA256() : base()
		{
			// ProcessBlock reads m_digest and adds into it, so the state and counters must be
			// loaded before any block is fed in.
			reset();
		}

		/// <summary>
		/// Clears the counters and loads the initial hash values into the digest.
		/// </summary>
		public override void reset()
		{
			// Zeroes the counters and assigns a new eight-word array rather than overwriting the
			// old one. This is why digest must take its result from m_digest before calling reset.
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
		/// Mixes one 16-word block into the digest.
		/// </summary>
		/// <param name="data">The data this adds to the buffer</param>
		protected override void ProcessBlock(uint[] data)
		{
			// The rounds run on d, holding the eight working values. tmp is a sliding 16-word
			// window of the message schedule, slot j holding the newest word with index ≡ j mod
			// 16.
			uint[] d;
			uint[] tmp = new uint[16];
			d = Utils.getCopy(m_digest);
			uint temp1, temp2;
			// Four passes of 16 unrolled rounds give 64 rounds, and i offsets the constant index.
			// The values do not shift position after each round. Instead every role moves down one
			// index: round n adds into d[7 − n mod 8] and feeds d[(3 − n) mod 8].
			for (int i = 0; i < 64; i += 16)
			{
				// One round, first half: add Σ1 of the "e" value (rotations 6, 11, 25), the choice
				// function written as g ^ (e & (f ^ g)), and the constant. Here e, f, g, h are
				// d[4], d[5], d[6], d[7].
				d[7] = d[7] + (Utils.rotrFixed(d[4], 6) ^
						Utils.rotrFixed(d[4], 11) ^
						Utils.rotrFixed(d[4], 25)) +
					(d[6] ^ (d[4] & (d[5] ^ d[6]))) + K[i];

				// On the first pass the schedule words are the block's own words, so data must
				// hold at least 16 entries.
				if (i == 0)
				{
					tmp[0] = data[0];
					temp1 = tmp[0];
				}
				else
				{
					// W[t] = σ1(W[t−2]) + W[t−7] + σ0(W[t−15]) + W[t−16] with window slots: for t
					// = 16, slot 0 still holds W[0], slot 14 W[14], slot 9 W[9], slot 1 W[1].
					// Updating slots in order 0..15 keeps each older word in place until it is
					// needed.
					tmp[0] = tmp[0] + (Utils.rotrFixed(tmp[14], 17)
							^ Utils.rotrFixed(tmp[14], 19) ^
							(tmp[14] >> 10)) + tmp[9] + (Utils.rotrFixed(tmp[1], 7)
							^ Utils.rotrFixed(tmp[1], 18)
							^ (tmp[1] >> 3));
					temp1 = tmp[0];
				}

				// Adding the scheduled word completes T1 for this round.
				d[7] = d[7] + temp1;
				// The "d" value absorbs T1 and becomes the next round's "e", read as d[3] by the
				// following round.
				d[3] += d[7];

				// Second half: add Σ0 of the "a" value (rotations 2, 13, 22) and the majority
				// function written as (a & b) | (c & (a | b)). d[7] becomes the new "a".
				d[7] = d[7] +
					(Utils.rotrFixed(d[0], 2) ^
					 Utils.rotrFixed(d[0], 13) ^
					 Utils.rotrFixed(d[0], 22)) +
					((d[0] & d[1]) | (d[2] & (d[0] | d[1])));

				// Same round with every role moved down one index: h is now d[6], e is d[3], and a
				// is d[7].
				d[6] = d[6] + (Utils.rotrFixed(d[3], 6) ^
						Utils.rotrFixed(d[3], 11) ^
						Utils.rotrFixed(d[3], 25)) +
					(d[5] ^ (d[3] & (d[4] ^ d[5]))) + K[1 + i];

				// The slots are written in index order, so tmp[15] used below still holds a word
				// from the previous pass. tmp[2] has not yet been replaced in this pass.
				if (i == 0)
				{
					tmp[1] = data[1];
					temp2 = tmp[1];
				}
				else
				{
					tmp[1] = tmp[1] + (Utils.rotrFixed(tmp[15], 17)
							^ Utils.rotrFixed(tmp[15], 19) ^
							(tmp[15] >> 10)) + tmp[10] + (Utils.rotrFixed(tmp[2], 7)
							^ Utils.rotrFixed(tmp[2], 18)
							^ (tmp[2] >> 3));
					temp2 = tmp[1];
				}

				d[6] = d[6] + temp2;
				d[2] += d[6];

				d[6] = d[6] +
					(Utils.rotrFixed(d[7], 2) ^
					 Utils.rotrFixed(d[7], 13) ^
					 Utils.rotrFixed(d[7], 22)) +
					((d[7] & d[0]) | (d[1] & (d[7] | d[0])));

				d[5] = d[5] + (Utils.rotrFixed(d[2], 6) ^
						Utils.rotrFixed(d[2], 11) ^
						Utils.rotrFixed(d[2], 25)) +
					(d[4] ^ (d[2] & (d[3] ^ d[4]))) + K[2 + i];

				if (i == 0)
				{
					tmp[2] = data[2];
					temp1 = tmp[2];
				}
				else
				{
					tmp[2] = tmp[2] + (Utils.rotrFixed(tmp[0], 17)
							^ Utils.rotrFixed(tmp[0], 19) ^
							(tmp[0] >> 10)) + tmp[11] + (Utils.rotrFixed(tmp[3], 7)
							^ Utils.rotrFixed(tmp[3], 18)
							^ (tmp[3] >> 3));
					temp1 = tmp[2];
				}

				d[5] = d[5] + temp1;
				d[1] += d[5];

				d[5] = d[5] +
					(Utils.rotrFixed(d[6], 2) ^
					 Utils.rotrFixed(d[6], 13) ^
					 Utils.rotrFixed(d[6], 22)) +
					((d[6] & d[7]) | (d[0] & (d[6] | d[7])));

				d[4] = d[4] + (Utils.rotrFixed(d[1], 6) ^
						Utils.rotrFixed(d[1], 11) ^
						Utils.rotrFixed(d[1], 25)) +
					(d[3] ^ (d[1] & (d[2] ^ d[3]))) + K[3 + i];

				if (i == 0)
				{
					tmp[3] = data[3];
					temp2 = tmp[3];
				}
				else
				{
					tmp[3] = tmp[3] + (Utils.rotrFixed(tmp[1], 17)
							^ Utils.rotrFixed(tmp[1], 19) ^
							(tmp[1] >> 10)) + tmp[12] + (Utils.rotrFixed(tmp[4], 7)
							^ Utils.rotrFixed(tmp[4], 18)
							^ (tmp[4] >> 3));
					temp2 = tmp[3];
				}

				d[4] = d[4] + temp2;
				d[0] += d[4];

				d[4] = d[4] +
					(Utils.rotrFixed(d[5], 2) ^
					 Utils.rotrFixed(d[5], 13) ^
					 Utils.rotrFixed(d[5], 22)) +
					((d[5] & d[6]) | (d[7] & (d[5] | d[6])));

				d[3] = d[3] + (Utils.rotrFixed(d[0], 6) ^
						Utils.rotrFixed(d[0], 11) ^
						Utils.rotrFixed(d[0], 25)) +
					(d[2] ^ (d[0] & (d[1] ^ d[2]))) + K[4 + i];

				if (i == 0)
				{
					tmp[4] = data[4];
					temp1 = tmp[4];
				}
				else
				{
					tmp[4] = tmp[4] + (Utils.rotrFixed(tmp[2], 17)
							^ Utils.rotrFixed(tmp[2], 19) ^
							(tmp[2] >> 10)) + tmp[13] + (Utils.rotrFixed(tmp[5], 7)
							^ Utils.rotrFixed(tmp[5], 18)
							^ (tmp[5] >> 3));
					temp1 = tmp[4];
				}

				d[3] = d[3] + temp1;
				d[7] += d[3];

				d[3] = d[3] +
					(Utils.rotrFixed(d[4], 2) ^
					 Utils.rotrFixed(d[4], 13) ^
					 Utils.rotrFixed(d[4], 22)) +
					((d[4] & d[5]) | (d[6] & (d[4] | d[5])));

				d[2] = d[2] + (Utils.rotrFixed(d[7], 6) ^
						Utils.rotrFixed(d[7], 11) ^
						Utils.rotrFixed(d[7], 25)) +
					(d[1] ^ (d[7] & (d[0] ^ d[1]))) + K[5 + i];

				if (i == 0)
				{
					tmp[5] = data[5];
					temp2 = tmp[5];
				}
				else
				{
					tmp[5] = tmp[5] + (Utils.rotrFixed(tmp[3], 17)
							^ Utils.rotrFixed(tmp[3], 19) ^
							(tmp[3] >> 10)) + tmp[14] + (Utils.rotrFixed(tmp[6], 7)
							^ Utils.rotrFixed(tmp[6], 18)
							^ (tmp[6] >> 3));
					temp2 = tmp[5];
				}

				d[2] = d[2] + temp2;
				d[6] += d[2];

				d[2] = d[2] +
					(Utils.rotrFixed(d[3], 2) ^
					 Utils.rotrFixed(d[3], 13) ^
					 Utils.rotrFixed(d[3], 22)) +
					((d[3] & d[4]) | (d[5] & (d[3] | d[4])));

				d[1] = d[1] + (Utils.rotrFixed(d[6], 6) ^
						Utils.rotrFixed(d[6], 11) ^
						Utils.rotrFixed(d[6], 25)) +
					(d[0] ^ (d[6] & (d[7] ^ d[0]))) + K[6 + i];

				if (i == 0)
				{
					tmp[6] = data[6];
					temp1 = tmp[6];
				}
				else
				{
					tmp[6] = tmp[6] + (Utils.rotrFixed(tmp[4], 17)
							^ Utils.rotrFixed(tmp[4], 19) ^
							(tmp[4] >> 10)) + tmp[15] + (Utils.rotrFixed(tmp[7], 7)
							^ Utils.rotrFixed(tmp[7], 18)
							^ (tmp[7] >> 3));
					temp1 = tmp[6];
				}

				d[1] = d[1] + temp1;
				d[5] += d[1];

				d[1] = d[1] +
					(Utils.rotrFixed(d[2], 2) ^
					 Utils.rotrFixed(d[2], 13) ^
					 Utils.rotrFixed(d[2], 22)) +
					((d[2] & d[3]) | (d[4] & (d[2] | d[3])));

				d[0] = d[0] + (Utils.rotrFixed(d[5], 6) ^
						Utils.rotrFixed(d[5], 11) ^
						Utils.rotrFixed(d[5], 25)) +
					(d[7] ^ (d[5] & (d[6] ^ d[7]))) + K[7 + i];

				if (i == 0)
				{
					tmp[7] = data[7];
					temp2 = tmp[7];
				}
				else
				{
					// Slot 7 reads slot 0, which was already rewritten earlier in this pass, and
					// that matches W[t−7] for t ≡ 7.
					tmp[7] = tmp[7] + (Utils.rotrFixed(tmp[5], 17)
							^ Utils.rotrFixed(tmp[5], 19) ^
							(tmp[5] >> 10)) + tmp[0] + (Utils.rotrFixed(tmp[8], 7)
							^ Utils.rotrFixed(tmp[8], 18)
							^ (tmp[8] >> 3));
					temp2 = tmp[7];
				}

				d[0] = d[0] + temp2;
				d[4] += d[0];

				d[0] = d[0] +
					(Utils.rotrFixed(d[1], 2) ^
					 Utils.rotrFixed(d[1], 13) ^
					 Utils.rotrFixed(d[1], 22)) +
					((d[1] & d[2]) | (d[3] & (d[1] | d[2])));

				// After eight rounds the roles are back where round 0 began, so rounds 8–15 repeat
				// the same index pattern with K[8 + i]..K[15 + i].
				d[7] = d[7] + (Utils.rotrFixed(d[4], 6) ^
						Utils.rotrFixed(d[4], 11) ^
						Utils.rotrFixed(d[4], 25)) +
					(d[6] ^ (d[4] & (d[5] ^ d[6]))) + K[8 + i];

				if (i == 0)
				{
					tmp[8] = data[8];
					temp1 = tmp[8];
				}
				else
				{
					tmp[8] = tmp[8] + (Utils.rotrFixed(tmp[6], 17)
							^ Utils.rotrFixed(tmp[6], 19) ^
							(tmp[6] >> 10)) + tmp[1] + (Utils.rotrFixed(tmp[9], 7)
							^ Utils.rotrFixed(tmp[9], 18)
							^ (tmp[9] >> 3));
					temp1 = tmp[8];
				}

				d[7] = d[7] + temp1;
				d[3] += d[7];

				d[7] = d[7] +
					(Utils.rotrFixed(d[0], 2) ^
					 Utils.rotrFixed(d[0], 13) ^
					 Utils.rotrFixed(d[0], 22)) +
					((d[0] & d[1]) | (d[2] & (d[0] | d[1])));

				d[6] = d[6] + (Utils.rotrFixed(d[3], 6) ^
						Utils.rotrFixed(d[3], 11) ^
						Utils.rotrFixed(d[3], 25)) +
					(d[5] ^ (d[3] & (d[4] ^ d[5]))) + K[9 + i];

				if (i == 0)
				{
					tmp[9] = data[9];
					temp2 = tmp[9];
				}
				else
				{
					tmp[9] = tmp[9] + (Utils.rotrFixed(tmp[7], 17)
							^ Utils.rotrFixed(tmp[7], 19) ^
							(tmp[7] >> 10)) + tmp[2] + (Utils.rotrFixed(tmp[10], 7)
							^ Utils.rotrFixed(tmp[10], 18)
							^ (tmp[10] >> 3));
					temp2 = tmp[9];
				}

				d[6] = d[6] + temp2;
				d[2] += d[6];

				d[6] = d[6] +
					(Utils.rotrFixed(d[7], 2) ^
					 Utils.rotrFixed(d[7], 13) ^
					 Utils.rotrFixed(d[7], 22)) +
					((d[7] & d[0]) | (d[1] & (d[7] | d[0])));

				d[5] = d[5] + (Utils.rotrFixed(d[2], 6) ^
						Utils.rotrFixed(d[2], 11) ^
						Utils.rotrFixed(d[2], 25)) +
					(d[4] ^ (d[2] & (d[3] ^ d[4]))) + K[10 + i];

				if (i == 0)
				{
					tmp[10] = data[10];
					temp1 = tmp[10];
				}
				else
				{
					tmp[10] = tmp[10] + (Utils.rotrFixed(tmp[8], 17)
							^ Utils.rotrFixed(tmp[8], 19) ^
							(tmp[8] >> 10)) + tmp[3] + (Utils.rotrFixed(tmp[11], 7)
							^ Utils.rotrFixed(tmp[11], 18)
							^ (tmp[11] >> 3));
					temp1 = tmp[10];
				}

				d[5] = d[5] + temp1;
				d[1] += d[5];

				d[5] = d[5] +
					(Utils.rotrFixed(d[6], 2) ^
					 Utils.rotrFixed(d[6], 13) ^
					 Utils.rotrFixed(d[6], 22)) +
					((d[6] & d[7]) | (d[0] & (d[6] | d[7])));

				d[4] = d[4] + (Utils.rotrFixed(d[1], 6) ^
						Utils.rotrFixed(d[1], 11) ^
						Utils.rotrFixed(d[1], 25)) +
					(d[3] ^ (d[1] & (d[2] ^ d[3]))) + K[11 + i];

				if (i == 0)
				{
					tmp[11] = data[11];
					temp2 = tmp[11];
				}
				else
				{
					tmp[11] = tmp[11] + (Utils.rotrFixed(tmp[9], 17)
							^ Utils.rotrFixed(tmp[9], 19) ^
							(tmp[9] >> 10)) + tmp[4] + (Utils.rotrFixed(tmp[12], 7)
							^ Utils.rotrFixed(tmp[12], 18)
							^ (tmp[12] >> 3));
					temp2 = tmp[11];
				}

				d[4] = d[4] + temp2;
				d[0] += d[4];

				d[4] = d[4] +
					(Utils.rotrFixed(d[5], 2) ^
					 Utils.rotrFixed(d[5], 13) ^
					 Utils.rotrFixed(d[5], 22)) +
					((d[5] & d[6]) | (d[7] & (d[5] | d[6])));

				d[3] = d[3] + (Utils.rotrFixed(d[0], 6) ^
						Utils.rotrFixed(d[0], 11) ^
						Utils.rotrFixed(d[0], 25)) +
					(d[2] ^ (d[0] & (d[1] ^ d[2]))) + K[12 + i];

				if (i == 0)
				{
					tmp[12] = data[12];
					temp1 = tmp[12];
				}
				else
				{
					tmp[12] = tmp[12] + (Utils.rotrFixed(tmp[10], 17)
							^ Utils.rotrFixed(tmp[10], 19) ^
							(tmp[10] >> 10)) + tmp[5] + (Utils.rotrFixed(tmp[13], 7)
							^ Utils.rotrFixed(tmp[13], 18)
							^ (tmp[13] >> 3));
					temp1 = tmp[12];
				}

				d[3] = d[3] + temp1;
				d[7] += d[3];

				d[3] = d[3] +
					(Utils.rotrFixed(d[4], 2) ^
					 Utils.rotrFixed(d[4], 13) ^
					 Utils.rotrFixed(d[4], 22)) +
					((d[4] & d[5]) | (d[6] & (d[4] | d[5])));

				d[2] = d[2] + (Utils.rotrFixed(d[7], 6) ^
						Utils.rotrFixed(d[7], 11) ^
						Utils.rotrFixed(d[7], 25)) +
					(d[1] ^ (d[7] & (d[0] ^ d[1]))) + K[13 + i];

				if (i == 0)
				{
					tmp[13] = data[13];
					temp2 = tmp[13];
				}
				else
				{
					tmp[13] = tmp[13] + (Utils.rotrFixed(tmp[11], 17)
							^ Utils.rotrFixed(tmp[11], 19) ^
							(tmp[11] >> 10)) + tmp[6] + (Utils.rotrFixed(tmp[14], 7)
							^ Utils.rotrFixed(tmp[14], 18)
							^ (tmp[14] >> 3));
					temp2 = tmp[13];
				}

				d[2] = d[2] + temp2;
				d[6] += d[2];

				d[2] = d[2] +
					(Utils.rotrFixed(d[3], 2) ^
					 Utils.rotrFixed(d[3], 13) ^
					 Utils.rotrFixed(d[3], 22)) +
					((d[3] & d[4]) | (d[5] & (d[3] | d[4])));

				d[1] = d[1] + (Utils.rotrFixed(d[6], 6) ^
						Utils.rotrFixed(d[6], 11) ^
						Utils.rotrFixed(d[6], 25)) +
					(d[0] ^ (d[6] & (d[7] ^ d[0]))) + K[14 + i];

				if (i == 0)
				{
					tmp[14] = data[14];
					temp1 = tmp[14];
				}
				else
				{
					tmp[14] = tmp[14] + (Utils.rotrFixed(tmp[12], 17)
							^ Utils.rotrFixed(tmp[12], 19) ^
							(tmp[12] >> 10)) + tmp[7] + (Utils.rotrFixed(tmp[15], 7)
							^ Utils.rotrFixed(tmp[15], 18)
							^ (tmp[15] >> 3));
					temp1 = tmp[14];
				}

				d[1] = d[1] + temp1;
				d[5] += d[1];

				d[1] = d[1] +
					(Utils.rotrFixed(d[2], 2) ^
					 Utils.rotrFixed(d[2], 13) ^
					 Utils.rotrFixed(d[2], 22)) +
					((d[2] & d[3]) | (d[4] & (d[2] | d[3])));

				d[0] = d[0] + (Utils.rotrFixed(d[5], 6) ^
						Utils.rotrFixed(d[5], 11) ^
						Utils.rotrFixed(d[5], 25)) +
					(d[7] ^ (d[5] & (d[6] ^ d[7]))) + K[15 + i];

				if (i == 0)
				{
					tmp[15] = data[15];
					temp2 = tmp[15];
				}
				else
				{
					// Slot 15 reads the fresh slot 13 (W[t−2]), slot 8 (W[t−7]), slot 0 (W[t−15])
					// and its own old value (W[t−16]).
					tmp[15] = tmp[15] + (Utils.rotrFixed(tmp[13], 17)
							^ Utils.rotrFixed(tmp[13], 19) ^
							(tmp[13] >> 10)) + tmp[8] + (Utils.rotrFixed(tmp[0], 7)
							^ Utils.rotrFixed(tmp[0], 18)
							^ (tmp[0] >> 3));
					temp2 = tmp[15];
				}

				d[0] = d[0] + temp2;
				d[4] += d[0];

				d[0] = d[0] +
					(Utils.rotrFixed(d[1], 2) ^
					 Utils.rotrFixed(d[1], 13) ^
					 Utils.rotrFixed(d[1], 22)) +
					((d[1] & d[2]) | (d[3] & (d[1] | d[2])));
			}

			// After 64 rounds, and eight role shifts per pass, each d[k] holds the value for state
			// word k. Adding it into m_digest chains this block onto all earlier ones.
			m_digest[0] += d[0];
			m_digest[1] += d[1];
			m_digest[2] += d[2];
			m_digest[3] += d[3];
			m_digest[4] += d[4];
			m_digest[5] += d[5];
			m_digest[6] += d[6];
			m_digest[7] += d[7];
		}

		/// <summary>
		/// Pad and swap the last block before performing the final transform and then
		/// write out the results
		/// </summary>
		/// <returns>returns the message digest</returns>
		public override byte[] digest()
		{
			// Pads the block held in m_data with the 0x80 marker, leaving the last eight bytes
			// free for the count.
			PadLastBlock(m_blockSize - 8, 0x80);
			Utils.byteReverse(m_data, m_data, m_blockSize - 8); //the spec wants the length appended as a 64 bit
			//big endian integer so we need to flip
			//the lsw and msb of the counters.
			m_data[14] = m_countHi;
			// Putting the words straight into slots 14 and 15 after the swap means they are not
			// byte-reversed with the rest. ProcessBlock then reads them as the final two schedule
			// words.
			m_data[15] = m_countLo;
			// The padded block goes through the same compression as every other block.
			ProcessBlock(m_data);
			// byte swap the hash constants and return them as
			// a byte array.
			Utils.byteReverse(m_digest, m_digest, getDigestLength());
			// reset replaces m_digest with a new array holding the starting values, so the bytes
			// must be taken first.
			byte[] tmp = Utils.toByteArray(m_digest); // Cache our return value, since we lose it in the next statement
			// After this the instance is back to its starting state and ready for a new message.
			reset(); // Wipe the slate clean
			return tmp; // return our shiny new hash
		}
	}
}
