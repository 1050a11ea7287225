using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Agreement;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Utilities;

namespace CSPLibNET2
{
	/// <summary>
	/// ECDSA algorithm object: its parameters are the named curve OID (absent for the
	/// ecdsa-with-SHA* OIDs). Stand-in for the curve arithmetic: the ECDH shared secret is
	/// BouncyCastle's.
	/// </summary>
	public class EcdsaSigner : ObjectIdentifier
	{
		public static EcdsaSigner factory = new EcdsaSigner();

		internal DigestType m_digestType;
		internal string m_oid;

		public EcdsaSigner()
		{
			optional();
		}

		public EcdsaSigner(DigestType digestType, string oid) : this()
		{
			m_digestType = digestType;
			m_oid = oid;
		}

		public override object Clone()
		{
			return new EcdsaSigner(m_digestType, m_oid);
		}

		/// <summary>
		/// ECDH on the named curve: publicKey an encoded point, privateKey the big-endian scalar;
		/// cofactor 0 multiplies by the curve cofactor. Returns x of the shared point.
		/// </summary>
		public byte[] EvalSharedSecret(byte[] publicKey, byte[] privateKey, int cofactor)
		{
			X9ECParameters x9 = ECNamedCurveTable.GetByOid(new DerObjectIdentifier(value));
			if (x9 == null)
				throw new CryptoLibException("EcdsaSigner: unknown curve " + value);
			ECDomainParameters dp = new ECDomainParameters(x9);
			IBasicAgreement agreement = cofactor == 0 ? (IBasicAgreement)new ECDHCBasicAgreement() : new ECDHBasicAgreement();
			agreement.Init(new ECPrivateKeyParameters(new Org.BouncyCastle.Math.BigInteger(1, privateKey), dp));
			Org.BouncyCastle.Math.BigInteger z = agreement.CalculateAgreement(new ECPublicKeyParameters(x9.Curve.DecodePoint(publicKey), dp));
			return BigIntegers.AsUnsignedByteArray(agreement.GetFieldSize(), z);
		}
	}
}
