/*
 * Holds two optional sets: certificates under implicit constructed context tag 0 and revocation
 * info choices under tag 1.
 */
using System;

namespace CSPLibNET2
{
	/// <summary>
	/// RFC 3852, CmpV2 5.2.1
	/// CSPLibNET Framework
	/// File created on 02.09.2004 18:40:20
	/// </summary>
	public class OriginatorInfo : Sequence
	{
		public Set certs = new Set();
		public Set crls = new Set();
		public static OriginatorInfo factory = new OriginatorInfo();
		public OriginatorInfo()
			: base()
		{
			add(IMPLICIT(Codec.CONSTRUCTED + Codec.CONTEXT + 0, certs.of(Certificate.factory).optional()));
			add(IMPLICIT(Codec.CONSTRUCTED + Codec.CONTEXT + 1, crls.of(RevocationInfoChoice.factory).optional()));
		}
		public override Object Clone()
		{
			return new OriginatorInfo();
		}
	}
}
