using System;
using System.Collections.Generic;

namespace Language.Currency
{
    /// <summary>
    /// Класс для получения количества денег прописью в гривнах, например UkrCurrency.Str(10.20m)
    /// </summary>
    public class UkrCurrency
    {
        // UKR - валюта, всегда установлена на старте класса

        static Dictionary<string, CurrencyInfo> currencies;
        /// <summary>
        /// The static constructor fills the shared table before any Str call. Every overload that
        /// names "UKR" relies on that entry being present.
        /// </summary>
        static UkrCurrency()
        {
            currencies = new Dictionary<string, CurrencyInfo>();

            // установка валют 
            Register("UKR", false, "гривня", "гривні", "гривень", "копійка", "копійки",
                "копійок", "нуль");
            // Registered as masculine (male = true), while UKR is feminine. This flag is passed to
            // UkrNumber.Str for the main amount.
            Register("RUR", true, "рубль", "рубля", "рублей", "копейка", "копейки",
                "копеек", "ноль");       
        }
        
        /// <summary>
        /// Регистрация валюты
        /// </summary>
        /// <param name="male">true - мужской род</param>
        /// <param name="seniorOne">Старшие разряды в единственном числе</param>
        /// <param name="seniorTwo">Старшие разряды в двойственном числе</param>
        /// <param name="seniorFive">Старшие разряды во множественном числе</param>
        /// <param name="juniorOne">Младшие разряды в единственном числе</param>
        /// <param name="juniorTwo">Младшие разряды в двойственном числе</param>
        /// <param name="juniorFive">Младшие разряды во множественном числе</param>
        /// <param name="zero">Нуль</param>
        public static void Register(string currency, bool male, string seniorOne, string seniorTwo, string seniorFive,
                                    string juniorOne, string juniorTwo, string juniorFive, string zero)
        {
            CurrencyInfo info = new CurrencyInfo();
            info.male = male;
            info.seniorOne = seniorOne;
            info.seniorTwo = seniorTwo;
            info.seniorFive = seniorFive;
            info.juniorOne = juniorOne;
            info.juniorTwo = juniorTwo;
            info.juniorFive = juniorFive;
            info.zero = zero;
            // Dictionary.Add throws ArgumentException on a duplicate key, so calling Register
            // again with "UKR", "RUR" or any existing name fails. Keys are matched
            // case-sensitively.
            currencies.Add(currency, info);
        }

        public static CurrencyInfo CreateCustomCurrencyInfo(bool male, string seniorOne, string seniorTwo, string seniorFive,
                                    string juniorOne, string juniorTwo, string juniorFive, string zero)
        {
            return new CurrencyInfo
            {
                male = male,
                seniorOne = seniorOne, 
                seniorTwo = seniorTwo, 
                seniorFive = seniorFive,
                juniorOne = juniorOne, 
                juniorTwo = juniorTwo, 
                juniorFive = juniorFive, 
                zero = zero
            };         
        }

        public static CurrencyInfo CreateShortUkrCurrencyInfo()
        {
            // Each group uses one abbreviation for all three forms, so the count never changes the
            // word.
            return CreateCustomCurrencyInfo(false, "грн.", "грн.", "грн.", "коп.", "коп.",
                "коп.", "нуль");         
        }

        public static CurrencyInfo CreateLongUkrCurrencyInfo()
        {
            return CreateCustomCurrencyInfo(false, "гривня", "гривні", "гривень", "копійка", "копійки",
                "копійок", "нуль");            
        }

        #region UKR
        
        /// <summary>
        /// По умолчанию валюта грн.
        /// </summary>
        /// <param name="val">Значение для преобразования</param>
        /// <returns>Прописью количество денег</returns>
        public static string Str(decimal val)
        {
            // Full Ukrainian forms with two fraction digits, for example Str(10.20m).
            return Str(val, "UKR", true, 2);
        }


        /// <summary>
        /// Преобразует сумму в украинской валюте в строку.
        /// По умолчанию используются полные названия валюты ("гривня", "копійка").
        /// Для использования укороченных валют, например, "грн", "коп",
        /// следует вызывать перегруженный метод с параметром useShortCurrency.
        /// </summary>
        /// <param name="val">Сумма в гривнах и копейках</param>
        /// <param name="has_currency">имеется ли пометка о валюте</param>
        /// <param name="digit">Количество цифр после запятой</param>
        /// <returns></returns>
        public static string Str(decimal val, bool has_currency, int digit)
        {
            return Str(val, has_currency, digit, false);
        }

        /// <summary>
        /// A new CurrencyInfo is built on every call and used by the next overload for this call
        /// only.
        /// </summary>
        public static string Str(decimal val, bool has_currency, int digit, bool useShortCurrency)
        {
            CurrencyInfo curInfo = null;
            if (useShortCurrency)
                curInfo = CreateShortUkrCurrencyInfo();
            else
                curInfo = CreateLongUkrCurrencyInfo();

            return Str(val, has_currency, digit, curInfo);
        }

        public static string Str(decimal val, bool has_currency, int digit, CurrencyInfo currInfo)
        {
            // The given currInfo applies to this call only; the shared "UKR" entry is not
            // changed. A null currInfo uses the registered "UKR" entry.
            if (currInfo != null && currencies.ContainsKey("UKR"))
                return Str(val, currInfo.male, currInfo.seniorOne, currInfo.seniorTwo, currInfo.seniorFive,
                    currInfo.juniorOne, currInfo.juniorTwo, currInfo.juniorFive, currInfo.zero, has_currency, digit);

            return Str(val, "UKR", has_currency, digit);
        }
#endregion
        /// <summary>
        /// Метод для получения прописью денег определенной валюты
        /// </summary>
        /// <param name="val">Количество денег</param>
        /// <param name="currency">Имя валюты, например RUR</param>
        /// <param name="digit">Количество цифр после запятой</param>
        /// <param name="has_currency">Есть ли пометка о валюте?</param>
        /// <returns>Валюта прописью</returns>
        public static string Str(decimal val, string currency, bool has_currency, int digit)
        {
            // Unknown names throw ArgumentOutOfRangeException here, before any formatting starts.
            if (!currencies.ContainsKey(currency))
                throw new ArgumentOutOfRangeException("currency", "Валюта \"" + currency + "\" не зареєстрована");

            // тут берем имеющиюся валюту!
            CurrencyInfo info = currencies[currency];


            return Str(val, info.male, info.seniorOne, info.seniorTwo, info.seniorFive, info.juniorOne,
                info.juniorTwo, info.juniorFive, info.zero, has_currency, digit);
        }

        #region BaseUkrCurrency

        /// <summary>
        /// Метод получения суммы прописью для заданной валюты
        /// </summary>
        /// <param name="val">Количество денег</param>
        /// <param name="male">Признак рода валюты (мужской/женский)</param>
        /// <param name="seniorOne,seniorTwo,seniorFive">Старшие разряды в единственном, двойственном и множественном числах</param>
        /// <param name="juniorOne,juniorTwo,juniorFive">Младшие разряды в единственном, двойственном и множественном числах</param>
        /// <param name="zero">Ноль</param>
        /// <param name="has_currency">Имеется ли пометка о базовой валюте</param>
        /// <param name="digit">Количество цифр после запятой</param>
        /// <returns>Строчное представление баланса</returns>
        public static string Str(decimal val, bool male, string seniorOne, string seniorTwo, string seniorFive, string juniorOne, string juniorTwo, string juniorFive, string zero, bool has_currency, int digit)
        {
            bool minus = false;

            // Words are built from the absolute value, and "мінус " is added at the front only
            // after all groups are in place.
            if (val < 0)
            {
                val = -val;
                minus = true;
            }

            decimal valtemp = val;

            // Casting to long truncates toward zero. A value outside the long range throws
            // OverflowException here, outside the try block, so the caller sees that exception.
            long mainval = (long)val;

            // Both branches give the fraction scaled by 10^digit and cut off, not rounded. For
            // 10.20m with digit 2: mainval = 10 and tempval = 0.20 × 100 = 20. For 10.209m,
            // tempval is still 20.
            long tempval = mainval == 0 ? (long)(valtemp * Convert.ToDecimal(Math.Pow(10, digit))) : (long)((valtemp - (decimal)mainval) * Convert.ToDecimal(Math.Pow(10, digit)));

            System.Text.StringBuilder res = new System.Text.StringBuilder();


            try
            {
                if (mainval == 0)
                {
                    res.Append(zero);
                    res.Append(" ");
                }

                // When the last three digits are all zero, only seniorFive is appended. For
                // example, 0 gives the zero word plus "гривень", and 5000 ends in "гривень".
                if ((mainval % 1000) != 0)
                {
                    if (has_currency)
                        res.Append(UkrNumber.Str(mainval, male, seniorOne, seniorTwo, seniorFive));
                    else
                        res.Append(UkrNumber.Str(mainval, male, String.Empty, String.Empty, String.Empty));
                }
                else if (has_currency)
                    res.Append(seniorFive);
                else res.Append(String.Empty);

                // Each larger group is inserted at position 0, so the largest group ends up first.
                // Thousands are feminine (false); millions and above are masculine (true).
                mainval = (long)mainval / 1000;

                res.Insert(0, UkrNumber.Str(mainval, false, "тисяча", "тисячі", "тисяч"));

                mainval = (long)mainval / 1000;

                res.Insert(0, UkrNumber.Str(mainval, true, "мільйон", "мільйона", "мільйонів"));

                mainval = (long)mainval / 1000;

                res.Insert(0, UkrNumber.Str(mainval, true, "мiльярд", "мiльярда", "мiльярдів"));

                mainval = (long)mainval / 1000;

                res.Insert(0, UkrNumber.Str(mainval, true, "трильйон", "трильйона", "трильйонів"));

                mainval = (long)mainval / 1000;

                // After five divisions by 1000, the value left is at most 9223 for any long, so no
                // group above this one is needed.
                res.Insert(0, UkrNumber.Str(mainval, true, "трилиард", "трилиарда", "трилиардів"));

                if (minus)
                    res.Insert(0, "мінус ");

                if (!has_currency && digit > 0)
                    res.Append(", ");

                if (digit > 0)
                {
                    string zeroFormat = " ";
                    for (int i = 0; i < digit; i++)
                        zeroFormat += "0";

                    zeroFormat += " ";

                    // The custom format has a digit-wide run of zeros with a space on each side,
                    // so the kopecks are padded and stay numeric. With digit 2, tempval 5 becomes
                    // " 05 ".
                    res.Append(tempval.ToString(zeroFormat));
                }

                if (has_currency && digit > 0)
                    res.Append(UkrNumber.Case(tempval, juniorOne, juniorTwo, juniorFive));

                // This runs after "мінус " is inserted, so a negative amount starts with "Мінус".
                res[0] = Char.ToUpper(res[0]);

                return res.ToString();
            }
            catch
            {
                // Any exception inside the block yields an empty string instead of an error. This
                // includes a throw from UkrNumber, or indexing an empty builder at the
                // capitalisation step.
                return String.Empty;
            }
        }
        #endregion
    }

    /// <summary>
    /// Информация о валюте
    /// </summary>
    public class CurrencyInfo
    {
        /// <summary>
        /// мужской род (имя, например, рубль(м.р.) девушка(ж.р.) ручка (ж.р.)
        /// если мужского рода - всегда true
        /// </summary>
        public bool male { get; set; }
        /// <summary>
        /// Старшие разряды в единственном числе
        /// </summary>
        public string seniorOne { get; set; }

        /// <summary>
        /// Старшие разряды в двойственном числе
        /// </summary>
        public string seniorTwo { get; set; }

        /// <summary>
        /// Старшие разряды во множественном числе
        /// </summary>
        public string seniorFive { get; set; }

        /// <summary>
        /// Младшие разряды в единственном числе
        /// </summary>
        public string juniorOne { get; set; }

        /// <summary>
        /// Младшие разряды в двойственном числе
        /// </summary>
        public string juniorTwo { get; set; }

        /// <summary>
        /// Младшие разряды во множественном числе
        /// </summary>
        public string juniorFive { get; set; }
        /// <summary>
        /// Ноль
        /// </summary>
        public string zero { get; set; }
    }
}
