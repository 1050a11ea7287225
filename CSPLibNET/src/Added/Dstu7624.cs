using System;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;

namespace CSPLibNET2
{
	/// <summary>
	/// DSTU 7624 (Kalyna) block cipher core of Dstu7624Mode: l block bits, k key bits.
	/// Stand-in: the rounds are BouncyCastle's Dstu7624Engine, which has the standard S-boxes
	/// only.
	/// </summary>
	public class Dstu7624
	{
		internal int m_blockBits, m_keyBits;
		internal Dstu7624Engine m_enc, m_dec;

		public Dstu7624(int l, int k)
		{
			m_blockBits = l;
			m_keyBits = k;
		}

		protected Dstu7624(int l, int k, byte[][] sbox) : this(l, k)
		{
			if (sbox != null)
				throw new NotSupportedException("DSTU 7624 with other S-boxes");
		}

		public void init(byte[] key)
		{
			m_enc = new Dstu7624Engine(m_blockBits);
			m_enc.Init(true, new KeyParameter(key));
			m_dec = new Dstu7624Engine(m_blockBits);
			m_dec.Init(false, new KeyParameter(key));
		}

		public int getBlockSize()
		{
			return m_blockBits / 8;
		}

		public int getKeySize()
		{
			return m_keyBits / 8;
		}

		public byte[] encrypt(byte[] src)
		{
			byte[] dst = new byte[getBlockSize()];
			m_enc.ProcessBlock(src, 0, dst, 0);
			return dst;
		}

		public byte[] decrypt(byte[] src)
		{
			byte[] dst = new byte[getBlockSize()];
			m_dec.ProcessBlock(src, 0, dst, 0);
			return dst;
		}

		/// <summary>
		/// a xor b over the length of a.
		/// </summary>
		protected static byte[] xor(byte[] a, byte[] b)
		{
			byte[] r = new byte[a.Length];
			for (int i = 0; i < a.Length; i++)
				r[i] = (byte)(a[i] ^ b[i]);
			return r;
		}
	}

	public class Dstu7624ModeCBC : Dstu7624Mode
	{
		public Dstu7624ModeCBC(int l, int k) : base(l, k)
		{
		}

		protected override byte[] processBlock(byte[] src)
		{
			if (encryption)
				return state = encrypt(xor(src, state));
			byte[] r = xor(decrypt(src), state);
			state = Utils.clone(src);
			return r;
		}
	}

	/// <summary>
	/// Full-block feedback; the last block may be short.
	/// </summary>
	public class Dstu7624ModeCFB : Dstu7624Mode
	{
		public Dstu7624ModeCFB(int l, int k) : base(l, k)
		{
		}

		protected override byte[] processBlock(byte[] src)
		{
			byte[] r = xor(src, encrypt(state));
			state = encryption ? r : Utils.clone(src);
			return r;
		}

		protected override bool checkInputLength(int inputLen)
		{
			return true;
		}
	}

	/// <summary>
	/// Full-block output feedback; the last block may be short.
	/// </summary>
	public class Dstu7624ModeOFB : Dstu7624Mode
	{
		public Dstu7624ModeOFB(int l, int k) : base(l, k)
		{
		}

		protected override byte[] processBlock(byte[] src)
		{
			state = encrypt(state);
			return xor(src, state);
		}

		protected override bool checkInputLength(int inputLen)
		{
			return true;
		}
	}

	/// <summary>
	/// DSTU 7624 MAC with a 256-bit block, key and MAC. Stand-in: BouncyCastle's Dstu7624Mac.
	/// </summary>
	public class Dstu7624CMAC
	{
		internal Dstu7624Mac m_mac = new Dstu7624Mac(256, 256);

		public void init(byte[] key)
		{
			m_mac.Init(new KeyParameter(key));
		}

		public byte[] Eval(byte[] data)
		{
			m_mac.BlockUpdate(data, 0, data.Length);
			byte[] r = new byte[m_mac.GetMacSize()];
			m_mac.DoFinal(r, 0);
			return r;
		}
	}
}
