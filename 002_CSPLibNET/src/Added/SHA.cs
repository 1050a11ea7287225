namespace CSPLibNET2
{
	/// <summary>
	/// SHA-1 over 64-byte blocks, giving a 20-byte digest. It also does the input buffering and
	/// the bit counting that SHA256 builds on: m_data holds the block with bytes in memory
	/// order, and ProcessBlock gets it as big-endian words.
	/// </summary>
	public class SHA : MessageDigest
	{
		protected uint[] m_digest = new uint[5];
		protected uint[] m_data = new uint[16];
		// message length in bits
		protected uint m_countLo, m_countHi;
		protected int m_blockSize = 64;

		public SHA()
		{
			reset();
		}

		public override int getDigestLength()
		{
			return 20;
		}

		public override int getBlockSize()
		{
			return m_blockSize;
		}

		public override void reset()
		{
			m_countLo = m_countHi = 0;
			m_digest = new uint[] { 0x67452301, 0xefcdab89, 0x98badcfe, 0x10325476, 0xc3d2e1f0 };
		}

		public override void update(byte[] input, int offset, int len)
		{
			int part = (int)(m_countLo >> 3) & (m_blockSize - 1);
			uint lo = m_countLo;
			m_countLo += (uint)len << 3;
			if (m_countLo < lo)
				m_countHi++;
			m_countHi += (uint)len >> 29;
			while (part + len >= m_blockSize)
			{
				Utils.bytearraycopy(input, offset, m_data, part, m_blockSize - part);
				Utils.byteReverse(m_data, m_data, m_blockSize);
				ProcessBlock(m_data);
				offset += m_blockSize - part;
				len -= m_blockSize - part;
				part = 0;
			}
			Utils.bytearraycopy(input, offset, m_data, part, len);
		}

		/// <summary>
		/// Appends padFirst and zeros up to lastBlockSize bytes; a block that has no room left is
		/// hashed first and a zero block started.
		/// </summary>
		protected void PadLastBlock(int lastBlockSize, byte padFirst)
		{
			int i = (int)(m_countLo >> 3) & (m_blockSize - 1);
			Utils.setByte(m_data, i, padFirst);
			++i;
			if (i <= lastBlockSize)
				Utils.bytearrayset(m_data, i, (byte)0, lastBlockSize - i);
			else
			{
				Utils.bytearrayset(m_data, i, (byte)0, m_blockSize - i);
				Utils.byteReverse(m_data, m_data, m_blockSize);
				ProcessBlock(m_data);
				Utils.bytearrayset(m_data, 0, (byte)0, lastBlockSize);
			}
		}

		protected virtual void ProcessBlock(uint[] data)
		{
			uint[] W = new uint[80];
			for (int t = 0; t < 16; t++)
				W[t] = data[t];
			for (int t = 16; t < 80; t++)
				W[t] = Utils.rotlFixed(W[t - 3] ^ W[t - 8] ^ W[t - 14] ^ W[t - 16], 1);
			uint A = m_digest[0], B = m_digest[1], C = m_digest[2], D = m_digest[3], E = m_digest[4];
			for (int t = 0; t < 80; t++)
			{
				uint f, k;
				if (t < 20) { f = D ^ (B & (C ^ D)); k = 0x5a827999; }
				else if (t < 40) { f = B ^ C ^ D; k = 0x6ed9eba1; }
				else if (t < 60) { f = (B & C) | (D & (B | C)); k = 0x8f1bbcdc; }
				else { f = B ^ C ^ D; k = 0xca62c1d6; }
				uint T = Utils.rotlFixed(A, 5) + f + E + k + W[t];
				E = D; D = C; C = Utils.rotlFixed(B, 30); B = A; A = T;
			}
			m_digest[0] += A;
			m_digest[1] += B;
			m_digest[2] += C;
			m_digest[3] += D;
			m_digest[4] += E;
		}

		public override byte[] digest()
		{
			PadLastBlock(m_blockSize - 8, 0x80);
			Utils.byteReverse(m_data, m_data, m_blockSize - 8);
			m_data[14] = m_countHi;
			m_data[15] = m_countLo;
			ProcessBlock(m_data);
			Utils.byteReverse(m_digest, m_digest, getDigestLength());
			byte[] result = Utils.toByteArray(m_digest);
			reset();
			return result;
		}
	}
}
