/*
 * Computes the MD4 hash over 64-byte blocks. reset loads the four 32-bit chaining words in
 * m_digest with the standard's starting values. TransformBlock mixes the sixteen words of the
 * current block, read from m_data, into those chaining words through three rounds of sixteen
 * steps. Each call starts from the chaining words the previous call left, so the result depends on
 * every block in order.
 */
namespace CSPLibNET
{
	public class MD4: BaseMessageDigest
	{
		/// <summary>
		/// 64 and 16 are MD4's block length and digest length in bytes.
		/// </summary>
		public MD4(): base(64, 16)
		{
		} // MD4

		public override void reset()
		{
			base.reset();
			// These are the standard MD4 initial chaining words, set after the base reset;
			// changing any of them gives digests that no longer match the standard.
			m_digest[0] = 0x67452301u;
			m_digest[1] = 0xefcdab89u;
			m_digest[2] = 0x98badcfeu;
			m_digest[3] = 0x10325476u;
		} // reset

		// apply the compression function

		public override void TransformBlock()
		{
			// Working copies leave m_digest at the block's starting values, which the final
			// additions need.
			uint a = m_digest[0];
			uint b = m_digest[1];
			uint c = m_digest[2];
			uint d = m_digest[3];
			// Round 1 uses the selection z ^ (x & (y ^ z)), which takes y's bit where x is 1 and
			// z's bit where x is 0, so x=1, y=0, z=1 gives 0. It reads words 0 to 15 in order and
			// rotates by 3, 7, 11 and 19 in turn; the uint sums wrap modulo 2^32.
			a = Utils.rotlFixed(a + ((d) ^ ((b) & ((c) ^ (d)))) + m_data[0], 3);
			d = Utils.rotlFixed(d + ((c) ^ ((a) & ((b) ^ (c)))) + m_data[1], 7);
			c = Utils.rotlFixed(c + ((b) ^ ((d) & ((a) ^ (b)))) + m_data[2], 11);
			b = Utils.rotlFixed(b + ((a) ^ ((c) & ((d) ^ (a)))) + m_data[3], 19);
			a = Utils.rotlFixed(a + ((d) ^ ((b) & ((c) ^ (d)))) + m_data[4], 3);
			d = Utils.rotlFixed(d + ((c) ^ ((a) & ((b) ^ (c)))) + m_data[5], 7);
			c = Utils.rotlFixed(c + ((b) ^ ((d) & ((a) ^ (b)))) + m_data[6], 11);
			b = Utils.rotlFixed(b + ((a) ^ ((c) & ((d) ^ (a)))) + m_data[7], 19);
			a = Utils.rotlFixed(a + ((d) ^ ((b) & ((c) ^ (d)))) + m_data[8], 3);
			d = Utils.rotlFixed(d + ((c) ^ ((a) & ((b) ^ (c)))) + m_data[9], 7);
			c = Utils.rotlFixed(c + ((b) ^ ((d) & ((a) ^ (b)))) + m_data[10], 11);
			b = Utils.rotlFixed(b + ((a) ^ ((c) & ((d) ^ (a)))) + m_data[11], 19);
			a = Utils.rotlFixed(a + ((d) ^ ((b) & ((c) ^ (d)))) + m_data[12], 3);
			d = Utils.rotlFixed(d + ((c) ^ ((a) & ((b) ^ (c)))) + m_data[13], 7);
			c = Utils.rotlFixed(c + ((b) ^ ((d) & ((a) ^ (b)))) + m_data[14], 11);
			b = Utils.rotlFixed(b + ((a) ^ ((c) & ((d) ^ (a)))) + m_data[15], 19);
			// Round 2 takes the majority of three bits, so 1,1,0 gives 1, and adds 0x5A827999 at
			// each step. It reads words in column order, 0,4,8,12 then 1,5,9,13 and so on, and
			// rotates by 3, 5, 9 and 13.
			a = Utils.rotlFixed(a + ((b & c) | (b & d) | (c & d)) + m_data[0] + 0x5A827999u, 3);
			d = Utils.rotlFixed(d + ((a & b) | (a & c) | (b & c)) + m_data[4] + 0x5A827999u, 5);
			c = Utils.rotlFixed(c + ((d & a) | (d & b) | (a & b)) + m_data[8] + 0x5A827999u, 9);
			b = Utils.rotlFixed(b + ((c & d) | (c & a) | (d & a)) + m_data[12] + 0x5A827999u, 13);
			a = Utils.rotlFixed(a + ((b & c) | (b & d) | (c & d)) + m_data[1] + 0x5A827999u, 3);
			d = Utils.rotlFixed(d + ((a & b) | (a & c) | (b & c)) + m_data[5] + 0x5A827999u, 5);
			c = Utils.rotlFixed(c + ((d & a) | (d & b) | (a & b)) + m_data[9] + 0x5A827999u, 9);
			b = Utils.rotlFixed(b + ((c & d) | (c & a) | (d & a)) + m_data[13] + 0x5A827999u, 13);
			a = Utils.rotlFixed(a + ((b & c) | (b & d) | (c & d)) + m_data[2] + 0x5A827999u, 3);
			d = Utils.rotlFixed(d + ((a & b) | (a & c) | (b & c)) + m_data[6] + 0x5A827999u, 5);
			c = Utils.rotlFixed(c + ((d & a) | (d & b) | (a & b)) + m_data[10] + 0x5A827999u, 9);
			b = Utils.rotlFixed(b + ((c & d) | (c & a) | (d & a)) + m_data[14] + 0x5A827999u, 13);
			a = Utils.rotlFixed(a + ((b & c) | (b & d) | (c & d)) + m_data[3] + 0x5A827999u, 3);
			d = Utils.rotlFixed(d + ((a & b) | (a & c) | (b & c)) + m_data[7] + 0x5A827999u, 5);
			c = Utils.rotlFixed(c + ((d & a) | (d & b) | (a & b)) + m_data[11] + 0x5A827999u, 9);
			b = Utils.rotlFixed(b + ((c & d) | (c & a) | (d & a)) + m_data[15] + 0x5A827999u, 13);
			// Round 3 takes the parity of the three words, so 1,1,0 gives 0, and adds another
			// constant. It reads words 0,8,4,12,2,10,6,14,1,9,5,13,3,11,7,15 and rotates by 3, 9,
			// 11 and 15.
			a = Utils.rotlFixed(a + ((b ^ c ^ d)) + m_data[0] + 0x6ED9EBA1u, 3);
			d = Utils.rotlFixed(d + ((a ^ b ^ c)) + m_data[8] + 0x6ED9EBA1u, 9);
			c = Utils.rotlFixed(c + ((d ^ a ^ b)) + m_data[4] + 0x6ED9EBA1u, 11);
			b = Utils.rotlFixed(b + ((c ^ d ^ a)) + m_data[12] + 0x6ED9EBA1u, 15);
			a = Utils.rotlFixed(a + ((b ^ c ^ d)) + m_data[2] + 0x6ED9EBA1u, 3);
			d = Utils.rotlFixed(d + ((a ^ b ^ c)) + m_data[10] + 0x6ED9EBA1u, 9);
			c = Utils.rotlFixed(c + ((d ^ a ^ b)) + m_data[6] + 0x6ED9EBA1u, 11);
			b = Utils.rotlFixed(b + ((c ^ d ^ a)) + m_data[14] + 0x6ED9EBA1u, 15);
			a = Utils.rotlFixed(a + ((b ^ c ^ d)) + m_data[1] + 0x6ED9EBA1u, 3);
			d = Utils.rotlFixed(d + ((a ^ b ^ c)) + m_data[9] + 0x6ED9EBA1u, 9);
			c = Utils.rotlFixed(c + ((d ^ a ^ b)) + m_data[5] + 0x6ED9EBA1u, 11);
			b = Utils.rotlFixed(b + ((c ^ d ^ a)) + m_data[13] + 0x6ED9EBA1u, 15);
			a = Utils.rotlFixed(a + ((b ^ c ^ d)) + m_data[3] + 0x6ED9EBA1u, 3);
			d = Utils.rotlFixed(d + ((a ^ b ^ c)) + m_data[11] + 0x6ED9EBA1u, 9);
			c = Utils.rotlFixed(c + ((d ^ a ^ b)) + m_data[7] + 0x6ED9EBA1u, 11);
			b = Utils.rotlFixed(b + ((c ^ d ^ a)) + m_data[15] + 0x6ED9EBA1u, 15);
			// Feed-forward into the chaining words, wrapping modulo 2^32: 0xFFFFFFFF + 2 stores 1.
			m_digest[0] += a;
			m_digest[1] += b;
			m_digest[2] += c;
			m_digest[3] += d;
		}
	}
}
