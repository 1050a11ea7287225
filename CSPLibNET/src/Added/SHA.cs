namespace CSPLibNET2
{
	/// <summary>
	/// SHA-1 over 64-byte blocks, giving a 20-byte digest; SHA256 builds on it. The input
	/// buffering and bit counting are ItBaseHasher's: m_data holds the block with bytes in memory
	/// order, and ProcessBlock gets it as big-endian words.
	/// </summary>
	public class SHA : ItBaseHasher
	{
		// message length in bits, as the low and high words of m_counter
		protected uint m_countLo { get { return (uint)m_counter; } set { m_counter = (m_counter & 0xFFFFFFFF00000000UL) | value; } }
		protected uint m_countHi { get { return (uint)(m_counter >> 32); } set { m_counter = (m_counter & 0xFFFFFFFFUL) | ((ulong)value << 32); } }

		public SHA() : base(64, 20)
		{
		}

		public override void reset()
		{
			base.reset();
			m_digest = new uint[] { 0x67452301, 0xefcdab89, 0x98badcfe, 0x10325476, 0xc3d2e1f0 };
		}

		public override void TransformBlock()
		{
			Utils.byteReverse(m_data, m_data, m_blockSize);
			ProcessBlock(m_data);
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
