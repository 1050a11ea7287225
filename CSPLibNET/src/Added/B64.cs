namespace CSPLibNET2
{
	/// <summary>
	/// Base64 text of a byte array.
	/// </summary>
	public static class B64
	{
		public static string atos(byte[] data)
		{
			return System.Convert.ToBase64String(data);
		}
	}
}
