using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.UA;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math.EC;

namespace CSPLibNET2
{
    /// <summary>
    /// Standard DSTU 4145-2002 curves by number 0..9 (M163 ... M431, polynomial basis), the number
    /// being the last arc of the named curve OID "1.2.804.2.1.1.1.1.3.1.1.2.id". The published
    /// values are read from BouncyCastle's Dstu4145NamedCurves; field elements and integers are
    /// held little-endian in BinaryBuffer form.
    /// </summary>
    public class Dstu4145Params
    {
        /// <summary> field degree m and the exponents of x^m + x^k1 (+ x^k2 + x^k3) + 1; k2 = k3 = 0 for a trinomial</summary>
        public int n, k1, k2, k3;
        public int A;
        public BinaryBuffer B;
        /// <summary> order of the base point</summary>
        public BinaryBuffer N;
        /// <summary> base point</summary>
        public ECPointBB P = new ECPointBB();

        public Dstu4145Params(int id)
        {
            ECDomainParameters dp = null;
            if (id >= 0)
            {
                dp = Dstu4145NamedCurves.GetByOid(new DerObjectIdentifier(Dstu4145Signer.DSTU4145OID + ".2." + id));
            }
            if (dp == null)
            {
                throw new CryptoLibException(1013, "Dstu4145Params: unknown parameters " + id);
            }
            F2mCurve curve = (F2mCurve)dp.Curve;
            n = curve.M;
            k1 = curve.K1;
            k2 = curve.K2;
            k3 = curve.K3;
            A = curve.A.ToBigInteger().IntValue;
            B = toBinaryBuffer(curve.B.ToBigInteger());
            N = toBinaryBuffer(dp.N);
            ECPoint g = dp.G.Normalize();
            P.x = toBinaryBuffer(g.AffineXCoord.ToBigInteger());
            P.y = toBinaryBuffer(g.AffineYCoord.ToBigInteger());
        }

        private static BinaryBuffer toBinaryBuffer(Org.BouncyCastle.Math.BigInteger v)
        {
            return new BinaryBuffer(Codec.reverse(v.ToByteArrayUnsigned()));
        }
    }
}
