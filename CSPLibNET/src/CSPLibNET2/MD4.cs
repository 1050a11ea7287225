/*
 * Computes MD4 digests on top of ItBaseHasher, which buffers input into the 16-word m_data block,
 * calls TransformBlock for each full 64-byte block, and in digest() pads the last block and
 * appends the bit count. MD4 supplies only the starting chaining values and the compression step.
 * All hash state lives in the four words of m_digest: reset loads them, each TransformBlock mixes
 * one block into them, and digest() turns them into the 16-byte result before resetting. The base
 * constructor calls reset(), so the chaining values are loaded as soon as the object is built.
 */
namespace CSPLibNET2
{
	////
	///<summary>MD4 hasher implementation. For general use to access the Hasher</summary>
	///
	///<seealso cref="Hasher"/>
	///<seealso cref="MessageDigest"/>
	public class MD4 : ItBaseHasher
	{
		/// <summary>
		/// 64-byte blocks and a 16-byte digest, so m_data gets 16 words and m_digest gets 4.
		/// </summary>
		public MD4()
			: base(64, 16)
		{
		}

		////
		///<summary>Resets the Hasher to initial state</summary>
		///
		///<seealso cref="Hasher"/>
		public override void reset()
		{
			// The base call clears the bit counter and the buffered block but leaves m_digest
			// untouched, so the four initial chaining words must be loaded after it.
			base.reset();
			m_digest[0] = (uint)0x67452301;
			m_digest[1] = (uint)0xefcdab89;
			m_digest[2] = (uint)0x98badcfe;
			m_digest[3] = (uint)0x10325476;
		}

		////
		///<summary>Transforms block of the message ( MD4 specific routine )</summary>
		///
		///<seealso cref="MessageDigest"/>
		public override void TransformBlock()
		{
			// Working copies; m_digest keeps the values from before this block until the
			// feed-forward at the end.
			uint a = m_digest[0];
			uint b = m_digest[1];
			uint c = m_digest[2];
			uint d = m_digest[3];

			/* Round 1 */
			a = Utils.rotlFixed(a + ((d ^ (b & (c ^ d)))) + m_data[0], 3);
			// Round 1 uses a selection function. Here c ^ (a & (b ^ c)) takes b's bit where a's
			// bit is 1 and c's bit where it is 0. For example, with bits a=1, b=0, c=1 it gives
			// 1^(1&1)=0, which is b's bit. Words are taken in order 0..15, and rotations cycle 3,
			// 7, 11, 19.
			d = Utils.rotlFixed(d + ((c ^ (a & (b ^ c)))) + m_data[1], 7);
			c = Utils.rotlFixed(c + ((b ^ (d & (a ^ b)))) + m_data[2], 11);
			b = Utils.rotlFixed(b + ((a ^ (c & (d ^ a)))) + m_data[3], 19);

			a = Utils.rotlFixed(a + ((d ^ (b & (c ^ d)))) + m_data[4], 3);
			d = Utils.rotlFixed(d + ((c ^ (a & (b ^ c)))) + m_data[5], 7);
			c = Utils.rotlFixed(c + ((b ^ (d & (a ^ b)))) + m_data[6], 11);
			b = Utils.rotlFixed(b + ((a ^ (c & (d ^ a)))) + m_data[7], 19);

			a = Utils.rotlFixed(a + ((d ^ (b & (c ^ d)))) + m_data[8], 3);
			d = Utils.rotlFixed(d + ((c ^ (a & (b ^ c)))) + m_data[9], 7);
			c = Utils.rotlFixed(c + ((b ^ (d & (a ^ b)))) + m_data[10], 11);
			b = Utils.rotlFixed(b + ((a ^ (c & (d ^ a)))) + m_data[11], 19);

			a = Utils.rotlFixed(a + ((d ^ (b & (c ^ d)))) + m_data[12], 3);
			d = Utils.rotlFixed(d + ((c ^ (a & (b ^ c)))) + m_data[13], 7);
			c = Utils.rotlFixed(c + ((b ^ (d & (a ^ b)))) + m_data[14], 11);
			b = Utils.rotlFixed(b + ((a ^ (c & (d ^ a)))) + m_data[15], 19);

			/* Round 2 */
			a = Utils.rotlFixed(a + ((b & c) | (b & d) | (c & d)) + m_data[0] + (uint)0x5a827999, 3);
			// Round 2 uses the majority of three bits (a=1, b=1, c=0 gives 1) plus 0x5a827999. It
			// takes words in column order 0, 4, 8, 12, 1, 5, and so on, and rotates by 3, 5, 9,
			// 13.
			d = Utils.rotlFixed(d + ((a & b) | (a & c) | (b & c)) + m_data[4] + (uint)0x5a827999, 5);
			c = Utils.rotlFixed(c + ((d & a) | (d & b) | (a & b)) + m_data[8] + (uint)0x5a827999, 9);
			b = Utils.rotlFixed(b + ((c & d) | (c & a) | (d & a)) + m_data[12] + unchecked((uint)0x5a827999), 13);
			a = Utils.rotlFixed(a + ((b & c) | (b & d) | (c & d)) + m_data[1] + (uint)0x5a827999, 3);
			d = Utils.rotlFixed(d + ((a & b) | (a & c) | (b & c)) + m_data[5] + (uint)0x5a827999, 5);
			c = Utils.rotlFixed(c + ((d & a) | (d & b) | (a & b)) + m_data[9] + (uint)0x5a827999, 9);
			b = Utils.rotlFixed(b + ((c & d) | (c & a) | (d & a)) + m_data[13] + unchecked((uint)0x5a827999), 13);
			a = Utils.rotlFixed(a + ((b & c) | (b & d) | (c & d)) + m_data[2] + unchecked((uint)0x5a827999), 3);
			d = Utils.rotlFixed(d + ((a & b) | (a & c) | (b & c)) + m_data[6] + (uint)0x5a827999, 5);
			c = Utils.rotlFixed(c + ((d & a) | (d & b) | (a & b)) + m_data[10] + (uint)0x5a827999, 9);
			b = Utils.rotlFixed(b + ((c & d) | (c & a) | (d & a)) + m_data[14] + (uint)0x5a827999, 13);
			a = Utils.rotlFixed(a + ((b & c) | (b & d) | (c & d)) + m_data[3] + (uint)0x5a827999, 3);
			d = Utils.rotlFixed(d + ((a & b) | (a & c) | (b & c)) + m_data[7] + unchecked((uint)0x5a827999), 5);
			c = Utils.rotlFixed(c + ((d & a) | (d & b) | (a & b)) + m_data[11] + unchecked((uint)0x5a827999), 9);
			b = Utils.rotlFixed(b + ((c & d) | (c & a) | (d & a)) + m_data[15] + (uint)0x5a827999, 13);

			/* Round 3 */
			a = Utils.rotlFixed(a + (b ^ c ^ d) + m_data[0] + (uint)0x6ed9eba1, 3);
			// Round 3 XORs the three words and adds 0x6ed9eba1. It takes words in order 0, 8, 4,
			// 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15 and rotates by 3, 9, 11, 15.
			d = Utils.rotlFixed(d + (a ^ b ^ c) + m_data[8] + (uint)0x6ed9eba1, 9);
			c = Utils.rotlFixed(c + (d ^ a ^ b) + m_data[4] + (uint)0x6ed9eba1, 11);
			b = Utils.rotlFixed(b + (c ^ d ^ a) + m_data[12] + (uint)0x6ed9eba1, 15);
			a = Utils.rotlFixed(a + (b ^ c ^ d) + m_data[2] + (uint)0x6ed9eba1, 3);
			d = Utils.rotlFixed(d + (a ^ b ^ c) + m_data[10] + (uint)0x6ed9eba1, 9);
			c = Utils.rotlFixed(c + (d ^ a ^ b) + m_data[6] + (uint)0x6ed9eba1, 11);
			b = Utils.rotlFixed(b + (c ^ d ^ a) + m_data[14] + (uint)0x6ed9eba1, 15);
			a = Utils.rotlFixed(a + (b ^ c ^ d) + m_data[1] + (uint)0x6ed9eba1, 3);
			d = Utils.rotlFixed(d + (a ^ b ^ c) + m_data[9] + (uint)0x6ed9eba1, 9);
			c = Utils.rotlFixed(c + (d ^ a ^ b) + m_data[5] + (uint)0x6ed9eba1, 11);
			b = Utils.rotlFixed(b + (c ^ d ^ a) + m_data[13] + (uint)0x6ed9eba1, 15);
			a = Utils.rotlFixed(a + (b ^ c ^ d) + m_data[3] + (uint)0x6ed9eba1, 3);
			d = Utils.rotlFixed(d + (a ^ b ^ c) + m_data[11] + (uint)0x6ed9eba1, 9);
			c = Utils.rotlFixed(c + (d ^ a ^ b) + m_data[7] + (uint)0x6ed9eba1, 11);
			b = Utils.rotlFixed(b + (c ^ d ^ a) + m_data[15] + unchecked((uint)0x6ed9eba1), 15);

			// Adding the working values back into the chaining words carries this block's result
			// into the next call; digest() reads these four words after the final padded block.
			m_digest[0] += a;
			m_digest[1] += b;
			m_digest[2] += c;
			m_digest[3] += d;
		}

	}
}
