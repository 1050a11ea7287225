namespace CSPLibNET2
{

    /* Error codes for CRYPTOLIBRARY */

    /// <summary>
    /// List of possible errors and their descriptions
    /// </summary>
    public class CryptoLibErrors
    {
        /// <summary>
        /// Bad decryption key length
        /// </summary>
        public const int GOST28147_ERR_DKE_BAD = 101; /* Bad decryption key length */

        /// <summary>
        /// Bad IV length(must be 32)
        /// </summary>
        public const int GOST34311_ERR_IV_BAD = 102; /* Bad IV length(must be 32) */

        /// <summary>
        /// P is not in elliptic curve parameters structure
        /// </summary>
        public const int DSTU4145_ERR_P_NOT = 1001; /* P is not in elliptic curve parameters structure */

        /// <summary>
        /// Bad P size in elliptic curve parameters structure
        /// </summary>
        public const int DSTU4145_ERR_P_BAD = 1002; /* Bad P size in elliptic curve parameters structure */

        /// <summary>
        /// N is not in elliptic curve parameters structure
        /// </summary>
        public const int DSTU4145_ERR_N_NOT = 1003; /* N is not in elliptic curve parameters structure */

        /// <summary>
        /// N size is too large in elliptic curve parameters structure
        /// </summary>
        public const int DSTU4145_ERR_N_SIZE = 1004; /* N size is too large in elliptic curve parameters structure */

        /// <summary>
        /// Bad elliptic curve in elliptic curve parameters structure
        /// </summary>
        public const int DSTU4145_ERR_EC = 1005; /* Bad elliptic curve in elliptic curve parameters structure */

        /// <summary>
        /// Bad security condition (n ne p^m) in elliptic curve parametrs structure
        /// </summary>
        public const int DSTU4145_ERR_MOV = 1006; /* Bad security condition (n ne p^m) in elliptic curve parametrs structure */

        /// <summary>
        /// Bad security condition (M length) in elliptic curve parametrs structure
        /// </summary>
        public const int DSTU4145_ERR_M_BAD = 1007; /* Bad security condition (M length) in elliptic curve parametrs structure */

        /// <summary>
        /// Bad DSTU 4145 signature length
        /// </summary>
        public const int DSTU4145_ERR_LEN = 1008; /* Bad DSTU 4145 signature length */

        /// <summary>
        /// Bad point (a value) at elliptic curve parameters structure
        /// </summary>
        public const int DSTU4145_ERR_A_BAD = 1009; /* Bad point (a value) at elliptic curve parameters structure */

        /// <summary>
        /// Bad point (b value) at elliptic curve parameters structure
        /// </summary>
        public const int DSTU4145_ERR_B_BAD = 1010; /* Bad point (b value) at elliptic curve parameters structure */

        /// <summary>
        /// Bad elliptic curve parameters structure
        /// </summary>
        public const int DSTU4145_ERR_LOOP = 1011; /* Bad elliptic curve parameters structure */

        /// <summary>
        /// Bad hash from signature
        /// </summary>
        public const int DSTU4145_ERR_HASH = 1012; /* Bad hash from signature */

        /// <summary>
        /// UKM value can't be 0 (or UKM*d == 0)
        /// </summary>
        public const int ECDH_ERR_UKM_BAD = 1014; /* UKM value can't be 0 (or UKM*d == 0) */

        /// <summary>
        /// DSTU param_id 0, can't fetch parameters
        /// </summary>
        public const int DSTU4145_ERR_PARAM_ID = 1013; /* DSTU param_id 0, can't fetch parameters */

        /// <summary>
        /// Bad storage file
        /// </summary>
        public const int BAD_KEYSTORAGE = 2001; /* Bad storage file */

        /// <summary>
        /// Bad CertKeyStorage/DFS password or derDecryptData method error
        /// </summary>
        public const int BAD_PASSWORD = 2002; /* Bad CertKeyStorage password or derDecryptData method error */

        /// <summary>
        /// No support mode
        /// </summary>
        public const int CYPHER_ERROR_MODE = 1020; /* No support mode */

        /// <summary>
        /// Can't calculate ECDH shared key
        /// </summary>
        public const int ECDH_ERR_NO_PARAMS = 1021; /* Can't calculate ECDH shared key */

        /// <summary>
        /// Signature not found in file
        /// </summary>
        public const int NO_SIGNATURE = 2101; /* Signature not found in file */

        /// <summary>
        /// Subject data not found in file
        /// </summary>
        public const int NO_INFO = 2102; /* Subject data not found in file */

        /// <summary>
        /// Wrong parameters, check source and/or destination array
        /// </summary>
        public const int WRONG_PARAMETERS = 2103; /* Wrong parameters, check source and/or destination array */

        /// <summary>
        /// MAC check failed
        /// </summary>
        public const int WRONG_MAC = 2104; /* MAC check failed */

        /// <summary>
        /// Export file has wrong parameters or Unable to get signature
        /// </summary>
        public const int WRONG_INDEX = 2105; /* Export file has wrong parameters OR Unable to get signature */

        /// <summary>
        /// Returns a string representation of error code
        /// </summary>
        /// <param name="e">error code</param>
        /// <returns></returns>
        public static string ToString(int e)
        {
            if (e == GOST28147_ERR_DKE_BAD)
                return "GOST28147_ERR_DKE_BAD";
            else
                if (e == GOST34311_ERR_IV_BAD)
                return "GOST34311_ERR_IV_BAD";
            else
                if (e == DSTU4145_ERR_P_NOT)
                return "DSTU4145_ERR_P_NOT";
            else
                if (e == DSTU4145_ERR_P_BAD)
                return "DSTU4145_ERR_P_BAD";
            else
                if (e == DSTU4145_ERR_N_NOT)
                return "DSTU4145_ERR_N_NOT";
            else
                if (e == DSTU4145_ERR_N_SIZE)
                return "DSTU4145_ERR_N_SIZE";
            else
                if (e == DSTU4145_ERR_EC)
                return "DSTU4145_ERR_EC";
            else
                if (e == DSTU4145_ERR_MOV)
                return "DSTU4145_ERR_MOV";
            else
                if (e == DSTU4145_ERR_M_BAD)
                return "DSTU4145_ERR_M_BAD";
            else
                if (e == DSTU4145_ERR_LEN)
                return "DSTU4145_ERR_LEN";
            else
                if (e == DSTU4145_ERR_A_BAD)
                return "DSTU4145_ERR_A_BAD";
            else
                if (e == DSTU4145_ERR_B_BAD)
                return "DSTU4145_ERR_B_BAD";
            else
                if (e == DSTU4145_ERR_LOOP)
                return "DSTU4145_ERR_LOOP";
            else
                if (e == DSTU4145_ERR_HASH)
                return "DSTU4145_ERR_HASH";
            else
                if (e == ECDH_ERR_UKM_BAD)
                return "ECDH_ERR_UKM_BAD";
            else
                if (e == DSTU4145_ERR_PARAM_ID)
                return "DSTU4145_ERR_PARAM_ID";
            else
                if (e == BAD_KEYSTORAGE)
                return "BAD_KEYSTORAGE";
            else
                if (e == BAD_PASSWORD)
                return "BAD_PASSWORD";
            else
                if (e == CYPHER_ERROR_MODE)
                return "CYPHER_ERROR_MODE";
            else
                if (e == ECDH_ERR_NO_PARAMS)
                return "ECDH_ERR_NO_PARAMS";
            else
                if (e == NO_SIGNATURE)
                return "NO_SIGNATURE";
            else
                if (e == NO_INFO)
                return "NO_INFO";
            else
                if (e == WRONG_PARAMETERS)
                return "WRONG_PARAMETERS";
            else
                if (e == WRONG_MAC)
                return "WRONG_MAC";
            else
                if (e == WRONG_INDEX)
                return "WRONG_INDEX";
            else
                return "Unregister error!";
        }
    }
}
