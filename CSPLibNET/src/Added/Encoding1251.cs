namespace System.Text
{
	/// <summary>
	/// windows-1251 over the library's own table (CSPLibNET2.Utils.wtable for 0x80..0xBF, then
	/// А..я for 0xC0..0xFF); characters outside the code page become '?'.
	/// </summary>
	internal class Encoding1251 : Encoding
	{
		/// <summary>
		/// Example: 0xC0 maps to U+0410 and 0xFF to U+044F.
		/// </summary>
		static char ToChar(byte b)
		{
			if (b < 0x80) return (char)b;
			if (b < 0xC0) return (char)CSPLibNET2.Utils.wtable[b - 0x80];
			return (char)(0x410 + b - 0xC0);
		}

		static byte ToByte(char c)
		{
			if (c < 0x80) return (byte)c;
			// Example: U+044F gives 0x44F - 0x410 + 0xC0 = 0xFF.
			if (c >= 0x410 && c <= 0x44F) return (byte)(c - 0x410 + 0xC0);
			int i = Array.IndexOf(CSPLibNET2.Utils.wtable, (int)c);
			// Index i in wtable stands for byte 0x80 + i; a character found nowhere becomes '?'.
			return i >= 0 ? (byte)(i + 0x80) : (byte)'?';
		}

		public override int GetByteCount(char[] chars, int index, int count)
		{
			// One byte per character and one character per byte, so every count equals the input
			// length.
			return count;
		}

		public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
		{
			for (int i = 0; i < charCount; i++)
				bytes[byteIndex + i] = ToByte(chars[charIndex + i]);
			return charCount;
		}

		public override int GetCharCount(byte[] bytes, int index, int count)
		{
			return count;
		}

		public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
		{
			for (int i = 0; i < byteCount; i++)
				chars[charIndex + i] = ToChar(bytes[byteIndex + i]);
			return byteCount;
		}

		public override int GetMaxByteCount(int charCount)
		{
			return charCount;
		}

		public override int GetMaxCharCount(int byteCount)
		{
			return byteCount;
		}
	}
}
