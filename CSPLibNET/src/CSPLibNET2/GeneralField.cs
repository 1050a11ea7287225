/*
 * Holds size parameters for a field of a given bit degree and gives shared multiword arithmetic on
 * BinaryBuffer words. The constructor fixes the word, byte and bit counts, and every helper uses
 * them to bound its loops. Buffers are handled at BBdwords, twice the field width in 32-bit words,
 * which fits a dwords-by-dwords product. Multiplication and division clear their output buffer
 * before writing.
 */
using System;
namespace CSPLibNET2 {
    public class GeneralField {
        protected uint degree = 0;
        protected uint dwords = 0;
        protected uint words = 0;
        protected uint bytes = 0;
        protected uint BBdwords = 0;
        protected uint hidword = 0;
        protected uint hibit = 0;
        public GeneralField() {
        }
        /// <summary>
        /// For example, m = 163 gives dwords 6, words 11, bytes 21, BBdwords 12, hidword 5 and
        /// hibit 2, since 162 % 32 is 2.
        /// </summary>
        public GeneralField(uint m) {
            degree = m;
            dwords = (m + 31) / 32;
            words = (m + 15) / 16;
            bytes = (m + 7) / 8;
            BBdwords = dwords * 2;
            hidword = dwords - 1;
            hibit = (m - 1) % 32;
        }
        public uint deg() { return degree; }
        protected void clear(BinaryBuffer x) {
            x.clear(0, BBdwords);
        }
        protected void copy(BinaryBuffer src, BinaryBuffer dest) {
            Array.Copy(src.data, 0, dest.data, 0, Convert.ToInt32(BBdwords));
        }
        public bool isEqual(BinaryBuffer src, BinaryBuffer dest) {
            return src.equals(dest, BBdwords);
        }
        /// <summary>
        /// Returns the bit length of x by scanning from the top word down. For example, if word 1
        /// is the highest nonzero word and its top set bit is bit 3, the result is 32 + 4 = 36. An
        /// all-zero buffer gives 0.
        /// </summary>
        protected uint bits(BinaryBuffer x) {
            for (int i = unchecked((int)dwords) * 2 - 1; i >= 0; i--) {
                if (x.data[i] != 0) {
                    for (uint shift = 32, mask = (unchecked((uint)1) << 31); mask != 0; mask >>= 1, shift--) {
                        if ((mask & x.data[i]) != 0) return unchecked((uint)(i * 32)) + shift;
                    }
                }
            }
            return 0;
        }
        protected bool isZero(BinaryBuffer x) {
            for (uint i = 0; i < dwords * 2; i++) if (x.data[i] != 0) return false;
            return true;
        }
        protected void intAdd(BinaryBuffer a, BinaryBuffer x) {
            BufferUtils.add(a.data, x.data, dwords * 2);
        }
        protected uint intSub(BinaryBuffer a, BinaryBuffer x) {
            return BufferUtils.subShl(a.data, x.data, 0, dwords * 2);
        }
        protected void intMul(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x) {
            clear(x);
            BufferUtils.mul(a.data, b.data, x.data, dwords, dwords);
        }
        /// <summary>
        /// The word counts are rounded up from the bit lengths, so abits = 33 uses two words.
        /// </summary>
        protected void intMul(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x, uint abits, uint bbits) {
            clear(x);
            BufferUtils.mul(a.data, b.data, x.data, (abits + 31) / 32, (bbits + 31) / 32);
        }
        /// <summary>
        /// Long division by shifted subtraction: for each shift j from abits − bbits down to 0,
        /// each quotient bit is set in r. If abits &lt; bbits, r is left cleared and abits is
        /// returned at once.
        /// </summary>
        protected uint intDiv(BinaryBuffer a, BinaryBuffer b, BinaryBuffer r, uint abits, uint bbits) {
            clear(r);
            BinaryBuffer buf = new BinaryBuffer();
            copy(b, buf);
            if (abits < bbits)
                return abits;
            uint shift = abits - bbits;
            uint words = (bbits + 31) / 32 + 1;
            // Because j is unsigned, the loop ends when j-- wraps from 0 to uint.MaxValue, so
            // shift 0 is still processed.
            for (uint j = shift; j != uint.MaxValue; j--) {
                abits--;
                uint i = j / 32;
                uint n = j % 32;
                int cmp = BufferUtils.cmpShl(buf.data, a.data, i, n, words);
                if (cmp <= 0) {
                    BufferUtils.subShl(buf.data, a.data, i, n, words);
                    r.data[i] |= unchecked((uint)1) << unchecked((int)n);
                }
            }
            // After the loop, abits has dropped to bbits − 1. The scan finds the top set bit of a
            // from there, and if none is set it wraps to uint.MaxValue so that the increment
            // returns 0.
            while (abits != uint.MaxValue && (((a.data[abits / 32] >> unchecked ((int)(abits % 32))) & 1) == 0))
                abits--;
            abits++;
            return abits;
        }
        /// <summary>
        /// Only the low bytes of the buffer's byte form are kept, which for m = 163 is 21 bytes.
        /// </summary>
        public byte[] toByteArray(BinaryBuffer buf) {
            byte[] ret = new byte[bytes];
            Array.Copy(buf.toByteArray(), 0, ret, 0, Convert.ToInt32(bytes));
            return ret;
        }
    }
}
