namespace CSPLibNET1 {
/// <summary>
/// Base Hasher. Iterative partially loop unrolled  hashers base
/// </summary>

public abstract class ItBaseHasher: MessageDigest
{
  /// <summary>
  /// The block size must be a power of two, because update and PadLastBlock use m_blockSize - 1 as
  /// a bit mask.
  /// </summary>
  protected int    m_blockSize;
  protected int    m_digestSize;
  protected uint[] m_data;
  protected uint[] m_digest;
  /// <summary>
  /// m_counter counts bits, not bytes. Shifting it right by 3 gives bytes, and masking that gives
  /// the fill position within the current block.
  /// </summary>
  protected ulong  m_counter; // count number of bits 

  public abstract void TransformBlock();

  public ItBaseHasher (int blockSize, int digestSize)
  {
    m_blockSize = blockSize;
    m_digestSize = digestSize;
    m_data = new uint[ m_blockSize / 4];
    m_digest = new uint[ m_digestSize / 4];
    // Subclasses set their initial chaining values by overriding reset. This call therefore runs
    // the override while the subclass constructor has not yet run.
    reset();
  }
 
  public override int getDigestLength() {return m_digestSize;}

  public override void reset()
  {
    m_counter=0;
    Utils.arrayset(m_data, 0, m_data.Length, 0);
  }
  public override void update(byte[] input, int offset, int len)
  {
    int i; // number of last byte in block
    int l;
    // i is the number of bytes already buffered. For example, after 70 bytes with 64-byte blocks,
    // i is 6.
    i = (int)((m_counter >> 3) & (ulong)(m_blockSize - 1));
    m_counter += (ulong)(len<<3);
    l = offset;
    // First finishes any partly filled block so that later copies start at offset 0.
    if (i != 0 )
    {
      if (i + len >= m_blockSize)
      { // completing block and (maybe) more
        Utils.bytearraycopy(input, l, m_data, i, m_blockSize - i);
        TransformBlock();
        l += m_blockSize - i;
        len -= m_blockSize - i;
        i = 0;
      }else
      { // just completing block
        Utils.bytearraycopy(input, l, m_data, i, len);
        return;
      }
    }
    // Here i is always 0: either no bytes were buffered, or the partial block was just completed.
    while (len >= m_blockSize)
    { // full blocks
      Utils.bytearraycopy(input, l, m_data, i, m_blockSize);
      TransformBlock();
      l += m_blockSize;
      len -= m_blockSize;
    }
    if (len > 0) // collecting block without transform
      Utils.bytearraycopy(input,l, m_data, 0, len);
    return;
  }
  /// <summary>
  /// The last block is laid out as the 0x80 marker, then zero bytes, then the 64-bit bit count in
  /// its final 8 bytes, low word first.
  /// </summary>
  public override byte[] digest()
  {
    PadLastBlock(m_blockSize - 8, 0x80);
    m_data[m_blockSize/4-2] = (uint)(m_counter & 0xffffffff);
    m_data[m_blockSize/4-1] = (uint)(m_counter >> 32);
    TransformBlock();
    byte [] result = Utils.toByteArray(m_digest);
    reset();
    return result;
  }

  /// <summary>
  /// Writes padFirst at the fill position, then zero-fills up to lastBlockSize. If the marker
  /// leaves fewer than 8 free bytes, the block is flushed and a second block is zeroed.
  /// </summary>
  protected void PadLastBlock(int lastBlockSize, byte padFirst )
  {
    int i = (int)((m_counter >> 3) & (ulong)(m_blockSize - 1));
    Utils.setByte(m_data, i++, padFirst);
    // For example, with 60 bytes buffered, the marker goes at 60. i becomes 61, which is past 56,
    // so the length needs an extra block.
    if (i > lastBlockSize)
    {  // No room for Length in this block. Process it and
      // pad with another one
      Utils.bytearrayset(m_data, i, 0, m_blockSize-i);
      TransformBlock();
      Utils.bytearrayset(m_data, 0, 0, lastBlockSize);
    } else // Pad block to lastBlockSize
      Utils.bytearrayset(m_data, i, 0, lastBlockSize-i);
  }
}
}
