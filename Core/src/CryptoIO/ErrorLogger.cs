/*
 * Passes every exception, of whatever type, to Core.Logger under the "CryptoProvider" source.
 */
using System;

namespace CryptoIO
{
    internal class ErrorLogger
    {
        public static void Log(Exception ex)
        {
			if(ex is CSPLibNET2.CryptoLibException)
			{
				Core.Logger.LogException("CryptoProvider", ex);
				return;
			}
			Core.Logger.LogException("CryptoProvider", ex);
        }
    }
}
