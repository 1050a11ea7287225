namespace CSPLibNET1
{
using System;

/// <summary>   RevokedInfo ::= SEQUENCE {
///       revocationTime              GeneralizedTime,
///       revocationReason    [0] EXPLICIT CRLReason OPTIONAL }
/// </summary>
public class RevokedInfo : Sequence
{
	public Time time = new Time(true);
	public Enumerated reason = new Enumerated();

	public RevokedInfo()
	{
		@add(time);
		// The reason is optional, so a revocation may carry only its time.
		@add(Token.EXPLICIT(0x1e0a0, reason.optional()).optional());
	}

    public override System.Object Clone()
    {
        // Returns a fresh, empty instance. Field values are not copied.
        return new RevokedInfo();
    }
}
}
