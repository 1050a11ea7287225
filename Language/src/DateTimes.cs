using System;

namespace Language
{
    /// <summary>
    /// Weekday and month captions for journal lists. Each Lang.Text call lists English, Ukrainian
    /// and Russian in that order, so the text follows the current language at read time.
    /// </summary>
    public static class DateTimes
    {
        /// <summary>
        /// Short weekday name, for example "Пн" for a Monday in Ukrainian.
        /// </summary>
        public static string DateDayOfWeek(DateTime date)
        {
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Monday: return Lang.Text("Mon", "Пн", "Пн");
                case DayOfWeek.Tuesday: return Lang.Text("Tue", "Вт", "Вт");
                case DayOfWeek.Wednesday: return Lang.Text("Wed", "Ср", "Ср");
                case DayOfWeek.Thursday: return Lang.Text("Thu", "Чт", "Чт");
                case DayOfWeek.Friday: return Lang.Text("Fri", "Пт", "Пт");
                case DayOfWeek.Saturday: return Lang.Text("Sat", "Сб", "Сб");
                default: return Lang.Text("Sun", "Нд", "Вс");
            }
        }

        /// <summary>
        /// Month name and year, for example "Березень 2024".
        /// </summary>
        public static string MonthDateToString(DateTime date)
        {
            return MonthName(date.Month) + " " + date.Year;
        }

        private static string MonthName(int month)
        {
            switch (month)
            {
                case 1: return Lang.Text("January", "Січень", "Январь");
                case 2: return Lang.Text("February", "Лютий", "Февраль");
                case 3: return Lang.Text("March", "Березень", "Март");
                case 4: return Lang.Text("April", "Квітень", "Апрель");
                case 5: return Lang.Text("May", "Травень", "Май");
                case 6: return Lang.Text("June", "Червень", "Июнь");
                case 7: return Lang.Text("July", "Липень", "Июль");
                case 8: return Lang.Text("August", "Серпень", "Август");
                case 9: return Lang.Text("September", "Вересень", "Сентябрь");
                case 10: return Lang.Text("October", "Жовтень", "Октябрь");
                case 11: return Lang.Text("November", "Листопад", "Ноябрь");
                default: return Lang.Text("December", "Грудень", "Декабрь");
            }
        }
    }
}
