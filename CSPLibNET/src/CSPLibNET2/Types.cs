/*
 * Declares three enums with explicit values for envelope kinds, digest algorithms and CAdES
 * reference kinds, each using zero for unknown or no reference.
 */
namespace CSPLibNET2
{

	public enum EnvelopeType
	{
		etUnknown = 0,
		etSignedData = 1,
		etEnvelopedData = 2
	}

	public enum DigestType
	{
		Unknown = 0,
		SHA1 = 1,
		SHA256 = 2,
		SHA512 = 3,
		SHA384 = 4,
		MD5 = 5,
		MD4 = 6,
		MD2 = 7
	}

	public enum CadesRefType
	{
		cadesNoRef		= 0,
		cadesCertRef	= 1,
		cadesCrlRef		= 2,
		cadesOcspRef	= 3
	}
}
