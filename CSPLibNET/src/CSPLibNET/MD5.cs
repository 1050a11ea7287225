/*
 * Computes the MD5 hash with the same 64-byte blocks and four 32-bit chaining words as MD4. reset
 * sets m_digest to the standard starting values. TransformBlock runs four rounds of sixteen steps
 * over the block words in m_data and adds the result into m_digest, which carries state from one
 * block to the next.
 */
namespace CSPLibNET
{
	public class MD5: BaseMessageDigest
	{

		/// <summary>
		/// 64 and 16 are MD5's block length and digest length in bytes.
		/// </summary>
		public MD5(): base(64, 16)
		{
		} // MD5

		public override void reset()
		{
			base.reset();
			// These are the standard MD5 initial chaining words, set after the base reset; they
			// equal MD4's.
			m_digest[0] = 0x67452301u;
			m_digest[1] = 0xefcdab89u;
			m_digest[2] = 0x98badcfeu;
			m_digest[3] = 0x10325476u;
		} // reset

		// apply the compression function

		public override void TransformBlock()
		{
			// Working copies keep m_digest at the block's starting values for the feed-forward at
			// the end.
			uint a = m_digest[0];
			uint b = m_digest[1];
			uint c = m_digest[2];
			uint d = m_digest[3];
			// In round 1, unlike MD4, each step adds its own constant from the MD5 table and then,
			// after the rotation, adds the next register, so a depends on b here. The selection z
			// ^ (x & (y ^ z)) with x=1, y=0, z=1 gives 0. The round reads words 0 to 15 and
			// rotates by 7, 12, 17 and 22.
			a = Utils.rotlFixed(a + ((d) ^ ((b) & ((c) ^ (d)))) + m_data[0] + 0xd76aa478u, 7) + b;
			d = Utils.rotlFixed(d + ((c) ^ ((a) & ((b) ^ (c)))) + m_data[1] + 0xe8c7b756u, 12) + a;
			c = Utils.rotlFixed(c + ((b) ^ ((d) & ((a) ^ (b)))) + m_data[2] + 0x242070dbu, 17) + d;
			b = Utils.rotlFixed(b + ((a) ^ ((c) & ((d) ^ (a)))) + m_data[3] + 0xc1bdceeeu, 22) + c;
			a = Utils.rotlFixed(a + ((d) ^ ((b) & ((c) ^ (d)))) + m_data[4] + 0xf57c0fafu, 7) + b;
			d = Utils.rotlFixed(d + ((c) ^ ((a) & ((b) ^ (c)))) + m_data[5] + 0x4787c62au, 12) + a;
			c = Utils.rotlFixed(c + ((b) ^ ((d) & ((a) ^ (b)))) + m_data[6] + 0xa8304613u, 17) + d;
			b = Utils.rotlFixed(b + ((a) ^ ((c) & ((d) ^ (a)))) + m_data[7] + 0xfd469501u, 22) + c;
			a = Utils.rotlFixed(a + ((d) ^ ((b) & ((c) ^ (d)))) + m_data[8] + 0x698098d8u, 7) + b;
			d = Utils.rotlFixed(d + ((c) ^ ((a) & ((b) ^ (c)))) + m_data[9] + 0x8b44f7afu, 12) + a;
			c = Utils.rotlFixed(c + ((b) ^ ((d) & ((a) ^ (b)))) + m_data[10] + 0xffff5bb1u, 17) + d;
			b = Utils.rotlFixed(b + ((a) ^ ((c) & ((d) ^ (a)))) + m_data[11] + 0x895cd7beu, 22) + c;
			a = Utils.rotlFixed(a + ((d) ^ ((b) & ((c) ^ (d)))) + m_data[12] + 0x6b901122u, 7) + b;
			d = Utils.rotlFixed(d + ((c) ^ ((a) & ((b) ^ (c)))) + m_data[13] + 0xfd987193u, 12) + a;
			c = Utils.rotlFixed(c + ((b) ^ ((d) & ((a) ^ (b)))) + m_data[14] + 0xa679438eu, 17) + d;
			b = Utils.rotlFixed(b + ((a) ^ ((c) & ((d) ^ (a)))) + m_data[15] + 0x49b40821u, 22) + c;
			// Round 2 uses c ^ (d & (b ^ c)), which takes b's bit where d is 1 and c's bit where d
			// is 0. Step k reads word (1 + 5k) mod 16, so k=3 reads 16 mod 16 = 0. The rotations
			// are 5, 9, 14 and 20.
			a = Utils.rotlFixed(a + ((c) ^ ((d) & ((b) ^ (c)))) + m_data[1] + 0xf61e2562u, 5) + b;
			d = Utils.rotlFixed(d + ((b) ^ ((c) & ((a) ^ (b)))) + m_data[6] + 0xc040b340u, 9) + a;
			c = Utils.rotlFixed(c + ((a) ^ ((b) & ((d) ^ (a)))) + m_data[11] + 0x265e5a51u, 14) + d;
			b = Utils.rotlFixed(b + ((d) ^ ((a) & ((c) ^ (d)))) + m_data[0] + 0xe9b6c7aau, 20) + c;
			a = Utils.rotlFixed(a + ((c) ^ ((d) & ((b) ^ (c)))) + m_data[5] + 0xd62f105du, 5) + b;
			d = Utils.rotlFixed(d + ((b) ^ ((c) & ((a) ^ (b)))) + m_data[10] + 0x02441453u, 9) + a;
			c = Utils.rotlFixed(c + ((a) ^ ((b) & ((d) ^ (a)))) + m_data[15] + 0xd8a1e681u, 14) + d;
			b = Utils.rotlFixed(b + ((d) ^ ((a) & ((c) ^ (d)))) + m_data[4] + 0xe7d3fbc8u, 20) + c;
			a = Utils.rotlFixed(a + ((c) ^ ((d) & ((b) ^ (c)))) + m_data[9] + 0x21e1cde6u, 5) + b;
			d = Utils.rotlFixed(d + ((b) ^ ((c) & ((a) ^ (b)))) + m_data[14] + 0xc33707d6u, 9) + a;
			c = Utils.rotlFixed(c + ((a) ^ ((b) & ((d) ^ (a)))) + m_data[3] + 0xf4d50d87u, 14) + d;
			b = Utils.rotlFixed(b + ((d) ^ ((a) & ((c) ^ (d)))) + m_data[8] + 0x455a14edu, 20) + c;
			a = Utils.rotlFixed(a + ((c) ^ ((d) & ((b) ^ (c)))) + m_data[13] + 0xa9e3e905u, 5) + b;
			d = Utils.rotlFixed(d + ((b) ^ ((c) & ((a) ^ (b)))) + m_data[2] + 0xfcefa3f8u, 9) + a;
			c = Utils.rotlFixed(c + ((a) ^ ((b) & ((d) ^ (a)))) + m_data[7] + 0x676f02d9u, 14) + d;
			b = Utils.rotlFixed(b + ((d) ^ ((a) & ((c) ^ (d)))) + m_data[12] + 0x8d2a4c8au, 20) + c;
			// Round 3 takes the parity of the three words, and step k reads word (5 + 3k) mod 16,
			// so k=3 gives 14. The rotations are 4, 11, 16 and 23.
			a = Utils.rotlFixed(a + ((b ^ c ^ d)) + m_data[5] + 0xfffa3942u, 4) + b;
			d = Utils.rotlFixed(d + ((a ^ b ^ c)) + m_data[8] + 0x8771f681u, 11) + a;
			c = Utils.rotlFixed(c + ((d ^ a ^ b)) + m_data[11] + 0x6d9d6122u, 16) + d;
			b = Utils.rotlFixed(b + ((c ^ d ^ a)) + m_data[14] + 0xfde5380cu, 23) + c;
			a = Utils.rotlFixed(a + ((b ^ c ^ d)) + m_data[1] + 0xa4beea44u, 4) + b;
			d = Utils.rotlFixed(d + ((a ^ b ^ c)) + m_data[4] + 0x4bdecfa9u, 11) + a;
			c = Utils.rotlFixed(c + ((d ^ a ^ b)) + m_data[7] + 0xf6bb4b60u, 16) + d;
			b = Utils.rotlFixed(b + ((c ^ d ^ a)) + m_data[10] + 0xbebfbc70u, 23) + c;
			a = Utils.rotlFixed(a + ((b ^ c ^ d)) + m_data[13] + 0x289b7ec6u, 4) + b;
			d = Utils.rotlFixed(d + ((a ^ b ^ c)) + m_data[0] + 0xeaa127fau, 11) + a;
			c = Utils.rotlFixed(c + ((d ^ a ^ b)) + m_data[3] + 0xd4ef3085u, 16) + d;
			b = Utils.rotlFixed(b + ((c ^ d ^ a)) + m_data[6] + 0x04881d05u, 23) + c;
			a = Utils.rotlFixed(a + ((b ^ c ^ d)) + m_data[9] + 0xd9d4d039u, 4) + b;
			d = Utils.rotlFixed(d + ((a ^ b ^ c)) + m_data[12] + 0xe6db99e5u, 11) + a;
			c = Utils.rotlFixed(c + ((d ^ a ^ b)) + m_data[15] + 0x1fa27cf8u, 16) + d;
			b = Utils.rotlFixed(b + ((c ^ d ^ a)) + m_data[2] + 0xc4ac5665u, 23) + c;
			// Round 4 uses c ^ (b | ~d); for example, b=0, c=1, d=1 gives 1 ^ 0 = 1. Step k reads
			// word 7k mod 16, so k=3 gives 21 mod 16 = 5. The rotations are 6, 10, 15 and 21.
			a = Utils.rotlFixed(a + ((c ^ (b | ~d))) + m_data[0] + 0xf4292244u, 6) + b;
			d = Utils.rotlFixed(d + ((b ^ (a | ~c))) + m_data[7] + 0x432aff97u, 10) + a;
			c = Utils.rotlFixed(c + ((a ^ (d | ~b))) + m_data[14] + 0xab9423a7u, 15) + d;
			b = Utils.rotlFixed(b + ((d ^ (c | ~a))) + m_data[5] + 0xfc93a039u, 21) + c;
			a = Utils.rotlFixed(a + ((c ^ (b | ~d))) + m_data[12] + 0x655b59c3u, 6) + b;
			d = Utils.rotlFixed(d + ((b ^ (a | ~c))) + m_data[3] + 0x8f0ccc92u, 10) + a;
			c = Utils.rotlFixed(c + ((a ^ (d | ~b))) + m_data[10] + 0xffeff47du, 15) + d;
			b = Utils.rotlFixed(b + ((d ^ (c | ~a))) + m_data[1] + 0x85845dd1u, 21) + c;
			a = Utils.rotlFixed(a + ((c ^ (b | ~d))) + m_data[8] + 0x6fa87e4fu, 6) + b;
			d = Utils.rotlFixed(d + ((b ^ (a | ~c))) + m_data[15] + 0xfe2ce6e0u, 10) + a;
			c = Utils.rotlFixed(c + ((a ^ (d | ~b))) + m_data[6] + 0xa3014314u, 15) + d;
			b = Utils.rotlFixed(b + ((d ^ (c | ~a))) + m_data[13] + 0x4e0811a1u, 21) + c;
			a = Utils.rotlFixed(a + ((c ^ (b | ~d))) + m_data[4] + 0xf7537e82u, 6) + b;
			d = Utils.rotlFixed(d + ((b ^ (a | ~c))) + m_data[11] + 0xbd3af235u, 10) + a;
			c = Utils.rotlFixed(c + ((a ^ (d | ~b))) + m_data[2] + 0x2ad7d2bbu, 15) + d;
			b = Utils.rotlFixed(b + ((d ^ (c | ~a))) + m_data[9] + 0xeb86d391u, 21) + c;
			// The feed-forward additions wrap modulo 2^32 in C#'s default unchecked arithmetic.
			// Without them, the block's starting chaining values would not be folded back into the
			// result.
			m_digest[0] += a;
			m_digest[1] += b;
			m_digest[2] += c;
			m_digest[3] += d;
		}
	}
}
