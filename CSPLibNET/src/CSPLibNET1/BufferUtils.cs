/*
 * Multi-word unsigned arithmetic and bit-vector helpers on UInt32 arrays stored least significant
 * word first. They cover addition, subtraction, shifted subtraction and comparison, schoolbook
 * multiplication, plain and shifted XOR, and byte access inside words. Word counts are passed in
 * and never checked against array lengths, so the caller must size every array. The add routines
 * return a final carry of 0 or 1, and the subtract routines return a final borrow of 0xFFFFFFFF,
 * or 0 when there is none. The shifted routines use the source shifted left by 0..31 bits and
 * truncated to dwords words.
 */
using System;

namespace CSPLibNET1 {
    public class BufferUtils
    {
//=============================================================================
// X+:Y
//=============================================================================
    public static UInt32 add(UInt32[] source, UInt32[] dest, UInt32 dwords)
    {
        // Adds source into dest in place. Each 64-bit sum is at most 2*(2^32-1)+1, so the carry
        // after the shift is only 0 or 1. Example: 0xFFFFFFFF + 0x00000001 leaves 0 in dest and
        // carries 1 into the next word.
        UInt64 carry = 0;

        for (UInt32 i = 0; i < dwords; i++) {
            UInt64 temp = (UInt64) source[i] + dest[i] + carry;
            dest[i] = (UInt32) temp;
            carry = temp >> 32;
            }

        return (UInt32) carry;
    }

//=============================================================================
// X+Y = A
//=============================================================================
public static UInt32 add(UInt32[] a, UInt32[] b, UInt32[] x, UInt32 na, UInt32 nb)
{
// Writes a+b into x. The first nb words add both operands, and the words up to na only carry
// through a. So a must be the longer operand (na >= nb) and x must hold na words. The final carry
// is returned, not stored in x.
UInt32 c = 0; 
UInt64 uv; 
UInt32 i;
  for (i=0; i<nb; i++) { 
    UInt64 _b = (UInt64)(b[i]);
    UInt64 _a = (UInt64)(a[i]);
    uv = ( _a + _b + (UInt64)(c) );
              x[i] = (UInt32)(uv);
              c = (UInt32)(uv >> 32);
  } /* finish extending carry bits */
  for (;i<na;i++) { 
    UInt64 int64a = (UInt64)(a[i]);
    uv = ( int64a + (UInt64)(c) );
              x[i] = (UInt32)(uv);
              c = (UInt32)(uv >> 32);
  }
  return(c);
}

//=============================================================================
// X-Y = A
//=============================================================================
  public static UInt32 sub(UInt32[] a, UInt32[] b, UInt32[] x, UInt32 na, UInt32 nb)
  {
    // The borrow is kept signed, as 0 or -1. Adding (UInt64)(-1) subtracts one modulo 2^64. When a
    // word underflows, the upper half of uv becomes 0xFFFFFFFF, and the Int32 cast turns it back
    // into -1. Example: a=0, b=1, c=0 gives uv=0xFFFFFFFFFFFFFFFF, x=0xFFFFFFFF and c=-1.
    Int32 c = 0; 
    UInt64 uv; 
    UInt32 i;
    for (i=0; i<nb; i++)
    { 
      UInt64 _b = (UInt64)(b[i]);
      UInt64 _a = (UInt64)(a[i]);
      uv = ( _a - _b + (UInt64)(c) );
      x[i] = (UInt32)(uv);
      c = (Int32)(uv >> 32);
     } /* finish extending carry bits */
    // The remaining words of a only absorb the borrow. A zero word with c=-1 wraps and passes the
    // borrow on, while any nonzero word stops it.
    for (;i<na;i++)
    { 
      UInt64 int64a = (UInt64)(a[i]);
      uv = ( int64a + (UInt64)(c) );
      x[i] = (UInt32)(uv);
      c = (Int32)(uv >> 32);
    }
    // Returns 0xFFFFFFFF when a was smaller than b overall, otherwise 0.
    return (UInt32)(c);
  }

//=============================================================================
// X=X<<1
//=============================================================================
    public static void shl(UInt32[] dest, UInt32 dwords)
    {
        // Walks from the top word down so each word still reads its unshifted lower neighbour. The
        // top bit of each word moves into bit 0 of the word above, and the top bit of the last
        // word is lost. dwords must be at least 1, because dwords-1 wraps for 0.
        for (UInt32 i = dwords-1; i!=0; i--)
            dest[i] = (UInt32)( (dest[i] << 1) | (dest[i-1] >> 31) );
        dest[0] <<= 1;
    }

//=============================================================================
// X-(Y<<shift) = X
//=============================================================================
public static UInt32 subShl(UInt32[] source, UInt32[] dest, UInt32 destOffset, UInt32 shift,
                     UInt32 dwords)
{
    // Subtracts source shifted left by shift bits (0..31) from the dwords words of dest starting
    // at destOffset. temp lies in -(2^32)..2^32-1, so the arithmetic shift gives a borrow of 0 or
    // -1, returned as 0 or 0xFFFFFFFF. Bits shifted out of source's top word are not subtracted.
    Int64 carry = 0;
    UInt32 i;
    
    // handle the cases where shift is 0 separately for speed
    if (shift == 0)
    {
        // This path is also required, not only faster: C# masks a UInt32 shift count to its low 5
        // bits. So source[i-1] >> (32-0) in the general loop would act as >> 0.
        for (i = 0; i < dwords; i++)
        {
            Int64 temp = (dest[i+destOffset] & 0xffffffffL) - (source[i] & 0xffffffffL) + carry;
            dest[i+destOffset] = (UInt32)temp;
            carry = temp >> 32;
        }
    }
    else
    {
        UInt32 prod = source[0] << (Int32)shift;
        Int64 temp = ((dest[destOffset] & 0xffffffffL) - (prod & 0xffffffffL) + carry);
        dest[destOffset] = (UInt32)temp;
        carry = temp >> 32;
        
        for (i = 1; i < dwords; i++)
        {
            // Each shifted word joins the high bits of the lower source word with the low bits of
            // this one. With shift=4, source[0]=0xF0000000 and source[1]=0x1 give 0x1F.
            prod = (UInt32)(source[i-1] >> (Int32)(32-shift) | source[i] << (Int32)shift);
            temp = (dest[i+destOffset] & 0xffffffffL) - (prod & 0xffffffffL) + carry;
            dest[i+destOffset] = (UInt32)temp;
            carry = temp >> 32; // arithmetic shift preserves sign
        }
    }
    return (UInt32)carry;
}

public static UInt32 subShl(UInt32[] source, UInt32[] dest, UInt32 shift,
                     UInt32 dwords)
{
    return subShl(source, dest, 0, shift, dwords);
}

//=============================================================================

    public static Int32 /* 1 if source greater, 0 if equal, -1 if dest greater */
cmpShl(UInt32[] source, UInt32[] dest, UInt32 destOffset, UInt32 shift, UInt32 dwords)
{
    // Compares source shifted left by shift bits, truncated to dwords words as in subShl, against
    // the dest window. It goes from the most significant word down, and the first differing word
    // decides, compared unsigned.
    if (shift == 0)
    {
        for (Int64 i = (Int64)dwords-1; i >= 0; i--)
            if (source[i] != dest[i + destOffset])
                return (UInt32)(source[i]) > (UInt32)(dest[i + destOffset]) ? 1 : -1;
        return 0;
    }

    UInt32 temp; 

    // The zero-shift case is split off for the same shift-count masking reason as in subShl. Word
    // 0 is handled after the loop because it has no lower neighbour. This path needs dwords >= 1.
    for (UInt32 i = dwords-1; i != 0; i--)
    {
        temp = (UInt32)(source[i-1] >> (Int32)(32-shift) | source[i] << (Int32)shift);
        if (temp != dest[i + destOffset])
            return (UInt32)(temp) > (UInt32)(dest[i + destOffset]) ? 1 : -1;
    }
    temp = source[0] << (Int32)shift;
    if (temp != dest[destOffset])
        return (UInt32)(temp) > (UInt32)(dest[destOffset]) ? 1 : -1;

    return 0;
}

    public static Int32 /* 1 if source greater, 0 if equal, -1 if dest greater */
cmpShl(UInt32[] source, UInt32[] dest, UInt32 shift, UInt32 dwords)
{
    return cmpShl(source, dest, 0, shift, dwords);
}


//=============================================================================
// XY = C
//=============================================================================
    public static void mul(UInt32[] a, UInt32[] b, UInt32[] c, UInt32 na, UInt32 nb)
    {
        UInt32 i, j;

        // c must hold na+nb words and must not share storage with a or b, since it is cleared
        // before they are read.
        for (i = 0; i < na+nb; i++)
            c[i] = 0;

        UInt32 k;

        for (i = 0; i < na; i++)
        {
            UInt64 carry = 0;
            k = i;
            for (j = 0; j < nb; j++, k++)
            {
                // The largest possible value is (2^32-1)^2 + 2*(2^32-1) = 2^64-1, so product plus
                // carry plus the existing word never overflows UInt64.
                UInt64 temp = (UInt64)(a[i]) * (UInt64)(b[j]) 
                              + carry + (UInt64)(c[k]);
            carry = temp >> 32;
            c[k] = (UInt32)(temp);
            }
            // Plain assignment is correct here because earlier rows write at most word i+nb-1.
            c[k] = (UInt32)(carry);
        }
    }




//=============================================================================
// X=X^Y
// x: source
// y: dest
//=============================================================================
    public static void xor(UInt32[] source, UInt32[] dest, UInt32 dwords)
    {
        for (UInt32 i = 0; i < dwords; i++)
            dest[i] ^= source[i];
    }

//=============================================================================
// X=(X^(Y^destOfset))
// x: source
// y: dest
//=============================================================================
    public static void xor(UInt32[] source, UInt32[] dest, UInt32 destOffset,
                    UInt32 dwords)
    {
    // Only words destOffset..destOffset+dwords-1 of dest change.
    for (UInt32 i = 0; i < dwords; i++)
        dest[i+destOffset] ^= source[i];
    }

//=============================================================================
// X=(X^Y)
// x: source1
// b: source2
//=============================================================================

    public static void xor(UInt32[] source, UInt32[] source2, UInt32[] dest,
                    UInt32 dwords)
    {
        // dest may be the same array as either source, because each word is read before it is
        // written.
        for (UInt32 i = 0; i < dwords; i++)
            dest[i] = source[i] ^ source2[i];
    }
//=============================================================================
// X=X^(Y<<shift)
// x: source
// y: destination
//=============================================================================
public static void xorShl(UInt32[] source, UInt32[] dest, UInt32 destOffset, UInt32 shift,
                   UInt32 dwords)
{
    // Shift 0 uses the unshifted XOR because of the 5-bit shift-count masking noted in subShl. In
    // both paths, bits shifted past the top word are dropped.
    if (shift == 0)
    {
        xor(source,dest,destOffset, dwords);
    }
    else
    {
        UInt32 temp;
        for (UInt32 i = 1; i < dwords; i++)
        {
            temp = (source[i-1] >> (Int32)(32-shift)) | (source[i] << (Int32)shift);
            dest[i+destOffset] ^= temp;
        }
        temp = source[0] << (Int32)shift;                    
        dest[destOffset] ^= temp;             
    }
}

public static void xorShl(UInt32[] source, UInt32[] dest, UInt32 shift,
                   UInt32 dwords)
{
    xorShl(source, dest, 0, shift, dwords);
}

//=============================================================================
// Buffer Utils for cipher
//=============================================================================

    public static void setBYTE(UInt32[] buf, UInt32 bytesIndex, Byte val)
    {
        // Bytes are little-endian within each word, so index 5 lands in word 1, bits 8..15.
        // Multiplication binds tighter than <<, so the mask is 0xFF shifted by 8*(index%4). The
        // old byte is cleared before the new one is OR-ed in.
        buf[bytesIndex / 4] &= ~( 0xFFu << (Int32)(bytesIndex % 4) * 8 );
        buf[bytesIndex / 4] |= ( (UInt32)(val) & 0xFF) << (Int32)(bytesIndex % 4) * 8;
    }

    public static Byte getBYTE(UInt32[] buf, UInt32 i)
    {
    // Reads with the same byte layout as setBYTE.
    return (Byte)( (buf[i / 4] >> (Int32)(i % 4) * 8) & 0xFF);
    }

//  clear #Length - #bits buffer
       public static void cutBuf(UInt32[] buf, UInt32 length, UInt32 leave_bits)
       {
       UInt32 i, j;
       // Keeps only the lowest leave_bits bits in little-endian byte order. Bytes from
       // ceil(leave_bits/8) up to length (a byte count) are zeroed, then the last kept byte is
       // masked. Example: leave_bits=12 clears bytes 2 onward, gives j=4, and ANDs byte 1 with
       // 0x0F. For multiples of 8, j is 0 and nothing is masked.
       for (i = (leave_bits + 7) / 8; i < length; i++)
         setBYTE(buf, i, 0);
       j= (Byte)(leave_bits % 8);
       if (j>0)
       {
         Byte b = getBYTE(buf, (leave_bits + 7) / 8 -1);
         b &= (Byte)((1<<(Int32)j) - 1);
         setBYTE(buf,(leave_bits + 7) / 8 -1,b);
           }
       }
//=============================================================================
// X+:Y
//=============================================================================

public static UInt32 AddBuf(UInt32[] a, UInt32[] b, UInt32[] x, UInt32 na, UInt32 nb)
{
  // Same computation as the five-argument add.
  UInt32 c = 0; UInt64 uv; int i;
  for (i=0; i<nb; i++) { 
    uv = ( (UInt64)(a[i]) + (UInt64)(b[i]) + (UInt64)(c) );
    x[i] = (UInt32)(uv);
    c = (UInt32)(uv >> 32);
  } /* finish extending carry bits */
  for (;i<na;i++) { 
    uv = ( (UInt64)(a[i]) + (UInt64)(c) );
    x[i] = (UInt32)(uv);
    c = (UInt32)(uv >> 32);
  }
  return(c);
}

//=============================================================================
// X-Y = A
//=============================================================================
public static UInt32 SubBuf(UInt32[] a, UInt32[] b, UInt32[] x, UInt32 na, UInt32 nb)
{
    // The borrow arrives as 0xFFFFFFFF rather than -1. It is read back as Int32 before being added
    // as a UInt64, so it subtracts 1 from the next word, as in sub.
    UInt32 c = 0; UInt64 uv; int i;
    for (i=0; i<nb; i++)
    { 
      uv = ( (UInt64)(a[i]) - (UInt64)(b[i]) + (UInt64)(Int32)(c) );
      x[i] = (UInt32)(uv);
      c = (UInt32)(uv >> 32);
    } /* finish extending carry bits */
    for (;i<na;i++)
    { 
      uv = ( (UInt64)(a[i]) + (UInt64)(Int32)(c) );
      x[i] = (UInt32)(uv);
      c = (UInt32)(uv >> 32);
    }
    // The final borrow comes back as 0xFFFFFFFF or 0.
    return(c);

}
    }
}
