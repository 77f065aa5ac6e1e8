using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class StockDisplayBL
    {
        /// <summary>
        /// The LEFT JOINs keep rows whose employee, shop or dealer is missing. The trailing space
        /// lets a WHERE follow.
        /// </summary>
        private const string select = @"SELECT sd.Id, sd.EmployeeId, e.EmployeeCode, e.EmployeeName, sd.ShopId, o.ShopCode, o.ShopName,
                d.ObjectName AS Account, o.Region, o.City, sd.ReportDate, sd.Product, sd.Model, sd.Display, sd.BlockStatus
            FROM StockDisplay sd LEFT JOIN Employee e ON e.EmployeeId = sd.EmployeeId LEFT JOIN Outlet o ON o.ShopId = sd.ShopId
            LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId ";

        /// <summary>ISO week of the year of a 'yyyy-MM-dd' column: weeks start on Monday and belong to the year of their Thursday.</summary>
        private static readonly string week = CodeHelper.IsoWeek("sd.ReportDate");

        /// <summary>The year of that week (the year of its Thursday).</summary>
        private static readonly string weekYear = "strftime('%Y', " + CodeHelper.WeekThursday("sd.ReportDate") + ")";

        /// <summary>The display rows of a PC for a day, a shop and a product category (null shop or product: all).</summary>
        public List<StockDisplay> getByEmployee(int? empId, int? shopId, string rpDate, string product)
        {
            return SqlHelper.Query<StockDisplay>(select + @"WHERE sd.Deleted = 0 AND sd.EmployeeId = @p0 AND (@p1 IS NULL OR sd.ShopId = @p1)
                  AND sd.ReportDate = @p2 AND (@p3 IS NULL OR sd.Product = @p3)
                ORDER BY o.ShopName, sd.Model", empId, shopId, StockBL.Day(rpDate), CodeHelper.Blank(product));
        }

        /// <summary>The display rows the user sees; each null argument is no filter. BlockStatus: the viewer's level
        /// (PC 0, Sup 1, PM 2, Admin 3), who sees the rows not confirmed above it.</summary>
        public List<StockDisplay> getList(string Region, int? ObjectId, int? ShopId, string city, string FromDate, string ToDate, int? ParentId,
            int? EmployeeId, int? BlockStatus, string userName)
        {
            // The scope CTE must come before the SELECT. ReportDate is compared as text, which
            // orders like the dates because 'yyyy-MM-dd' sorts that way.
            return SqlHelper.Query<StockDisplay>(EmployeeBL.ScopeCte("NULL", "@p9") + select + @"WHERE sd.Deleted = 0
                  AND (@p0 IS NULL OR o.Region = @p0) AND (@p1 IS NULL OR o.ObjectId = @p1) AND (@p2 IS NULL OR sd.ShopId = @p2)
                  AND (@p3 IS NULL OR o.City = @p3) AND (@p4 IS NULL OR sd.ReportDate >= @p4) AND (@p5 IS NULL OR sd.ReportDate <= @p5)
                  AND (@p6 IS NULL OR e.ParentId = @p6) AND (@p7 IS NULL OR sd.EmployeeId = @p7) AND (@p8 IS NULL OR sd.BlockStatus <= @p8)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p9") + @"
                ORDER BY sd.ReportDate DESC, o.ShopName, sd.Product, sd.Model",
                CodeHelper.Blank(Region), ObjectId, ShopId, CodeHelper.Blank(city), StockBL.Day(FromDate), StockBL.Day(ToDate), ParentId,
                EmployeeId, BlockStatus, CodeHelper.Blank(userName));
        }

        /// <summary>
        /// This only marks the row. Every read in this class filters Deleted = 0, so the row leaves
        /// the lists and reports.
        /// </summary>
        public int Delete(long id)
        {
            return SqlHelper.Execute("UPDATE StockDisplay SET Deleted = 1 WHERE Id = @p0", id);
        }

        /// <summary>The weeks (Week) that hold display rows.</summary>
        public DataTable getWeek()
        {
            // Only the week number is selected, so the same week in two years gives one row.
            return SqlHelper.Table("SELECT DISTINCT " + week + " AS Week FROM StockDisplay sd WHERE sd.Deleted = 0 ORDER BY Week");
        }

        /// <summary>CTE "rows": the display rows of a year the user sees, with their week (Wk), city, dealer and shop.</summary>
        private static string Rows(string year, string userName, string more = "")
        {
            // ScopeCte opens the WITH clause, so "rows" follows it after a comma and the statement
            // must begin with it. Rows are filed under the year of their week's Thursday, so late
            // December days may count in week 1 of the next year. year and userName are parameter
            // names, not values. more goes inside the WHERE and must start with " AND". The inner
            // join drops rows whose shop has no outlet.
            return EmployeeBL.ScopeCte("NULL", userName) + @", rows AS (
                SELECT sd.ShopId, sd.Product, sd.Model, sd.Display, " + week + @" AS Wk, COALESCE(o.City, '') AS City,
                    o.ObjectId, COALESCE(d.ObjectName, '') AS Dealer, o.ShopName
                FROM StockDisplay sd JOIN Outlet o ON o.ShopId = sd.ShopId LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId
                LEFT JOIN Employee e ON e.EmployeeId = sd.EmployeeId
                WHERE sd.Deleted = 0 AND " + weekYear + " = " + year + " AND " + EmployeeBL.ScopeWhere("e", "NULL", userName) + more + ") ";
        }

        private static string Name(string text)
        {
            // This quotes the text as a SQL identifier and doubles any inner quote, so ab"c
            // becomes "ab""c". Model names with spaces, quotes or '|' can then name columns.
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        private static string Year(int year)
        {
            // Four digits make the text equal strftime('%Y') of the week's Thursday; 987 gives
            // "0987".
            return year.ToString("0000", CultureInfo.InvariantCulture);
        }

        /// <summary>The models of a product category that have display rows (ordered by model).</summary>
        private static List<string> Models(int year, string product, string userName)
        {
            var list = new List<string>();
            // Null and empty models are left out because each model becomes a report column.
            foreach (DataRow r in SqlHelper.Table(Rows("@p0", "@p2") + "SELECT DISTINCT Model FROM rows WHERE Product = @p1 AND COALESCE(Model, '') <> '' ORDER BY Model",
                Year(year), product, CodeHelper.Blank(userName)).Rows)
                list.Add(Convert.ToString(r[0]));
            return list;
        }

        /// <summary>Per dealer of the shops with rows of a product category in the year (the same dealers for each week): "Dealer",
        /// "No. of shop" (those shops), then the display of each of the four weeks up to week (columns named by the week's number, empty where none).
        /// A week below 1 counts back into the year before (0: its last week).</summary>
        public DataTable DisplaySummaryWeekreport(int year, int week, string product, string userName)
        {
            // A week below 1 moves into the year before. 28 December always lies in the last ISO
            // week of its year, so lastWeek is that year's week count. With 52 weeks, week 0
            // becomes 52 and week -2 becomes 50.
            if (week < 1)
            {
                int? last = null, lastWeek = null;
                Week(ref last, ref lastWeek, new DateTime(year - 1, 12, 28));
                year = last.Value;
                week += lastWeek.Value;
            }
            var args = new List<object> { Year(year), product, CodeHelper.Blank(userName) };
            // Only the product filters the rows, so the shop count and the dealer list cover the
            // whole year, not just the four weeks.
            string sql = Rows("@p0", "@p2") + "SELECT Dealer AS \"Dealer\", COUNT(DISTINCT ShopId) AS \"No. of shop\"";
            for (int w = week - 3; w <= week; w++)
            {
                // The parameter is named by args.Count before its value is added, so the number is
                // the value's position. A CASE without ELSE leaves the cell null, not 0, when the
                // dealer has no rows that week.
                sql += ", SUM(CASE WHEN Wk = @p" + args.Count + " THEN Display END) AS " + Name(w.ToString(CultureInfo.InvariantCulture));
                args.Add(w);
            }
            return SqlHelper.Table(sql + " FROM rows WHERE Product = @p1 GROUP BY Dealer ORDER BY Dealer", args.ToArray());
        }

        /// <summary>Per shop of a product category: "City", "Dealer", "ShopName", the display of each model in week
        /// ("week|model"), a column "t1|", each model in week - 4, a column "t2|", then the totals of the four weeks up to week ("w|Total").
        /// Only the shops of area (null: all) and the rows from from to to (null: no bound); no year and week: those of to (else today).</summary>
        public DataTable DisplayWeekreport(int? year, int? week, string product, string userName, string area = null, DateTime? from = null, DateTime? to = null)
        {
            Week(ref year, ref week, to);
            return WeekReport(year.Value, week.Value, product, userName, area, Day(from), Day(to));
        }

        private DataTable WeekReport(int year, int week, string product, string userName, string area, string from, string to)
        {
            // The first eight parameters are fixed by position. @p3 and @p4 bound the weeks from
            // week - 4 to week, which covers both model blocks and the four totals. @p5 to @p7 are
            // read by Range, and the generated columns bind from @p8 on.
            var args = new List<object> { Year(year), product, CodeHelper.Blank(userName), week - 4, week, CodeHelper.Blank(area), from, to };
            // Models come from the whole year in the user's scope, without area or days, so a
            // model's column may stay empty in the range.
            var models = Models(year, product, userName);
            string sql = Rows("@p0", "@p2", Range) + "SELECT City AS \"City\", Dealer AS \"Dealer\", ShopName AS \"ShopName\"";
            foreach (int w in new[] { week, week - 4 })
            {
                foreach (string m in models)
                {
                    sql += ", SUM(CASE WHEN Wk = @p" + args.Count + " AND Model = @p" + (args.Count + 1) + " THEN Display END) AS "
                        + Name(w.ToString(CultureInfo.InvariantCulture) + "|" + m);
                    args.Add(w);
                    args.Add(m);
                }
                // Each model block ends with an always-null column: "t1|" after the week block,
                // "t2|" after the week - 4 block.
                sql += ", NULL AS " + Name(w == week ? "t1|" : "t2|");
            }
            for (int w = week - 3; w <= week; w++)
            {
                sql += ", SUM(CASE WHEN Wk = @p" + args.Count + " THEN Display END) AS " + Name(w.ToString(CultureInfo.InvariantCulture) + "|Total");
                args.Add(w);
            }
            // City, Dealer and ShopName are bare columns of the shop group; SQLite takes them from
            // one row of the group.
            return SqlHelper.Table(sql + @" FROM rows WHERE Product = @p1 AND Wk BETWEEN @p3 AND @p4
                GROUP BY ShopId ORDER BY City, Dealer, ShopName", args.ToArray());
        }

        /// <summary>Per shop of a product category: "City", "Dealer", "ShopName", then the display of week of each model (columns named by the model).
        /// Rows from from to to only (null: no bound); no year and week: those of to (else today).</summary>
        public DataTable DisplayRawWeekreport(int? year, int? week, string product, string userName, DateTime? from = null, DateTime? to = null)
        {
            Week(ref year, ref week, to);
            return RawWeekReport(year.Value, week.Value, product, userName, Day(from), Day(to));
        }

        private DataTable RawWeekReport(int year, int week, string product, string userName, string from, string to)
        {
            // The nulls keep from and to at @p6 and @p7, where Range reads them. A null @p5 means
            // no area filter, and @p4 is not read.
            var args = new List<object> { Year(year), product, CodeHelper.Blank(userName), week, null, null, from, to };
            string sql = Rows("@p0", "@p2", Range) + "SELECT City AS \"City\", Dealer AS \"Dealer\", ShopName AS \"ShopName\"";
            foreach (string m in Models(year, product, userName))
            {
                sql += ", SUM(CASE WHEN Model = @p" + args.Count + " THEN Display END) AS " + Name(m);
                args.Add(m);
            }
            return SqlHelper.Table(sql + " FROM rows WHERE Product = @p1 AND Wk = @p3 GROUP BY ShopId ORDER BY City, Dealer, ShopName", args.ToArray());
        }

        /// <summary>Per model (with rows in week or week - 4): "Product", "Model", then for each dealer its display in week - 4 and in
        /// week, columns named "W&lt;week&gt;|&lt;ObjectId&gt;".
        /// Rows from from to to only (null: no bound); no year and week: those of to (else today).</summary>
        public DataTable DisplaySummaryAll(int? year, int? week, string userName, DateTime? from = null, DateTime? to = null)
        {
            Week(ref year, ref week, to);
            return SummaryAll(year.Value, week.Value, userName, Day(from), Day(to));
        }

        private DataTable SummaryAll(int year, int week, string userName, string from, string to)
        {
            // The positions are as in WeekReport, with the user at @p1: @p2 and @p3 are the two
            // weeks, @p4 is unread, @p5 null means no area, and @p6 and @p7 are the days.
            var args = new List<object> { Year(year), CodeHelper.Blank(userName), week - 4, week, null, null, from, to };
            string sql = Rows("@p0", "@p1", Range) + "SELECT Product AS \"Product\", Model AS \"Model\"";
            // This runs before the loop adds any parameter, so it binds only the eight fixed ones.
            var dealers = SqlHelper.Table(Rows("@p0", "@p1", Range) + "SELECT DISTINCT ObjectId FROM rows WHERE ObjectId IS NOT NULL AND Wk IN (@p2, @p3) ORDER BY ObjectId",
                args.ToArray());
            foreach (DataRow d in dealers.Rows)
            {
                string id = Convert.ToString(d[0], CultureInfo.InvariantCulture);
                foreach (int w in new[] { week - 4, week })
                {
                    // Week 10 and dealer 7 give the columns "W6|7" and "W10|7".
                    sql += ", SUM(CASE WHEN ObjectId = @p" + args.Count + " AND Wk = @p" + (args.Count + 1) + " THEN Display END) AS "
                        + Name("W" + w.ToString(CultureInfo.InvariantCulture) + "|" + id);
                    args.Add(d[0]);
                    args.Add(w);
                }
            }
            return SqlHelper.Table(sql + " FROM rows WHERE Wk IN (@p2, @p3) GROUP BY Product, Model ORDER BY Product, Model", args.ToArray());
        }

        /// <summary>The bounds of the weekly reports: @p5 the shops' area, @p6 / @p7 the first and last day (each null: none).</summary>
        private const string Range = " AND (@p5 IS NULL OR o.Area = @p5) AND (@p6 IS NULL OR sd.ReportDate >= @p6) AND (@p7 IS NULL OR sd.ReportDate <= @p7)";

        private static string Day(DateTime? day)
        {
            // This is the same text form as ReportDate, so the day bounds compare correctly as
            // text.
            return day == null ? null : day.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>A missing year or week becomes that of the day (else today): the ISO week, counted from the week's Thursday.</summary>
        private static void Week(ref int? year, ref int? week, DateTime? day)
        {
            DateTime d = (day ?? DateTime.Now).Date;
            DateTime thursday = CodeHelper.WeekThursday(d);
            if (year == null) year = thursday.Year;
            // The week number counts weeks up to the Thursday, the same rule as Wk in Rows. A
            // Thursday on 1 January gives 1, on 8 January 2, and on day 365 gives 53.
            if (week == null) week = (thursday.DayOfYear - 1) / 7 + 1;
        }
    }
}
