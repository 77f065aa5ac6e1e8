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
    }
}
