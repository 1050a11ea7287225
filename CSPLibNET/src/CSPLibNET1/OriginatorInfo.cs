namespace CSPLibNET1
{
using System;

/// <summary> OriginatorInfo ::= SEQUENCE {
///      certs [0] IMPLICIT CertificateSet OPTIONAL,
///       crls [1] IMPLICIT RevocationInfoChoices OPTIONAL }
/// 
///	CertificateSet	::= SET OF CertificateChoices
///
///	CertificateChoices	::= CHOICE {
///		certificate		Certificate,
///		extendedCertificate	[0] IMPLICIT ExtendedCertificate,	-- Obsolete
///		v1AttrCert	[1] IMPLICIT AttributeCertificateV1, 	-- Obsolete
///		v2AttrCert	[2] IMPLICIT AttributeCertificateV2,
///		other		[3] IMPLICIT OtherCertificateFormat }
///
/// RevocationInfoChoices	::= SET OF RevocationInfoChoice
///	
///	RevocationInfoChoice	::= CHOICE {
///	crl		CRL,
///	other	[1] IMPLICIT OtherRevocationInfoFormat }
/// </summary>
public class OriginatorInfo : Sequence
{
	// CertificateSet
	public Set certs = new Set();
	// RevocationInfoChoices
	public Set crls = new Set();

	public static OriginatorInfo factory = new OriginatorInfo();

	public OriginatorInfo():base()
	{
		// certs is added before crls, as the schema orders them. Both are optional and may be
		// absent.
		@add(Token.IMPLICIT(128, certs.of(Certificate.factory).optional()));
		@add(Token.IMPLICIT(129, crls.of(RevocationInfoChoice.factory).optional()));
	}

    public override System.Object Clone()
    {
        // Returns a fresh, empty instance. Field values are not copied.
        return new OriginatorInfo();
    }
}
}
