using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>The display counts of a period set against those of an earlier period, per shop and model (the photo reports).</summary>
    public class StockDisplayReportBL
    {
        /// <summary>Per shop (@p4: only that one), product and model (Range) of the shops of region @p5 (null: all): the display summed
        /// from @p0 to @p1 ("No.Cur") and from @p2 to @p3 ("No.Last"), and "GAP" = No.Cur - No.Last. onlyNew: only the models
        /// shown in the period and not in the earlier one.</summary>
        private static DataTable Compare(string from, string to, string lastFrom, string lastTo, int? shopId, string region, bool onlyNew)
        {
            const string sum = @"SELECT sd.ShopId, sd.Product, sd.Model, SUM(sd.Display) AS n FROM StockDisplay sd JOIN Outlet o ON o.ShopId = sd.ShopId
                WHERE sd.Deleted = 0 AND (@p4 IS NULL OR sd.ShopId = @p4) AND (@p5 IS NULL OR o.Region = @p5) AND sd.ReportDate BETWEEN ";
            DataTable table = SqlHelper.Table("WITH cur AS (" + sum + "@p0 AND @p1 GROUP BY sd.ShopId, sd.Product, sd.Model), "
                + "last AS (" + sum + @"@p2 AND @p3 GROUP BY sd.ShopId, sd.Product, sd.Model),
                keys AS (SELECT ShopId, Product, Model FROM cur UNION SELECT ShopId, Product, Model FROM last)
                SELECT k.ShopId, k.Product, k.Model AS Range, l.n AS ""No.Last"", c.n AS ""No.Cur"", COALESCE(c.n, 0) - COALESCE(l.n, 0) AS ""GAP""
                FROM keys k LEFT JOIN cur c ON c.ShopId = k.ShopId AND c.Product IS k.Product AND c.Model IS k.Model
                LEFT JOIN last l ON l.ShopId = k.ShopId AND l.Product IS k.Product AND l.Model IS k.Model
                WHERE @p6 = 0 OR (COALESCE(c.n, 0) > 0 AND COALESCE(l.n, 0) = 0)
                ORDER BY k.ShopId, k.Product, k.Model",
                StockBL.Day(from), StockBL.Day(to), StockBL.Day(lastFrom), StockBL.Day(lastTo), shopId, CodeHelper.Blank(region), onlyNew ? 1 : 0);
            // ShopId as int: the pages read it with Field<int>
            DataTable typed = table.Clone();
            typed.Columns["ShopId"].DataType = typeof(int);
            foreach (DataRow row in table.Rows)
            {
                object[] values = row.ItemArray;
                values[0] = Convert.ToInt32(values[0], CultureInfo.InvariantCulture);
                typed.Rows.Add(values);
            }
            return typed;
        }

        private static string Day(DateTime day)
        {
            return day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>A month (year and month; null: this one) and the month before it, as from / to days.</summary>
        private static void Months(int? year, int? month, out string from, out string to, out string lastFrom, out string lastTo)
        {
            DateTime first = new DateTime(year ?? DateTime.Now.Year, month ?? DateTime.Now.Month, 1);
            from = Day(first);
            to = Day(first.AddMonths(1).AddDays(-1));
            lastFrom = Day(first.AddMonths(-1));
            lastTo = Day(first.AddDays(-1));
        }

        private static List<StockDisplayReport> List(DataTable table)
        {
            var list = new List<StockDisplayReport>();
            foreach (DataRow r in table.Rows)
                list.Add(new StockDisplayReport
                {
                    ShopId = (int)r["ShopId"],
                    Product = Convert.ToString(r["Product"]),
                    Range = Convert.ToString(r["Range"]),
                    LastDisplay = r["No.Last"] is DBNull ? (int?)null : Convert.ToInt32(r["No.Last"]),
                    CurrentDisplay = r["No.Cur"] is DBNull ? (int?)null : Convert.ToInt32(r["No.Cur"])
                });
            return list;
        }

        /// <summary>A shop's display of each model in a month and in the month before.</summary>
        public List<StockDisplayReport> getByShopId(int shopId, int year, int month)
        {
            string from, to, lastFrom, lastTo;
            Months(year, month, out from, out to, out lastFrom, out lastTo);
            return List(Compare(from, to, lastFrom, lastTo, shopId, null, false));
        }

        /// <summary>A shop's new displays of a month: the models shown that month and not in the month before.</summary>
        public List<StockDisplayReport> getNewDisplayByShopId(int shopId, int year, int month)
        {
            string from, to, lastFrom, lastTo;
            Months(year, month, out from, out to, out lastFrom, out lastTo);
            return List(Compare(from, to, lastFrom, lastTo, shopId, null, true));
        }

        /// <summary>Per shop and model: ShopId, Product, Range, "No.Last" (lastFrom to lastTo), "No.Cur" (from to to), "GAP".</summary>
        public DataTable StockDisplaySummary(string from, string to, string lastFrom, string lastTo)
        {
            return Compare(from, to, lastFrom, lastTo, null, null, false);
        }

        /// <summary>As StockDisplaySummary, only the new displays (shown from from to to, not from lastFrom to lastTo).</summary>
        public DataTable StockDisplaySummaryNewDisplay(string from, string to, string lastFrom, string lastTo)
        {
            return Compare(from, to, lastFrom, lastTo, null, null, true);
        }

        /// <summary>Per shop of a region (null: all) and model: the display of a month ("No.Cur") and of the month before ("No.Last");
        /// fromDate / toDate, when given, bound the month instead.</summary>
        public DataTable StockDisplaySummaryNew(string region, int? year, int? month, string fromDate, string toDate)
        {
            string from, to, lastFrom, lastTo;
            Months(year, month, out from, out to, out lastFrom, out lastTo);
            return Compare(CodeHelper.Blank(fromDate) ?? from, CodeHelper.Blank(toDate) ?? to, lastFrom, lastTo, null, region, false);
        }

        /// <summary>As StockDisplaySummaryNew, only the new displays of the month.</summary>
        public DataTable StockDisplaySummaryNewDisplayNew(string region, int? year, int? month, string fromDate, string toDate)
        {
            string from, to, lastFrom, lastTo;
            Months(year, month, out from, out to, out lastFrom, out lastTo);
            return Compare(CodeHelper.Blank(fromDate) ?? from, CodeHelper.Blank(toDate) ?? to, lastFrom, lastTo, null, region, true);
        }
    }
}
