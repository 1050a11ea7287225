/*
 * Small helpers for the key classes: copies, prefix and full byte comparison, null-to-empty
 * strings, concatenation and hex formatting.
 */
using System;
using System.Text;

namespace CryptoIO
{
	class Util
	{
        public static byte[] GetClone(byte[] src)
        {
            return src == null ? null : (byte[])src.Clone();
        }

        /// <summary>
        /// A null src gives an empty string, because StringBuilder treats null as empty.
        /// </summary>
        public static String GetClone(String src)
        {
            StringBuilder sb = new StringBuilder(src);
            return sb.ToString();
        }

        /// <summary>
        /// The copy keeps only whole seconds and has Kind Unspecified, so fractional seconds and
        /// the source's Kind are lost.
        /// </summary>
        public static DateTime GetClone(DateTime src)
        {
            return new DateTime(src.Year, src.Month, src.Day, src.Hour, src.Minute, src.Second);
        }

        /// <summary>
        /// Compares only the first length bytes. Returns false if either buffer is null or shorter
        /// than length, and true for length 0 when both buffers are non-null.
        /// </summary>
        public static bool Equals(byte [] buf1, byte [] buf2, int length)
        {
            if (buf1 == null || buf2 == null) return false;
            if (buf1.Length < length || buf2.Length < length) return false;

            for (int i = 0; i < length; i++)
            {
                if (buf1[i] != buf2[i]) return false;
            }
            return true;
        }

        public static bool Equals(byte[] buf1, byte[] buf2)
        {
            if (buf1 == null && buf2 == null) return true;
            if (buf1 == null || buf2 == null) return false;
            if (buf1.Length != buf2.Length) return false;
            return Equals(buf1, buf2, buf1.Length);
        }

        public static String GetStr(String src)
        {
            if(!String.IsNullOrEmpty(src))
                return src;
            return "";
        }

        /// <summary>
        /// Both buffers must be non-null. The result is buf1 followed by buf2.
        /// </summary>
        public static byte[] Concat(byte[] buf1, byte[] buf2)
        {
            byte[] buf = new byte[buf1.Length + buf2.Length];
            Buffer.BlockCopy(buf1, 0, buf, 0, buf1.Length);
            Buffer.BlockCopy(buf2, 0, buf, buf1.Length, buf2.Length);
            
            return buf;
        }

        /// <summary>
        /// Writes two uppercase hex digits per byte, padding with a leading zero. For example,
        /// {0x0A, 0xFF} gives "0AFF".
        /// </summary>
        public static String HexStrFromBytes(byte[] inBuf)
        {
            String result = String.Empty;
            for (int i = 0; i < inBuf.Length; i++)
            {
                String chunk = Convert.ToString(inBuf[i], 16).ToUpper();
                result += chunk.Length < 2 ? "0" + chunk : chunk;
            }
            return result;
        }
	}
}
