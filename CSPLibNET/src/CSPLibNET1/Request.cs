namespace CSPLibNET2
{
using System;

/// <summary> OCSP Request object 
/// Request ::= SEQUENCE {
///   reqCert CertID, 
///   singleRequestExtensions [0] EXPLICIT Extensions OPTIONAL } 
///
///  Where CertID  and Extensions
/// are defined in this JUA Library
/// </summary>

public class Request : Sequence
{
	public CertificateId reqCert = new CertificateId();
	public ObjectTokenList extensions = new ObjectTokenList();

	public static Request factory = new Request();

	public Request()
	{
		@add(reqCert);

		@add(Token.EXPLICIT(128, extensions.of(Certificate.ExtensionToken).optional()).optional());
	}

	public override System.Object Clone()
	{
		return new Request();
	}
}
}
