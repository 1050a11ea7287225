/*
 * Checks user input: email addresses against a fixed pattern, phone numbers by digit count with
 * normalization, and codes by counting digits.
 */
namespace Core.Common
{
    using System.Text.RegularExpressions;

    public static class Validate
    {
        public static bool Email(string val)
        {
            if (string.IsNullOrEmpty(val))
                return false;
            Regex regexValidEmail = new Regex(validEmailPattern, RegexOptions.IgnoreCase);
            return regexValidEmail.IsMatch(val);
        }

        /// <summary>
        /// Strips non-digits into val even when the check then fails, accepts 7 to 12 digits and
        /// fills up to 12 with leading characters of "38044" before adding +. Example: "044
        /// 123-45-67" leaves 0441234567, ten digits, so "38" is prefixed, giving +380441234567.
        /// </summary>
        public static bool Phone(ref string val)
        {
            if (string.IsNullOrEmpty(val))
                return false;
            val = new Regex("\\D").Replace(val, string.Empty);
            if (val.Length <= 6 || val.Length >= 13)
                return false;
            val = "+" + "38044".Substring(0, (12 - val.Length)) + val;
            return true;
        }

        /// <summary>
        /// Only digits are counted, so separators are ignored: "12-345" passes, "123456" fails.
        /// </summary>
        public static bool MonexySMSCode(string val)
        {
            if (string.IsNullOrEmpty(val))
                return false;
            int lenght = 0;
            foreach (var c in val)
            {
                if (char.IsDigit(c))
                    ++lenght;
            }
            return lenght == 5;
        }

        /// <summary>
        /// The local part is quoted or a dotted run ending in a letter or digit; the domain is a
        /// bracketed IPv4-style address or labels ending in a 2 to 17 character top level.
        /// </summary>
        private static string validEmailPattern =
            @"^(?("")(""[^""]+?""@)|" +
            @"(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
            @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$";
    }
}
