using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;

namespace CSPLibNET2
{
	/// <summary>
	/// AES core of AESCypher, modes as in DES. Stand-in: the rounds are BouncyCastle's AesEngine.
	/// </summary>
	public class AES
	{
		internal IBlockCipher m_cipher;

		public AES(byte[] key, bool encryption, int mode, byte[] iv)
		{
			m_cipher = DES.CreateMode(new AesEngine(), key, encryption, mode, iv);
		}

		public void ProcessBuffer(byte[] buf, int offset, int len)
		{
			DES.ProcessBuffer(m_cipher, buf, offset, len);
		}
	}
}
