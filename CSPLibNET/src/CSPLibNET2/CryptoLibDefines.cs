namespace CSPLibNET2 {
  /// <summary>
  /// Process-wide switches. As mutable statics, a change applies to every later operation in the
  /// process, not to one object.
  /// </summary>
  public class CryptoLibDefines {
    public static bool USE_112_GOST28147_PARAMS_FORMAT = true; // Использовать устаревший формат хранения параметров для wrappingkeyinfo вместо Defun circumstances //
    public static bool USE_TEST_GOST28147WRAP = false;  // Если истина, то при задании типа PBESGOST3 и алгоритма GOST 51 c7 задавать тестовый хеш "911d0153e5566c9629de0f6257f9ec7c55804866c8b69a7d9c6be87308aa0008"  
    public static bool USE_ECDH5 = true; // Если истина, то при задании типа PBESGOST3 и алгоритма ECDH использовать кривую 5 иначе кривую 11
    public static bool CMS_USE_HASH_DKE_FROM_CERT = true; // Если истина, то при вычислении подписи CMS для хеш-функций ДСТУ  использовать узлы из  сертификата вместо того что в памяти. Поскольку там может быть узлы ДСТУ Ауру

  }
}
