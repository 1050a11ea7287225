using System;
using System.Text;

namespace CSPLibNET2 {

/// <summary>
/// Bit string type, unlike all the other string types it's measured in bits, not 
/// bytes.  It always prints itself this way to maintain assembler/disassembler 
/// equivalency
/// </summary>
public class BitString : AnyToken {
  /// <summary>
  /// Bit 3 is passed to IN() here; every other setting of this type comes from AnyToken.
  /// </summary>
  public BitString():base() { IN(3); }

  public override object Clone() { return new BitString(); }

  public override void PrintBody(StringBuilder buf, String indent) {
    // An unused count above 7 cannot fit in the last octet, so it is reported inline and forced to
    // 0 before the branch below reads it.
    if (unused >  7) {
      buf.Append("Error: BitString unused bits >7 :"+unused+" (set to 0)");
      unused = 0;
    }

    if (unused==0) {
      buf.Append("#"); // like ISO 8824, instead of 0x08 0xF0
      buf.Append(Codec.toHexString(value));
    } else {
      int i = 0;
      // Every octet except the last prints all 8 bits, most significant first.
      for (;i<value.Length-1; i++) {
	for (int j=0; j<8; j++)
	  buf.Append(((value[i]<<j & 0x80)!=0)?'1':'0');
      }
      // Skips the last-octet step on an empty value, where value[i] would be out of range.
      if (value.Length!=0) {
	// The last octet drops its low 'unused' bits; for unused=3 it prints only its top 5 bits.
	for (int j=0; j<8-unused; j++)
	  buf.Append(((value[i]<<j & 0x80)!=0)?'1':'0');
      }
    }
  }

} // BitString
} // namespace
