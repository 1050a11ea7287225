/*
 * Holds client and server keys, IVs and a DKE value for one session; any argument passed as null
 * is replaced by fresh random bytes or, for the DKE, by an encoded built-in table.
 */
using CSPLibNET2;

namespace CSPLibNET2
{

    public class DALNEZAClientSessionData
	{
		public byte[] ClientKey;
		public byte[] ClientIV;
		public byte[] ServerKey;
		public byte[] ServerIV;
		public byte[] DKE;

		public DALNEZAClientSessionData(byte[] clientKey, byte[] clientIV, byte[] serverKey, byte[] serverIV, byte[] dke)
		{
			// Keys default to 32 random bytes and IVs to 8; a non-null argument is stored as
			// given, with no length check.
			ClientKey = clientKey == null ? CSP.GenerateRandom(32) : clientKey;
			ClientIV = clientIV == null ? CSP.GenerateRandom(8) : clientIV;
			ServerKey = serverKey == null ? CSP.GenerateRandom(32) : serverKey;
			ServerIV = serverIV == null ? CSP.GenerateRandom(8) : serverIV;
			DKE = dke == null ? CSP.EncodeIITDKE(new byte[]{169, 214, 235, 69, 241, 60, 112, 130, 128, 196, 150, 123, 35, 31, 94, 173, 
				246, 88, 235, 164, 192, 55, 41, 29, 56, 217, 107, 240, 37, 202, 78, 23, 248, 233, 114, 13, 198, 21, 180, 
				58, 40, 151, 95, 11, 193, 222, 163, 100, 56, 181, 100, 234, 44, 23, 159, 208, 18, 62, 109, 184, 250, 197, 
				121, 4}) : dke;
		}

	}

}
