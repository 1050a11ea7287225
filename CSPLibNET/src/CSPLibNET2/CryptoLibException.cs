/*
 * An exception carrying an integer code, 0 unless a constructor sets it. ToString puts the code
 * and CryptoLibErrors.ToString of that code in front of the base exception text.
 */
using System;

namespace CSPLibNET2
{
    public class CryptoLibException : Exception
    {
        int code = 0;
        public CryptoLibException() { }
        public CryptoLibException(string s) : base(s) { }
        public CryptoLibException(int c) { code = c; }
        public CryptoLibException(string s, int c) : base(s) { code = c; }
        public CryptoLibException(int c, string s) : base(s) { code = c; }

        public int getErrorCode() { return code; }
        public override string ToString()
        {
            return "CryptolibError! Code:" + code.ToString() + "\nDesc:" + CryptoLibErrors.ToString(code) + "\n" + base.ToString();
        }
    }
}
