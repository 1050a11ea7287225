/*
 * Computes a 16-byte digest from 64-byte blocks on top of ItBaseHasher, which buffers input,
 * counts bits, pads, and calls TransformBlock for each full block. reset clears the base state and
 * loads four fixed chaining words. The base constructor calls reset, so this override already runs
 * at construction. TransformBlock mixes the 16 words of m_data into those four words in three
 * rounds of 16 steps, then adds the results back.
 */
namespace CSPLibNET1 {
/// <summary>
/// MD4 hasher implementation
/// </summary>



public class MD4: ItBaseHasher
{
  public MD4 (): base (64, 16) //blockSize - 64, digestSize - 16
  {
  }
  public override void reset()
  {
    base .reset();
    m_digest [0] = (uint)(0x67452301);
    m_digest [1] = (uint)(0xefcdab89);
    m_digest [2] = (uint)(0x98badcfe);
    m_digest [3] = (uint)(0x10325476);
  }
  public override void TransformBlock()
  {
    // Works on copies, so the chaining words in m_digest stay untouched until the additions at the
    // end.
    uint a = m_digest [0];
    uint b = m_digest [1];
    uint c = m_digest [2];
    uint d = m_digest [3];
      // i indexes m_data; it restarts at 0 at the top of each round and is stepped differently in
      // each round.
      int i;

                   {i = 0; a = Utils.rotlFixed(a +                (d ^ (b&(c^d))) + m_data[i + 0] ,  3);
    // Round one takes words 0 to 15 in order. d ^ (b & (c ^ d)) picks the bit of c where b has a 1
    // and the bit of d where b has a 0, and the amounts passed to rotlFixed repeat 3, 7, 11, 19.
    i++; d = Utils.rotlFixed(d +                (c ^ (a&(b^c))) + m_data[i + 0] ,  7);
    i++; c = Utils.rotlFixed(c +                (b ^ (d&(a^b))) + m_data[i + 0] , 11);
    i++; b = Utils.rotlFixed(b +                (a ^ (c&(d^a))) + m_data[i + 0] , 19);

    i++; a = Utils.rotlFixed(a +                (d ^ (b&(c^d))) + m_data[i + 0] ,  3);
    i++; d = Utils.rotlFixed(d +                (c ^ (a&(b^c))) + m_data[i + 0] ,  7);
    i++; c = Utils.rotlFixed(c +                (b ^ (d&(a^b))) + m_data[i + 0] , 11);
    i++; b = Utils.rotlFixed(b +                (a ^ (c&(d^a))) + m_data[i + 0] , 19);

    i++; a = Utils.rotlFixed(a +                (d ^ (b&(c^d))) + m_data[i + 0] ,  3);
    i++; d = Utils.rotlFixed(d +                (c ^ (a&(b^c))) + m_data[i + 0] ,  7);
    i++; c = Utils.rotlFixed(c +                (b ^ (d&(a^b))) + m_data[i + 0] , 11);
    i++; b = Utils.rotlFixed(b +                (a ^ (c&(d^a))) + m_data[i + 0] , 19);

    i++; a = Utils.rotlFixed(a +                (d ^ (b&(c^d))) + m_data[i + 0] ,  3);
    i++; d = Utils.rotlFixed(d +                (c ^ (a&(b^c))) + m_data[i + 0] ,  7);
    i++; c = Utils.rotlFixed(c +                (b ^ (d&(a^b))) + m_data[i + 0] , 11);
    i++; b = Utils.rotlFixed(b +                (a ^ (c&(d^a))) + m_data[i + 0] , 19);
  }

                   {i = 0; a = Utils.rotlFixed(a + ((b&c)|(b&d)|(c&d)) + m_data[i + 0] + (uint)(0x5A827999) ,  3);
         // Round two reads by columns: i stays fixed within a group of four steps while offsets 0,
         // 4, 8 and 12 are added, giving the order 0, 4, 8, 12, 1, 5, 9, 13 and so on. Each step
         // adds the majority of the other three words and a constant.
         d = Utils.rotlFixed(d + ((a&b)|(a&c)|(b&c)) + m_data[i + 4] + (uint)(0x5A827999) ,  5);
         c = Utils.rotlFixed(c + ((d&a)|(d&b)|(a&b)) + m_data[i + 8] + (uint)(0x5A827999) ,  9);
         b = Utils.rotlFixed(b + ((c&d)|(c&a)|(d&a)) + m_data[i + 12] + (uint)(0x5A827999) ,  13);

    i++; a = Utils.rotlFixed(a + ((b&c)|(b&d)|(c&d)) + m_data[i + 0] + (uint)(0x5A827999) ,  3);
         d = Utils.rotlFixed(d + ((a&b)|(a&c)|(b&c)) + m_data[i + 4] + (uint)(0x5A827999) ,  5);
         c = Utils.rotlFixed(c + ((d&a)|(d&b)|(a&b)) + m_data[i + 8] + (uint)(0x5A827999) ,  9);
         b = Utils.rotlFixed(b + ((c&d)|(c&a)|(d&a)) + m_data[i + 12] + (uint)(0x5A827999) ,  13);

    i++; a = Utils.rotlFixed(a + ((b&c)|(b&d)|(c&d)) + m_data[i + 0] + (uint)(0x5A827999) ,  3);
         d = Utils.rotlFixed(d + ((a&b)|(a&c)|(b&c)) + m_data[i + 4] + (uint)(0x5A827999) ,  5);
         c = Utils.rotlFixed(c + ((d&a)|(d&b)|(a&b)) + m_data[i + 8] + (uint)(0x5A827999) ,  9);
         b = Utils.rotlFixed(b + ((c&d)|(c&a)|(d&a)) + m_data[i + 12] + (uint)(0x5A827999) ,  13);

    i++; a = Utils.rotlFixed(a + ((b&c)|(b&d)|(c&d)) + m_data[i + 0] + (uint)(0x5A827999) ,  3);
         d = Utils.rotlFixed(d + ((a&b)|(a&c)|(b&c)) + m_data[i + 4] + (uint)(0x5A827999) ,  5);
         c = Utils.rotlFixed(c + ((d&a)|(d&b)|(a&b)) + m_data[i + 8] + (uint)(0x5A827999) ,  9);
         b = Utils.rotlFixed(b + ((c&d)|(c&a)|(d&a)) + m_data[i + 12] + (uint)(0x5A827999) ,  13);
  }

                   {i = 0; a = Utils.rotlFixed(a + (b ^ c ^ d) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  3);
    // Round three steps i by +8, -4, +8 within a group and by -10, -13 or -10 between groups. This
    // gives the order 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15, and each step adds the
    // XOR of the other three words.
    i += 8; d = Utils.rotlFixed(d + (a ^ b ^ c) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  9);
    i -= 4; c = Utils.rotlFixed(c + (d ^ a ^ b) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  11);
    i += 8; b = Utils.rotlFixed(b + (c ^ d ^ a) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  15);

    i -= 10; a = Utils.rotlFixed(a + (b ^ c ^ d) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  3);
    i += 8; d = Utils.rotlFixed(d + (a ^ b ^ c) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  9);
    i -= 4; c = Utils.rotlFixed(c + (d ^ a ^ b) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  11);
    i += 8; b = Utils.rotlFixed(b + (c ^ d ^ a) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  15);

    i -= 13; a = Utils.rotlFixed(a + (b ^ c ^ d) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  3);
    i += 8; d = Utils.rotlFixed(d + (a ^ b ^ c) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  9);
    i -= 4; c = Utils.rotlFixed(c + (d ^ a ^ b) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  11);
    i += 8; b = Utils.rotlFixed(b + (c ^ d ^ a) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  15);

    i -= 10; a = Utils.rotlFixed(a + (b ^ c ^ d) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  3);
    i += 8; d = Utils.rotlFixed(d + (a ^ b ^ c) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  9);
    i -= 4; c = Utils.rotlFixed(c + (d ^ a ^ b) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  11);
    i += 8; b = Utils.rotlFixed(b + (c ^ d ^ a) + m_data[i + 0] + (uint)(0x6ED9EBA1) ,  15);
  }

    // Adding the round results to the saved chaining words carries state from one block to the
    // next; uint addition wraps modulo 2^32.
    m_digest [0] += a;
    m_digest [1] += b;
    m_digest [2] += c;
    m_digest [3] += d;
  }

}
}
