namespace CSPLibNET2
{
	/// <summary>
	/// OCSP CertStatus choice indexes: good [0], revoked [1], unknown [2].
	/// </summary>
	public static class CertStatus
	{
		public const int certGood = 0;
		public const int certRevoked = 1;
		public const int certUnknown = 2;
	}
}
