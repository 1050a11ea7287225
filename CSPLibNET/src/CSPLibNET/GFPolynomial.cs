/*
 * Arithmetic in GF(2^m), with elements held as bit polynomials in BinaryBuffer and reduced modulo
 * x^m + x^k1 + 1 or x^m + x^k1 + x^k2 + x^k3 + 1 as given to the constructor. The constructor
 * precomputes the word and bit shifts that reduce uses to fold each bit at or above x^m onto the
 * lower terms, plus byte tables for carry-less products and squares. gfSqr, gfMul and gfInv end in
 * reduce, while trace, half-trace, square root and gfEqSol are built from repeated gfSqr and
 * gfMul. gfSqr, gfMul and gfHalfTrace write their output before they finish reading their inputs,
 * so for them output and input must be different buffers.
 */
namespace CSPLibNET
{
    public class GFPolynomial : GeneralField
    {
        /// <summary>
        /// Where a folded word lands: wordn 16-bit words lower, shifted left by bitn inside the
        /// 32-bit value read there.
        /// </summary>
        internal class ReduceShift
        {
            public short wordn;
            public short bitn;
        }

        /// <summary>
        /// 3 for a trinomial, 5 for a pentanomial; reduce makes Weight - 1 folds per word, one per
        /// lower term.
        /// </summary>
        internal short Weight;
        internal ReduceShift[] reduceShifts;
        /// <summary>
        /// Low bits of the top 16-bit word that lie below x^m; m = 163 gives (162 % 16) + 1 = 3
        /// bits, mask 0x7, while m divisible by 16 gives 0xFFFF, which is -1 as a short and skips
        /// the partial-word step in reduce.
        /// </summary>
        internal short topwordmask;

        public GFPolynomial(int m, int k1) : this(m, k1, 0, 0) { }

        internal BinaryBuffer e0 = new BinaryBuffer();
        internal BinaryBuffer e1 = new BinaryBuffer();

        /// <summary>
        /// Exponents of the polynomial terms, highest first: m, k1, k2, k3, then 0 for the constant
        /// term.
        /// </summary>
        internal short[] data = new short[5];

        /// <summary>
        /// Carry-less products of two bytes, and their diagonal, each byte squared and spread to 16
        /// bits; both filled by initPolyTables.
        /// </summary>
        internal short[] PolySquareTable = new short[256];
        internal short[][] PolyMultTable = RectangularArrays.ReturnRectangularShortArray(256, 256);

        public GFPolynomial(int m, int k1, int k2, int k3) : base(m)
        {
            // Weight 3 reads only data[0..2], so for a trinomial k2 = 0 supplies the constant
            // term.
            Weight = (short)((k3 == 0 || k2 == 0) ? 3 : 5);
            data[4] = 0;
            data[3] = (short)(k3);
            data[2] = (short)(k2);
            data[1] = (short)(k1);
            data[0] = (short)m;

            reduceShifts = new ReduceShift[5];

            for (int i = 0; i < 5; i++)
                reduceShifts[i] = new ReduceShift();

            for (int i = 0; i < Weight - 1; i++)
            {
                // Term x^k stands in for x^m, so a bit at p moves to p - (m - k); bits = m - k - 1
                // becomes bits/16 + 1 words down and 15 - bits%16 back up, a net drop of m - k.
                // For m = 163, k1 = 7: bits = 155, wordn = 10, bitn = 4, drop 160 - 4 = 156.
                int bits = m - data[i + 1] - 1;

                reduceShifts[i].wordn = (short)((bits / 16) + 1);
                reduceShifts[i].bitn = (short)(15 - (bits % 16));
            }

            topwordmask = (short)((1 << (((m - 1) % 16) + 1)) - 1);

            clear(e0);
            clear(e1);
            // e1 is the field element 1, returned by One().
            e1.data[0] = (int)(1);
            initPolyTables();
        }

        /// <summary>
        /// Bit 0 of the first dword, the coefficient of x^0; ecCompress stores a trace bit there.
        /// </summary>
        protected internal int getRBit(BinaryBuffer u)
        {
            return (int)(u.data[0] & 1);
        }

        protected internal void setRBit(BinaryBuffer u, int value)
        {
            if (value != 0)
            {
                u.data[0] |= (int)(1);
            }
            else
            {
                u.data[0] &= (int)(~1);
            }
        }

        /// <summary>
        /// Writes the field polynomial as a bit buffer, one bit for each of the first Weight
        /// exponents in data.
        /// </summary>
        private void getfactor(BinaryBuffer x)
        {
            clear(x);
            for (int i = 0; i < Weight; i++)
            {
                int n = data[i];
                x.data[n / 32] |= (int)(1u << (n % 32));
            }
        }

        /// <summary>
        /// Number of bytes up to and including the highest nonzero byte within the first dwords
        /// dwords, 0 for zero; data[0] = 0x00012345 gives 3.
        /// </summary>
        private int bytenum(BinaryBuffer x)

        {
            for (int i = (int)(dwords) - 1; i >= 0; i--)
            {
                if (x.data[i] != 0)
                {
                    if ((x.data[i] & (unchecked((int)0xff000000))) != 0)
                    {
                        return (int)(i * 4 + 4);
                    }
                    if ((x.data[i] & 0xff0000) != 0)
                    {
                        return (int)(i * 4 + 3);
                    }
                    if ((x.data[i] & 0xff00) != 0)
                    {
                        return (int)(i * 4 + 2);
                    }
                    if ((x.data[i] & 0xff) != 0)
                    {
                        return (int)(i * 4 + 1);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// XORs the 16-bit word acc into x wordn words below xWordIndex, shifted left by bitn
        /// through a 32-bit read and write, so bits can spill into the next word up.
        /// </summary>
        private void reduceProc(BinaryBuffer x, int xWordIndex, int acc, int reduceShiftsIndex)
        {
            int curr = x.getDwordfromWordIndex(xWordIndex - reduceShifts[reduceShiftsIndex].wordn);
            curr ^= (int)(acc << reduceShifts[reduceShiftsIndex].bitn);
            x.setDwordfromWordIndex(xWordIndex - reduceShifts[reduceShiftsIndex].wordn, curr);
        }

        /// <summary>
        /// Folds words words through xwords - 1 from the highest down, so bits folded into a lower
        /// overflow word are folded again when that word comes up; each word is zeroed after its
        /// fold. A value shorter than words 16-bit words is already reduced and is left as is.
        /// </summary>
        private void reduce(BinaryBuffer x, int xwords)
        {
            if (xwords < words)
            {
                return;
            }
            int delta = xwords - words;
            int index = words;
            int minindex;
            minindex = index;
            index += delta - 1;
            if (Weight == 3)
            {
                for (; index >= minindex; index--)
                {
                    int curr = x.getDwordfromWordIndex(index);
                    reduceProc(x, index, curr, 0);
                    reduceProc(x, index, curr, 1);
                    x.setWORD(index, 0);
                }
                // After the loop index is words - 1, the top field word; its bits above x^(m-1)
                // are folded the same way, then masked off.
                if (topwordmask != -1)
                {
                    int curr = x.getDwordfromWordIndex(index) & ~topwordmask;

                    reduceProc(x, index, curr, 0);
                    reduceProc(x, index, curr, 1);

                    x.setWORD(index, (short)(x.getWORD(index) & topwordmask));
                }
            }
            else
            {
                for (; index >= minindex; index--)
                {
                    int curr = x.getDwordfromWordIndex(index);
                    reduceProc(x, index, curr, 0);
                    reduceProc(x, index, curr, 1);
                    reduceProc(x, index, curr, 2);
                    reduceProc(x, index, curr, 3);
                    x.setWORD(index, 0);
                }
                if (topwordmask != -1)
                {
                    int curr = x.getDwordfromWordIndex(index) & ~topwordmask;

                    reduceProc(x, index, curr, 0);
                    reduceProc(x, index, curr, 1);
                    reduceProc(x, index, curr, 2);
                    reduceProc(x, index, curr, 3);
                    x.setWORD(index, (short)(x.getWORD(index) & topwordmask));
                }
            }
        }

        /// <summary>
        /// Reduces a full double-length value of 2·words words, such as a square.
        /// </summary>
        private void reduce(BinaryBuffer x)
        {
            reduce(x, words * 2);
        }

        /// <summary>
        /// Squaring a bit polynomial puts a zero after each bit, so byte j of a becomes word j of x
        /// through PolySquareTable; 0x03 becomes 0x0005. x is cleared first, so it must not be a.
        /// </summary>
        protected internal void gfSqr(BinaryBuffer a, BinaryBuffer x)
        {
            x.clear();
            int aBytemptr = 0;
            int x2DwordaBytemptr = 0;
            for (int j = 0; j < bytes; j++)
            {
                x.setWORD(x2DwordaBytemptr, (short)(x.getWORD(x2DwordaBytemptr) ^ PolySquareTable[a.getBYTE(aBytemptr) & 0xff]));
                aBytemptr++;
                x2DwordaBytemptr++;
            }
            reduce(x);
        }

        protected internal void gfAdd(BinaryBuffer src, BinaryBuffer dest)
        {
            BufferUtils.xor(src.data, dest.data, dwords);
        }

        protected internal void gfAddExt(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x)
        {
            BufferUtils.xor(a.data, b.data, x.data, dwords);
        }

        /// <summary>
        /// Adds the field element 1 when scalar is nonzero; the curve code passes A here.
        /// </summary>
        protected internal void gfAdd(int scalar, BinaryBuffer x)
        {
            if (scalar != 0) x.data[0] ^= (int)(1);
        }

        /// <summary>
        /// x = a^(2^n) by n squarings, alternating between x and xx because gfSqr cannot square in
        /// place. n = 0 only copies; n = 3 ends with a^8 copied from xx.
        /// </summary>
        protected internal void gfPower2(BinaryBuffer a, int n, BinaryBuffer x)
        {
            BinaryBuffer xx = new BinaryBuffer();
            copy(a, x);
            for (int i = 0; i < n; i++)
            {
                gfSqr(x, xx);
                i++;
                if (i >= n)
                {
                    copy(xx, x);
                    return;
                }
                gfSqr(xx, x);
            }
        }

        /// <summary>
        /// a^(2^m) = a for every element, so a^(2^(m-1)) squared is a, making it the square root.
        /// </summary>
        protected internal void gfSqrt(BinaryBuffer a, BinaryBuffer x)
        {
            gfPower2(a, deg() - 1, x);
        }

        /// <summary>
        /// Shift and add: for bit i of each dword j of a, y (b shifted left i bits) is XORed into
        /// sx at dword offset j over dwords + 1 dwords. abytes and bbytes bound the product to
        /// (abytes + bbytes + 1)/2 16-bit words, so 21 and 21 bytes give 21 words and reduce folds
        /// only what the product can reach. sx is cleared first and must not be a or b.
        /// </summary>
        protected internal void gfMul(BinaryBuffer a, BinaryBuffer b, BinaryBuffer sx, int abytes, int bbytes)
        {
            sx.clear();
            BinaryBuffer y = new BinaryBuffer(b);
            int awords = (int)(((degree + 31) >>> 5));
            int n = 1;
            for (int i = 0; i < 32; i++)
            {
                for (int j = 0; j < awords; j++)
                {
                    if ((a.data[j] & n) != 0)
                    {
                        BufferUtils.xor(y.data, sx.data, j, (int)(dwords + 1));
                    }
                }
                n <<= 1;
                BufferUtils.shl(y.data, (int)dwords + 1);
            }
            reduce(sx, (abytes + bbytes + 1) / 2);
        }

        protected internal void gfMul(BinaryBuffer a, BinaryBuffer b, BinaryBuffer x)
        {
            gfMul(a, b, x, bytenum(a), bytenum(b));
        }

        /// <summary>
        /// Long division over GF(2): a becomes the remainder and r the quotient; abits and bbits
        /// are bit lengths and the return is the remainder's bit length, 0 when it is zero. x³
        /// (abits 4) divided by x + 1 (bbits 2) gives r = x² + x + 1, a = 1, and returns 1.
        /// </summary>
        protected internal int gfDiv(BinaryBuffer a, BinaryBuffer b, BinaryBuffer r, int abits, int bbits)
        {
            clear(r);
            if (abits < bbits)
            {
                return abits;
            }
            int abitm = abits - bbits;
            int wordsBB = (int)(((bbits + 31) / 32) + 1);
            for (int i = abitm; i != -1; i--)
            {
                abits--;
                // abits - 1 is the top bit still in play; when it is set, b shifted by i cancels
                // it and bit i of the quotient is set.
                if (((a.data[abits / 32] >>> (abits % 32)) & 1) != 0)
                {
                    int wordn = i / 32;
                    int bitn = i % 32;
                    BufferUtils.xorShl(b.data, a.data, wordn, bitn, wordsBB);
                    r.data[wordn] |= (int)(1u << bitn);
                }
            }
            // Drops zero high bits to find the remainder's length.
            while (abits != -1 && ((a.data[abits / 32] >>> (abits % 32)) & 1) == 0)
            {
                abits--;
            }
            abits++;
            return abits;
        }

        /// <summary>
        /// Extended Euclid between the field polynomial (sp0) and g (sp1), keeping f·g ≡ d modulo
        /// the field polynomial on both sides. They are divided in turn until one remainder reaches
        /// 0 bits; the other d is then the gcd, 1 when the field polynomial is irreducible and g is
        /// nonzero, so its f is the inverse. g = 0 returns 0.
        /// </summary>
        protected internal void gfInv(BinaryBuffer g, BinaryBuffer res)
        {
            DF sp0 = new DF();
            DF sp1 = new DF();

            getfactor(sp0.d);

            sp0.dbits = deg() + 1;

            copy(g, sp1.d);
            // g is reduced first, so double-length inputs are accepted.
            reduce(sp1.d);
            sp1.dbits = bits(sp1.d);

            clear(sp1.f);
            sp1.f.data[0] = 1;
            clear(sp0.f);
            BinaryBuffer t = new BinaryBuffer();
            BinaryBuffer q = new BinaryBuffer();
            while (true)
            {
                if (sp1.dbits == 0)
                {
                    copy(sp0.f, res);

                    return;
                }
                sp0.dbits = gfDiv(sp0.d, sp1.d, q, sp0.dbits, sp1.dbits);
                gfMul(sp1.f, q, t);
                gfAdd(t, sp0.f);
                if (sp0.dbits == 0)
                {
                    copy(sp1.f, res);
                    return;
                }
                sp1.dbits = gfDiv(sp1.d, sp0.d, q, sp1.dbits, sp0.dbits);
                gfMul(sp0.f, q, t);
                gfAdd(t, sp1.f);
            }
        }

        /// <summary>
        /// Tr(a) = a + a² + … + a^(2^(m-1)), built as t ← a + t² over m - 1 rounds; the sum is 0 or
        /// 1, so only bit 0 is returned.
        /// </summary>
        protected internal int gfTrace(BinaryBuffer a)
        {
            BinaryBuffer t = new BinaryBuffer();
            BinaryBuffer txCopy = new BinaryBuffer();
            copy(a, t);
            for (int i = 1; i < deg(); i++)
            {
                gfSqr(t, txCopy);
                gfAddExt(a, txCopy, t);
            }
            return (int)(t.data[0] & 1);
        }

        /// <summary>
        /// Sum of a^(4^i) for i = 0 to (m-1)/2, built as res ← res⁴ + a; for odd m and Tr(a) = 0 it
        /// is a root of z² + z = a.
        /// </summary>
        protected internal void gfHalfTrace(BinaryBuffer a, BinaryBuffer res)
        {
            BinaryBuffer tx = new BinaryBuffer();
            copy(a, res);
            for (int n = (deg() - 1) / 2, i = 1; i <= n; i++)
            {
                gfSqr(res, tx);
                gfSqr(tx, res);
                gfAdd(a, res);
            }
        }

        /// <summary>
        /// Solves z² + u·z = w; the return value counts the roots. u = 0 gives the single root √w;
        /// w = 0 gives z = 0, the other root being u; otherwise z = u·q' turns it into q'² + q' =
        /// w/u², which has roots only when w/u² has trace 0.
        /// </summary>
        protected internal int gfEqSol(BinaryBuffer u, BinaryBuffer w, BinaryBuffer z)
        {
            if (isZero(u))
            {
                gfSqrt(w, z);
                return 1;
            }
            if (isZero(w))
            {
                clear(z);
                return 2;
            }
            BinaryBuffer x = new BinaryBuffer();
            BinaryBuffer q = new BinaryBuffer();

            gfSqr(u, q);
            gfInv(q, x);
            gfMul(w, x, q);

            if (gfTrace(q) == 1)
            {
                clear(z);
                return 0;
            }
            gfHalfTrace(q, x);
            gfMul(x, u, z);
            return 2;
        }


        protected internal void initPolyTables()
        {
            // data_bit[i] is the index of i's highest set bit, -1 for 0.
            int[] data_bit = new int[256];
            for (int i = 0; i < 256; i++)
            {
                int val1 = -1;

                uint val = (uint)i;
                while (val != 0)
                {
                    val >>= 1;
                    ++val1;
                }
                data_bit[i] = val1;
            }

            for (int i = 0; i < 256; i++)
            {
                PolyMultTable[i][0] = 0;
                PolyMultTable[i][1] = (short)(i);
                PolyMultTable[0][i] = 0;
                PolyMultTable[1][i] = (short)(i);
            }

            // For j ≥ i, i·j is (i without its top bit)·j XOR j shifted by that bit's index; row k
            // is already filled for every j ≥ i because k < i. 3·3 = (1·3) ^ (3 << 1) = 5.
            for (int i = 2; i < 256; i++)
            {
                int ll = data_bit[i];
                int l = 1 << ll;
                int k = i ^ l;
                for (int j = i; j < 256; j++)
                {
                    PolyMultTable[i][j] = (short)(PolyMultTable[k][j] ^ (j << ll));
                }
            }

            // Carry-less multiplication commutes, so the lower triangle is copied from the upper.
            for (int i = 2; i < 256; i++)
            {
                for (int j = 2; j < i; j++)
                {
                    PolyMultTable[i][j] = PolyMultTable[j][i];
                }
            }

            for (int i = 0; i < 256; i++)
            {
                PolySquareTable[i] = PolyMultTable[i][i];
            }
        }

        /// <summary>
        /// Returns the shared e1 itself; writing into the result would change what One() gives
        /// every later caller.
        /// </summary>
        protected internal BinaryBuffer One()
        {
            return e1;
        }

        protected internal BinaryBuffer Zero()
        {
            return e0;
        }

        /// <summary>
        /// A remainder d with its bit length and the multiplier f with f·g ≡ d, one for each side
        /// of the Euclid steps in gfInv.
        /// </summary>
        internal class DF
        {
            internal int dbits = 0;
            internal BinaryBuffer d = new BinaryBuffer();
            internal BinaryBuffer f = new BinaryBuffer();
        }
    }
}
