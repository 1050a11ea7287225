namespace CSPLibNET1
{
    // /**
    //  * general constants
    //  */
    public class CryptoLibDefines
    {
        /// <summary>
        /// All members are static switches read at run time; changing one affects every later key
        /// operation in the process.
        /// </summary>
        public CryptoLibDefines() {}
        /**
         * если установлен, то при разборе параметров ключей ГОСТ 28147 умолчательно
         * используется формат RFC 4357, иначе - формат 1.1.2
         */
        public static bool USE_112_GOST28147_PARAMS_FORMAT = true;

        /**
         * использовать разработанный алгоритм обертывания (удобный, 11.2) 
         */
        public static bool USE_TEST_GOST28147WRAP = false;

        /**
         * если установлен, то при создании открытых ключей точек для ДСТУ 4145 
         * используется прореженная представление, иначе - нет
         */
        public static bool USE_ECDH5 = true;
    }
}
