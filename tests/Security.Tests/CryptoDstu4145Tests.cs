/*
 * Cross-checks the library's DSTU 4145 signing, key agreement, key exchangers and key-parameter
 * encoding, mostly against BouncyCastle on the same named curves. The static helpers sit between
 * the two: they convert the library's little-endian byte arrays to BouncyCastle integers and back,
 * unwrap DER OCTET STRINGs, and look up a BouncyCastle curve from a curve number. Each test builds
 * its signer through Signer, which calls init with the curve number before any key is generated or
 * any hash is signed.
 */
using System;
using System.Linq;
using CSPLibNET2;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.UA;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Xunit;
using BI = Org.BouncyCastle.Math.BigInteger;
using BcDstu4145Signer = Org.BouncyCastle.Crypto.Signers.Dstu4145Signer;
using Dstu4145Signer = CSPLibNET2.Dstu4145Signer;

namespace Security.Tests
{
    /// <summary>
    /// The library's DSTU 4145 engine against BouncyCastle on the same curve and keys. The library
    /// keeps keys, hashes and signatures little-endian (signature = r || s); BouncyCastle takes
    /// big-endian integers and reads the hash bytes in reverse, so the same hash bytes go to both.
    /// </summary>
    public class CryptoDstu4145Tests
    {
        /// <summary>
        /// Reverses a copy, so the caller's array stays as it was; every little-endian/big-endian
        /// switch below goes through it.
        /// </summary>
        static byte[] Rev(byte[] a) { var b = (byte[])a.Clone(); Array.Reverse(b); return b; }
        /// <summary>
        /// Reads len bytes from off as an unsigned little-endian integer; for example bytes {0x01,
        /// 0x02} give 0x0201 = 513. Sign 1 keeps a set top bit from making the value negative.
        /// </summary>
        static BI LE(byte[] a, int off, int len) => new BI(1, Rev(a.Skip(off).Take(len).ToArray()));
        /// <summary>
        /// Pads v to exactly len big-endian bytes and then reverses them, so r and s each fill a
        /// fixed-width half of the signature.
        /// </summary>
        static byte[] ToLE(BI v, int len) => Rev(Org.BouncyCastle.Utilities.BigIntegers.AsUnsignedByteArray(len, v));
        /// <summary>
        /// The library returns public keys and signatures wrapped in a DER OCTET STRING; this gives
        /// their raw content.
        /// </summary>
        static byte[] Octets(byte[] der) => Asn1OctetString.GetInstance(der).GetOctets();
        /// <summary>
        /// Curve number id becomes the OID DSTU4145OID + ".2." + id; these tests use 0 and 6.
        /// </summary>
        static ECDomainParameters Curve(int id) => Dstu4145NamedCurves.GetByOid(new DerObjectIdentifier(Dstu4145Signer.DSTU4145OID + ".2." + id));

        static Dstu4145Signer Signer(int curve)
        {
            var s = new Dstu4145Signer(Dstu4145Signer.HashType.WithGost34311, false);
            // Selects the curve; the signer is used only after this call.
            s.init(curve);
            return s;
        }

        [Theory]
        [InlineData(0)] // M163, pentanomial
        [InlineData(6)] // M257, trinomial, cofactor 4
        public void SignAndVerifyMatchBouncyCastle(int curve)
        {
            var signer = Signer(curve);
            var keys = signer.GenerateKeyPair(new byte[] { 1, 2, 3 });
            byte[] hash = new byte[32];
            // A random 32-byte hash, so each run signs different input.
            new SecureRandom().NextBytes(hash);

            byte[] sig = signer.EvalSign(hash, keys.privateKey);
            Assert.True(signer.VerifySign(hash, sig, keys.publicKey));
            byte[] badHash = (byte[])hash.Clone();
            // Flipping one bit of the hash must make verification fail.
            badHash[3] ^= 1;
            Assert.False(signer.VerifySign(badHash, sig, keys.publicKey));
            byte[] raw = Octets(sig);
            byte[] badSig = (byte[])raw.Clone();
            // The byte sits in the s half (the second half of r || s); the signature is wrapped
            // again, so only its value differs.
            badSig[raw.Length - 2] ^= 1;
            Assert.False(signer.VerifySign(hash, new DerOctetString(badSig).GetEncoded(), keys.publicKey));

            // Same key pair in BouncyCastle: Q = -dP, compressed x little-endian.
            var dp = Curve(curve);
            // The library stores d little-endian, and BouncyCastle wants it big-endian.
            var d = new BI(1, Rev(keys.privateKey));
            // The public key is a compressed point with x little-endian; reversing it gives the
            // byte order BouncyCastle's encoder reads.
            var Q = Dstu4145PointEncoder.DecodePoint(dp.Curve, Rev(Octets(keys.publicKey)));
            // DSTU 4145 public keys are the negated multiple Q = -dG, so this checks that both
            // libraries derive the same point.
            Assert.Equal(dp.G.Multiply(d).Negate().Normalize(), Q);

            // r and s have equal widths; for example a 42-byte raw signature gives len 21.
            int len = raw.Length / 2;
            var bc = new BcDstu4145Signer();
            bc.Init(false, new ECPublicKeyParameters(Q, dp));
            Assert.True(bc.VerifySignature(hash, LE(raw, 0, len), LE(raw, len, len)));

            // The reverse direction: BouncyCastle signs, the result is packed as LE(r) || LE(s) in
            // an OCTET STRING, and the library must accept it.
            bc.Init(true, new ParametersWithRandom(new ECPrivateKeyParameters(d, dp), new SecureRandom()));
            BI[] rs = bc.GenerateSignature(hash);
            byte[] bcSig = new DerOctetString(ToLE(rs[0], len).Concat(ToLE(rs[1], len)).ToArray()).GetEncoded();
            Assert.True(signer.VerifySign(hash, bcSig, keys.publicKey));
        }

        [Fact]
        public void KeyAgreementGivesOneSecretOnBothSides()
        {
            var signer = Signer(6);
            var a = signer.GenerateKeyPair(new byte[] { 1 });
            var b = signer.GenerateKeyPair(new byte[] { 2 });
            var dp = Curve(6);
            var Qb = Dstu4145PointEncoder.DecodePoint(dp.Curve, Rev(Octets(b.publicKey)));
            // kf 0 is checked against ECDHCBasicAgreement, which multiplies by the cofactor (4 on
            // curve 6); kf 1 is checked against plain ECDH.
            foreach (int kf in new[] { 0, 1 }) // 0: cofactor DH
            {
                byte[] z = signer.EvalSharedSecret(b.publicKey, a.privateKey, kf, true);
                Assert.Equal(z, signer.EvalSharedSecret(a.publicKey, b.privateKey, kf, true));
                IBasicAgreement agreement = kf == 0 ? new ECDHCBasicAgreement() : new ECDHBasicAgreement();
                agreement.Init(new ECPrivateKeyParameters(new BI(1, Rev(a.privateKey)), dp));
                // BouncyCastle returns the shared point's x as an integer; z is little-endian, so
                // it is reversed before the comparison.
                Assert.Equal(agreement.CalculateAgreement(new ECPublicKeyParameters(Qb, dp)), new BI(1, Rev(z)));
            }

            var x = new ECDHKeyExchanger();
            x.init(6);
            var x5 = new ECDHKeyExchanger5();
            x5.init(6);
            var ka = x.GenerateKeyPair(new byte[] { 3 });
            var kb = x.GenerateKeyPair(new byte[] { 4 });
            byte[] ukm = new byte[64];
            new SecureRandom().NextBytes(ukm);
            // Both sides derive a 32-byte KEK from the same random 64-byte ukm and must get equal
            // bytes.
            Assert.Equal(x.EvalKEK(kb.publicKey, ka.privateKey, ukm, 32), x.EvalKEK(ka.publicKey, kb.privateKey, ukm, 32));
            Assert.Equal(x5.EvalKEK(kb.publicKey, ka.privateKey, ukm, 32), x5.EvalKEK(ka.publicKey, kb.privateKey, ukm, 32));
        }

        [Fact]
        public void SecondKeyParametersEncodeTheSignerThatWasSet()
        {
            var p = new DALNEZAPrivateKey2Parameters();
            Dstu4145Signer curve = Signer(6);
            curve.setDKE(Gost28147Cypher.defaultdke);
            p.setDSTU4145Signer(curve);
            p.setDke2(new byte[] { 7, 8, 9 });
            var back = new DALNEZAPrivateKey2Parameters();
            // Round trip: the encoding is decoded into a fresh instance, which must give back an
            // equal signer and the same second dke bytes.
            back.DecodeByteArray(p.EncodeByteArray());
            Assert.True(back.param.EqualsTo(curve));
            Assert.Equal(new byte[] { 7, 8, 9 }, back.getDke2());
        }

        [Fact]
        public void KeyExchangerKeepsItsCurveAndAcceptsOnlyTheSameAgain()
        {
            var dstu = (EcdhKeyExchanger)EcdhKeyExchanger.CofactorGostFactory.Clone();
            // The first call adopts curve 6, a repeat with the same curve is accepted, and curve 0
            // is then rejected.
            Assert.True(dstu.ValidateParameters(Signer(6)));
            Assert.True(dstu.ValidateParameters(Signer(6)));
            Assert.False(dstu.ValidateParameters(Signer(0)));

            var ecdsa = (EcdhKeyExchanger)EcdhKeyExchanger.StdSha256Factory.Clone();
            // The first call adopts the curve, the second fills the stored copy, the third compares.
            for (int i = 0; i < 3; i++)
                Assert.True(ecdsa.ValidateParameters(new EcdsaSigner { value = "1.2.840.10045.3.1.7" }.updated()));
            // 1.3.132.0.34 names P-384, a different curve from the P-256 already adopted, so it is
            // rejected.
            Assert.False(ecdsa.ValidateParameters(new EcdsaSigner { value = "1.3.132.0.34" }.updated()));
        }
    }
}
