using System;

namespace CSPLibNET2
{
	/// <summary>
	/// Single ocsp responce
	/// CSPLibNET Framework
	/// File created on 21.09.2004 15:38:18
	/// </summary>
	/// <summary>
	/// Indicates that the certificate has been revoked,
	/// either permanently or until further notice, and includes
	/// the time at which the certificate was revoked
	/// </summary>
	public class RevokedInfo : Sequence
	{
		public Time time = new Time(true);
		public Enumerated reason = new Enumerated();
		public RevokedInfo()
			: base()
		{
			add(time);
			// Both the inner reason and its tagged wrapper are optional, so a RevokedInfo may hold
			// only the time.
			add(EXPLICIT(123040, reason.optional()).optional());
		}
		public override Object Clone()
		{
			return new RevokedInfo();
		}
	}
	/// <summary>
	/// Status of responce
	/// </summary>
	public class SingleResponse : Sequence
	{
		public CertificateId certID = new CertificateId();
		public Choice certStatus = new Choice();
		public Null statusGood = new Null();
		public RevokedInfo statusRevoked = new RevokedInfo();
		public AnyToken statusUnknown = new AnyToken();
		public Time thisUpdate = new Time(true);
		public Time nextUpdate = new Time(true);
		public ObjectTokenList extensions = new ObjectTokenList();//of extensions
		public SingleResponse()
			: base()
		{
			add(certID);
			// The status is a Choice, so exactly one of good, revoked or unknown is present, told
			// apart by its tag.
			add(certStatus.
				add(IMPLICIT(73600, statusGood)).
				add(IMPLICIT(0xa1, statusRevoked)).
				add(IMPLICIT(122754, statusUnknown)));
			add(thisUpdate);
			// nextUpdate and extensions are optional both inside and outside their explicit tags,
			// so either may be absent.
			add(EXPLICIT(0x80, nextUpdate.optional()).optional());
			add(EXPLICIT(0x81, extensions.of(Certificate.ExtensionToken).optional()).optional());
		}
		public override Object Clone()
		{
			// Builds a new empty response; decoded values are not copied.
			return new SingleResponse();
		}
		public static SingleResponse factory = new SingleResponse();
	}
}
