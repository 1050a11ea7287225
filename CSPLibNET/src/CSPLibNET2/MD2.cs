using System;

namespace CSPLibNET2
{
	////
	///<summary>Md2 hasher implementation. For general use to access the Hasher</summary>
	///
	///<seealso cref="Hasher"/>
	///<seealso cref="MessageDigest"/>
	public class MD2 : MessageDigest
	{
		////
		///<summary>Contains unprocessed digest data</summary>
		///
		private int m_length;

		////
		///<summary>Contains function blocks digest</summary>
		///
		private uint[] m_digest = new uint[64];

		////
		///<summary>Size of the digest in bytes</summary>
		///
		private int m_digestSize = 16;

		////
		///<summary>Table of the substitution S[?]</summary>
		///
		private uint[] PI_SUBST =
	{
		41, 46, 67, 201, 162, 216, 124, 1, 61, 54, 84, 161, 236, 240, 6,
		19, 98, 167, 5, 243, 192, 199, 115, 140, 152, 147, 43, 217, 188,
		76, 130, 202, 30, 155, 87, 60, 253, 212, 224, 22, 103, 66, 111, 24,
		138, 23, 229, 18, 190, 78, 196, 214, 218, 158, 222, 73, 160, 251,
		245, 142, 187, 47, 238, 122, 169, 104, 121, 145, 21, 178, 7, 63,
		148, 194, 16, 137, 11, 34, 95, 33, 128, 127, 93, 154, 90, 144, 50,
		39, 53, 62, 204, 231, 191, 247, 151, 3, 255, 25, 48, 179, 72, 165,
		181, 209, 215, 94, 146, 42, 172, 86, 170, 198, 79, 184, 56, 210,
		150, 164, 125, 182, 118, 252, 107, 226, 156, 116, 4, 241, 69, 157,
		112, 89, 100, 113, 135, 32, 134, 91, 207, 101, 230, 45, 168, 2, 27,
		96, 37, 173, 174, 176, 185, 246, 28, 70, 97, 105, 52, 64, 126, 15,
		85, 71, 163, 35, 221, 81, 175, 58, 195, 92, 249, 206, 186, 197,
		234, 38, 44, 83, 13, 110, 133, 40, 132, 9, 211, 223, 205, 244, 65,
		129, 77, 82, 106, 220, 55, 200, 108, 193, 171, 250, 36, 225, 123,
		8, 12, 189, 177, 74, 120, 136, 149, 139, 227, 99, 232, 109, 233,
		203, 213, 254, 59, 0, 29, 57, 242, 239, 183, 14, 102, 88, 208, 228,
		166, 119, 114, 248, 235, 117, 75, 10, 49, 68, 80, 180, 143, 237,
		31, 26, 219, 153, 141, 51, 159, 17, 131, 20
	};

		public MD2()
		{
		}

		////
		///<summary>Resets the Hasher to initial state</summary>
		///
		///<seealso cref="Hasher"/>
		public override void reset()
		{
			m_length = 0;
			Utils.arrayset(m_digest, 0, m_digest.Length, (uint)0);
		}

		////
		///<summary>Add the byte to the current hash</summary>
		///
		///<seealso cref="Hasher"/>
		public override void update(byte[] input, int offset, int len)
		{
			while (len > 0)
			{
				int gap = (len < (16 - m_length)) ? len : (16 - m_length);

				for (int i = 0; i < gap; i++)
					m_digest[m_length + 16 + i] = (uint)Utils.byteToInt(input[offset + i]);

				offset += gap;
				len -= gap;
				m_length += gap;

				if (m_length == 16)
				{
					TransformBlock();
					m_length = 0;
				}
			}
		}

		////
		///<summary>Calculate the hashed result</summary>
		///
		///<seealso cref="Hasher"/>
		public override byte[] digest()
		{
			uint value = (uint)(16 - m_length);
			Utils.arrayset(m_digest, 16 + m_length, (int)value, value);

			TransformBlock();
			Array.Copy(m_digest, 48, m_digest, 16, 16);
			TransformBlock();

			byte[] result = new byte[m_digestSize];

			for (int i = 0; i < m_digestSize; i++)
				result[i] = (byte)m_digest[i];

			reset();
			return result;
		}

		////
		///<summary>Size of the digested value in bytes</summary>
		///
		///<seealso cref="Hasher"/>
		public override int getDigestLength()
		{
			return m_digestSize;
		}

		////
		///<summary>Size of hashing block</summary>
		///
		///<seealso cref="Hasher"/>
		public override int getBlockSize()
		{
			return 64;
		}

		////
		///<summary>Transforms data fragment into current digest</summary>
		///
		public void TransformBlock()
		{
			uint value;
			uint i;
			for (i = 0; i < 16; ++i)
				m_digest[i + 32] = m_digest[i + 16] ^ m_digest[i];

			value = m_digest[63];

			for (i = 0; i < 16; value = m_digest[48 + i], ++i)
			{
				m_digest[48 + i] ^= permut(m_digest[16 + i] ^ value);

			}

			value = 0;

			// 18 rounds over 48 bytes
			for (uint j = 0; j < 18; ++j)
			{
				for (i = 0; i < 48; value = m_digest[i], ++i)
				{
					m_digest[i] ^= permut(value);
				}
				value += j;
			}
		}

		////
		///<summary>Item of the substitution table</summary>
		///
		///<param name="i">index of the substitution</param>
		///<returns> substitution item</returns>
		///<seealso cref="MD2"/>
		private uint permut(uint i) {
			return PI_SUBST[i % 256];
		}

	}
}
