/*
 * Arithmetic in the binary field GF(2^m), with each element held in a BinaryBuffer as a bit
 * polynomial and reduced modulo a trinomial or pentanomial whose exponents are m, k1, k2, k3 and
 * 0. The constructor records those exponents, works out the shift table that reduce uses and fills
 * byte-level multiply and square tables. Squaring spreads bytes through the square table,
 * multiplication shifts and XORs, and both results are then folded back below degree m by reduce.
 * Inversion uses polynomial Euclid on top of gfDiv, gfMul and gfAdd. Trace, half trace and square
 * roots combine to solve z^2+uz=w.
 */
namespace CSPLibNET2
{
    public class GFPolynomial : GeneralField
    {
        /// <summary>
        /// Passing k2 = k3 = 0 makes Weight 3, so this builds a trinomial field.
        /// </summary>
        public GFPolynomial(ushort m, ushort k1)
            : this((uint)m, k1, 0, 0)
        {
        }

        /// <summary>
        /// Number of exponents in data that make up the reduction polynomial: 3 for a trinomial, 5
        /// for a pentanomial.
        /// </summary>
        private ushort Weight;
        /// <summary>
        /// Masks the bits of the top 16-bit word that lie below degree m. For m = 163, (162 % 16) +
        /// 1 = 3, which gives 0x7. When m is a multiple of 16 it is 0xffff and no partial-word step
        /// runs.
        /// </summary>
        private ushort topwordmask;


        /// <summary>
        /// Shift for one non-leading term x^k, stored as whole words plus a bit correction. Folding
        /// at word index i writes at i - wordn, shifted left by bitn, which is a net move down of
        /// 16*wordn - bitn = m - k bits.
        /// </summary>
        private class ReduceShift
        {
            public ushort wordn = 0;
            public ushort bitn = 0;

            public ReduceShift()
            {
            }

        };
        /// <summary>
        /// Euclid state for gfInv: d is a remainder, dbits is its bit length, and f is the cofactor
        /// with f*g ≡ d mod the field polynomial.
        /// </summary>
        private class DF
        {
            public uint dbits;
            public BinaryBuffer d = new BinaryBuffer();
            public BinaryBuffer f = new BinaryBuffer();

            public DF()
            {
            }


        }


        // constants
        private BinaryBuffer e0 = new BinaryBuffer();
        /// <summary>
        /// e1 becomes the constant 1 in the constructor. e0 stays all zeros.
        /// </summary>
        private BinaryBuffer e1 = new BinaryBuffer();

        /// <summary>
        /// Exponents of the reduction polynomial, highest first: m, k1, k2, k3, 0.
        /// </summary>
        private ushort[] data = new ushort[5];
        private ReduceShift[] reduceShifts = null;

        /// <summary>
        /// PolySquareTable[b] is b squared as a carry-less polynomial, so its bits are spread apart
        /// with zeros between them. PolyMultTable[i,j] is the carry-less product of two bytes and
        /// fits in 15 bits.
        /// </summary>
        private ushort[] PolySquareTable = new ushort[256];
        private ushort[,] PolyMultTable = new ushort[256, 256];


        public GFPolynomial(uint m, ushort k1, ushort k2, ushort k3)
            : base(m)
        {
            Weight = (ushort)((k3 == 0 || k2 == 0) ? 3 : 5);
            data[4] = 0;
            data[3] = k3;
            data[2] = k2;
            data[1] = k1;
            data[0] = (ushort)m;

            reduceShifts = new ReduceShift[5];
            for (ushort i = 0; i < 5; i++)
                reduceShifts[i] = new ReduceShift();

            // One shift is built per non-leading term. Example: m = 163 and k1 = 7 give r = 155,
            // wordn = 10 and bitn = 4, and 16*10 - 4 = 156 = m - k1.
            for (ushort i = 0; i < Weight - 1; i++)
            {
                // this is for the reduce proc on x
                ushort r = (ushort)(((ushort)m - data[i + 1] - 1));
                reduceShifts[i].wordn = (ushort)(r / 16 + 1);
                reduceShifts[i].bitn = (ushort)(15 - r % 16);
            }

            topwordmask = (ushort)((1 << (((ushort)(m - 1)) % 16 + 1)) - 1);

            clear(e0);
            clear(e1);
            e1.data[0] = 1;

            initPolyTables();
        }


        protected uint getRBit(BinaryBuffer u)
        {
            // Return R(0).
            return u.data[0] & 1;
        }


        protected void setRBit(BinaryBuffer u, uint val)
        {
            // Set R(0).
            if (val != 0)
                u.data[0] |= 1;
            else
                u.data[0] &= 0xfffffffe;
        }


        private void getfactor(BinaryBuffer x)
        {
            // gets the extension polynomial as a binary buffer
            clear(x);
            for (ushort i = 0; i < Weight; i++)
            {
                int ds = data[i];
                // Sets bit ds for each exponent, which makes x the full reduction polynomial
                // including the x^m term.
                x.data[ds / 32] |= (uint)(1 << ds % 32);
            }
        }


        /// <summary>
        /// Scans only the field's dwords from the top down. For example, top nonzero dword 1
        /// holding 0x00001200 gives 1*4 + 2 = 6 bytes.
        /// </summary>
        private uint bytenum(BinaryBuffer x)
        {
            // Returns the byte length of x
            for (int i = (int)(dwords - 1); i >= 0; i--)
                if (x.data[i] != 0)
                {
                    if ((x.data[i] & 0xff000000) != 0) return (uint)(i * 4 + 4);
                    if ((x.data[i] & 0x00ff0000) != 0) return (uint)(i * 4 + 3);
                    if ((x.data[i] & 0x0000ff00) != 0) return (uint)(i * 4 + 2);
                    if ((x.data[i] & 0x000000ff) != 0) return (uint)(i * 4 + 1);
                }

            return 0;
        }


        private void reduceProc(BinaryBuffer x, uint xWordIndex, uint acc, int reduceShiftsIndex)
        {
            ushort r = reduceShifts[reduceShiftsIndex].bitn;
            uint val = x.getDwordfromWordIndex(((int)xWordIndex) - reduceShifts[reduceShiftsIndex].wordn);
            val = val ^ (acc << r);
            x.setDwordfromWordIndex(((int)xWordIndex) - reduceShifts[reduceShiftsIndex].wordn, val);
        }


        private void reduce(BinaryBuffer x, uint xwords)
        {
            // Reduce x modulo the factor f

            uint i, wordn, acc, lowword;

            // A value shorter than the field in words needs no folding.
            if (xwords < words) return;
            wordn = xwords - words;

            // Init
            i = 0;
            lowword = i = i + words;

            if (Weight == 3)
            {
                // Weight of polynomials is 3.
                // Reduce x modulo the factor f.
                i = i + wordn - 1;
                // Words are handled from the highest downward, because folding a word can set bits
                // in lower words that are still at or above words. Those words are folded on later
                // passes, and each folded word is cleared afterwards.
                for (; i >= lowword; i--)
                {
                    acc = x.getDwordfromWordIndex((int)i);
                    reduceProc(x, i, acc, 0);
                    reduceProc(x, i, acc, 1);
                    x.setWORD((int)i, 0);
                }

                // Only bits at or above m are kept in acc here. They are folded down and then cut
                // from the top word, which leaves x below degree m.
                if (topwordmask != 0xffff)
                {
                    // The top byte is not on a byte boundary.
                    // We must isolate the part that resides on the reduction and add
                    // it to top-byte-incomplete to produce the carry flags.
                    acc = x.getDwordfromWordIndex((int)i);
                    acc &= ~(uint)topwordmask;
                    reduceProc(x, i, acc, 0);
                    reduceProc(x, i, acc, 1);
                    x.setWORD((int)i, (ushort)(x.getWORD((int)i) & topwordmask));
                }
            }
            else
            {
                // Weite of polynomials is 5.
                // Reduce x modulo the factor f.
                i = i + wordn - 1;
                for (; i >= lowword; i--)
                {
                    acc = x.getDwordfromWordIndex((int)i);
                    reduceProc(x, i, acc, 0);
                    reduceProc(x, i, acc, 1);
                    reduceProc(x, i, acc, 2);
                    reduceProc(x, i, acc, 3);
                    x.setWORD((int)i, 0);
                }

                if (topwordmask != 0xffff)
                {
                    // The top byte is not on a byte boundary.
                    // We must isolate the part that resides on the reduction and add
                    // it to top-byte-incomplete to produce the carry flags.
                    acc = x.getDwordfromWordIndex((int)i);
                    acc &= ~(uint)topwordmask;
                    reduceProc(x, i, acc, 0);
                    reduceProc(x, i, acc, 1);
                    reduceProc(x, i, acc, 2);
                    reduceProc(x, i, acc, 3);
                    x.setWORD((int)i, (ushort)(x.getWORD((int)i) & topwordmask));
                }
            }
        }


        private void reduce(BinaryBuffer x)
        {
            // The full double width is assumed here, since squares are up to twice the field
            // length.
            reduce(x, words * 2);
        }


        protected void gfSqr(BinaryBuffer a, BinaryBuffer x)
        {
            x.clear();

            uint i;
            int j = 0, k = 0;
            for (i = 0; i < bytes; i++)
            {
                // Byte j of a becomes word k of x. x was cleared first, so the XOR acts as a plain
                // store.
                x.setWORD(k, (ushort)(x.getWORD(k) ^ PolySquareTable[a.getBYTE(j)]));

                j++;
                k++;
            }

            reduce(x);
        }


        protected void gfAdd(BinaryBuffer src, BinaryBuffer dest)
        {
            BufferUtils.xor(src.data, dest.data, dwords);
        }


        protected void gfAddExt(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x)
        {
            BufferUtils.xor(a.data, b.data, x.data, dwords);
        }


        protected void gfAdd(uint scalar, BinaryBuffer x)
        {
            // x := x+scalar
            if (scalar != 0) x.data[0] ^= 1;
        }


        protected void gfPower2(BinaryBuffer a, uint n, BinaryBuffer x)
        {
            // Calulate x = a^(2^n).
            BinaryBuffer a_copy = new BinaryBuffer();
            copy(a, x);

            // Squares ping-pong between x and a_copy, and j is stepped twice per pass. For n = 3
            // the passes give squarings 1, 2 and 3, and the last one is copied back into x. With n
            // = 0, x is a.
            for (uint j = 0; j < n; j++)
            {
                gfSqr(x, a_copy);
                if ((j = j + 1) >= n)
                {
                    copy(a_copy, x);
                    break;
                }

                gfSqr(a_copy, x);
            }
        }


        protected void gfSqrt(BinaryBuffer a, BinaryBuffer x)
        {
            // Squaring m times is the identity on GF(2^m), so m - 1 squarings give the square
            // root.
            gfPower2(a, deg() - 1, x);
        }


        protected void gfMul(BinaryBuffer a, BinaryBuffer b,
                        BinaryBuffer sx, uint abytes, uint bbytes)
        {
            sx.clear();

            BinaryBuffer ax2expi = new BinaryBuffer(b);
            uint degwords = (degree + 31) >> 5;

            uint mask2expi = 1;
            for (uint i = 0; i < 32; i++)
            {
                // For each set bit i of word j of a, the running value b·x^i is XORed into sx at
                // dword offset j, which adds b·x^(32j+i). After each bit position it is shifted
                // left once.
                for (uint j = 0; j < degwords; j++)
                {
                    if ((a.data[j] & mask2expi) != 0)
                    {
                        BufferUtils.xor(ax2expi.data, sx.data, j, dwords + 1);
                    }
                }
                mask2expi <<= 1;
                BufferUtils.shl(ax2expi.data, dwords + 1);
            }

            // abytes + bbytes bounds the product's byte length, so this rounds up to 16-bit words.
            // For example, 21 + 21 bytes gives (43)/2 = 21 words.
            reduce(sx, (abytes + bbytes + 1) / 2);
        }


        protected void gfMul(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x)
        {
            gfMul(a, b, x, bytenum(a), bytenum(b));
        }


        /// <summary>
        /// Long division over GF(2): the quotient goes to r and a is overwritten with the
        /// remainder, whose bit length is returned. bbits must be the exact bit length of b.
        /// Example: a = 0b1001 and b = 0b11 give r = 0b111, a remainder of 0 and a result of 0.
        /// </summary>
        protected uint gfDiv(BinaryBuffer a, BinaryBuffer b,
                        BinaryBuffer r, uint abits, uint bbits)
        {
            // Computes a/b in GF(2^m)
            // Returns the new dwords of a.
            clear(r);

            if (abits < bbits) return abits;

            uint j = abits - bbits;
            // One extra word holds the bits that the shifted b spills over.
            uint wordlength = (bbits + 31) / 32 + 1;

            // i counts down to 0 and stops when the unsigned value wraps. abits follows the
            // current top bit of a.
            for (uint i = j; i != 0xffffffff; i--)
            {
                abits--;
                if (((a.data[abits / 32] >> (int)(abits % 32)) & 1) == 0) continue;

                uint wordind = i / 32;
                uint bitind = i % 32;
                BufferUtils.xorShl(b.data, a.data, wordind, bitind, wordlength);
                r.data[wordind] |= (uint)(1 << (int)bitind);
            }

            while (abits != 0xffffffff && ((a.data[abits / 32] >> ((int)abits % 32)) & 1) == 0) abits--;
            abits++;
            return abits;
        }


        protected void gfInv(BinaryBuffer g, BinaryBuffer res)
        {
            // Using the polynomial variant of Euklids Gcd-Algorithm, we calculate the
            // inverse of g, so that: ginv*g = 1 mod f for the current factor f.
            // The result is stored in res, while a and b are used as temporary buffers.
            DF a = new DF();
            DF b = new DF();

            getfactor(a.d);
            // The field polynomial has degree m, so its bit length is m + 1.
            a.dbits = deg() + 1;

            copy(g, b.d);
            reduce(b.d);
            b.dbits = bits(b.d);

            clear(b.f);
            // Starting cofactors: a.f = 0 matches a.d = f ≡ 0, and b.f = 1 matches b.d = g.
            b.f.data[0] = 1;

            clear(a.f);

            BinaryBuffer h1 = new BinaryBuffer();
            BinaryBuffer tmp = new BinaryBuffer();

            for (; ; )
            {
                // When one remainder reaches zero, the other holds the gcd, which is 1 for an
                // invertible g, and its cofactor is the inverse. A zero g returns 0.
                if (b.dbits == 0)
                {
                    copy(a.f, res);
                    break;
                }

                a.dbits = gfDiv(a.d, b.d, tmp, a.dbits, b.dbits);
                gfMul(b.f, tmp, h1);
                gfAdd(h1, a.f);

                if (a.dbits == 0)
                {
                    copy(b.f, res);
                    break;
                }

                b.dbits = gfDiv(b.d, a.d, tmp, b.dbits, a.dbits);
                gfMul(a.f, tmp, h1);
                gfAdd(h1, b.f);
            }
        }


        protected uint gfTrace(BinaryBuffer a)
        {
            // Computes the trace of a.
            BinaryBuffer sum = new BinaryBuffer();
            BinaryBuffer tmp = new BinaryBuffer();

            copy(a, sum);
            // sum = a + sum^2, run m-1 times, gives a + a^2 + ... + a^(2^(m-1)). The trace is 0 or
            // 1, so bit 0 is enough.
            for (uint i = 1; i < deg(); i++)
            {
                gfSqr(sum, tmp);
                gfAddExt(a, tmp, sum);
            }

            return sum.data[0] & 1;
        }


        protected void gfHalfTrace(BinaryBuffer a, BinaryBuffer res)
        {
            // Computes the half trace of a.
            BinaryBuffer tmp = new BinaryBuffer();

            copy(a, res);
            uint n = (deg() - 1) / 2;
            // Each pass computes res = res^4 + a, which gives the sum of a^(4^i) for i from 0 to
            // (m-1)/2.
            for (uint i = 1; i <= n; i++)
            {
                gfSqr(res, tmp);
                gfSqr(tmp, res);
                gfAdd(a, res);
            }
        }


        protected uint gfEqSol(BinaryBuffer u, BinaryBuffer w, BinaryBuffer z)
        {
            // Solves the equation z^2+uz=w.
            // Returns 0 if there is no solution, 2 if there are two and 1 if there is
            // exactly one solution.
            //
            // The implementation is based on half-trace methods developed
            // in the NIST documents and described in ANSI X.9.62-1998.
            if (isZero(u))
            {
                // With u zero the equation is z^2 = w, which has the single root sqrt(w).
                gfSqrt(w, z);
                return 1;
            }
            else if (isZero(w))
            {
                // Here z(z+u) = 0, so the roots are 0 and u, and 0 is the one returned.
                clear(z);
                return 2;
            }
            else
            {
                BinaryBuffer a = new BinaryBuffer();
                BinaryBuffer b = new BinaryBuffer();

                // Setting z = u·y turns the equation into y^2 + y = w/u^2. It is solvable only
                // when that value has trace 0. y is then its half trace, and the second root is z
                // + u.
                gfSqr(u, b);
                gfInv(b, a);
                gfMul(w, a, b);
                if (gfTrace(b) == 1)
                {
                    clear(z);
                    return 0;
                }
                else
                {
                    gfHalfTrace(b, a);
                    gfMul(a, u, z);
                    return 2;
                }
            }
        }


        protected void initPolyTables()
        {
            int[] a = new int[256];

            for (int i = 0; i < 256; i++)
            {
                // a[i] is the index of the top set bit of i, and a[0] = -1.
                int j = -1, n = i;

                while (n != 0)
                {
                    n >>= 1;
                    j++;
                }
                a[i] = j;
            }

            for (int i = 0; i < 256; i++)
            {
                PolyMultTable[i, 0] = 0;
                PolyMultTable[i, 1] = (ushort)i;
                PolyMultTable[0, i] = 0;
                PolyMultTable[1, i] = (ushort)i;
            }

            for (int i = 2; i < 256; i++)
            {
                int bw = a[i];
                int bp = 1 << bw;
                // i splits into its top bit and a lower part bi, so i·j = bi·j XOR (j << bw). Row
                // bi < i is already filled for every j >= bi, and rows 0 and 1 come from the loop
                // above.
                int bi = i ^ bp;

                for (int j = i; j < 256; j++)
                    PolyMultTable[i, j] = (ushort)(PolyMultTable[bi, j] ^ (j << bw));
            }

            // The lower triangle is copied by symmetry. For example, 3·3 = (1·3) XOR (3 << 1) = 5.
            for (int i = 2; i < 256; i++)
                for (int j = 2; j < i; j++)
                    PolyMultTable[i, j] = PolyMultTable[j, i];

            for (int i = 0; i < 256; i++)
            {
                PolySquareTable[i] = PolyMultTable[i, i];
            }
        }


        protected BinaryBuffer One()
        {
            // One and Zero hand back the shared instances built in the constructor.
            return e1;
        }

        protected BinaryBuffer Zero()
        {
            return e0;
        }


    }
}
