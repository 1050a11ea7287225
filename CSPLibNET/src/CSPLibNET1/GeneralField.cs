using System;

namespace CSPLibNET1
{
    public class GeneralField
    {
        protected uint degree = 0;
        protected uint dwords = 0;  // number of 32-bit words needed to contain the bits
        protected uint words = 0;  // number of 16-bit words needed to contain the bits
        protected uint bytes = 0;  // number of 8-bit words needed to contain the bits
        protected uint BBdwords = 0;  // BinaryBuffer 32-bit words needed to contain the bits
        protected uint hidword = 0;  // the top 32-bit word that contains the bits
        protected uint hibit = 0;  // the pos of the top bit in the top 32-bit word

        public GeneralField()
        {
        }


        /// <summary>
        /// Example for m = 163: dwords 6, words 11, bytes 21, BBdwords 12, hidword 5, hibit 2. m
        /// must be at least 1, or hidword wraps around.
        /// </summary>
        public GeneralField(uint m)
        {
            // the arbitrary extension degree
            degree = m;
            dwords = (m + 31) / 32;
            words = (m + 15) / 16;
            bytes = (m + 7) / 8;
            // Buffers are twice the field size so they can hold an unreduced product of two
            // elements.
            BBdwords = dwords * 2;
            hidword = dwords - 1;
            hibit = (m - 1) % 32;
        }


        public uint deg()
        {
            // return the extension degree
            return degree;
        }


        // clear a binary buffer
        protected void clear(BinaryBuffer x)
        {
            x.clear(0, BBdwords);
        }


        protected void copy(BinaryBuffer src, BinaryBuffer dest)
        {
            System.Array.Copy(src.data, 0, dest.data, 0, System.Convert.ToInt32(BBdwords));
        }


        public bool isEqual(BinaryBuffer src, BinaryBuffer dest)
        {
            return src.equals(dest, BBdwords);
        }


        /*
         ----------
        INT methods
         ----------
        */

        protected uint bits(BinaryBuffer x)
        {
            // Returns the bitlength of x
            for (int i = (int)dwords * 2 - 1; i >= 0; i--)
                if (x.data[i] != 0)
                {
                    // j is the 1-based position of the bit, so the value 1 has length 1 and zero
                    // has length 0.
                    for (uint j = 32, mask = 0x80000000; mask != 0; mask >>= 1, j--)
                        if ((mask & x.data[i]) != 0)
                            return (uint)(i * 32) + j;
                }

            return 0;
        }

        protected bool isZero(BinaryBuffer x)
        {
            for (uint i = 0; i < dwords * 2; i++)
                if (x.data[i] != 0) return false;

            return true;
        }


        protected void intAdd(BinaryBuffer a, BinaryBuffer x)
        {
            // x := x + a
            BufferUtils.add(a.data, x.data, dwords * 2);
        }


        protected uint intSub(BinaryBuffer a, BinaryBuffer x)
        {
            // x - a = x - a
            return BufferUtils.subShl(a.data, x.data, 0, dwords * 2);
        }


        protected void intMul(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x)
        {
            // gets product of a times b and saves it in x
            // a,b - operands of dWords length
            // x - result of length 2*dWords
            // We rely on the BufferUtils to do the work.
            clear(x);
            // The product spans up to 2*dwords words, so the whole buffer is cleared first.
            BufferUtils.mul(a.data, b.data, x.data, dwords, dwords);
        }


        protected void intMul(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x,
                         uint abits, uint bbits)
        {
            // gets product of a times b and saves it in x
            // a,b - operands of dWords length
            // x - result of length 2*dWords
            // We rely on the BufferUtils to do the work.
            clear(x);
            // Operand lengths are rounded up from bit counts, so only occupied words are
            // multiplied.
            BufferUtils.mul(a.data, b.data, x.data, (abits + 31) / 32, (bbits + 31) / 32);
        }

        /// <summary>
        /// a is reduced in place to the remainder, and the quotient bits go to r. The return value
        /// is the remainder's bit length; if abits &lt; bbits, a is left unchanged.
        /// </summary>
        protected uint intDiv(BinaryBuffer a, BinaryBuffer b, BinaryBuffer r, uint abits, uint bbits)
        {
            clear(r);

            BinaryBuffer ax2expi = new BinaryBuffer();
            copy(b, ax2expi);
            if (abits < bbits) return abits;

            uint j = abits - bbits;
            uint wordlength = (bbits + 31) / 32 + 1;

            // i is unsigned, so the loop stops when i wraps past zero after the i = 0 step.
            for (uint i = j; i != 0xffffffff; i--)
            {
                abits--;
                uint wordind = i / 32;
                uint bitind = i % 32;
                int bs = BufferUtils.cmpShl(ax2expi.data, a.data, wordind, bitind, wordlength);

                // The shifted divisor is subtracted only when it does not exceed a.
                if (bs > 0) continue;

                BufferUtils.subShl(ax2expi.data, a.data, wordind, bitind, wordlength);
                r.data[wordind] |= (uint)(1 << (int)bitind);
            }

            while (abits != 0xffffffff && ((a.data[abits / 32]) >> ((int)(abits % 32)) & 1) == 0)
                abits--;
            // Turns the top set bit index into a length; a zero remainder wraps to 0xffffffff and
            // returns 0.
            abits++;
            return abits;
        }


        public byte[] toByteArray(BinaryBuffer buf)
        {
            byte[] barr = new byte[bytes];
            // Only the bytes that can hold field bits are kept.
            System.Array.Copy(buf.toByteArray(), 0, barr, 0, System.Convert.ToInt32(bytes));
            return barr;
        }
    }
}
