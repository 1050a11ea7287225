using System;
using System.Text;

namespace Language.Currency
{
    /// <summary>
    /// Ukrainian words for one three-digit group of a number, for UkrCurrency.Str.
    /// </summary>
    internal static class UkrNumber
    {
        private static readonly string[] hunds = { "", "сто ", "двісті ", "триста ", "чотириста ", "п'ятсот ",
            "шістсот ", "сімсот ", "вісімсот ", "дев'ятсот " };

        private static readonly string[] tens = { "", "десять ", "двадцять ", "тридцять ", "сорок ", "п'ятдесят ",
            "шістдесят ", "сімдесят ", "вісімдесят ", "дев'яносто " };

        private static readonly string[] frac20 = { "", "один ", "два ", "три ", "чотири ", "п'ять ", "шість ",
            "сім ", "вісім ", "дев'ять ", "десять ", "одинадцять ", "дванадцять ", "тринадцять ", "чотирнадцять ",
            "п'ятнадцять ", "шістнадцять ", "сімнадцять ", "вісімнадцять ", "дев'ятнадцять " };

        /// <summary>
        /// Words for val % 1000 followed by the form of one/two/five that fits and a space, for
        /// example 21 feminine with "гривня" gives "двадцять одна гривня ". A zero group gives "".
        /// </summary>
        public static string Str(long val, bool male, string one, string two, string five)
        {
            int num = (int)(val % 1000);
            if (num == 0)
                return String.Empty;

            StringBuilder r = new StringBuilder(hunds[num / 100]);
            int rest = num % 100;
            if (rest >= 20)
            {
                r.Append(tens[rest / 10]);
                rest = rest % 10;
            }
            if (rest == 1 && !male)
                r.Append("одна ");
            else if (rest == 2 && !male)
                r.Append("дві ");
            else
                r.Append(frac20[rest]);

            string form = Case(num, one, two, five);
            if (form.Length != 0)
                r.Append(form).Append(" ");
            return r.ToString();
        }

        /// <summary>
        /// Picks the form for a count: 1 gives one, 2 to 4 give two, the rest five; 11 to 14 give
        /// five.
        /// </summary>
        public static string Case(long val, string one, string two, string five)
        {
            long t = val % 100;
            if (t >= 11 && t <= 14)
                return five;
            switch (t % 10)
            {
                case 1: return one;
                case 2:
                case 3:
                case 4: return two;
                default: return five;
            }
        }
    }
}
