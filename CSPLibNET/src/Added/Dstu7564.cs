using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace CSPLibNET2
{
	/// <summary>
	/// DSTU 7564 (Kupyna) hash core of Dstu7564Hasher. Stand-in: the rounds are
	/// BouncyCastle's Dstu7564Digest, and after setKey its Dstu7564Mac.
	/// </summary>
	public class Dstu7564
	{
		internal int m_bits;
		internal Dstu7564Digest m_digest;
		internal Dstu7564Mac m_mac;

		public Dstu7564(int bits)
		{
			m_bits = bits;
			m_digest = new Dstu7564Digest(bits);
		}

		public int bits()
		{
			return m_bits;
		}

		public void setKey(byte[] key)
		{
			m_mac = new Dstu7564Mac(m_bits);
			m_mac.Init(new KeyParameter(key));
		}

		public void reset()
		{
			if (m_mac != null)
				m_mac.Reset();
			else
				m_digest.Reset();
		}

		public void update(byte[] data, int offset, int len)
		{
			if (m_mac != null)
				m_mac.BlockUpdate(data, offset, len);
			else
				m_digest.BlockUpdate(data, offset, len);
		}

		/// <summary>
		/// Returns the hash (or the MAC once a key is set) and starts over.
		/// </summary>
		public byte[] digest()
		{
			byte[] result = new byte[getDigestLength()];
			if (m_mac != null)
				m_mac.DoFinal(result, 0);
			else
				m_digest.DoFinal(result, 0);
			return result;
		}

		public int getBlockSize()
		{
			return m_digest.GetByteLength();
		}

		public int getDigestLength()
		{
			return m_bits / 8;
		}
	}
}
