/*
 * Holds a fixed-size little-endian buffer of 32-bit words that is loaded from bytes, from a string
 * parsed by Utils.load, or from another buffer, and is read or written by byte, 16-bit word or
 * 32-bit dword index. Byte index i lives in data[i/4] at bit 8*(i%4). Word index i is the low half
 * of data[i/2] when i is even and the high half when i is odd. The unaligned dword accessors join
 * two adjacent 16-bit words, so callers can work at word offsets.
 */
using System;

namespace CSPLibNET2 {
  public class BinaryBuffer {
    public uint[] data = new uint[dataLengthDef];
    private static uint MAX_GF=1213;
    /// <summary>
    /// Sized from MAX_GF: ((1213+31)/32 + 1) * 2 = (38 + 1) * 2 = 78 words, or 312 bytes, and every
    /// instance allocates this many.
    /// </summary>
    public static uint dataLengthDef = ((MAX_GF + 31)/32 + 1) * 2;

    public BinaryBuffer() {}
    public BinaryBuffer(BinaryBuffer bb) { 
      Array.Copy(bb.data, 0, data, 0, bb.data.Length); 
    }		
    public BinaryBuffer(uint[] src) { Array.Copy(src,0,data,0,src.Length); }
    public BinaryBuffer(byte[] src) {
      setFromByteArray(src, 0, (uint)src.Length);
    }
    public BinaryBuffer(byte[] src, uint offset, uint length) {
      setFromByteArray(src,offset,length);
    }
    public BinaryBuffer(string s) {
      byte[] b = Utils.load(s);
      setFromByteArray(b,0,(uint)b.Length );
    }
    public void setFromByteArray(byte[] src, uint offset, uint length) {
      uint lim = offset + length;
      if (src.Length < lim) lim = (uint)src.Length;
      // Packs bytes little-endian, four per word, so bytes 01 02 03 04 05 give data[0]=0x04030201
      // and data[1]=0x05. Words past the input are zeroed, and bytes beyond 312 are ignored.
      for (uint k = 0, j = offset; k < data.Length; k++) {
	data[k] = 0;
	for (int n = 0; n<4 && j < lim; j++,n++) data[k] += Utils.byteToUInt(src[j])<<(8*n);
      }
    }
    public byte[] toByteArray() {
      byte[] tmp = new byte[data.Length*4];
      for (uint i=0;i<data.Length;i++) {
	for (int j=0;j<4;j++) tmp[i*4 + j] = (byte)((data[i]>>(8*j)) & 0xFF); 
      }
      return tmp;
    }

    // clear the buffer with 0's
    public void clear(uint offset, uint length) { 
      for (uint i=0;i<length;i++) data[i+offset]=0;
    }
    public void clear() { clear(0,(uint)data.Length);}

    public void copy(BinaryBuffer src, uint offset, int length) { 
      // Reads src at the same positions it writes, so offset applies to both buffers.
      for (int i=0;i<length;i++) data[i+offset]=src.data[i+offset];
    }
    public bool equals(BinaryBuffer bb, uint length) {
      // Compares only the first length words, so buffers that differ later still count as equal.
      for (uint i=0;i<length;i++) if ( data[i] != bb.data[i] ) return false;
      return true;
    }
    public bool equals(BinaryBuffer bb) { return equals(bb,(uint)data.Length); }
    // Methods to get and set bytes, words and dwords resply
    public void setBYTE(int i, byte  v) { 
      if ( i<0 || i >= data.Length*4 ) throw new CryptoLibException("BinaryBuffer::setByte::Out of range ["+i+"]");
      data[i/4] &= ~( 0xFFu<<((i%4)*8) );
      data[i/4] |= (( (uint)v & 0xFF )<<((i%4)*8) );
    }
    public byte getBYTE(int i) {
      if (i<0 || i >= data.Length*4 ) throw new CryptoLibException("BinaryBuffer::getByte::Out of range "+i);
      return (byte)((data[i/4]>>((i%4)*8)) & 0xFF);
    }
    public void setWORD(int i, ushort v) {
      if ( i<0 || i >= data.Length*2 ) throw new CryptoLibException("BinaryBuffer::setWord::Out of range ["+i+"]");
      // An odd index replaces the high 16 bits and an even one the low 16 bits, leaving the other
      // half as it was.
      if ((i&1)==1) data[i/2] = (((uint)v) << 16) | (data[i/2] & 0xFFFF); else data[i/2] = v + (data[i/2] & 0xFFFF0000);
    }
    public ushort getWORD(int i) { 
      if ( i<0 || i >= data.Length*2 ) throw new CryptoLibException("BinaryBuffer::getWord::Out of range ["+i+"]");
      if ((i&1)==1) return (ushort)(data[i/2]>>16); else return (ushort)(data[i/2] & 0xFFFF);
    }
    public void setDWORD(int i, int val) { 
      if ( i<0 || i >= data.Length ) throw new CryptoLibException("BinaryBuffer::setDword::Out of range ["+i+"]");
      data[i]=(uint)val; 
    }
    public uint getDWORD(int i) {
      if ( i<0 || i >= data.Length ) throw new CryptoLibException("BinaryBuffer::getDword::Out of range ["+i+"]");
      return data[i];
    }
  
    // Methods to work with dword from word aligments (unaligned dwords) 
    // Used by the Reduction procedures
    public uint getDwordfromWordIndex(int i)  {
      // Index -1 returns word 0 in the upper half with zeros below. An odd i takes its low half
      // from the top of data[i/2] and its high half from the bottom of data[i/2+1].
      if (i==-1) return (data[0] & 0xFFFF) << 16;
      else if ((i&1)!=0) return ((data[i/2+1] & 0xFFFF) << 16) | (data[i/2] >> 16);
      else return data[i/2];
    }
    public void setDwordfromWordIndex(int i, uint v) {
      // Writes the halves that getDwordfromWordIndex reads, so reading back the same odd or even
      // index returns v. For -1, only the upper half of v is stored.
      if (i==-1) { data[0] &= 0xFFFF0000;data[0] |= (v >> 16) & 0xFFFF; }
      else if ((i&1)!=0) {
	data[i/2+1] &= 0xFFFF0000; data[i/2+1] |= (v >> 16) & 0xFFFF;
	data[i/2] &= 0xFFFF; data[i/2] |= (v << 16);
      }		
      else data[i/2]=v;
    }
  }
} // namespace
