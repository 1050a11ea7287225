/*
 * Defines one OCSP status entry: the certificate's identifier, a status chosen from three
 * alternatives, a thisUpdate time, and an optional next-update time and optional extensions.
 * OCSPResponse fills and reads these fields through certStatus.select and certStatus.index.
 */
namespace CSPLibNET1
{
using System;

/// <summary>   SingleResponse ::= SEQUENCE {
///      certID                       CertID, 
///      certStatus                   CertStatus, 
///      thisUpdate                   GeneralizedTime, 
///      nextUpdate           [0]     EXPLICIT GeneralizedTime OPTIONAL, 
///      singleExtensions     [1]     EXPLICIT Extensions OPTIONAL } 
/// </summary>

public class SingleResponse : Sequence
{
	public CertificateId certID = new CertificateId();
	public Choice certStatus = new Choice();
	public Null statusGood = new Null();
	public RevokedInfo statusRevoked = new RevokedInfo();
	public AnyToken statusUnknown = new AnyToken();
	public Time thisUpdate = new Time();
	public Time nextUpdate = new Time();
	public ObjectTokenList extensions = new ObjectTokenList();

	public static SingleResponse factory = new SingleResponse();

	// SingleResponse constructor
	public SingleResponse()
	{
		@add(certID);
		// The alternatives are added in the order good, revoked, unknown, and select(n) and index
		// refer to that order. OCSPResponse compares index with CertStatus.certRevoked to decide
		// whether statusRevoked is used.
		@add(certStatus.
			@add(Token.IMPLICIT(0x11f80, statusGood)).
			@add(Token.IMPLICIT(0xa1, statusRevoked)).
			@add(Token.IMPLICIT(0x1df82, statusUnknown)));
		@add(thisUpdate);
		// nextUpdate and extensions are marked optional both inside the tag and on the tag itself,
		// so they are left out of the encoding unless they are set.
		@add(Token.EXPLICIT(0x80, nextUpdate.optional()).optional());
		@add(Token.EXPLICIT(0x81, extensions.of(Certificate.ExtensionToken).optional()).optional());
	}

    public override System.Object Clone()
    {
        return new SingleResponse();
    }
}
}
