/*
 * Reuses the SHA512 block handling with its own eight 64-bit starting values and a 48-byte output
 * length; init clears the counter and the buffer, and reset runs init again.
 */
namespace CSPLibNET2
{
	public class SHA384 : SHA512 {

      public SHA384() {
        init();
      }

      public override int getDigestLength() {
        return 48;
      }

      public override int getBlockSize() {
        return 128;
      }

      /// <summary>
      /// Writes into m_digest and m_data in place, without creating new arrays.
      /// </summary>
      protected void init() {
        m_counter   = 0;
        m_digest[0] = 0xcbbb9d5dc1059ed8UL;
        m_digest[1] = 0x629a292a367cd507UL;
        m_digest[2] = 0x9159015a3070dd17UL;
        m_digest[3] = 0x152fecd8f70e5939UL;
        m_digest[4] = 0x67332667ffc00b31UL;
        m_digest[5] = 0x8eb44a8768581511UL;
        m_digest[6] = 0xdb0c2e0d64f98fa7UL;
        m_digest[7] = 0x47b5481dbefa4fa4UL;
        Utils.arrayset(m_data, 0, m_data.Length, 0UL);
      }

      public override void reset() {
        init();
      }
	}
}
