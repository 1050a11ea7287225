using System;

namespace CSPLibNET2
{
    /// <summary>
    /// DSTU 4145-2002 engine on a curve y^2 + xy = x^3 + A x^2 + B over GF(2^m) with base point P
    /// of prime order N. Keys, hashes and signatures cross this class as little-endian bytes: a
    /// hash is read as a field element with its first byte lowest, a signature is r followed by s,
    /// each as many bytes as N has. The public key is Q = -dP.
    /// </summary>
    public class Dstu4145 : ElipticCurve
    {
        internal BinaryBuffer N = new BinaryBuffer();
        internal ECPointBB P = new ECPointBB();
        private Dstu4145Rng rng = null;

        public Dstu4145(Dstu4145Params p) : this(p.n, p.k1, p.k2, p.k3, p.A, p.B)
        {
            setN(p.N);
            setBP(p.P);
        }

        public Dstu4145(int m, int k1, int k2, int k3, int A, BinaryBuffer B) : base(m, k1, k2, k3, A, B)
        {
        }

        public void setN(BinaryBuffer n)
        {
            copy(n, N);
        }

        public void setBP(ECPointBB p)
        {
            ecCopy(p, P);
        }

        public ECPointBB decompressPoint(BinaryBuffer e)
        {
            ECPointBB p = new ECPointBB();
            ecDecompress(e, p);
            return p;
        }

        public BinaryBuffer compressPoint(ECPointBB p)
        {
            BinaryBuffer e = new BinaryBuffer();
            ecCompress(p, e);
            return e;
        }

        public ECPointBB calcPublicKey(BinaryBuffer d)
        {
            ECPointBB q = new ECPointBB();
            ecMul(P, d, q);
            ecInv(q);
            return q;
        }

        /// <summary>
        /// The arguments are handed to Dstu4145Rng, which then supplies the secret key and the
        /// per-signature random numbers.
        /// </summary>
        public void initRNG(uint[] key, uint[] sync, byte[] sbox, byte[] seed)
        {
            rng = new Dstu4145Rng(key, sync, sbox, seed);
        }

        private Dstu4145Rng getRNG()
        {
            if (rng == null)
            {
                rng = new Dstu4145Rng();
            }
            return rng;
        }

        /// <summary>
        /// Keeps the low nbits bits of x.
        /// </summary>
        private void truncate(BinaryBuffer x, uint nbits)
        {
            uint w = nbits / 32;
            if (nbits % 32 != 0)
            {
                x.data[w] &= (1u << (int)(nbits % 32)) - 1;
                w++;
            }
            for (; w < x.data.Length; w++)
            {
                x.data[w] = 0;
            }
        }

        /// <summary>
        /// A nonzero random integer of bitlen(N) - 1 bits, so below N.
        /// </summary>
        private BinaryBuffer randomBelowN()
        {
            uint nbits = bits(N) - 1;
            BinaryBuffer e;
            do
            {
                e = new BinaryBuffer(getRNG().NextBytes((int)(nbits + 7) / 8));
                truncate(e, nbits);
            } while (isZero(e));
            return e;
        }

        public BinaryBuffer genSecretKey()
        {
            return randomBelowN();
        }

        private BinaryBuffer hashToField(byte[] hash)
        {
            BinaryBuffer h = new BinaryBuffer(hash);
            truncate(h, deg());
            if (isZero(h))
            {
                h.data[0] = 1;
            }
            return h;
        }

        /// <summary>
        /// r = h x(R) read as an integer and cut to bitlen(N) - 1 bits.
        /// </summary>
        private BinaryBuffer fieldToR(BinaryBuffer h, ECPointBB R)
        {
            BinaryBuffer r = new BinaryBuffer();
            gfMul(h, R.x, r);
            truncate(r, bits(N) - 1);
            return r;
        }

        private void modN(BinaryBuffer x)
        {
            intDiv(x, N, new BinaryBuffer(), bits(x), bits(N));
        }

        private int sizeofN()
        {
            return (int)(bits(N) + 7) / 8;
        }

        public byte[] calcSignature(byte[] hash, BinaryBuffer d)
        {
            BinaryBuffer h = hashToField(hash);
            BinaryBuffer r, s = new BinaryBuffer();
            ECPointBB R = new ECPointBB();
            do
            {
                BinaryBuffer e;
                do
                {
                    e = randomBelowN();
                    ecMul(P, e, R);
                    r = fieldToR(h, R);
                } while (isZero(R.x) || isZero(r));
                intMul(d, r, s);
                intAdd(e, s);
                modN(s);
            } while (isZero(s));
            int len = sizeofN();
            byte[] sig = new byte[len * 2];
            Array.Copy(r.toByteArray(), 0, sig, 0, len);
            Array.Copy(s.toByteArray(), 0, sig, len, len);
            return sig;
        }

        /// <summary>
        /// R = sP + rQ must give back r; r and s must lie in 1..N-1.
        /// </summary>
        public bool checkSignature(byte[] hash, ECPointBB Q, byte[] sig)
        {
            int len = sig.Length / 2;
            BinaryBuffer r = new BinaryBuffer(sig, 0, (uint)len);
            BinaryBuffer s = new BinaryBuffer(sig, (uint)len, (uint)len);
            if (isZero(r) || isZero(s) || BufferUtils.cmpShl(r.data, N.data, 0, BBdwords) >= 0 || BufferUtils.cmpShl(s.data, N.data, 0, BBdwords) >= 0)
            {
                return false;
            }
            ECPointBB sP = new ECPointBB();
            ECPointBB rQ = new ECPointBB();
            ECPointBB R = new ECPointBB();
            ecMul(P, s, sP);
            ecMul(Q, r, rQ);
            ecAdd(sP, rQ, R);
            if (ecIsZero(R))
            {
                return false;
            }
            return isEqual(fieldToR(hashToField(hash), R), r);
        }

        /// <summary>
        /// x of dQ, or of (c d mod N)Q with the cofactor c when kf is 0, little-endian: the field
        /// element size (m + 7)/8 bytes when isGostFieldElemSize is set, otherwise without its
        /// zero high bytes, as an integer. The curve order c N lies within 2 sqrt(2^m) of 2^m + 1
        /// (Hasse), so c = (2^m + 2^((m + 1)/2 + 1) + 1) div N.
        /// </summary>
        public byte[] ECDHCalculateSharedSecret(BinaryBuffer d, ECPointBB Q, int kf, bool isGostFieldElemSize)
        {
            BinaryBuffer k = new BinaryBuffer();
            if (kf == 0)
            {
                BinaryBuffer t = new BinaryBuffer();
                BinaryBuffer c = new BinaryBuffer();
                t.data[deg() / 32] |= 1u << (int)(deg() % 32);
                t.data[((deg() + 1) / 2 + 1) / 32] |= 1u << (int)(((deg() + 1) / 2 + 1) % 32);
                t.data[0] |= 1;
                intDiv(t, N, c, bits(t), bits(N));
                intMul(d, c, k);
                modN(k);
            }
            else
            {
                copy(d, k);
            }
            ECPointBB R = new ECPointBB();
            ecMul(Q, k, R);
            if (ecIsZero(R))
            {
                throw new CryptoLibException(2006, "Dstu4145.ECDHCalculateSharedSecret: wrong public key");
            }
            byte[] z = new byte[isGostFieldElemSize ? (int)bytes : (int)(bits(R.x) + 7) / 8];
            Array.Copy(R.x.toByteArray(), 0, z, 0, z.Length);
            return z;
        }

        /// <summary>
        /// KEK = GOST 34.311 (S-box from dke, the default DKE when null; start vector iv) of x(dQ)
        /// followed by ukm.
        /// </summary>
        public byte[] ECDHKeyAgreement(byte[] dke, byte[] iv, BinaryBuffer d, ECPointBB Q, byte[] ukm)
        {
            return ECDHCalculateKEK(Gost28147Cypher.dke2sbox(dke != null ? dke : Gost34311Hasher.defaultdke), iv, d, Q, ukm);
        }

        public byte[] ECDHCalculateKEK(byte[] sbox, byte[] iv, BinaryBuffer d, ECPointBB Q, byte[] ukm)
        {
            byte[] z = ECDHCalculateSharedSecret(d, Q, 1, true);
            Gost34311 hasher = new Gost34311(sbox, iv);
            hasher.Update(z, 0, (uint)z.Length);
            if (ukm != null)
            {
                hasher.Update(ukm, 0, (uint)ukm.Length);
            }
            return hasher.Final();
        }
    }
}
