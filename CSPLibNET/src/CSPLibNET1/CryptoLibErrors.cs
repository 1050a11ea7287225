/*
 * Assigns an integer code to each library error and turns a code back into its constant's name for
 * messages. CryptoLibException.ToString relies on this mapping, so a code without a matching
 * branch prints the fallback text.
 */
using System;

namespace CSPLibNET1
{
/// <summary>
/// Error codes for CryptoLib Errors
/// </summary>
public class CryptoLibErrors
{
    /// <summary>
    /// Codes in the 100 range belong to the first two names.
    /// </summary>
    public const int GOST28147_ERR_DKE_BAD = 101;
    public const int GOST34311_ERR_IV_BAD = 102;
    // /**
    //  * ошибки ДСТУ 4145 (Дополнив Приложение C диапазоном кодов ошибок)
    //  */
    public const int DSTU4145_ERR_P_NOT = 1001;
    public const int DSTU4145_ERR_P_BAD = 1002;
    public const int DSTU4145_ERR_N_NOT = 1003;
    public const int DSTU4145_ERR_N_SIZE = 1004;
    public const int DSTU4145_ERR_EC = 1005;
    public const int DSTU4145_ERR_MOV = 1006;
    public const int DSTU4145_ERR_M_BAD = 1007;
    public const int DSTU4145_ERR_LEN = 1008;
    public const int DSTU4145_ERR_A_BAD = 1009;
    public const int DSTU4145_ERR_B_BAD = 1010;
    public const int DSTU4145_ERR_LOOP = 1011;
    public const int DSTU4145_ERR_HASH = 1012;
    public const int DSTU4145_ERR_PARAM_ID = 1013;
    public const int ECDH_ERR_UKM_BAD = 1014;

    /// <summary>
    /// Codes in the 2000 range concern key storage and passwords.
    /// </summary>
    public const int BAD_KEYSTORAGE = 2001;
    public const int BAD_PASSWORD = 2002;

    /// <summary>
    /// A linear chain of checks, so a new constant also needs its own branch here. Code 0, which
    /// the constructors leave when no code is given, and code 999, used by Codec.CopyFrom, both
    /// return the fallback string.
    /// </summary>
    public static String ToString(int e)
    {
        if (e == GOST28147_ERR_DKE_BAD) return "GOST28147_ERR_DKE_BAD";
        else
        if (e == GOST34311_ERR_IV_BAD) return "GOST34311_ERR_IV_BAD";
        else
        if (e == DSTU4145_ERR_P_NOT) return "DSTU4145_ERR_P_NOT";
        else
        if (e == DSTU4145_ERR_P_BAD) return "DSTU4145_ERR_P_BAD";
        else
        if (e == DSTU4145_ERR_N_NOT) return "DSTU4145_ERR_N_NOT";
        else
        if (e == DSTU4145_ERR_N_SIZE) return "DSTU4145_ERR_N_SIZE";
        else
        if (e == DSTU4145_ERR_EC) return "DSTU4145_ERR_EC";
        else
        if (e == DSTU4145_ERR_MOV) return "DSTU4145_ERR_MOV";
        else
        if (e == DSTU4145_ERR_M_BAD) return "DSTU4145_ERR_M_BAD";
        else
        if (e == DSTU4145_ERR_LEN) return "DSTU4145_ERR_LEN";
        else
        if (e == DSTU4145_ERR_A_BAD) return "DSTU4145_ERR_A_BAD";
        else
        if (e == DSTU4145_ERR_B_BAD) return "DSTU4145_ERR_B_BAD";
        else
        if (e == DSTU4145_ERR_LOOP) return "DSTU4145_ERR_LOOP";
        else
        if (e == DSTU4145_ERR_HASH) return "DSTU4145_ERR_HASH";
        else
        if (e == ECDH_ERR_UKM_BAD) return "ECDH_ERR_UKM_BAD";
        else
        if (e == DSTU4145_ERR_PARAM_ID) return "DSTU4145_ERR_PARAM_ID";
        else
        if (e == BAD_KEYSTORAGE) return "BAD_KEYSTORAGE";
        else
        if (e == BAD_PASSWORD) return "BAD_PASSWORD";
        else
        return "Unregister error!";
    }

}
}
