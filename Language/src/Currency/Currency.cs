using System;
using System.Globalization;


namespace  Language.Currency
{
	/// <summary>
	/// Static helpers for hryvnia sums: parsing, VAT and percentage arithmetic, kopeck conversion
	/// and fixed-decimal formatting.
	/// </summary>
	public class Currency
    {
        /// <summary>
        /// Раздел: -----------Сумms----------------------------------
        /// </summary>
        public static decimal SumToDecimal(string val)
        {
            // Null or empty input yields zero instead of throwing, so blank fields count as no
            // amount.
            if (String.IsNullOrEmpty(val))
                return 0.0M;

            string str;

            // Either ',' or '.' is accepted as the decimal mark by rewriting it to the current
            // culture's separator. "12,50" and "12.50" both parse as 12.50 under either separator.
            // Cultures with any other separator get the text unchanged.
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".")
                str = val.Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator); 
            else                                                   
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                str = val.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator); 
            else                                                   
                str = val;

            decimal res;
            // Unparsable text also yields zero, so a typo cannot be told apart from an empty
            // field.
            if (decimal.TryParse(str, out res))
                return res;
            return 0.0M;
        }

        /// <summary>
        /// Раздел: -----------Сумms----------------------------------
        /// </summary>
        public static float SumToFloat(string val)
        {
            // Goes through decimal, so the same separator handling and zero fallback apply.
            return (float)SumToDecimal(val);
        }



        /// <summary>
        /// Выделяет из суммы, НДС, Сумм до 1 копейки.
        /// Смотреть User_standard.txt
        /// </summary>
        public static decimal GetNds(decimal val)
        {
            // Extracts the VAT share from a gross sum at a 20% rate, 20/120 = 1/6. A gross of
            // 120.00 gives 20.00. The result is not rounded.
            return val * 0.1666666666666666666666666667M;  //20/120
        }

        /// <summary>
        /// Пересчитывает: сумму без НДС в сумму с НДС.
        /// Сумм НЕ округляются.
        /// Смотреть User_standard.txt
        /// </summary>
        public static decimal AddNds(decimal val)
        {
            // Gross from net at 20% VAT: 100.00 becomes 120.00.
            return val * 1.2M;
        }


        /// <summary>
        /// Цена между без учета и с учетом процента или ндс.
        /// val - цена
        /// prc - прибавка в процентах
        /// </summary>
        public static decimal GetPrc(decimal val, decimal prc)
        {
            // Only the mark-up amount: GetPrc(200, 15) = 230 - 200 = 30.
            return AddPrc(val, prc) - val;
        }


        /// <summary>
        /// Прибавка процентов.
        /// val - цена
        /// prc - прибавка в процентах
        /// </summary>
        public static decimal AddPrc(decimal val, decimal prc)
        {
            // prc is in percent, not a fraction: AddPrc(200, 15) = 200 + 200 * 0.15 = 230. A
            // negative prc gives a discount.
            return val + val * (prc / 100);
        }



        /// <summary>
        /// Раздел: -----------Копейки----------------------------------
        /// </summary>
        public static Int64 ToKopek(decimal val)
        {
            // The cast truncates toward zero rather than rounding: 12.349 gives 1234 and -12.349
            // gives -1234. A value above about 9.2e16 hryvnias overflows Int64 and throws.
            return (Int64)(val * 100);  
        }

        /// <summary>
        /// Раздел: -----------Копейки----------------------------------
        /// </summary>
        public static Int64 ToKopek(double val)
        {
            // The double first becomes a decimal, then truncates like the decimal overload. NaN or
            // infinity throws at the conversion.
            return ToKopek((decimal)val);
        }

        /// <summary>
        /// Раздел: -----------Копейки----------------------------------
        /// </summary>
        public static decimal ToGrn(Int64 val)
        {
            // Exact decimal division: 1234 kopecks gives 12.34.
            return (decimal)val / 100;
        }

        /// <summary>
        /// Раздел: -----------Копейки----------------------------------
        /// </summary>
        public static decimal ToGrn(double val)
        {
            // Truncates the double to whole kopecks before dividing, so 1234.9 gives 12.34.
            return ToGrn((Int64)val);
        }

        /// <summary>
        /// Раздел: -----------Копейки----------------------------------
        /// </summary>
        public static decimal ToGrn(decimal val)
        {
            // Truncates the decimal to whole kopecks before dividing, so the input must already be
            // in kopecks.
            return ToGrn((Int64)val);
        }



        /// <summary>
        /// Конвертация числа с плавающей точкой в строку с двумя знаками после разделителя.
        /// При sep = '.' разделитель - точка, иначе - запятая.
        /// </summary>
        public static string FmtSep2(decimal val, char sep='.')
        {
            // Always formats with the invariant culture, so the output has a '.' separator and no
            // group separators whatever the device locale. "F2" rounds to two places, 1.005M
            // becomes "1.01".
            string decval = val.ToString("F2", CultureInfo.InvariantCulture);
            // Any sep other than '.' produces a comma, not that character. With the default '.',
            // the Replace finds no ',' and leaves the text as is.
            return sep != '.' ? decval.Replace('.', ',') : decval.Replace(',', sep);
        }

        /// <summary>
        /// Конвертация числа с плавающей точкой в строку с двумя знаками после разделителя.
        /// При sep = '.' разделитель - точка, иначе - запятая.
        /// </summary>
        public static string FmtSep2(float val, char sep='.')
        {
            // Float precision can make the rounded cents differ from the decimal overload for the
            // same written value.
            string decval = val.ToString("F2", CultureInfo.InvariantCulture); 
            return sep != '.' ? decval.Replace('.', ',') : decval.Replace(',', sep);
        }


        /// <summary>
        /// Конвертация числа с плавающей точкой в строку с десятичной точкой
        /// и двумя знаками после нее (инвариантная культура).
        /// </summary>
        public static string Fmt2(decimal val)
        {
            // Output is the same on every device, suitable for storage or exchange rather than
            // display.
            return val.ToString("F2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Конвертация числа с плавающей точкой в строку с десятичной точкой
        /// и двумя знаками после нее (инвариантная культура).
        /// </summary>
        public static string Fmt2(float val)
        {
            return val.ToString("F2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Конвертация числа с плавающей точкой в строку с десятичной точкой
        /// и двумя знаками после нее (инвариантная культура).
        /// </summary>
        public static string Fmt2(double val)
        {
            return val.ToString("F2", CultureInfo.InvariantCulture);
        }



        /// <summary>
        /// Конвертация числа с плавающей точкой в строку с десятичной точкой
        /// и четырьмя знаками после нее (инвариантная культура).
        /// </summary>
        public static string Fmt4(decimal val)
        {
            // Four places, for values such as unit prices or quantities that need finer resolution
            // than kopecks.
            return val.ToString("F4", CultureInfo.InvariantCulture);
        }
    }
}
