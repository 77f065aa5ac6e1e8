using System;
using System.Collections.Generic;
using System.Globalization;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class TermInfoBL
    {
        /// <summary>The months from 24 months ago to 2 months ahead, oldest first (each month of the year is current once, at its latest).</summary>
        public List<TermInfo> getMonth()
        {
            return SqlHelper.Query<TermInfo>(@"WITH RECURSIVE m(d) AS (
                    SELECT date(@p0, 'start of month', '-24 months')
                    UNION ALL SELECT date(d, '+1 month') FROM m WHERE d < date(@p0, 'start of month', '+2 months'))
                SELECT CAST(strftime('%m', d) AS INTEGER) AS Month, CAST(strftime('%Y', d) AS INTEGER) AS Year,
                    strftime('%Y-%m', d) AS IdSelected, strftime('%m/%Y', d) AS MonthName, d AS FromDate, date(d, '+1 month', '-1 day') AS ToDate
                FROM m ORDER BY d", DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        /// <summary>The terms (months) from the current one back to 24 months ago, current first.</summary>
        public List<TermInfo> getTerm()
        {
            return SqlHelper.Query<TermInfo>(@"WITH RECURSIVE m(d) AS (
                    SELECT date(@p0, 'start of month')
                    UNION ALL SELECT date(d, '-1 month') FROM m WHERE d > date(@p0, 'start of month', '-24 months'))
                SELECT CAST(strftime('%m', d) AS INTEGER) AS Month, CAST(strftime('%Y', d) AS INTEGER) AS Year,
                    strftime('%Y-%m', d) AS IdSelected, strftime('%m/%Y', d) AS MonthName, d AS FromDate, date(d, '+1 month', '-1 day') AS ToDate
                FROM m ORDER BY d DESC", DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        /// <summary>The weeks (Monday to Sunday) from the current one back to a year ago, current week first; Month and Year are
        /// those of the Thursday, WeekByYear its ISO week of the year (counted from the Thursday), IdSelected "Www/yyyy (dd/MM - dd/MM)".</summary>
        public List<TermInfo> getWeek()
        {
            return SqlHelper.Query<TermInfo>(@"WITH RECURSIVE w(d, n) AS (
                    SELECT date(@p0, 'weekday 0', '-6 days'), 0
                    UNION ALL SELECT date(d, '-7 days'), n + 1 FROM w WHERE n < 52)
                SELECT k AS WeekByYear, CAST(strftime('%Y', t) AS INTEGER) AS Year,
                    CAST(strftime('%m', t) AS INTEGER) AS Month, strftime('%m/%Y', t) AS MonthName, d AS FromDate, date(d, '+6 days') AS ToDate,
                    printf('W%02d/', k) || strftime('%Y', t) || ' (' || strftime('%d/%m', d) || ' - ' || strftime('%d/%m', date(d, '+6 days')) || ')' AS IdSelected
                FROM (SELECT d, " + CodeHelper.WeekThursday("d") + " AS t, " + CodeHelper.IsoWeek("d") + @" AS k FROM w) ORDER BY d DESC", DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        /// <summary>The 12 months up to the current one, oldest first (each month of the year once).</summary>
        public List<TermInfo> getLastMonths()
        {
            return getMonth().FindAll(t => new DateTime(t.Year.Value, t.Month.Value, 1) > DateTime.Today.AddMonths(-12) && new DateTime(t.Year.Value, t.Month.Value, 1) <= DateTime.Today);
        }
    }
}
