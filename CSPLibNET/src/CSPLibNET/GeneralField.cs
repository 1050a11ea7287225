/*
 * Holds the size of a degree-m field in dwords, words and bytes, and gives buffer helpers that
 * span 2·dwords dwords so unreduced double-length values fit. Beside them are multi-precision
 * integer add, subtract, multiply and long division built on BufferUtils, and conversion of a
 * buffer to its first bytes bytes.
 */
namespace CSPLibNET
{
    public class GeneralField
    {
        protected internal int degree;
        protected internal int dwords;
        protected internal int words;
        protected internal int bytes;
        protected internal int BBdwords;
        protected internal int hidword;
        protected internal int hibit;

        public GeneralField() { }

        /// <summary>
        /// Sizes round m bits up; m = 163 gives dwords 6, words 11, bytes 21, BBdwords 12, hidword
        /// 5 and hibit 2, the place of x^(m-1) in the top dword.
        /// </summary>
        public GeneralField(int m)
        {
            degree = m;
            dwords = (m + 31) / 32;
            words = (m + 15) / 16;
            bytes = (m + 7) / 8;
            BBdwords = dwords * 2;
            hidword = dwords - 1;
            hibit = (m - 1) % 32;
        }

        public int deg()
        {
            return degree;
        }

        /// <summary>
        /// clear, copy and isEqual all span BBdwords, so the unreduced upper half is included.
        /// </summary>
        protected internal void clear(BinaryBuffer x)
        {
            x.clear(0, BBdwords);
        }

        protected internal void copy(BinaryBuffer src, BinaryBuffer dest)
        {
            System.Array.Copy(src.data, 0, dest.data, 0, BBdwords);
        }

        public bool isEqual(BinaryBuffer src, BinaryBuffer dest)
        {
            return src.Equals(dest, BBdwords);
        }

        /// <summary>
        /// Bit length: the highest set bit's position plus one over the double length, 0 for zero;
        /// data[0] = 5 gives 3.
        /// </summary>
        protected internal int bits(BinaryBuffer x)
        {
            for (int i = dwords * 2 - 1; i >= 0; i--)
            {
                if (x.data[i] != 0)
                {
                    int n = 32;
                    uint mask = 1U << 31;
                    while (mask != 0)
                    {
                        if ((mask & x.data[i]) != 0)
                        {
                            return i * 32 + n;
                        }
                        mask >>= 1;
                        n--;
                    }
                }
            }
            return 0;
        }

        protected internal bool isZero(BinaryBuffer x)
        {
            for (int i = 0; i < dwords * 2; i++)
            {
                if (x.data[i] != 0)
                {
                    return false;
                }
            }
            return true;
        }

        protected internal void intAdd(BinaryBuffer a, BinaryBuffer x)
        {
            BufferUtils.add(a.data, x.data, dwords * 2);
        }

        protected internal int intSub(BinaryBuffer a, BinaryBuffer x)
        {
            return BufferUtils.subShl(a.data, x.data, 0, dwords * 2);
        }

        protected internal void intMul(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x)
        {
            clear(x);
            BufferUtils.mul(a.data, b.data, x.data, (int)dwords, (int)dwords);
        }

        protected internal void intMul(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x, int abits, int bbits)
        {
            clear(x);
            BufferUtils.mul(a.data, b.data, x.data, (int)((abits + 31) / 32), (int)((bbits + 31) / 32));
        }

        /// <summary>
        /// Long division over the double length: for each shift i from abits - bbits down to 0,
        /// when cmpShl returns zero or less, subShl is applied to a at that shift and bit i of r is
        /// set. a is left as the remainder and the return is its bit length, or abits unchanged
        /// when abits &lt; bbits.
        /// </summary>
        protected internal int intDiv(BinaryBuffer a, BinaryBuffer b, BinaryBuffer r, int abits, int bbits)
        {
            clear(r);
            BinaryBuffer bShl = new BinaryBuffer();
            copy(b, bShl);
            if (abits < bbits)
            {
                return abits;
            }
            int abitm = abits - bbits;
            int wordsBB = (int)(((bbits + 31) / 32) + 1);
            for (int i = abitm; i != -1; i--, abits--)
            {
                int wordn = i / 32;
                int bitn = i % 32;
                if (BufferUtils.cmpShl(bShl.data, a.data, wordn, bitn, wordsBB) <= 0)
                {
                    BufferUtils.subShl(bShl.data, a.data, wordn, bitn, wordsBB);
                    r.data[wordn] |= (int)(1u << bitn);
                }
            }
            while (abits != -1 && ((a.data[abits / 32] >>> (abits % 32)) & 1) == 0)
            {
                abits--;
            }
            abits++;
            return abits;
        }

        /// <summary>
        /// Keeps the first bytes bytes, the m bits rounded up to bytes; m = 163 gives 21.
        /// </summary>
        public byte[] toByteArray(BinaryBuffer buf)
        {
            byte[] bytes1 = new byte[bytes];
            System.Array.Copy(buf.toByteArray(), 0, bytes1, 0, bytes);
            return bytes1;
        }
    }
}
