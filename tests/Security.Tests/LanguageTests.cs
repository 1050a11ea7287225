/*
 * Compares the Language library's amount-in-words and date-name helpers with exact expected
 * strings.
 */
using System;
using Language;
using Language.Currency;
using Xunit;

namespace Security.Tests
{
    public class LanguageTests
    {
        /// <summary>
        /// Amounts are parsed with the invariant culture, so "1234.21" reads the same on any
        /// machine. The comparison is exact, including the doubled space some amounts have before
        /// the kopecks.
        /// </summary>
        [Theory]
        [InlineData("1", "Одна гривня  00 копійок")]
        [InlineData("2", "Дві гривні  00 копійок")]
        [InlineData("5", "П'ять гривень  00 копійок")]
        [InlineData("11", "Одинадцять гривень  00 копійок")]
        [InlineData("21", "Двадцять одна гривня  00 копійок")]
        [InlineData("101", "Сто одна гривня  00 копійок")]
        [InlineData("1000", "Одна тисяча гривень 00 копійок")]
        [InlineData("2000000", "Два мільйона гривень 00 копійок")]
        [InlineData("1234.21", "Одна тисяча двісті тридцять чотири гривні  21 копійка")]
        [InlineData("0.02", "Нуль гривень 02 копійки")]
        [InlineData("3.12", "Три гривні  12 копійок")]
        public void HryvniasInWords(string amount, string words)
        {
            Assert.Equal(words, UkrCurrency.Str(decimal.Parse(amount, System.Globalization.CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void MasculineCurrencyInWords()
        {
            // With a currency code the helper gives masculine forms: "один рубль", unlike "одна
            // гривня" above.
            Assert.Equal("Двадцять один рубль  00 копеек", UkrCurrency.Str(21m, "RUR", true, 2));
            Assert.Equal("Сорок два рубля  05 копеек", UkrCurrency.Str(42.05m, "RUR", true, 2));
        }

        [Fact]
        public void WeekdayAndMonth()
        {
            // 4 March 2024 was a Monday and 10 March 2024 a Sunday; weekdays come as two-letter
            // abbreviations.
            Assert.Equal("Пн", DateTimes.DateDayOfWeek(new DateTime(2024, 3, 4)));
            Assert.Equal("Нд", DateTimes.DateDayOfWeek(new DateTime(2024, 3, 10)));
            Assert.Equal("Березень 2024", DateTimes.MonthDateToString(new DateTime(2024, 3, 15)));
        }
    }
}
