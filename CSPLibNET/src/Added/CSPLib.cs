namespace CSPLibNET2
{
	/// <summary>
	/// CMS content-type numbers (last arc under 1.2.840.113549.1.7) and the tags CMSContent uses.
	/// </summary>
	internal static class CSPLib
	{
		public const string DataContentCMS = "1";
		public const string SignedDataCMS = "2";
		public const string EnvelopedDataCMS = "3";
		public const string SignedAndEnvelopedDataCMS = "4";
		public const string DigestedDataCMS = "5";
		public const string EncryptedDataCMS = "6";
		public const int T_OCTET_STRING = Constants.OCTET_STRING;
		public const int T_CONTENT = Constants.CONTEXT | Constants.CONSTRUCTED;
	}
}
