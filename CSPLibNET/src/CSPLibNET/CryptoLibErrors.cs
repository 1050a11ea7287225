namespace CSPLibNET
{
	/// <summary>
	/// Codes are grouped by numeric range: 101–103 for the block cipher and hash, 1001–1021 for
	/// curve parameters, key agreement and key stores, and 2000 and up for message-level errors. A
	/// new code must also get a case in ToString, or it reads as "UNKNOWN_ERROR".
	/// </summary>
	public class CryptoLibErrors
	{
		/// <summary>
		/// Common errors. </summary>
		public const int GOST28147_ERR_DKE_BAD = 101;
		/// <summary>
		/// This code shares the 101–103 range and the ToString group with the two GOST28147 codes.
		/// </summary>
		public const int GOST34311_ERR_IV_BAD = 102;
		public const int GOST28147_ERR_MODE = 103;

		/// <summary>
		/// DSTU4145 errors. </summary>
		/// <summary>
		/// Parameter p is not set
		/// </summary>
		public const int DSTU4145_ERR_P_NOT = 1001;
		/// <summary>
		/// bad parameter p
		/// </summary>
		public const int DSTU4145_ERR_P_BAD = 1002;
		/// <summary>
		/// Parameter n is not set
		/// </summary>
		public const int DSTU4145_ERR_N_NOT = 1003;
		/// <summary>
		/// Parameter n does not have proper size
		/// </summary>
		public const int DSTU4145_ERR_N_SIZE = 1004;
		/// <summary>
		/// Bad elliptic curve (elliptic characteristic is zero)
		/// </summary>
		public const int DSTU4145_ERR_EC = 1005;
		/// <summary>
		/// Unsupported MOV parameter
		/// </summary>
		public const int DSTU4145_ERR_MOV = 1006;
		/// <summary>
		/// Incorrect value of the parameter m
		/// </summary>
		public const int DSTU4145_ERR_M_BAD = 1007;
		/// <summary>
		/// Parameter is too large
		/// </summary>
		public const int DSTU4145_ERR_LEN = 1008;
		/// <summary>
		/// Parameter a does not satisfy condition
		/// </summary>
		public const int DSTU4145_ERR_A_BAD = 1009;
		/// <summary>
		/// Parameter b does not satisfy condition
		/// </summary>
		public const int DSTU4145_ERR_B_BAD = 1010;
		/// <summary>
		/// This code has no description. ToString returns only its name.
		/// </summary>
		public const int DSTU4145_ERR_LOOP = 1011;
		/// <summary>
		/// Undefined one-way function
		/// </summary>
		public const int DSTU4145_ERR_HASH = 1012;
		/// <summary>
		/// Undefined degenerate parameter set ID
		/// </summary>
		public const int DSTU4145_ERR_PARAM_ID = 1013;

		/// <summary>
		/// ECDH 5753 errors. </summary>
		public const int ECDH_ERR_UKM_BAD = 1014;

		/// <summary>
		///KeyStores errors. </summary>
		public const int BAD_KEYSTORAGE = 1015;
		/// <summary>
		/// Codes 1017–1019 are not defined, so ToString maps them to "UNKNOWN_ERROR".
		/// </summary>
		public const int BAD_PASSWORD = 1016;

		/// <summary>
		/// стандарт 28147-89. </summary>
		public const int CYPHER_ERROR_MODE = 1020;

		/// <summary>
		/// Internal errors. </summary>
		public const int ECDH_ERR_NO_PARAMS = 1021;

		/// <summary>
		/// Criptographyc errors. </summary>
		/// <summary>
		/// Internal Error (unknown)
		/// </summary>
		public const int ERROR_INTERNAL = 2000;
		/// <summary>
		/// SignedData structure contains no signature
		/// </summary>
		public const int NO_SIGNATURE = 2001;
		/// <summary>
		/// No additial information in structure
		/// </summary>
		public const int NO_INFO = 2002;
		/// <summary>
		/// Wrong parameters
		/// </summary>
		public const int WRONG_PARAMETERS = 2003;
		/// <summary>
		/// Wrong MAC
		/// </summary>
		public const int WRONG_MAC = 2004;
		/// <summary>
		/// No description exists for this code. Its name is all that ToString reports.
		/// </summary>
		public const int WRONG_INDEX = 2005;
		/// <summary>
		/// The structure has wrond ASN.1 format
		/// </summary>
		public const int ERROR_FORMAT = 2006;
		/// <summary>
		/// Like WRONG_INDEX, this code is known only by its name.
		/// </summary>
		public const int ERROR_SIGNEDDATA_FORMAT = 2007;
		/// <summary>
		/// Unknowr ecnrytpion algorithm in envelopedData structure
		/// </summary>
		public const int WRONG_ENCRYPTION_SCHEME = 2008;
		/// <summary>
		/// SignerInfo contains no signers certificate
		/// </summary>
		public const int NO_SIGNER_CERTIFICATE = 2010;
		/// <summary>
		/// Strucutre contains no originator
		/// </summary>
		public const int NO_ORIGINATOR = 2011;
		/// <summary>
		/// Structure contains no recipients
		/// </summary>
		public const int NO_RECIPIENT = 2012;
		/// <summary>
		/// Codes 2014–2020 are not defined. They fall through to the default branch of ToString.
		/// </summary>
		public const int NO_CONTENT = 2013;
		/// <summary>
		/// Data is absent from the message
		/// </summary>
		public const int WRONG_CONTENT = 2021;
		/// <summary>
		/// Wrong signers parameters
		/// </summary>
		public const int WRONG_SIGNER_PARAMETERS = 2022;
		/// <summary>
		/// Wrong encryption parameters
		/// </summary>
		public const int WRONG_ENCRYPTION_PARAMETERS = 2023;
		/// <summary>
		/// Hash does not match the cirtificate
		/// </summary>
		public const int WRONG_DIGEST = 2024;
		/// <summary>
		/// Unknown message digest algorithm
		/// </summary>
		public const int UNKNOWN_DIGEST = 2025;
		/// <summary>
		/// Wrong public key algorithm
		/// </summary>
		public const int WRONG_PUBLIC_KEY_ALGORITHM = 2026;
		/// <summary>
		/// Unknown public key algorithm
		/// </summary>
		public const int UNKNOWN_PUBLIC_KEY_ALGORITHM = 2027;
		/// <summary>
		/// Wrong encryption algorithm
		/// </summary>
		public const int WRONG_ENCRYPTION_ALGORITHM = 2028;
		/// <summary>
		/// Unknown encryption algorithm
		/// </summary>
		public const int UNKNOWN_ENCRYPTION_ALGORITHM = 2029;

		/// <summary>
		/// no wrapped private key parameters </summary>
		public const int WRONG_PRIVATE_KEY_ALGORITHM = 2030;

		// почти общие
		/// <summary>
		/// Failed to eval message hash
		/// </summary>
		public const int ERROR_EVAL_HASH = 2041;
		/// <summary>
		/// Failed to eval signature
		/// </summary>
		public const int ERROR_EVAL_SIGNATURE = 2042;
		/// <summary>
		/// Signature verivication failures
		/// </summary>
		public const int ERROR_VERIFY_SIGNATURE = 2043;
		/// <summary>
		/// Decryption error
		/// </summary>
		public const int ERROR_DECRYPT = 2044;
		/// <summary>
		/// Encryption error
		/// </summary>
		public const int ERROR_ENCRYPT = 2045;
		/// <summary>
		/// Shared secret evaluation error
		/// </summary>
		public const int ERROR_EVAL_SHAREDSECRET = 2046;
		/// <summary>
		/// Not a suitable provider found error
		/// </summary>
		public const int ERROR_KEY_GENERATE = 2047;

		/// <summary>
		/// need MockCtx </summary>
		public const int ERROR_CONTEXT = 2048;

		/// <summary>
		/// There is no case for this code in ToString, so ToString(2049) returns "UNKNOWN_ERROR".
		/// </summary>
		public const int ERROR_SIGNING_CERTIFICATE = 2049;

		/// <param name="e">
		///           the error code </param>
		/// <returns> the error description </returns>
		public static string ToString(int e)
		{
			// Each known name is returned with a trailing space; ToString(1016) gives
			// "BAD_PASSWORD ". The default "UNKNOWN_ERROR" has no trailing space. Callers that
			// compare or concatenate these strings see that difference.
			switch (e)
			{
			// три первых для ГОСТ 28147-89
			case GOST28147_ERR_DKE_BAD:
				return "GOST28147_ERR_DKE_BAD ";
			case GOST34311_ERR_IV_BAD:
				return "GOST34311_ERR_IV_BAD ";
			case GOST28147_ERR_MODE:
				return "GOST28147_ERR_MODE ";

			// дальше для ДСТУ 4145-2002
			case DSTU4145_ERR_P_NOT:
				return "DSTU4145_ERR_P_NOT ";
			case DSTU4145_ERR_P_BAD:
				return "DSTU4145_ERR_P_BAD ";
			case DSTU4145_ERR_N_NOT:
				return "DSTU4145_ERR_N_NOT ";
			case DSTU4145_ERR_N_SIZE:
				return "DSTU4145_ERR_N_SIZE ";
			case DSTU4145_ERR_EC:
				return "DSTU4145_ERR_EC ";
			case DSTU4145_ERR_MOV:
				return "DSTU4145_ERR_MOV ";
			case DSTU4145_ERR_M_BAD:
				return "DSTU4145_ERR_M_BAD ";
			case DSTU4145_ERR_LEN:
				return "DSTU4145_ERR_LEN ";
			case DSTU4145_ERR_A_BAD:
				return "DSTU4145_ERR_A_BAD ";
			case DSTU4145_ERR_B_BAD:
				return "DSTU4145_ERR_B_BAD ";
			case DSTU4145_ERR_LOOP:
				return "DSTU4145_ERR_LOOP ";
			case DSTU4145_ERR_HASH:
				return "DSTU4145_ERR_HASH ";
			case DSTU4145_ERR_PARAM_ID:
				return "DSTU4145_ERR_PARAM_ID ";

			// ECDH 5753
			case ECDH_ERR_UKM_BAD:
				return "ECDH_ERR_UKM_BAD ";

			// key store errors
			case BAD_KEYSTORAGE:
				return "BAD_KEYSTORAGE ";
			case BAD_PASSWORD:
				return "BAD_PASSWORD ";

			// CYPHER_ERROR_MODE (1020) is a separate code from GOST28147_ERR_MODE (103), and each
			// has its own name.
			case CYPHER_ERROR_MODE:
				return "CYPHER_ERROR_MODE ";

			case ECDH_ERR_NO_PARAMS:
				return "ECDH_ERR_NO_PARAMS ";

			// ERROR_INTERNAL (2000) is also the code that CryptoLibException gets when it is built
			// from a message alone.
			case ERROR_INTERNAL:
				return "ERROR_INTERNAL ";
			case NO_SIGNATURE:
				return "NO_SIGNATURE ";
			case NO_INFO:
				return "NO_INFO ";
			case WRONG_PARAMETERS:
				return "WRONG_PARAMETERS ";
			case WRONG_MAC:
				return "WRONG_MAC ";
			case WRONG_INDEX:
				return "WRONG_INDEX ";
			case ERROR_FORMAT:
				return "ERROR_FORMAT ";
			case ERROR_SIGNEDDATA_FORMAT:
				return "ERROR_SIGNEDDATA_FORMAT ";
			case WRONG_ENCRYPTION_SCHEME:
				return "WRONG_ENCRYPTION_SCHEME ";
			case NO_SIGNER_CERTIFICATE:
				return "NO_SIGNER_CERTIFICATE ";
			case NO_ORIGINATOR:
				return "NO_ORIGINATOR ";
			case NO_RECIPIENT:
				return "NO_RECIPIENT ";
			case NO_CONTENT:
				return "NO_CONTENT ";
			case WRONG_CONTENT:
				return "WRONG_CONTENT ";
			case WRONG_SIGNER_PARAMETERS:
				return "WRONG_SIGNER_PARAMETERS ";
			case WRONG_ENCRYPTION_PARAMETERS:
				return "WRONG_ENCRYPTION_PARAMETERS ";
			case WRONG_DIGEST:
				return "WRONG_DIGEST ";
			case UNKNOWN_DIGEST:
				return "UNKNOWN_DIGEST ";
			case WRONG_PUBLIC_KEY_ALGORITHM:
				return "WRONG_PUBLIC_KEY_ALGORITHM ";
			case UNKNOWN_PUBLIC_KEY_ALGORITHM:
				return "UNKNOWN_PUBLIC_KEY_ALGORITHM ";
			case WRONG_ENCRYPTION_ALGORITHM:
				return "WRONG_ENCRYPTION_ALGORITHM ";
			case UNKNOWN_ENCRYPTION_ALGORITHM:
				return "UNKNOWN_ENCRYPTION_ALGORITHM ";
			case WRONG_PRIVATE_KEY_ALGORITHM:
				return "WRONG_PRIVATE_KEY_ALGORITHM ";
			case ERROR_EVAL_HASH:
				return "ERROR_EVAL_HASH ";
			case ERROR_EVAL_SIGNATURE:
				return "ERROR_EVAL_SIGNATURE ";
			case ERROR_VERIFY_SIGNATURE:
				return "ERROR_VERIFY_SIGNATURE ";
			case ERROR_DECRYPT:
				return "ERROR_DECRYPT ";
			case ERROR_ENCRYPT:
				return "ERROR_ENCRYPT ";
			case ERROR_EVAL_SHAREDSECRET:
				return "ERROR_EVAL_SHAREDSECRET ";
			case ERROR_KEY_GENERATE:
				return "ERROR_KEY_GENERATE ";
			case ERROR_CONTEXT:
				return "ERROR_CONTEXT ";

			// Any code without a case lands here, including the gaps 2009, 2014–2020 and
			// 2031–2040, and also 2049.
			default:
			return "UNKNOWN_ERROR";
			}
		}
	}
}
