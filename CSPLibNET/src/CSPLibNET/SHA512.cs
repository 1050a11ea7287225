/*
 * Computes a SHA-512 digest incrementally: update collects input bytes in the 128-byte block
 * buffer m_data and calls TransformBlock on each full block, folding it into the eight-word state
 * m_digest while m_counter tracks the input length in bits. digest pads the last block, stores the
 * bit count, runs the final transform, returns 64 bytes and then resets, so the same object can
 * hash the next message. Callers may make any number of update calls before one digest call, and
 * reset discards a partly hashed message.
 */
namespace CSPLibNET2
{
	public class SHA512 : MessageDigest
	{
		// bit count processed so far
		protected internal ulong m_counter;

		public override int getDigestLength()
		{
			return 64;
		}

		public override int getBlockSize()
		{
			return m_blockSize;
		}

		/// <summary>
		/// Eight 64-bit chaining words; TransformBlock adds each block's result into them, and
		/// digest serialises them into the output.
		/// </summary>
		protected internal ulong[] m_digest = new ulong[8];
		/// <summary>
		/// Must stay a power of two, because update and PadLastBlock use m_blockSize - 1 as a mask
		/// to find the byte offset within the current block.
		/// </summary>
		protected internal int m_blockSize = 128;
		/// <summary>
		/// Sixteen 64-bit words, 128 bytes, holding the block being filled; bytes are written into
		/// it by offset through the Utils byte helpers.
		/// </summary>
		protected internal ulong[] m_data = new ulong[16];

		/// <summary>
		/// Per-round constants; TransformBlock reads K[j + 0] to K[j + 15] for j = 0, 16, 32, 48
		/// and 64, so all 80 entries are used.
		/// </summary>
		internal ulong[] K = new ulong[] {
			0x428a2f98d728ae22L, 0x7137449123ef65cdL, 0xb5c0fbcfec4d3b2fL, 0xe9b5dba58189dbbcL, 0x3956c25bf348b538L,
			0x59f111f1b605d019L, 0x923f82a4af194f9bL, 0xab1c5ed5da6d8118L, 0xd807aa98a3030242L, 0x12835b0145706fbeL,
			0x243185be4ee4b28cL, 0x550c7dc3d5ffb4e2L, 0x72be5d74f27b896fL, 0x80deb1fe3b1696b1L, 0x9bdc06a725c71235L,
			0xc19bf174cf692694L, 0xe49b69c19ef14ad2L, 0xefbe4786384f25e3L, 0x0fc19dc68b8cd5b5L, 0x240ca1cc77ac9c65L,
			0x2de92c6f592b0275L, 0x4a7484aa6ea6e483L, 0x5cb0a9dcbd41fbd4L, 0x76f988da831153b5L, 0x983e5152ee66dfabL,
			0xa831c66d2db43210L, 0xb00327c898fb213fL, 0xbf597fc7beef0ee4L, 0xc6e00bf33da88fc2L, 0xd5a79147930aa725L,
			0x06ca6351e003826fL, 0x142929670a0e6e70L, 0x27b70a8546d22ffcL, 0x2e1b21385c26c926L, 0x4d2c6dfc5ac42aedL,
			0x53380d139d95b3dfL, 0x650a73548baf63deL, 0x766a0abb3c77b2a8L, 0x81c2c92e47edaee6L, 0x92722c851482353bL,
			0xa2bfe8a14cf10364L, 0xa81a664bbc423001L, 0xc24b8b70d0f89791L, 0xc76c51a30654be30L, 0xd192e819d6ef5218L,
			0xd69906245565a910L, 0xf40e35855771202aL, 0x106aa07032bbd1b8L, 0x19a4c116b8d2d0c8L, 0x1e376c085141ab53L,
			0x2748774cdf8eeb99L, 0x34b0bcb5e19b48a8L, 0x391c0cb3c5c95a63L, 0x4ed8aa4ae3418acbL, 0x5b9cca4f7763e373L,
			0x682e6ff3d6b2b8a3L, 0x748f82ee5defb2fcL, 0x78a5636f43172f60L, 0x84c87814a1f0ab72L, 0x8cc702081a6439ecL,
			0x90befffa23631e28L, 0xa4506cebde82bde9L, 0xbef9a3f7b2c67915L, 0xc67178f2e372532bL, 0xca273eceea26619cL,
			0xd186b8c721c0c207L, 0xeada7dd6cde0eb1eL, 0xf57d4f7fee6ed178L, 0x06f067aa72176fbaL, 0x0a637dc5a2c898a6L,
			0x113f9804bef90daeL, 0x1b710b35131c471bL, 0x28db77f523047d84L, 0x32caab7b40c72493L, 0x3c9ebe0a15c9bebcL,
			0x431d67c49c100d4cL, 0x4cc5d4becb3e42b6L, 0x597f299cfc657e2aL, 0x5fcb6fab3ad6faecL, 0x6c44198c4a475817L
		};

		public SHA512()
		{
			init();
		}

		/// <summary>
		/// Sets the fixed starting state, zeroes the bit counter and clears the block buffer; both
		/// the constructor and reset use it.
		/// </summary>
		protected void init()
		{
			m_counter = 0;
			m_digest[0] = 0x6a09e667f3bcc908L;
			m_digest[1] = 0xbb67ae8584caa73bL;
			m_digest[2] = 0x3c6ef372fe94f82bL;
			m_digest[3] = 0xa54ff53a5f1d36f1L;
			m_digest[4] = 0x510e527fade682d1L;
			m_digest[5] = 0x9b05688c2b3e6c1fL;
			m_digest[6] = 0x1f83d9abfb41bd6bL;
			m_digest[7] = 0x5be0cd19137e2179L;
			Utils.arrayset(m_data, 0, m_data.Length, 0);
		}

		public override void reset()
		{
			init();
		}

		/// <summary>
		/// Appends len bytes from input starting at offset. Example with 100 bytes already buffered
		/// and len 50: 28 bytes complete the block, which is transformed, and the remaining 22 are
		/// stored at the start of m_data. With len 20 instead, all 20 go to offset 100 and the
		/// method returns.
		/// </summary>
		public override void update(byte[] input, int offset, int len)
		{
			// Byte position inside the current block, derived from the bit count before this call:
			// (bits / 8) mod 128.
			int ind = ((int) (m_counter >> 3)) & (m_blockSize - 1);
			// The counter is advanced before any bytes are copied, so the buffer offset must
			// already be taken from the old value above.
			m_counter += ((uint) ((len << 3)));
			int start = offset;
			if (ind != 0)
			{
				// A block that is filled exactly (ind + len == 128) is transformed here at once
				// rather than kept buffered.
				if (ind + len >= m_blockSize)
				{
					Utils.bytearraycopy(input, start, m_data, ind, m_blockSize - ind);
					// The buffered bytes are reordered before the rounds read m_data as 64-bit
					// words.
					Utils.byteReverse(m_data, m_data, m_blockSize);
					TransformBlock();
					start += m_blockSize - ind;
					len -= (m_blockSize - ind);
					// From here the buffer is empty, so the loop below and the final copy both
					// write from offset 0.
					ind = 0;
				}
				else
				{
					Utils.bytearraycopy(input, start, m_data, ind, len);
					return;
				}
			}
			// Each further full 128-byte chunk of input is processed directly, without waiting for
			// a later call.
			if (len >= m_blockSize)
			{
				do
				{
					Utils.bytearraycopy(input, start, m_data, ind, m_blockSize);
					Utils.byteReverse(m_data, m_data, m_blockSize);
					TransformBlock();
					start += m_blockSize;
					len -= m_blockSize;
				} while (len >= m_blockSize);
			}
			// Keeps the tail, which is shorter than one block and may be empty, for the next
			// update or for digest.
			Utils.bytearraycopy(input, start, m_data, 0, len);
		}

		/// <summary>
		/// Pads the buffered tail, writes the bit length into the last two words, runs the final
		/// transform, byte-reorders the state, and resets before returning, so a second call
		/// without update returns the digest of empty input.
		/// </summary>
		public override byte[] digest()
		{
			// Reserves the last 16 bytes of the block for the length field; PadLastBlock may
			// transform one extra block if the tail leaves no room.
			PadLastBlock(m_blockSize - 16, unchecked((byte)0x80));
			// Only the first 112 bytes are reordered; words 14 and 15 are set directly as numbers
			// on the next lines.
			Utils.byteReverse(m_data, m_data, (m_blockSize - 16));
			// The upper length word is always zero, so the length field is the 64-bit counter in
			// word 15.
			m_data[14] = 0;
			m_data[15] = m_counter;
			TransformBlock();
			// The state words are reordered in place before being read out as bytes.
			Utils.byteReverse(m_digest, m_digest, getDigestLength());
			byte[] digest = new byte[getDigestLength()];
			System.Array.Copy(Utils.toByteArray(m_digest), 0, digest, 0, digest.Length);
			// Reset runs after the result is copied, since it overwrites m_digest with the
			// starting state.
			reset();
			return digest;
		}

		/// <summary>
		/// Compresses the 16 words in m_data into m_digest over 80 rounds, unrolled sixteen per
		/// loop pass. The registers are not shifted; instead, each round changes which slot of d
		/// acts as which register, and the pattern repeats every eight rounds, so each pass starts
		/// aligned. All sums wrap modulo 2^64 as unsigned long arithmetic.
		/// </summary>
		internal void TransformBlock()
		{
			// A rolling 16-word message schedule: slot i holds the schedule word for round j + i.
			ulong[] w = new ulong[16];
			// Works on a copy so m_digest keeps the previous state for the feed-forward additions
			// at the end.
			ulong[] d = Utils.clone(m_digest);
			// In the first pass (j == 0) each w[i] is loaded from m_data[i]; later passes update
			// w[i] in place from slots i+14, i+9 and i+1 mod 16, which hold the schedule words 2,
			// 7 and 15 rounds back, while the old w[i] supplies the word 16 back.
			for (int j = 0; j < 80; j += 16)
			{
				ulong t = d[7];
				// The test is written as j != 0 with its branches swapped, but it selects the same
				// way as the j == 0 tests in the later rounds. At j = 16, for example, w[0]
				// becomes w[0] plus the mixes of w[14] and w[1] plus w[9].
				d[7] = t + (Utils.rotrFixed(d[4], 14) ^ Utils.rotrFixed(d[4], 18) ^ Utils.rotrFixed(d[4], 41)) + (d[6] ^
				                                                                                                 (d[4] &
				                                                                                                  (d[5] ^
				                                                                                                   d[6]))) +
				           K[j] + ((j != 0)
					           ? (w[0] += (Utils.rotrFixed(w[14], 19) ^ Utils.rotrFixed(w[14], 61) ^ (w[14] >> 6)) +
					                      w[9] +
					                      (Utils.rotrFixed(w[1], 1) ^ Utils.rotrFixed(w[1], 8) ^ (w[1] >> 7)))
					           : (w[0] = m_data[0]));
				// The new temporary is added into the slot that plays the fifth register, then
				// mixed with the first three registers below.
				d[3] += d[7];
				d[7] += (Utils.rotrFixed(d[0], 28) ^ Utils.rotrFixed(d[0], 34) ^ Utils.rotrFixed(d[0], 39)) + ((d[0] & d[1]) | (d[2] & (d[0] | d[1])));
				// From here the slot roles shift by one: d[6] is the last register, d[3] the fifth
				// and d[7] the first.
				t = d[6];
				d[6] = t +
				       (Utils.rotrFixed(d[3], 14) ^ Utils.rotrFixed(d[3], 18) ^
				        Utils.rotrFixed(d[3], 41)) + (d[5] ^ (d[3] & (d[4] ^ d[5]))) + K[j + 1]
				       + ((j == 0)
					       ? (w[1] = m_data[1])
					       : (w[1] += (Utils.rotrFixed(w[15], 19) ^ Utils.rotrFixed(w[15], 61) ^
					                      (w[15] >> 6)) + w[10] +
					                 (Utils.rotrFixed(w[2], 1) ^ Utils.rotrFixed(w[2], 8) ^ (w[2] >> 7))));
				d[2] += d[6];
				d[6] += (Utils.rotrFixed(d[7], 28) ^ Utils.rotrFixed(d[7], 34) ^ Utils.rotrFixed(d[7], 39)) + ((d[7] & d[0]) | (d[1] & (d[7] | d[0])));
				t = d[5];
				d[5] = t +
				       (Utils.rotrFixed(d[2], 14) ^ Utils.rotrFixed(d[2], 18) ^
				        Utils.rotrFixed(d[2], 41)) + (d[4] ^ (d[2] & (d[3] ^ d[4]))) + K[j + 2]
				       + ((j == 0)
					       ? (w[2] = m_data[2])
					       : (w[2] += (Utils.rotrFixed(w[0], 19) ^ Utils.rotrFixed(w[0], 61) ^ (w[0] >> 6)) +
					                  w[11] +
					                  (Utils.rotrFixed(w[3], 1) ^ Utils.rotrFixed(w[3], 8) ^ (w[3] >> 7))));
				d[1] += d[5];
				d[5] += (Utils.rotrFixed(d[6], 28) ^ Utils.rotrFixed(d[6], 34) ^ Utils.rotrFixed(d[6], 39)) + ((d[6] & d[7]) | (d[0] & (d[6] | d[7])));
				t = d[4];
				d[4] = t +
				       (Utils.rotrFixed(d[1], 14) ^ Utils.rotrFixed(d[1], 18) ^
				        Utils.rotrFixed(d[1], 41)) + (d[3] ^ (d[1] & (d[2] ^ d[3]))) + K[j + 3]
				       + ((j == 0)
					       ? (w[3] = m_data[3])
					       : (w[3] += (Utils.rotrFixed(w[1], 19) ^ Utils.rotrFixed(w[1], 61) ^ (w[1] >> 6)) +
					                  w[12] +
					                  (Utils.rotrFixed(w[4], 1) ^ Utils.rotrFixed(w[4], 8) ^ (w[4] >> 7))));
				d[0] += d[4];
				d[4] += (Utils.rotrFixed(d[5], 28) ^ Utils.rotrFixed(d[5], 34) ^ Utils.rotrFixed(d[5], 39)) + ((d[5] & d[6]) | (d[7] & (d[5] | d[6])));
				t = d[3];
				d[3] = t +
				       (Utils.rotrFixed(d[0], 14) ^ Utils.rotrFixed(d[0], 18) ^
				        Utils.rotrFixed(d[0], 41)) + (d[2] ^ (d[0] & (d[1] ^ d[2]))) + K[j + 4]
				       + ((j == 0)
					       ? (w[4] = m_data[4])
					       : (w[4] += (Utils.rotrFixed(w[2], 19) ^ Utils.rotrFixed(w[2], 61) ^ (w[2] >> 6)) +
					                  w[13] +
					                  (Utils.rotrFixed(w[5], 1) ^ Utils.rotrFixed(w[5], 8) ^ (w[5] >> 7))));
				d[7] += d[3];
				d[3] += (Utils.rotrFixed(d[4], 28) ^ Utils.rotrFixed(d[4], 34) ^ Utils.rotrFixed(d[4], 39)) + ((d[4] & d[5]) | (d[6] & (d[4] | d[5])));
				t = d[2];
				d[2] = t +
				       (Utils.rotrFixed(d[7], 14) ^ Utils.rotrFixed(d[7], 18) ^
				        Utils.rotrFixed(d[7], 41)) + (d[1] ^ (d[7] & (d[0] ^ d[1]))) + K[j + 5]
				       + ((j == 0)
					       ? (w[5] = m_data[5])
					       : (w[5] += (Utils.rotrFixed(w[3], 19) ^ Utils.rotrFixed(w[3], 61) ^ (w[3] >> 6)) +
					                  w[14] +
					                  (Utils.rotrFixed(w[6], 1) ^ Utils.rotrFixed(w[6], 8) ^ (w[6] >> 7))));
				d[6] += d[2];
				d[2] += (Utils.rotrFixed(d[3], 28) ^ Utils.rotrFixed(d[3], 34) ^ Utils.rotrFixed(d[3], 39)) + ((d[3] & d[4]) | (d[5] & (d[3] | d[4])));
				t = d[1];
				d[1] = t +
				       (Utils.rotrFixed(d[6], 14) ^ Utils.rotrFixed(d[6], 18) ^
				        Utils.rotrFixed(d[6], 41)) + (d[0] ^ (d[6] & (d[7] ^ d[0]))) + K[j + 6]
				       + ((j == 0)
					       ? (w[6] = m_data[6])
					       : (w[6] += (Utils.rotrFixed(w[4], 19) ^ Utils.rotrFixed(w[4], 61) ^ (w[4] >> 6)) +
					                  w[15] +
					                  (Utils.rotrFixed(w[7], 1) ^ Utils.rotrFixed(w[7], 8) ^ (w[7] >> 7))));
				d[5] += d[1];
				d[1] += (Utils.rotrFixed(d[2], 28) ^ Utils.rotrFixed(d[2], 34) ^ Utils.rotrFixed(d[2], 39)) + ((d[2] & d[3]) | (d[4] & (d[2] | d[3])));
				t = d[0];
				d[0] = t +
				       (Utils.rotrFixed(d[5], 14) ^ Utils.rotrFixed(d[5], 18) ^
				        Utils.rotrFixed(d[5], 41)) + (d[7] ^ (d[5] & (d[6] ^ d[7]))) + K[j + 7]
				       + ((j == 0)
					       ? (w[7] = m_data[7])
					       : (w[7] += (Utils.rotrFixed(w[5], 19) ^ Utils.rotrFixed(w[5], 61) ^ (w[5] >> 6)) +
					                  w[0] +
					                  (Utils.rotrFixed(w[8], 1) ^ Utils.rotrFixed(w[8], 8) ^ (w[8] >> 7))));
				d[4] += d[0];
				d[0] += (Utils.rotrFixed(d[1], 28) ^ Utils.rotrFixed(d[1], 34) ^ Utils.rotrFixed(d[1], 39)) + ((d[1] & d[2]) | (d[3] & (d[1] | d[2])));
				t = d[7];
				d[7] = t +
				       (Utils.rotrFixed(d[4], 14) ^ Utils.rotrFixed(d[4], 18) ^
				        Utils.rotrFixed(d[4], 41)) + (d[6] ^ (d[4] & (d[5] ^ d[6]))) + K[j + 8]
				       + ((j == 0)
					       ? (w[8] = m_data[8])
					       : (w[8] += (Utils.rotrFixed(w[6], 19) ^ Utils.rotrFixed(w[6], 61) ^ (w[6] >> 6)) +
					                  w[1] +
					                  (Utils.rotrFixed(w[9], 1) ^ Utils.rotrFixed(w[9], 8) ^ (w[9] >> 7))));
				d[3] += d[7];
				d[7] += (Utils.rotrFixed(d[0], 28) ^ Utils.rotrFixed(d[0], 34) ^ Utils.rotrFixed(d[0], 39)) + ((d[0] & d[1]) | (d[2] & (d[0] | d[1])));
				t = d[6];
				d[6] = t +
				       (Utils.rotrFixed(d[3], 14) ^ Utils.rotrFixed(d[3], 18) ^
				        Utils.rotrFixed(d[3], 41)) + (d[5] ^ (d[3] & (d[4] ^ d[5]))) + K[j + 9]
				       + ((j == 0)
					       ? (w[9] = m_data[9])
					       : (w[9] += (Utils.rotrFixed(w[7], 19) ^ Utils.rotrFixed(w[7], 61) ^ (w[7] >> 6)) +
					                  w[2] +
					                  (Utils.rotrFixed(w[10], 1) ^ Utils.rotrFixed(w[10], 8) ^ (w[10] >> 7))));
				d[2] += d[6];
				d[6] += (Utils.rotrFixed(d[7], 28) ^ Utils.rotrFixed(d[7], 34) ^ Utils.rotrFixed(d[7], 39)) + ((d[7] & d[0]) | (d[1] & (d[7] | d[0])));
				t = d[5];
				d[5] = t +
				       (Utils.rotrFixed(d[2], 14) ^ Utils.rotrFixed(d[2], 18) ^
				        Utils.rotrFixed(d[2], 41)) + (d[4] ^ (d[2] & (d[3] ^ d[4]))) + K[j + 10]
				       + ((j == 0)
					       ? (w[10] = m_data[10])
					       : (w[10] += (Utils.rotrFixed(w[8], 19) ^ Utils.rotrFixed(w[8], 61) ^ (w[8] >> 6)) +
					                   w[3] +
					                   (Utils.rotrFixed(w[11], 1) ^ Utils.rotrFixed(w[11], 8) ^ (w[11] >> 7))));
				d[1] += d[5];
				d[5] += (Utils.rotrFixed(d[6], 28) ^ Utils.rotrFixed(d[6], 34) ^ Utils.rotrFixed(d[6], 39)) + ((d[6] & d[7]) | (d[0] & (d[6] | d[7])));
				t = d[4];
				d[4] = t +
				       (Utils.rotrFixed(d[1], 14) ^ Utils.rotrFixed(d[1], 18) ^
				        Utils.rotrFixed(d[1], 41)) + (d[3] ^ (d[1] & (d[2] ^ d[3]))) + K[j + 11]
				       + ((j == 0)
					       ? (w[11] = m_data[11])
					       : (w[11] += (Utils.rotrFixed(w[9], 19) ^ Utils.rotrFixed(w[9], 61) ^ (w[9] >> 6)) +
					                   w[4] +
					                   (Utils.rotrFixed(w[12], 1) ^ Utils.rotrFixed(w[12], 8) ^ (w[12] >> 7))));
				d[0] += d[4];
				d[4] += (Utils.rotrFixed(d[5], 28) ^ Utils.rotrFixed(d[5], 34) ^ Utils.rotrFixed(d[5], 39)) + ((d[5] & d[6]) | (d[7] & (d[5] | d[6])));
				t = d[3];
				d[3] = t +
				       (Utils.rotrFixed(d[0], 14) ^ Utils.rotrFixed(d[0], 18) ^
				        Utils.rotrFixed(d[0], 41)) + (d[2] ^ (d[0] & (d[1] ^ d[2]))) + K[j + 12]
				       + ((j == 0)
					       ? (w[12] = m_data[12])
					       : (w[12] += (Utils.rotrFixed(w[10], 19) ^ Utils.rotrFixed(w[10], 61) ^ (w[10] >> 6)) +
					                   w[5] +
					                   (Utils.rotrFixed(w[13], 1) ^ Utils.rotrFixed(w[13], 8) ^ (w[13] >> 7))));
				d[7] += d[3];
				d[3] += (Utils.rotrFixed(d[4], 28) ^ Utils.rotrFixed(d[4], 34) ^ Utils.rotrFixed(d[4], 39)) + ((d[4] & d[5]) | (d[6] & (d[4] | d[5])));
				t = d[2];
				d[2] = t +
				       (Utils.rotrFixed(d[7], 14) ^ Utils.rotrFixed(d[7], 18) ^
				        Utils.rotrFixed(d[7], 41)) + (d[1] ^ (d[7] & (d[0] ^ d[1]))) + K[j + 13]
				       + ((j == 0)
					       ? (w[13] = m_data[13])
					       : (w[13] += (Utils.rotrFixed(w[11], 19) ^ Utils.rotrFixed(w[11], 61) ^
					                   (w[11] >> 6)) + w[6] +
					                   (Utils.rotrFixed(w[14], 1) ^ Utils.rotrFixed(w[14], 8) ^
					                    (w[14] >> 7))));
				d[6] += d[2];
				d[2] += (Utils.rotrFixed(d[3], 28) ^ Utils.rotrFixed(d[3], 34) ^ Utils.rotrFixed(d[3], 39)) + ((d[3] & d[4]) | (d[5] & (d[3] | d[4])));
				t = d[1];
				d[1] = t +
				       (Utils.rotrFixed(d[6], 14) ^ Utils.rotrFixed(d[6], 18) ^
				        Utils.rotrFixed(d[6], 41)) + (d[0] ^ (d[6] & (d[7] ^ d[0]))) + K[j + 14]
				       + ((j == 0)
					       ? (w[14] = m_data[14])
					       : (w[14] += (Utils.rotrFixed(w[12], 19) ^ Utils.rotrFixed(w[12], 61)
					                    ^ (w[12] >> 6)) +
					                   w[7] +
					                   (Utils.rotrFixed(w[15], 1) ^ Utils.rotrFixed(w[15], 8) ^ (w[15] >> 7))));
				d[5] += d[1];
				d[1] += (Utils.rotrFixed(d[2], 28) ^ Utils.rotrFixed(d[2], 34) ^ Utils.rotrFixed(d[2], 39)) + ((d[2] & d[3]) | (d[4] & (d[2] | d[3])));
				t = d[0];
				d[0] = t +
				       (Utils.rotrFixed(d[5], 14) ^ Utils.rotrFixed(d[5], 18) ^
				        Utils.rotrFixed(d[5], 41)) + (d[7] ^ (d[5] & (d[6] ^ d[7]))) + K[j + 15]
				       + ((j == 0)
					       ? (w[15] = m_data[15])
					       : (w[15] += (Utils.rotrFixed(w[13], 19) ^ Utils.rotrFixed(w[13], 61) ^
					                    (w[13] >> 6)) + w[8] +
					                  (Utils.rotrFixed(w[0], 1) ^ Utils.rotrFixed(w[0], 8) ^ (w[0] >> 7))));
				d[4] += d[0];
				d[0] += (Utils.rotrFixed(d[1], 28) ^ Utils.rotrFixed(d[1], 34) ^ Utils.rotrFixed(d[1], 39)) + ((d[1] & d[2]) | (d[3] & (d[1] | d[2])));
			}
			// Feed-forward: each compressed word is added to the state from before this block.
			m_digest[0] = m_digest[0] + d[0];
			m_digest[1] = m_digest[1] + d[1];
			m_digest[2] = m_digest[2] + d[2];
			m_digest[3] = m_digest[3] + d[3];
			m_digest[4] = m_digest[4] + d[4];
			m_digest[5] = m_digest[5] + d[5];
			m_digest[6] = m_digest[6] + d[6];
			m_digest[7] = m_digest[7] + d[7];
		}

		/// <summary>
		/// Writes padFirst right after the buffered bytes and zero-fills up to lastBlockSize. If
		/// the tail leaves no room, the block is zero-filled to its end and transformed, and a
		/// fresh block is zeroed up to lastBlockSize. Example with lastBlockSize 112: with 111
		/// bytes buffered, the marker sits at 111 and nothing is zeroed; with 120 bytes buffered,
		/// an extra block is processed.
		/// </summary>
		internal virtual void PadLastBlock(int lastBlockSize, byte padFirst)
		{
			int ind = ((int) (m_counter >> 3)) & (m_blockSize - 1);
			Utils.setByte(m_data, ind, padFirst);
			ind += 1;
			// Room remains for the length field only when the byte after the marker does not pass
			// lastBlockSize.
			if (ind <= lastBlockSize)
			{
				Utils.bytearrayset(m_data, ind, unchecked((byte) 0), lastBlockSize - ind);
			}
			else
			{
				Utils.bytearrayset(m_data, ind, unchecked((byte) 0), m_blockSize - ind);
				// This overflow block has not been byte-reordered yet, so it is reordered in full
				// before the transform.
				Utils.byteReverse(m_data, m_data, m_blockSize);
				TransformBlock();
				// Bytes from lastBlockSize onward are left as they are; digest overwrites them
				// through words 14 and 15.
				Utils.bytearrayset(m_data, 0, unchecked((byte) 0), lastBlockSize);
			}
		}
	}
}
