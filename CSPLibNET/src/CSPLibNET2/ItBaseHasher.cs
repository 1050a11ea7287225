namespace CSPLibNET2
{
	////
	///<summary>Base class of all hash algorithms</summary>
	///
	///<seealso cref="MessageDigest"/>
	public abstract class ItBaseHasher : MessageDigest
	{
		protected int m_blockSize;
		protected int m_digestSize;
		protected uint[] m_data;
		protected uint[] m_digest;
		/// <summary>
		/// This is the total message length in bits, not bytes. digest writes it into the last
		/// block.
		/// </summary>
		protected ulong m_counter;


		/// <summary>
		/// blockSize and digestSize are byte counts and must be multiples of 4. blockSize must also
		/// be a power of two, because update and PadLastBlock find the buffered fill by masking the
		/// byte count with blockSize - 1.
		/// </summary>
		public ItBaseHasher(int blockSize, int digestSize)
            : base()
		{
			m_blockSize = blockSize;
			m_digestSize = digestSize;
			m_data = new uint[m_blockSize / 4];
			m_digest = new uint[m_digestSize / 4];
			// reset is virtual, so a derived reset runs here before the derived constructor body.
			// It may use m_digest because the array is allocated just above.
			reset();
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
			return m_blockSize;
		}

		////
		///<summary>Resets the Hasher to initial state</summary>
		///
		///<seealso cref="Hasher"/>
		public override void reset()
		{
			m_counter = 0;
			Utils.arrayset(m_data, 0, m_data.Length, 0);
		}

		////
		///<summary>Add the byte to the current hash</summary>
		///
		///<seealso cref="Hasher"/>
		public override void update(byte[] input, int offset, int len)
		{
			// calculate partially occupied block length
			int part = (int)(m_counter >> 3) & (m_blockSize - 1);
			// part was taken from the counter before this increment. Example: with 100 bytes
			// already hashed and a 64-byte block, part is 100 & 63 = 36.
			m_counter += (ulong)len << 3;

			int src_pos = offset;

			if (part != 0)
			{
				// we have something to hash into previous block
				if (part + len >= m_blockSize)
				{
					Utils.bytearraycopy(input, src_pos, m_data, part,
						m_blockSize - part);

					TransformBlock();
					src_pos += m_blockSize - part;
					len -= m_blockSize - part;
					part = 0;
				}
				else
				{
					// small data - fit the gap in existing block
					Utils.bytearraycopy(input, src_pos, m_data, part, len);
					return;
				}
			}

			// go through blocks
			if (len >= m_blockSize)
			{
				do
				{
					Utils.bytearraycopy(input, src_pos, m_data, part, m_blockSize);
					TransformBlock();
					src_pos += m_blockSize;
					len -= m_blockSize;
				} while (len >= m_blockSize);
			}

			// save last bytes
			Utils.bytearraycopy(input, src_pos, m_data, 0, len);
		}

		////
		///<summary>Transforms block of the message - should be defined in derivated hasher</summary>
		///
		///<seealso cref="MessageDigest"/>
		public abstract void TransformBlock();

		////
		///<summary>Calculates the digest for the added bytes. After this call
		///the value of the hasher is set to its initial value.
		///<returns> byte array containing the requested digest</returns></summary>
		///
		///<seealso cref="Hasher"/>
		public override byte[] digest()
		{
			// The 0x80 marker and the zero fill stop 8 bytes short of the block end, leaving room
			// for the bit length.
			PadLastBlock(m_blockSize - 8, (byte)0x80);

			// The bit count goes in low word first, at words 14 and 15. These are the last 8 bytes
			// only for a 64-byte block.
			m_data[14] = (uint)(m_counter & 0xFFFFFFFFUL);
			m_data[15] = (uint)(m_counter >> 32);

			TransformBlock();

			byte[] result = Utils.toByteArray(m_digest);
			// Resetting after each digest lets the same instance hash a new message.
			reset();
			return result;
		}

		protected void PadLastBlock(int lastBlockSize, byte padFirst)
		{
			// start position of the data in last block
			int i = (int)(m_counter >> 3) & (m_blockSize - 1);
			// fill up rest by 0 and append legth in bits
			Utils.setByte(m_data, i, padFirst);
			++i;

			// With 56 to 63 bytes buffered, the marker leaves no room for the length. The rest of
			// the block is zeroed and transformed, and a fresh zero block is started. Example: 60
			// bytes buffered gives i = 61, which is more than 56.
			if (i <= lastBlockSize)
				Utils.bytearrayset(m_data, i, (byte)0, lastBlockSize - i);
			else
			{
				Utils.bytearrayset(m_data, i, (byte)0, m_blockSize - i);
				TransformBlock();
				Utils.bytearrayset(m_data, 0, (byte)0, lastBlockSize);
			}
		}


	}
}
