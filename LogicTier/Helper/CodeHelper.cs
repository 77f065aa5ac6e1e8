using System;
using System.Globalization;

namespace LogicTier.Helper
{
    /// <summary>Small conversions shared by the BL classes.</summary>
    public static class CodeHelper
    {
        /// <summary>null for a null, empty or blank text, otherwise the trimmed text.</summary>
        public static string Blank(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }

        /// <summary>The code after top: its trailing number plus one, same width ("NV0009" -> "NV0010").</summary>
        public static string NextCode(string top, string first)
        {
            // With no previous code there is nothing to count up from, so first is returned
            // unchanged.
            if (string.IsNullOrWhiteSpace(top)) return first;
            top = top.Trim();
            int i = top.Length;
            while (i > 0 && char.IsDigit(top[i - 1])) i--;
            string digits = top.Substring(i);
            // A code with no trailing digits gets "1" appended: "AB" -> "AB1".
            if (digits.Length == 0) return top + "1";
            long next = long.Parse(digits, CultureInfo.InvariantCulture) + 1;
            // Padding keeps the old width, but a number that outgrows it widens the code: "NV9999"
            // -> "NV10000". More than 18 digits can overflow long.Parse, which then throws.
            return top.Substring(0, i) + next.ToString(CultureInfo.InvariantCulture).PadLeft(digits.Length, '0');
        }

        /// <summary>"yyyy-MM" of a month, the prefix of the ActiveDate texts of the monthly tables.</summary>
        public static string MonthKey(int year, int month)
        {
            return year.ToString("0000", CultureInfo.InvariantCulture) + "-" + month.ToString("00", CultureInfo.InvariantCulture);
        }

        /// <summary>SQL of the Thursday of the week (Monday first) of a 'yyyy-MM-dd' expression: its ISO week and the week's year are that Thursday's.</summary>
        public static string WeekThursday(string day)
        {
            // Going back three days and then forward to the next Thursday lands on the Thursday of
            // the Monday-first week. A Monday steps back to a Friday, then forward to the Thursday
            // three days after the Monday. A Sunday steps back to the Thursday itself.
            return "date(" + day + ", '-3 days', 'weekday 4')";
        }

        /// <summary>The Thursday of the week (Monday first) of a day: its ISO week and the week's year are that Thursday's.</summary>
        public static DateTime WeekThursday(DateTime day)
        {
            // Sunday is 0 in DayOfWeek, so (d + 6) % 7 numbers Monday 0 to Sunday 6. Thursday is
            // 3, so a Sunday moves back 3 days.
            return day.AddDays(3 - ((int)day.DayOfWeek + 6) % 7);
        }

        /// <summary>SQL of the ISO week of the year (1 to 53) of a 'yyyy-MM-dd' expression.</summary>
        public static string IsoWeek(string day)
        {
            // The Thursday's day of the year sets the week: days 1 to 7 give week 1, days 8 to 14
            // give week 2.
            return "((CAST(strftime('%j', " + WeekThursday(day) + ") AS INTEGER) - 1) / 7 + 1)";
        }

        /// <summary>SQL of the Monday of ISO week week of the year year (SQL expressions; week 1 holds January 4th).</summary>
        public static string IsoMonday(string year, string week)
        {
            // January 4th minus 6 days, then forward to a Monday, gives the Monday on or before
            // January 4th, which is the first day of week 1.
            return "date(printf('%04d-01-04', " + year + "), '-6 days', 'weekday 1', ((" + week + " - 1) * 7) || ' days')";
        }

        private static readonly string[] dateFormats =
            { "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy/MM/dd", "dd/MM/yyyy", "dd-MM-yyyy", "d/M/yyyy", "yyyy-MM" };

        /// <summary>"yyyy-MM-dd" of a date text in one of the site's formats.</summary>
        public static string DateKey(string value)
        {
            DateTime date;
            // The exact formats are tried first; the current culture's parsing is only a fallback.
            // A null value throws at Trim.
            if (!DateTime.TryParseExact(value.Trim(), dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                && !DateTime.TryParse(value, out date))
                throw new FormatException("Ngày không hợp lệ: " + value);
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
