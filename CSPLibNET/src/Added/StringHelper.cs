namespace CSPLibNET2
{
	/// <summary>
	/// One byte per character, as Utils.toBytes/ToString expect (characters above 0xFF keep their low byte).
	/// </summary>
	internal static class StringHelper
	{
		public static byte[] GetBytes(string s)
		{
			byte[] r = new byte[s.Length];
			for (int i = 0; i < s.Length; i++)
				r[i] = (byte)s[i];
			return r;
		}

		public static string NewString(byte[] b)
		{
			char[] c = new char[b.Length];
			for (int i = 0; i < b.Length; i++)
				c[i] = (char)b[i];
			return new string(c);
		}
	}
}
