/*
 * Turns money amounts into words and converts text between Cyrillic and Latin spelling, through
 * static entry points on Converters that hand the work to two private nested classes.
 * ToStringMoney rounds the amount and passes it to MoneyConverter.CurrencyToTxt. That method
 * splits the amount into whole and fractional parts, spells the whole part through NumeralsToTxt
 * and MakeText, and picks unit words from the last one or two digits. ToLatin and FromLatin return
 * string.Empty for null or empty input and otherwise defer to Translit, which applies its two
 * lookup tables by repeated string replacement in their enumeration order. All tables are static
 * fields that the methods only read.
 */
namespace Core.Common
{
    using System;
    using System.Collections.Generic;

    public static class Converters
    {
        #region Валюта прописью
        /// <summary>
        /// Null or empty input yields string.Empty rather than null; whitespace-only input is
        /// passed on and comes back unchanged from Translit.ToLatin.
        /// </summary>
        public static string ToLatin(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            else
            {
                return Translit.ToLatin(str);
            }
        }

        /// <summary>
        /// Null or empty input yields string.Empty; any other input comes back from
        /// Translit.FromLatin with a space after every word, the last one included.
        /// </summary>
        public static string FromLatin(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            else
            {
                return Translit.FromLatin(str);
            }
        }

        /// <summary>
        /// Переводит сумму прописью.
        /// </summary>
        /// <param name="summ"></param>
        /// <returns></returns>
        public static string ToStringMoney(Double summ)
        {
            // округляем до двух знаков после запятой
            summ = Math.Round(summ, 2);
            // переводим сумму в строку
            string Stringsumm = MoneyConverter.CurrencyToTxt(summ, false);
            // Rounding first makes CurrencyToTxt's Floor and Round agree: 2.999 becomes 3.00,
            // giving 3 whole units and 00 in the fraction, whereas the raw value would floor to 2
            // while its fraction rounds to 00. For 1234.56 the result reads одна тисяча двісті
            // тридцять чотири грн 56 коп.
            return Stringsumm;
        }

        /// <summary>
        /// Appends filler once for each value from str.Length up to count inclusive, then appends
        /// str. So "7" with count 3 and filler "0" gives "0007" (three fillers), and a str longer
        /// than count gets nothing added. filler may be several characters long, so padding is
        /// counted in fillers, not characters.
        /// </summary>
        public static string PadLeft(string str, int count, string filler)
        {
            string res = "";
            for (int i = str.Length; i <= count; i++)
            {
                res += filler;
            }
            res += str;
            return res;
        }

        /// <summary>
        /// Holds the lookup tables and replace loops behind Converters.ToLatin and
        /// Converters.FromLatin: KMU_2 drives Latin to Cyrillic and KMU drives Cyrillic to Latin.
        /// </summary>
        private static class Translit
        {
            /// <summary>
            /// _2 = 2 болгарские диграфы
            /// </summary>
            private static readonly Dictionary<string, string> KMU_2 = new Dictionary<string, string>()
            {
                {"shch", "щ"},
                {"Shch", "Щ"},
                {"zgh", "zг"},
                {"Zgh", "Zг"},
                {"Ch", "Ч"},
                {"ch", "ч"},
                {"ia", "я"},
                {"Ia", "Я"},
                {"ie", "є"},
                {"Ie", "Є"},
                {"iu", "ю"},
                {"Iu", "Ю"},
                {"kh", "х"},
                {"Kh", "Х"},
                {"sh", "ш"},
                {"Sh", "Ш"},
                {"ts", "ц"},
                {"Ts", "Ц"},
                {"ya", "я"},
                {"Ya", "Я"},
                {"ye", "є"},
                {"Ye", "Є"},
                {"yu", "ю"},
                {"Yu", "Ю"},
                {"y", "и"},
                {"Y", "И"},
                {"yi", "ї"},
                {"Yi", "Ї"},
                {"zh", "ж"},
                {"Zh", "Ж"},

                //буквы которые могут совпасть c 2 болгарскими диграфами
                {"'", "ь"},
                {"a", "а"},
                {"A", "А"},
                {"b", "б"},
                {"B", "Б"},
                {"d", "д"},
                {"D", "Д"},
                {"e", "е"},
                {"E", "Е"},
                {"f", "ф"},
                {"F", "Ф"},
                {"g", "г"},
                {"G", "Г"},
                {"i", "й"},
                {"I", "Й"},
                {"k", "к"},
                {"K", "К"},
                {"l", "л"},
                {"L", "Л"},
                {"m", "м"},
                {"M", "М"},
                {"n", "н"},
                {"N", "Н"},
                {"p", "п"},
                {"P", "П"},
                {"r", "р"},
                {"R", "Р"},
                {"s", "с"},
                {"S", "С"},
                {"t", "т"},
                {"T", "Т"},
                {"u", "у"},
                {"U", "У"},
                {"v", "в"},
                {"V", "В"},
                {"z", "з"},
                {"Z", "З"},
                {"o", "о"},
                {"O", "О"},
                {"’", "ь"}
            };

            /// <summary>
            /// Keys starting with N match only after ToLatin's word-start marker, so a word-initial
            /// є, ї, й, ю or я takes the first spelling (ye, yi, y, yu, ya), while other positions
            /// fall through to the plain entries further down. Two-letter keys such as зг must be
            /// reached before their single letters, or з and г would already have been replaced.
            /// Entries with an empty value delete the character.
            /// </summary>
            private static readonly Dictionary<string, string> KMU = new Dictionary<string, string>()
            {
            {"а", "a"},
            {"б", "b"},
            {"в", "v"},
            {"зг", "zgh"},
            {"зh", "zgh"},
            {"zг", "zgh"},
            {"г", "g"},
            {"д", "d"},
            {"е", "e"},
            {"Nє", "ye"},
            {"є", "ie"},
            {"ж", "zh"},
            {"з", "z"},
            {"и", "y"},
            {"і", "i"},
            {"Nї", "yi"},
            {"ї", "i"},
            {"Nй", "y"},
            {"й", "i"},
            {"к", "k"},
            {"л", "l"},
            {"м", "m"},
            {"Nю", "yu"},
            {"Nя", "ya"},
            {"н", "n"},
            {"о", "o"},
            {"п", "p"},
            {"р", "r"},
            {"с", "s"},
            {"т", "t"},
            {"у", "u"},
            {"ф", "f"},
            {"х", "kh"},
            {"ц", "ts"},
            {"ч", "ch"},
            {"ш", "sh"},
            {"щ", "shch"},
            {"ы", "y"},
            {"ь", ""},
            {"ъ", ""},
            {"ё", "e"},
            {"ю", "iu"},
            {"я", "ia"},
            {"'", ""},
            {"’","" },
            {"№","#" },
            {"-", "-"}
            };

            /// <summary>
            /// Lower-case letters that get the N marker when they start a word; isComplex lowers
            /// the tested character first, so upper-case forms count too.
            /// </summary>
            private static readonly List<char> letterComplex = new List<char>() { 'є', 'ї', 'й', 'ю', 'я' };

            /// <summary>
            /// Works in two passes: first each space-separated word that starts with a letter from
            /// letterComplex gets an N prefix, then every KMU entry is applied to the whole string.
            /// Example: Юля becomes NЮля, the Nю entry turns NЮ into Yu, then л and я give Yulia.
            /// </summary>
            public static string ToLatin(string str)
            {
                // Null, empty or whitespace-only input is returned as given, so null stays null
                // here.
                if (string.IsNullOrWhiteSpace(str))
                    return str;

                string res = string.Empty;
                str = str.Trim();
                // Splitting on single spaces means a double space yields an empty word, which gets
                // no marker.
                string[] arr = str.Split(' ');
                for (int i = 0; i < arr.Length; i++)
                {
                    // Rebuilds the string word by word, keeping single spaces between words and
                    // adding none after the last.
                    res += (arr[i].Length > 0 && isComplex(arr[i][0]) ? "N" : string.Empty) + arr[i] + (i != arr.Length - 1 ? " " : string.Empty);
                }

                // Each entry rewrites res before the next key is looked up, so earlier keys take
                // precedence over later, shorter ones.
                foreach (var key in KMU)
                {
                    string str_key = string.Empty;
                    // The scan repeats up to the current length of res because Replace is
                    // case-sensitive: one pass rewrites only the casing of the first match found,
                    // so a string holding both Ш and ш needs one pass per casing. Positions
                    // holding a space just skip that pass.
                    for (int i = 0; i < res.Length; i++)
                    {
                        if (res.Substring(i, 1) != " " && res.IndexOf(key.Key, StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            // Takes the text at the first case-insensitive match with its actual
                            // casing, so the Replace below targets exactly that form.
                            str_key = res.Substring(res.IndexOf(key.Key, StringComparison.OrdinalIgnoreCase) != -1 ? res.IndexOf(key.Key, StringComparison.OrdinalIgnoreCase) : -1, key.Key.Length);

                            // Upper-case matches get the value with only its first letter raised,
                            // so Ш becomes Sh rather than SH. Empty values, as for ь, take the
                            // plain Replace and simply remove the match.
                            if (isUpper(str_key) && key.Value.Length > 0)
                                res = res.Replace(str_key.ToUpper(), char.ToUpper(key.Value[0]) + key.Value.Substring(1, key.Value.Length - 1));
                            else
                                res = res.Replace(str_key, key.Value);
                        }
                    }
                }

                return res;
            }

            /// <summary>
            /// Splits on single spaces and converts each word with translitBack. Every word is
            /// followed by a space, so "a b" comes back as "а б ". Null is not checked here; the
            /// public wrapper filters it out.
            /// </summary>
            public static string FromLatin(string str)
            {
                string res = string.Empty;
                var arr = str.Split(' ');
                foreach (var s in arr)
                {
                    res += translitBack(s) + " ";
                }
                return res;
            }

            /// <summary>
            /// Applies every KMU_2 entry in enumeration order with case-sensitive replacement, so
            /// entries listed first, such as shch ahead of ch, sh and s, consume their letters
            /// before later ones. Example: zgh becomes zг through its own entry, then z becomes з,
            /// giving зг.
            /// </summary>
            private static string translitBack(string s)
            {
                foreach (var key in KMU_2)
                {
                    if (s.IndexOf(key.Key) != -1)
                    {
                        s = s.Replace(key.Key, key.Value);
                    }
                }
                return s;
            }

            /// <summary>
            /// Case-insensitive test against letterComplex: Я and я both return true.
            /// </summary>
            private static bool isComplex(char letter)
            {
                foreach (var l in letterComplex)
                {
                    if (char.ToLower(letter) == l)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Decides the casing of a matched key. For a marked match the N is ignored and the
            /// letter after it decides; otherwise the match is upper case when lowering changes it.
            /// NЮ gives true, Nю false, Ш true.
            /// </summary>
            private static bool isUpper(string a)
            {
                if (a.Length > 1)
                {
                    if (a[0] == 'N')
                    {
                        return a[1] != char.ToLower(a[1]);
                    }
                }
                return a != a.ToLower();
            }
        }

        /// <summary>
        /// Spells numbers and money amounts as words. Numbers are cut into groups of three digits,
        /// each spelled by MakeText from the tables below. The power word after a group, or the
        /// unit word after an amount, is chosen from its last one or two digits through lastDigit
        /// and the two genitive tests.
        /// </summary>
        private static class MoneyConverter
        {
            #region Fields

            /// <summary>
            /// Used only when the whole number is 0, because the group loop in NumeralsToTxt
            /// produces nothing for it.
            /// </summary>
            private static string zero = "нуль";

            /// <summary>
            /// Forms of one; NumeralsToTxt picks among them by _isMale and by case, and always uses
            /// a feminine form for the thousands group.
            /// </summary>
            private static string firstMale = "один";
            private static string firstFemale = "одна";
            private static string firstFemaleAccusative = "одну";
            private static string firstMaleGenetive = "одно";

            /// <summary>
            /// Forms of two, picked like the forms of one; the two genitive forms are equal, so
            /// gender does not change two in the genitive case.
            /// </summary>
            private static string secondMale = "два";
            private static string secondFemale = "двi";
            private static string secondMaleGenetive = "двух";
            private static string secondFemaleGenetive = "двух";

            /// <summary>
            /// Indexed by value minus 2 in MakeText, so slot 0 is never read: 3 reads slot 1 and 19
            /// reads slot 17.
            /// </summary>
            private static readonly string[] from3till19 = new[] { "", "три", "чотири", "п'ять", "шiсть", "сiм", "вiсiм", "дев'ять", "десять", "одинадцять"
                    , "дванадцять", "тринадцять", "чотирнадцять", "п'ятнадцять"
                    , "шістнадцять", "сімнадцять", "вісімнадцять", "дев'ятнадцять" };

            /// <summary>
            /// Genitive counterpart with the same indexing, used only for the lowest group when the
            /// case is Genitive.
            /// </summary>
            private static readonly string[] from3till19Genetive = new[] { "", "трьох", "четирих", "п'яти", "шести", "семи", "восьми", "дев'яти", "десяти", "одинадцяти", "дванадцяти", "тринадцяти",
                    "чотирнадцяти", "п'ятнадцяти", "шістнадцяти", "сімнадцяти", "вісімнадцяти", "дев'ятнадцяти" };

            /// <summary>
            /// Indexed by the tens digit minus 1, so 20 reads slot 1 and 90 reads slot 8; slot 0 is
            /// never read because tens are looked up only from 20 on.
            /// </summary>
            private static readonly string[] tens = new[] { "", "двадцять", "тридцять", "сорок", "п'ятдесят", "шістдесят", "сімдесят", "вісімдесят", "дев'яносто" };
            private static readonly string[] tensGenetive = new[] { "", "двадцяти", "тридцяти", "сорока", "п'ятдесяти", "шістдесяти", "сімдесяти", "вісімдесяти", "дев'яноста" };

            /// <summary>
            /// Indexed directly by the hundreds digit; slot 0 is not reached because MakeText looks
            /// up hundreds only for values of 100 and more.
            /// </summary>
            private static readonly string[] hundreds = new[] { "", "сто", "двісті", "триста", "чотириста", "п'ятсот", "шістсот", "сімсот", "вісімсот", "дев'ятсот" };
            private static readonly string[] hundredsGenetive = new[] { "", "ста", "двоста", "трьохста", "чотирьохста", "п'ятиста", "шестиста", "сімиста", "восьмиста", "дев'ятиста" };

            /// <summary>
            /// Power words: slot 1 follows a last digit of 1, slot 2 a last digit of 2 to 4, and
            /// slot 3 anything else, including 0 and 11 to 19. Slot 0 is never read.
            /// </summary>
            private static readonly string[] thousands = new[] { "", "тисяча", "тисячі", "тисяч" };
            private static readonly string[] thousandsAccusative = new[] { "", "тысячу", "тысячи", "тысяч" };
            private static readonly string[] millions = new[] { "", "мильйон", "мильйона", "мильйонів" };
            private static readonly string[] billions = new[] { "", "мильярд", "мильярда", "мильярдів" };      // биллион - миллиард
            private static readonly string[] trillions = new[] { "", "трильйон", "трильйона", "трильйонів" };

            /// <summary>
            /// Unit words chosen by the same slot rules; all three forms are the same abbreviation,
            /// so the choice does not change the text.
            /// </summary>
            private static readonly string[] rubles = new[] { "", "грн", "грн", "грн" };
            private static readonly string[] copecks = new[] { "", "коп", "коп", "коп" };

            #endregion

            #region Private Methods
            /// <summary>
            /// Takes the 0 to 19 value from lastDigit: 0 and 5 or more, which covers 11 to 19,
            /// select the third form.
            /// </summary>
            private static bool IsPluralGenitive(int _digits)
            {
                if (_digits >= 5 || _digits == 0)
                    return true;
                return false;
            }

            /// <summary>
            /// 2 to 4 select the second form; the value neither test accepts, namely 1, gets the
            /// first form.
            /// </summary>
            private static bool IsSingularGenitive(int _digits)
            {
                if (_digits >= 2 && _digits <= 4)
                    return true;
                return false;
            }

            /// <summary>
            /// Reduces an amount to the part that decides the word form: keep the last two digits,
            /// then only the last digit if those are 20 or more. So 1234 gives 4, 112 gives 12 and
            /// 100 gives 0.
            /// </summary>
            private static int lastDigit(long _amount)
            {
                long digii = _amount;

                if (digii >= 100)
                {
                    digii = digii % 100;
                } // Осталось 2 цифры
                if (digii >= 20)
                {
                    digii = digii % 10;
                } // Если ставить '=', то останется 1
                return (int)digii;
            }

            /// <summary>
            /// Spells one group of up to three digits and appends the power word. For 234 with the
            /// thousands table it reads hundreds slot 2, then 34 reads tens slot 2, then 4 reads
            /// from3till19 slot 2; lastDigit(234) is 4, so the second power form follows. Every
            /// word is followed by a space, which callers trim.
            /// </summary>
            private static string MakeText(int _digits, string[] _hundreds, string[] _tens, string[] _from3till19, string _second, string _first, string[] _power)
            {
                string result = "";
                int digits = _digits;
                if (digits >= 100)
                {
                    result += _hundreds[digits / 100] + " ";
                    digits = digits % 100;
                }

                if (digits >= 20)
                {
                    result += _tens[(digits / 10) - 1] + " ";
                    digits = digits % 10;
                }

                if (digits >= 3)
                {
                    result += _from3till19[digits - 2] + " ";
                }
                else if (digits == 2)
                {
                    result += _second + " ";
                }
                else if (digits == 1)
                {
                    result += _first + " ";
                }

                // A zero group adds no power word, so 1000000 does not print an empty thousands
                // group. The empty _power passed for the lowest group adds none either.
                if (_digits != 0 && _power.Length != 0)
                {
                    digits = lastDigit(_digits);
                    if (IsPluralGenitive(digits))
                        result += _power[3] + " ";
                    else if (IsSingularGenitive(digits))
                        result += _power[2] + " ";
                    else
                        result += _power[1] + " ";
                }

                return result;
            }
            #endregion

            #region Public Methods
            /// <summary>
            /// Floor takes the whole part and Round(amount * 100) % 100 the two-digit fraction, so
            /// 1234.56 gives 1234 and 56. The text of 1234 is followed by the unit chosen by its
            /// lastDigit 4, then by 56 and the unit chosen by 6. _firstCapital raises the first
            /// letter.
            /// </summary>
            public static string CurrencyToTxt(double _amount, bool _firstCapital)
            {
                Int64 rubles = (Int64)Math.Floor(_amount);
                Int64 copecks = (Int64)Math.Round(_amount * 100) % 100;
                int lastDigitRubles = lastDigit(rubles);
                int lastDigitCopecks = lastDigit(copecks);
                string result = NumeralsToTxt(rubles, TextCase.Nominative, true, _firstCapital) + " ";
                if (IsPluralGenitive(lastDigitRubles))
                    result += MoneyConverter.rubles[3] + " ";
                else
                    if (IsSingularGenitive(lastDigitRubles))
                    result += MoneyConverter.rubles[2] + " ";
                else
                    result += MoneyConverter.rubles[1] + " ";
                // The fraction always shows two digits, so 5 becomes 05.
                result += String.Format("{0:00} ", copecks);
                if (IsPluralGenitive(lastDigitCopecks))
                    result += MoneyConverter.copecks[3] + " ";
                else
                    if (IsSingularGenitive(lastDigitCopecks))
                    result += MoneyConverter.copecks[2] + " ";
                else
                    result += MoneyConverter.copecks[1] + " ";

                return result.Trim();
            }

            /// <summary>
            /// Same as CurrencyToTxt, except the whole part is shown first as digits grouped by the
            /// current culture's N0 format, with its words in parentheses after it.
            /// </summary>
            public static string CurrencyToTxtFull(double _amount, bool _firstCapital)
            {
                Int64 rubles = (Int64)Math.Floor(_amount);
                Int64 copecks = (Int64)Math.Round(_amount * 100) % 100;
                int lastDigitRubles = lastDigit(rubles);
                int lastDigitCopecks = lastDigit(copecks);
                string result = String.Format("{0:N0} ({1}) ", rubles, NumeralsToTxt(rubles, TextCase.Nominative, true, _firstCapital));
                if (IsPluralGenitive(lastDigitRubles))
                    result += MoneyConverter.rubles[3] + " ";
                else
                    if (IsSingularGenitive(lastDigitRubles))
                    result += MoneyConverter.rubles[2] + " ";
                else
                    result += MoneyConverter.rubles[1] + " ";
                result += String.Format("{0:00} ", copecks);
                if (IsPluralGenitive(lastDigitCopecks))
                    result += MoneyConverter.copecks[3] + " ";
                else
                    if (IsSingularGenitive(lastDigitCopecks))
                    result += MoneyConverter.copecks[2] + " ";
                else
                    result += MoneyConverter.copecks[1] + " ";

                return result.Trim();
            }

            /// <summary>
            /// Same layout with the whole part as grouped digits only and no words.
            /// </summary>
            public static string CurrencyToTxtShort(double _amount, bool _firstCapital)
            {
                Int64 rubles = (Int64)Math.Floor(_amount);
                Int64 copecks = (Int64)Math.Round(_amount * 100) % 100;
                int lastDigitRubles = lastDigit(rubles);
                int lastDigitCopecks = lastDigit(copecks);
                string result = String.Format("{0:N0} ", rubles);
                if (IsPluralGenitive(lastDigitRubles))
                    result += MoneyConverter.rubles[3] + " ";
                else
                    if (IsSingularGenitive(lastDigitRubles))
                    result += MoneyConverter.rubles[2] + " ";
                else
                    result += MoneyConverter.rubles[1] + " ";
                result += String.Format("{0:00} ", copecks);
                if (IsPluralGenitive(lastDigitCopecks))
                    result += MoneyConverter.copecks[3] + " ";
                else
                    if (IsSingularGenitive(lastDigitCopecks))
                    result += MoneyConverter.copecks[2] + " ";
                else
                    result += MoneyConverter.copecks[1] + " ";

                return result.Trim();
            }

            /// <summary>
            /// Spells a whole number from 0 to 10^15 - 1; negative or larger values give an empty
            /// string. Groups of three digits are taken from the lowest up, with size holding the
            /// group's power of ten (0, 3, 6, 9, 12), and each group's words go in front of what is
            /// already built. Example: 2021 gives 21 spelled per _case and _isMale, then 2 with
            /// feminine two and thousands slot 2.
            /// </summary>
            public static string NumeralsToTxt(Int64 _sourceNumber, TextCase _case, bool _isMale, bool _firstCapital)
            {
                string result = "";
                Int64 number = _sourceNumber;
                int digits;
                int size = 0;

                if (number >= Math.Pow(10, 15) || number < 0)
                    return "";

                while (number > 0)
                {
                    digits = (int)(number % 1e3);
                    number /= 1000;
                    switch (size)
                    {
                        // Thousands take feminine forms of one and two; only Accusative switches
                        // to the accusative form of one and its own power words.
                        case 3:
                            // Thousands
                            if (_case == TextCase.Accusative)
                            {
                                result = MakeText(digits, hundreds, tens, from3till19, secondFemale, firstFemaleAccusative, thousandsAccusative) + result;
                            }
                            else
                            {
                                result = MakeText(digits, hundreds, tens, from3till19, secondFemale, firstFemale, thousands) + result;
                            }
                            break;
                        case 6:
                            // Millions
                            result = MakeText(digits, hundreds, tens, from3till19, secondMale, firstMale, millions) + result;
                            break;
                        case 9:
                            // Billions
                            result = MakeText(digits, hundreds, tens, from3till19, secondMale, firstMale, billions) + result;
                            break;
                        case 12:
                            // Trillions
                            result = MakeText(digits, hundreds, tens, from3till19, secondMale, firstMale, trillions) + result;
                            break;
                        // The lowest group carries no power word; its one and two follow _isMale
                        // and the case, and Genitive also swaps in the genitive tables. Dative,
                        // Instrumental and Prepositional fall through to the nominative forms.
                        default:

                            switch (_case)
                            {
                                case TextCase.Genitive:
                                    result = MakeText(digits, hundredsGenetive, tensGenetive, from3till19Genetive,
                                                      _isMale ? secondMaleGenetive : secondFemaleGenetive, _isMale ? firstMaleGenetive : firstFemale, new string[0]) + result;
                                    break;
                                case TextCase.Accusative:
                                    result = MakeText(digits, hundreds, tens, from3till19, _isMale ? secondMale : secondFemale,
                                                     _isMale ? firstMale : firstFemaleAccusative, new string[0]) + result;
                                    break;
                                default:
                                    result = MakeText(digits, hundreds, tens, from3till19, _isMale ? secondMale : secondFemale,
                                                      _isMale ? firstMale : firstFemale, new string[0]) + result;
                                    break;
                            }
                            break;
                    }
                    size += 3;
                }
                if (_sourceNumber == 0)
                    result = zero + " ";
                // Raises only the first character, so один becomes Один.
                if (result != "" & _firstCapital)
                {
                    result = result.Substring(0, 1).ToUpper() + result.Substring(1);
                }

                return result.Trim();
            }

            /// <summary>
            /// Spells the whole part, cut toward zero by the Int64 cast, then the fraction scaled
            /// by 10^_decimal and reduced modulo 10^_decimal, joined by fixed words. Example: 3.25
            /// with _decimal 2 gives 3 and Round(325) % 100 = 25, so три цiлих двадцять п'ять
            /// сотих. The fraction is never capitalized.
            /// </summary>
            public static string NumeralsDoubleToTxt(double _sourceNumber, int _decimal, TextCase _case, bool _firstCapital)
            {
                Int64 numInt = (Int64)(Math.Round(_sourceNumber * Math.Pow(10, _decimal))) % (Int64)Math.Pow(10, _decimal);

                return String.Format(" {0} цiлих {1} сотих", NumeralsToTxt((Int64)_sourceNumber, _case, true, _firstCapital), NumeralsToTxt(numInt, _case, true, false)).Trim();
            }
            #endregion
        }

        #endregion

        /// <summary>
        /// Grammatical case for NumeralsToTxt; only Genitive and Accusative change its output, and
        /// every other value is spelled like Nominative.
        /// </summary>
        private enum TextCase
        {
            Nominative,
            Genitive,
            Dative,
            Accusative,
            Instrumental,
            Prepositional
        }
    }
}
