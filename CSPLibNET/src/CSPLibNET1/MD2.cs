/*
 * Computes a 16-byte digest over 16-byte blocks, using one 64-entry work array as the whole state.
 * Entries 0 to 15 hold the running state, 16 to 31 the current block, 32 to 47 the state XOR the
 * block, and 48 to 63 a running checksum. update fills the block area and calls TransformBlock
 * each time 16 bytes are gathered. digest pads the input, hashes the checksum as one more block,
 * then resets.
 */
namespace CSPLibNET1 {
/// <summary>
/// Message digest algorithms:  MD2
/// </summary>
using System;

public class MD2 : MessageDigest
{
  private int m_length;
  private uint[] m_digest = new uint[64];
  private int m_digestSize = 16;

  private uint[] PI_SUBST = new uint[] {
     41,  46,  67, 201, 162, 216, 124,   1,  61,  54,  84, 161, 236, 240,   6,
     19,  98, 167,   5, 243, 192, 199, 115, 140, 152, 147,  43, 217, 188,  76,
    130, 202,  30, 155,  87,  60, 253, 212, 224,  22, 103,  66, 111,  24, 138,
     23, 229,  18, 190,  78, 196, 214, 218, 158, 222,  73, 160, 251, 245, 142,
    187,  47, 238, 122, 169, 104, 121, 145,  21, 178,   7,  63, 148, 194,  16,
    137,  11,  34,  95,  33, 128, 127,  93, 154,  90, 144,  50,  39,  53,  62,
    204, 231, 191, 247, 151,   3, 255,  25,  48, 179,  72, 165, 181, 209, 215,
     94, 146,  42, 172,  86, 170, 198,  79, 184,  56, 210, 150, 164, 125, 182,
    118, 252, 107, 226, 156, 116,   4, 241,  69, 157, 112,  89, 100, 113, 135,
     32, 134,  91, 207, 101, 230,  45, 168,   2,  27,  96,  37, 173, 174, 176,
    185, 246,  28,  70,  97, 105,  52,  64, 126,  15,  85,  71, 163,  35, 221,
     81, 175,  58, 195,  92, 249, 206, 186, 197, 234,  38,  44,  83,  13, 110,
    133,  40, 132,   9, 211, 223, 205, 244,  65, 129,  77,  82, 106, 220,  55,
    200, 108, 193, 171, 250,  36, 225, 123,   8,  12, 189, 177,  74, 120, 136,
    149, 139, 227,  99, 232, 109, 233, 203, 213, 254,  59,   0,  29,  57, 242,
    239, 183,  14, 102,  88, 208, 228, 166, 119, 114, 248, 235, 117,  75,  10,
     49,  68,  80, 180, 143, 237,  31,  26, 219, 153, 141,  51, 159,  17, 131,
     20
  };

  public MD2 ()
  {
  }
  public override void reset()
  {
    m_length = 0;
    Utils.arrayset(m_digest, 0, m_digest.Length, 0);
  }
  public override void update(byte[] input, int offset, int len)
  {
    while (len > 0)
    {
      // Takes only what fits in the current block: with 10 bytes buffered and len 20, 6 bytes
      // complete the block and the other 14 start the next one.
      int bytes2process = (len < (16 - m_length)) ? len : (16 - m_length);
      for (int i = 0; i < bytes2process; i++)
        m_digest[m_length + 16 + i] =
          Utils.byteToInt(input[offset + i]);
      offset += bytes2process;
      len -= bytes2process;
      m_length += bytes2process;
      if (m_length == 16)
      {
        TransformBlock();
        m_length = 0;
      }
    }
  }
  public override byte[] digest()
  {
    // Pads with n bytes of value n, where n is 1 to 16, so an empty partial block (m_length 0)
    // gets a full block of sixteen 16s.
    uint paddingBytes = (uint)(16 - m_length);
    Utils.arrayset(m_digest, 16 + m_length, (int)paddingBytes, paddingBytes);
    TransformBlock();
    // Copies the checksum into the block area so the final transform hashes it as one more block.
    Array.Copy(m_digest, 48, m_digest, 16, 16 );
    TransformBlock();

    byte[] digestBytes = new byte[m_digestSize];
    for (int i = 0; i < m_digestSize; i++ )
    {
      // Every entry holds a value from 0 to 255, so the cast loses nothing.
      digestBytes[i] = (byte)m_digest[i];
    }
    reset();
    return digestBytes;
  }

  public override int getDigestLength()
  {
    return m_digestSize;
  }

  public void TransformBlock()
  {
    uint t;
    for( uint j=0; j<16; j++ ){
      m_digest[(int)(j+32)] = m_digest[j+16] ^ m_digest[j];
    }
    // t starts as the last checksum byte, then chains through each checksum byte as it is updated.
    t=m_digest[48+15];

    for( uint j=0; j<16; j++ ){
      m_digest[48+j] = m_digest[48+j] ^ permut( m_digest[16+j]^t );
      t = m_digest[48+j];
    }

    t = 0;
    // Makes 18 passes over the 48 state entries; after each pass t grows by the pass number, and
    // permut reduces it mod 256.
    for( uint j=0; j<18; j++ ){
      for( uint k=0; k<48; k++ ) {
	m_digest[k] = m_digest[k] ^ permut( t );
	t=m_digest[k];
      }
      t = t + j;
    }
    return;
  }

  private uint permut( uint i )
  {
    return PI_SUBST[(int)(i%256)];
  }
}
}
