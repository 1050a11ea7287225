using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace CSPLibNET2
{
	/// <summary>
	/// DES and TDEA (EDE, three keys) core of DESCypher; mode 0 ECB, 1 CBC, 2 OFB, 3 CFB, 4 CTR
	/// (Constants.cypherModesName). Stand-in: the rounds and modes are BouncyCastle's.
	/// </summary>
	public class DES
	{
		internal IBlockCipher m_cipher;

		public void Init(byte[] key, bool encryption, int mode, byte[] iv)
		{
			m_cipher = CreateMode(new DesEngine(), key, encryption, mode, iv);
		}

		public void Init(byte[] key1, byte[] key2, byte[] key3, bool encryption, int mode, byte[] iv)
		{
			m_cipher = CreateMode(new DesEdeEngine(), Utils.arraysconcat(new byte[][] { key1, key2, key3 }), encryption, mode, iv);
		}

		/// <summary>
		/// Works in place; in the stream modes a short last block is allowed.
		/// </summary>
		public void ProcessBuffer(byte[] buf, int offset, int len)
		{
			ProcessBuffer(m_cipher, buf, offset, len);
		}

		internal static IBlockCipher CreateMode(IBlockCipher engine, byte[] key, bool encryption, int mode, byte[] iv)
		{
			int bits = engine.GetBlockSize() * 8;
			IBlockCipher c;
			switch (mode)
			{
				case 0: c = engine; break;
				case 1: c = new CbcBlockCipher(engine); break;
				case 2: c = new OfbBlockCipher(engine, bits); break;
				case 3: c = new CfbBlockCipher(engine, bits); break;
				case 4: c = new SicBlockCipher(engine); break;
				default: throw new CryptoLibException(1020, "Error mode " + mode);
			}
			ICipherParameters p = new KeyParameter(key);
			c.Init(encryption, (mode == 0 || iv == null) ? p : new ParametersWithIV(p, iv));
			return c;
		}

		internal static void ProcessBuffer(IBlockCipher c, byte[] buf, int offset, int len)
		{
			int bs = c.GetBlockSize();
			int end = offset + len;
			for (; offset + bs <= end; offset += bs)
				c.ProcessBlock(buf, offset, buf, offset);
			if (offset < end)
			{
				byte[] block = new byte[bs];
				Utils.bytearraycopy(buf, offset, block, 0, end - offset);
				c.ProcessBlock(block, 0, block, 0);
				Utils.bytearraycopy(block, 0, buf, offset, end - offset);
			}
		}
	}
}
