/*
 * Holds the process-wide selected language and returns the matching entry from per-language
 * argument lists. Lists are ordered English, Ukrainian, Russian, matching the private ID
 * constants, and the public static currentId indexes them.
 */
using System.Globalization;

namespace Language
{
    public static class Lang
    {
        public const string EN = "EN";
        public const string RU = "RU";
        public const string UA = "UA";
        private const int ID_EN = 0;
        private const int ID_UA = 1;
        private const int ID_RU = 2;
          /// <summary>
          /// Ordered EN, RU, UA, which is not the index order Text uses, so Codes[currentId] is not
          /// the current code; Current gives that.
          /// </summary>
          public static string[] Codes = {
                                                      EN,
                                                      RU,
                                                      UA
                                                  };

        public static CultureInfo UACulture { get { return new CultureInfo("uk-UA"); } }
        public static CultureInfo ENCulture { get { return new CultureInfo("en-US"); } }

        public static int currentId = ID_UA;
        public static string Current
        {
            get
            {
                switch(currentId)
                {
                    case ID_UA: return UA;
                    case ID_RU: return RU;
                    case ID_EN: return EN;
                    default: return UA;
                }
            }
        }

        /// <summary>
        /// Cycles UA to RU to EN to UA; any other stored id also moves to UA.
        /// </summary>
        public static void Change() { Change( currentId == ID_UA ? ID_RU : (currentId == ID_RU ? ID_EN : ID_UA )) ; }
        public static void Change(int lng) { currentId = lng; }

        public static string Text(params string[] v)
        {
            try
            {
                // Example: currentId 1 with "Yes", "Так", "Да" returns "Так". A list that is too
                // short returns an empty string through the length check. A negative id or a null
                // array returns an empty string through the catch.
                return v.Length > currentId ? v[currentId] : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string[] Array(params string[][] v)
        {
            try
            {
                return v.Length > currentId ? v[currentId] : new string[0];
            }
            catch
            {
                return new string[0];
            }
        }

        public static bool IsChangeLanguage { get; set; }

        public static string PadLeft(string s, int cnt, string filler)
        {
            var S = s;
            var pre = "";
            // Adds the whole filler once per missing character, so PadLeft("7", 3, "0") gives
            // "007". A multi-character filler can overshoot cnt.
            for (var i = s.Length; i < cnt; i++)
            {
                pre = pre + filler;
            }
            return pre + S;
        }

    }
}
