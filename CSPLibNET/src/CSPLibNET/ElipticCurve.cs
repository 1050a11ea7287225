/*
 * Implements point arithmetic on the binary curve y² + xy = x³ + A·x² + B over the GF(2^m) field
 * inherited from GFPolynomial. Points are affine (x, y) pairs in ECPointBB, and the all-zero pair
 * stands for the point at infinity. ecAdd and ecDouble use the affine chord and tangent formulas,
 * doing each division as gfInv then gfMul. ecMul runs a Montgomery ladder on projective x-only
 * values and recovers y only at the end. ecCompress packs a point into x plus one trace bit held
 * in bit 0. ecDecompress rebuilds that bit of x and solves a quadratic for y.
 */
namespace CSPLibNET2
{
    public class ElipticCurve : GFPolynomial
    {
        /// <summary>
        /// Curve coefficient a, limited to 0 or 1 by the constructor; gfAdd(A, ...) adds the field
        /// element 1 when it is 1.
        /// </summary>
        internal uint A;
        internal BinaryBuffer B = new BinaryBuffer();
        /// <summary>
        /// Set by setAB to B squared deg() - 2 times, that is B^(2^(m-2)); since m squarings return
        /// any element to itself, this is the square root of the square root of B.
        /// </summary>
        internal BinaryBuffer C = new BinaryBuffer();
        /// <summary>
        /// All-zero point, the form of the point at infinity that ecIsZero, ecAdd and ecMul test
        /// for.
        /// </summary>
        internal ECPointBB infinity = new ECPointBB();

        public ElipticCurve(int n, int k1, int k2, int k3, int _A, BinaryBuffer _B) : base((uint)n, (ushort)k1, (ushort)k2, (ushort)k3)
        {
            // Any bit other than bit 0 set in _A, for example _A = 2 or _A = -1, rejects the
            // curve.
            if ((_A & ~1) != 0)
            {
                throw new CryptoLibException(1009);
            }
            setAB(_A, _B);
            ecClear(infinity);
        }

        protected internal void setAB(int _A, BinaryBuffer _B)
        {
            A = (uint)_A;
            copy(_B, B);
            gfPower2(_B, deg() - 2, C);
        }

        /// <summary>
        /// Left side of the curve equation: (x + y)·y = y² + xy.
        /// </summary>
        protected internal void calc1(BinaryBuffer y, BinaryBuffer x, BinaryBuffer res)
        {
            BinaryBuffer r = new BinaryBuffer();
            gfAddExt(x, y, r);
            gfMul(r, y, res);
        }

        /// <summary>
        /// Right side: x²·(x + A) + B = x³ + A·x² + B; adding A only flips bit 0 of the copy of x.
        /// </summary>
        protected internal void calc2(BinaryBuffer x, BinaryBuffer res)
        {
            BinaryBuffer t = new BinaryBuffer();
            BinaryBuffer t1 = new BinaryBuffer();

            gfSqr(x, t);
            copy(x, t1);
            gfAdd(A, t1);
            gfMul(t, t1, res);
            gfAdd(B, res);
        }

        /// <summary>
        /// The all-zero point is accepted as infinity before the equation is checked.
        /// </summary>
        protected internal bool ecExists(ECPointBB p)
        {
            if(ecIsZero(p))
            {
                return true;
            }

            BinaryBuffer t1 = new BinaryBuffer();
            BinaryBuffer t2 = new BinaryBuffer();
            calc1(p.y, p.x, t1);
            calc2(p.x, t2);
            return isEqual(t1, t2);
        }

        /// <summary>
        /// Affine doubling with λ = x + y/x: x3 = λ² + λ + A and y3 = x² + (λ + 1)·x3. res must be
        /// a different object from p1, because res.x is written before p1.x is read again for the
        /// final x² term.
        /// </summary>
        protected internal void ecDouble(ECPointBB p1, ECPointBB res)
        {
            BinaryBuffer s = new BinaryBuffer();
            BinaryBuffer one = new BinaryBuffer();

            gfInv(p1.x, one);
            gfMul(one, p1.y, s);
            gfAdd(p1.x, s);

            gfSqr(s, res.x);
            gfAdd(s, res.x);

            gfAdd(A, res.x);

            gfAdd(1, s);
            gfMul(res.x, s, res.y);

            gfSqr(p1.x, one);
            gfAdd(one, res.y);
        }

        /// <summary>
        /// Affine addition with λ = (y1 + y2)/(x1 + x2): x3 = λ² + λ + x1 + x2 + A and y3 = λ·(x1 +
        /// x3) + x3 + y1. res must not be p1 or p2, because res.x holds x1 + x2 before p1.x and
        /// p1.y are read again.
        /// </summary>
        protected internal void ecAdd(ECPointBB p1, ECPointBB p2, ECPointBB res)
        {
            if (ecIsZero(p2))
            {
                ecCopy(p1, res);
                return;
            }
            if (ecIsZero(p1))
            {
                ecCopy(p2, res);
                return;
            }

            BinaryBuffer s = new BinaryBuffer();

            gfAddExt(p1.x, p2.x, res.x);
            gfAddExt(p1.y, p2.y, s);

            // Equal x with equal y means the same point, so it is doubled; y1 + y2 equal to x1
            // means p2 is the negation (x, x + y) of p1, so the sum is infinity.
            if (isZero(res.x))
            {
                if (isZero(s))
                {
                    ecDouble(p1, res);
                    return;
                }
                if (isEqual(s, p1.x))
                {
                    ecClear(res);
                    return;
                }
            }

            BinaryBuffer r1 = new BinaryBuffer();
            BinaryBuffer t1 = new BinaryBuffer();

            gfInv(res.x, t1);
            gfMul(t1, s, r1);
            gfAdd(r1, res.x);
            gfAdd(A, res.x);

            gfSqr(r1, s);
            gfAdd(s, res.x);

            gfAddExt(p1.x, res.x, s);

            gfMul(r1, s, res.y);
            gfAdd(res.x, res.y);
            gfAdd(p1.y, res.y);
        }

        /// <summary>
        /// Ladder on projective pairs, X in k2 and Z in k: index 0 holds j·P and index 1 holds (j +
        /// 1)·P for the scalar bits read so far. res must be a different object from p, because p.x
        /// is read after res.x is written.
        /// </summary>
        protected internal void ecMul(ECPointBB p, BinaryBuffer n, ECPointBB res)
        {
            // A zero scalar has no set bit, so i is -1 and the result is infinity.
            int i = (int)bits(n) - 1;

            if (i < 0)
            {
                ecClear(res);
                return;
            }

            BinaryBuffer[] k = new BinaryBuffer[2] { new BinaryBuffer(), new BinaryBuffer() };
            BinaryBuffer[] k2 = new BinaryBuffer[2] { new BinaryBuffer(), new BinaryBuffer() };
            BinaryBuffer t = new BinaryBuffer();
            BinaryBuffer t1 = new BinaryBuffer();
            BinaryBuffer x = new BinaryBuffer();
            BinaryBuffer y = new BinaryBuffer();
            BinaryBuffer z = new BinaryBuffer();

            // The top bit is consumed here: P = (x : 1) and 2P = (x⁴ + B : x²).
            copy(One(), k[0]);
            copy(p.x, k2[0]);
            gfSqr(p.x, k[1]);
            gfSqr(k[1], k2[1]);
            gfAdd(B, k2[1]);
            for (int j = i - 1; j >= 0; j--)
            {
                // Bit h picks the point that is doubled; the other takes the sum, whose X = x·Z +
                // t·t1 uses the fixed difference P through p.x.
                int h = (int)(n.data[j / 32] >>> (j % 32)) & 1;

                gfMul(k2[0], k[1], t);
                gfMul(k2[1], k[0], t1);
                gfAddExt(t, t1, x);
                gfSqr(x, k[1 - h]);
                gfMul(p.x, k[1 - h], x);
                gfMul(t, t1, y);
                gfAddExt(x, y, k2[1 - h]);

                gfSqr(k[h], t);
                gfSqr(k2[h], t1);
                gfMul(t, t1, k[h]);

                gfSqr(t1, x);
                gfSqr(t, y);
                gfMul(B, y, z);
                gfAddExt(x, z, k2[h]);
            }

            ECPointBB xx = res;
            // Z of the first point being zero means n·P is infinity, returned as all zeros.
            if (isZero(k[0]))
            {
                clear(xx.x);
                clear(xx.y);
                return;
            }
            gfInv(k[0], x);
            gfMul(k2[0], x, xx.x);
            BinaryBuffer s = new BinaryBuffer();

            // Recovers y from x1 = X1/Z1, x2 = X2/Z2 and P: y1 = (x1 + x)·((x1 + x)(x2 + x) + x² +
            // y)/x + y.
            gfInv(k[1], x);
            gfMul(x, k2[1], y);
            gfAdd(p.x, y);
            gfAddExt(xx.x, p.x, s);
            gfMul(s, y, z);
            gfSqr(p.x, x);
            gfAdd(x, z);
            gfAdd(p.y, z);
            gfMul(s, z, y);
            gfInv(p.x, x);
            gfMul(x, y, z);
            gfAddExt(p.y, z, xx.y);
            // With Z2 zero, xx.x is added into xx.y, the same step ecInv uses to negate a point.
            if (isZero(k[1]))
            {
                gfAdd(xx.x, xx.y);
            }
        }

        /// <summary>
        /// Output is x with bit 0 replaced by Tr(y/x); any point with x = 0, including infinity,
        /// compresses to all zeros.
        /// </summary>
        protected internal void ecCompress(ECPointBB p, BinaryBuffer e)
        {
            if (isZero(p.x))
            {
                clear(e);
                return;
            }

            BinaryBuffer a = new BinaryBuffer();
            BinaryBuffer z = new BinaryBuffer();

            gfInv(p.x, z);
            gfMul(p.y, z, a);

            copy(p.x, e);
            setRBit(e, gfTrace(a));
        }

        /// <summary>
        /// Zero input gives x = 0 and y = √B, since y² = B is the curve equation at x = 0.
        /// </summary>
        protected internal void ecDecompress(BinaryBuffer e, ECPointBB p)
        {
            if (isZero(e))
            {
                clear(p.x);
                gfSqrt(B, p.y);
                return;
            }

            uint _r = getRBit(e);

            // p.x takes a copy of e, which stays as given. Bit 0 is rebuilt from the rule that a
            // point's x has trace equal to A.
            copy(e, p.x);
            setRBit(p.x, 0);
            if (gfTrace(p.x) != A)
            {
                // Setting bit 0 adds 1 to x, which flips the trace when deg() is odd.
                setRBit(p.x, 1);
            }

            BinaryBuffer X1 = new BinaryBuffer();
            BinaryBuffer s = new BinaryBuffer();
            BinaryBuffer b = new BinaryBuffer();

            // Dividing the curve equation by x² gives z² + z = x + A + B/x² with z = y/x; b is
            // that right side.
            gfMul(p.x, p.x, X1);
            gfInv(X1, s);
            gfMul(B, s, b);
            gfAdd(A, b);
            gfAdd(p.x, b);

            BinaryBuffer y = new BinaryBuffer();

            // No root means e is not the x of a curve point, and p is set to all zeros.
            if (gfEqSol(One(), b, y) == 0)
            {
                ecClear(p);
                return;
            }

            // The two roots differ by 1 and so in trace; the root whose trace matches the stored
            // bit is kept, then y = x·z.
            if (gfTrace(y) != _r)
            {
                gfAdd(1, y);
            }

            gfMul(p.x, y, p.y);
        }

        protected internal bool ecIsEqual(ECPointBB a, ECPointBB b)
        {
            return isEqual(a.x, b.x) && isEqual(a.y, b.y);
        }

        protected internal void ecClear(ECPointBB a)
        {
            clear(a.x);
            clear(a.y);
        }

        protected internal void ecCopy(ECPointBB a, ECPointBB b)
        {
            copy(a.x, b.x);
            copy(a.y, b.y);
        }

        protected internal bool ecIsZero(ECPointBB a)
        {
            return isZero(a.x) && isZero(a.y);
        }

        /// <summary>
        /// In-place negation: -(x, y) = (x, x + y).
        /// </summary>
        protected internal void ecInv(ECPointBB p)
        {
            gfAdd(p.x, p.y);
        }
    }
}
