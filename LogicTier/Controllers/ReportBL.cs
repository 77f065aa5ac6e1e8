using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using LogicTier.Helper;

namespace LogicTier.Controllers
{
    /// <summary>The dashboards' and charts' figures, over the outlets of the account of an employee; dates are "yyyy-MM-dd".</summary>
    public class ReportBL
    {
        /// <summary>The CTE shop: the outlets (not deleted) of the account of the employee @p0 names (by user name, or by
        /// EmployeeId when byId), with their dealer's name.</summary>
        internal static string Shops(bool byId)
        {
            // The account comes from the first employee the LIMIT picks. An unknown user gives a
            // NULL AccountId, which no outlet equals, so every report built on this CTE is empty.
            // Callers must pass the user as the first argument (@p0).
            return @"shop AS (
                SELECT o.ShopId, o.ShopName, o.Region, o.City, o.Area, o.ObjectId, COALESCE(d.ObjectName, '') AS ObjectName
                FROM Outlet o LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId
                WHERE o.Deleted = 0 AND o.AccountId = (SELECT AccountId FROM Employee WHERE "
                + (byId ? "EmployeeId = @p0" : "UserName = @p0 COLLATE NOCASE") + " LIMIT 1)) ";
        }

        /// <summary>The CTE days: each day from @p1 to @p2.</summary>
        private const string Days = "days(d) AS (SELECT date(@p1) WHERE date(@p1) IS NOT NULL UNION ALL SELECT date(d, '+1 day') FROM days WHERE d < date(@p2)) ";

        /// <summary>
        /// The invariant culture keeps the digits and separators that SQL date() compares against.
        /// </summary>
        private static string Day(DateTime d)
        {
            return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static bool IsTotal(string by)
        {
            return string.Equals(by, "Total", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The sell-out from to to: by "Total" one row Price (the amount, Quantity x Price) and Quantity, empty when
        /// nothing was sold; otherwise one row per day: Date, Price, Quantity.</summary>
        public static DataTable ChartSale(string from, string to, string userName, string by)
        {
            // Amount is the line value. For example, 3 units at 250 give 750.
            const string sale = @"sale AS (SELECT date(s.SaleDate) AS Day, s.Quantity, s.Quantity * s.Price AS Amount
                FROM SaleOut s JOIN shop ON shop.ShopId = s.ShopId WHERE s.Deleted = 0 AND date(s.SaleDate) BETWEEN date(@p1) AND date(@p2)) ";
            // An aggregate with no GROUP BY always returns one row, so with no sales that row
            // holds NULLs.
            if (IsTotal(by))
                return SqlHelper.Table("WITH " + Shops(false) + ", " + sale + "SELECT SUM(Amount) AS Price, SUM(Quantity) AS Quantity FROM sale",
                    userName, from, to);
            // Days refers to itself. The LEFT JOIN keeps a row for each day without sales, with
            // Price and Quantity NULL. A from that is not a date gives no days; a from after to
            // gives only the day from.
            return SqlHelper.Table("WITH RECURSIVE " + Shops(false) + ", " + sale + ", " + Days
                + @"SELECT d AS Date, SUM(sale.Amount) AS Price, SUM(sale.Quantity) AS Quantity
                FROM days LEFT JOIN sale ON sale.Day = d GROUP BY d ORDER BY d", userName, from, to);
        }

        /// <summary>The display counts (Compertitor records of type "Display") at the outlets in scope from @p1 to @p2:
        /// Product, Brand, Quantity.</summary>
        private static DataTable DisplayCounts(string userName, string from, string to)
        {
            // Null product and brand become '', so callers can cast them to string without meeting
            // DBNull.
            return SqlHelper.Table("WITH " + Shops(false) + @"SELECT COALESCE(c.Product, '') AS Product, COALESCE(c.Brand, '') AS Brand,
                    SUM(c.Quantity) AS Quantity
                FROM Compertitor c JOIN shop ON shop.ShopId = c.ShopId
                WHERE c.Deleted = 0 AND c.reporttype = 'Display' AND date(c.ReportDate) BETWEEN date(@p1) AND date(@p2)
                GROUP BY 1, 2 ORDER BY 1, 2", userName, from, to);
        }

        /// <summary>The display share of each brand: "categories" (the product category, or "Total" for by "Total"), "Total"
        /// (the displayed quantity), then one column per brand (always one named Draviria) with its share (0..1) of that
        /// quantity, empty when the brand has no display there.</summary>
        public static DataTable ChartMartketShare(string from, string to, string userName, string by)
        {
            DataTable counts = DisplayCounts(userName, from, to);
            // The fixed brand column is always present, even with no display rows.
            List<string> brands = counts.AsEnumerable().Select(r => (string)r["Brand"]).Union(new[] { "Draviria" }).Distinct().OrderBy(b => b).ToList();
            List<string> categories = IsTotal(by) ? new List<string> { "Total" }
                : counts.AsEnumerable().Select(r => (string)r["Product"]).Distinct().OrderBy(c => c).ToList();

            DataTable dt = new DataTable("MarketShare");
            dt.Columns.Add("categories", typeof(string));
            dt.Columns.Add("Total", typeof(object));
            foreach (string brand in brands) dt.Columns.Add(brand, typeof(object));
            foreach (string category in categories)
            {
                var rows = counts.AsEnumerable().Where(r => IsTotal(by) || (string)r["Product"] == category).ToList();
                DataRow row = dt.NewRow();
                row["categories"] = category;
                double total = rows.Sum(r => Convert.ToDouble(r["Quantity"] == DBNull.Value ? 0 : r["Quantity"]));
                // Total stays empty only when the category has no rows, which happens in Total
                // mode with no displays.
                if (rows.Count > 0) row["Total"] = total;
                foreach (string brand in brands)
                {
                    var own = rows.Where(r => (string)r["Brand"] == brand).ToList();
                    // A share needs a positive total, which avoids dividing by zero. For example,
                    // 30 of 120 gives 0.25.
                    if (own.Count > 0 && total > 0)
                        row[brand] = own.Sum(r => Convert.ToDouble(r["Quantity"] == DBNull.Value ? 0 : r["Quantity"])) / total;
                }
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>The working plans and attendance from to to at the outlets in scope (a plan's or card's shop, else the
        /// employee's): Plan = the planned shifts (not "Off"), Actual = the attendances (an employee on a day), Edit = the shift
        /// change requests. By "Total" one row, otherwise one row per day (Date first).</summary>
        public static DataTable ChartAttendance(string from, string to, string userName, string by)
        {
            // A plan or attendance counts at its own shop, else at the employee's shop; an edit
            // request counts only at the employee's. A NULL ShiftType counts as planned.
            // Attendance counts distinct employees, so several check-ins by one person on a day
            // count once.
            string counts = @"p AS (SELECT w.WorkingDate AS Day, COUNT(*) AS n FROM WorkingPlan w JOIN Employee e ON e.EmployeeId = w.EmployeeId
                    JOIN shop ON shop.ShopId = COALESCE(w.ShopId, e.ShopId)
                    WHERE date(w.WorkingDate) BETWEEN date(@p1) AND date(@p2) AND COALESCE(w.ShiftType, '') <> 'Off' GROUP BY 1),
                a AS (SELECT date(t.AttendantDate) AS Day, COUNT(DISTINCT t.EmployeeId) AS n FROM Attendance t JOIN Employee e ON e.EmployeeId = t.EmployeeId
                    JOIN shop ON shop.ShopId = COALESCE(t.ShopId, e.ShopId)
                    WHERE date(t.AttendantDate) BETWEEN date(@p1) AND date(@p2) GROUP BY 1),
                r AS (SELECT date(x.WorkingDate) AS Day, COUNT(*) AS n FROM EditWorkPlan x JOIN Employee e ON e.EmployeeId = x.EmployeeId
                    JOIN shop ON shop.ShopId = e.ShopId
                    WHERE date(x.WorkingDate) BETWEEN date(@p1) AND date(@p2) GROUP BY 1) ";
            if (IsTotal(by))
                return SqlHelper.Table("WITH " + Shops(false) + ", " + counts + @"SELECT (SELECT COALESCE(SUM(n), 0) FROM p) AS ""Plan"",
                    (SELECT COALESCE(SUM(n), 0) FROM a) AS Actual, (SELECT COALESCE(SUM(n), 0) FROM r) AS Edit", userName, from, to);
            return SqlHelper.Table("WITH RECURSIVE " + Shops(false) + ", " + counts + ", " + Days
                + @"SELECT d AS Date, COALESCE(p.n, 0) AS ""Plan"", COALESCE(a.n, 0) AS Actual, COALESCE(r.n, 0) AS Edit
                FROM days LEFT JOIN p ON p.Day = d LEFT JOIN a ON a.Day = d LEFT JOIN r ON r.Day = d ORDER BY d", userName, from, to);
        }

        /// <summary>The dealers' shops active (OutletActivity) in the month of from and in the month before, at the outlets of
        /// the account of the employee (of region and dealer objectId when given): four tables, each with the dealer first,
        /// one column per region and Total last: this month's shops, last month's, the gap (this - last), and ALM % (this / last
        /// x 100, empty when last month had none).</summary>
        public static DataSet DealerInfomation(string from, string to, int? employeeId, string region, int? objectId)
        {
            // from must begin with ten characters in the form "yyyy-MM-dd". Shorter text throws
            // ArgumentOutOfRangeException and another form throws FormatException.
            DateTime first = DateTime.ParseExact(from.Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture);
            // Only the month of from counts. A day mid-month becomes the 1st, and AddMonths(-1)
            // gives the month before, from January back into December of the previous year.
            first = new DateTime(first.Year, first.Month, 1);
            // Months are matched on the first seven characters of ActiveDate, so MonthKey must
            // give that same "yyyy-MM" text. COUNT DISTINCT makes a shop active on several days
            // count once per month. employeeId is @p0 here because Shops(true) looks up by
            // EmployeeId.
            DataTable counts = SqlHelper.Table("WITH " + Shops(true) + @"SELECT shop.ObjectName AS Dealer, COALESCE(shop.Region, '') AS Region,
                    COUNT(DISTINCT CASE WHEN substr(a.ActiveDate, 1, 7) = @p1 THEN a.ShopId END) AS This,
                    COUNT(DISTINCT CASE WHEN substr(a.ActiveDate, 1, 7) = @p2 THEN a.ShopId END) AS Last
                FROM OutletActivity a JOIN shop ON shop.ShopId = a.ShopId
                WHERE substr(a.ActiveDate, 1, 7) IN (@p1, @p2) AND (@p3 IS NULL OR shop.Region = @p3) AND (@p4 IS NULL OR shop.ObjectId = @p4)
                GROUP BY 1, 2", employeeId, CodeHelper.MonthKey(first.Year, first.Month),
                CodeHelper.MonthKey(first.AddMonths(-1).Year, first.AddMonths(-1).Month), CodeHelper.Blank(region), objectId);
            List<string> regions = counts.AsEnumerable().Select(r => (string)r["Region"]).Distinct().OrderBy(r => r).ToList();
            List<string> dealers = counts.AsEnumerable().Select(r => (string)r["Dealer"]).Distinct().OrderBy(r => r).ToList();

            DataSet ds = new DataSet();
            string[] names = { "Month", "LastMonth", "Gap", "ALM" };
            foreach (string name in names)
            {
                DataTable dt = new DataTable(name);
                dt.Columns.Add("Dealer", typeof(string));
                foreach (string r in regions) dt.Columns.Add(r, typeof(object));
                dt.Columns.Add("Total", typeof(object));
                ds.Tables.Add(dt);
            }
            foreach (string dealer in dealers)
            {
                // Rows are made in the order of names, so rows[i] belongs to ds.Tables[i], and
                // Fill's indexes 0..3 mean Month, LastMonth, Gap and ALM. Reordering names changes
                // what Fill writes where.
                DataRow[] rows = ds.Tables.Cast<DataTable>().Select(t => t.NewRow()).ToArray();
                long thisTotal = 0, lastTotal = 0;
                // A region where the dealer has no row gives 0 this month, 0 last month and a gap
                // of 0, and leaves ALM empty.
                foreach (string region2 in regions)
                {
                    var cell = counts.AsEnumerable().Where(r => (string)r["Dealer"] == dealer && (string)r["Region"] == region2).ToList();
                    long now = cell.Sum(r => Convert.ToInt64(r["This"])), last = cell.Sum(r => Convert.ToInt64(r["Last"]));
                    Fill(rows, region2, now, last);
                    thisTotal += now; lastTotal += last;
                }
                Fill(rows, "Total", thisTotal, lastTotal);
                for (int i = 0; i < rows.Length; i++)
                {
                    rows[i]["Dealer"] = dealer;
                    ds.Tables[i].Rows.Add(rows[i]);
                }
            }
            return ds;
        }

        /// <summary>One cell of the four dealer tables: this month's shops, last month's, the gap and ALM %.</summary>
        private static void Fill(DataRow[] rows, string column, long now, long last)
        {
            rows[0][column] = now;
            rows[1][column] = last;
            rows[2][column] = now - last;
            // ALM stays empty when last month had no shops, which avoids dividing by zero. For
            // example, 45 this month against 40 last gives 112.5.
            if (last > 0) rows[3][column] = Math.Round(now * 100.0 / last, 2);
        }

        /// <summary>The CTE sale: the sell-out from @p1 to @p2 at the outlets in scope of region @p3 and city @p4, by the PCs
        /// of leader @p5 or by PC @p6 (null: all): ShopId, Quantity, Amount, Product (category).</summary>
        private const string Sale = @"sale AS (
                SELECT s.ShopId, s.Quantity, s.Quantity * s.Price AS Amount, COALESCE(p.Product, '') AS Product
                FROM SaleOut s JOIN shop ON shop.ShopId = s.ShopId LEFT JOIN Employee e ON e.EmployeeId = s.EmployeeId
                    LEFT JOIN Products p ON p.ProductId = s.ProductId
                WHERE s.Deleted = 0 AND date(s.SaleDate) BETWEEN date(@p1) AND date(@p2)
                  AND (@p3 IS NULL OR shop.Region = @p3) AND (@p4 IS NULL OR shop.City = @p4)
                  AND (@p5 IS NULL OR e.ParentId = @p5) AND (@p6 IS NULL OR s.EmployeeId = @p6)) ";

        private static DataTable SaleTable(string select, string from, string to, string region, string city, int? parentId, int? employeeId, string userName)
        {
            return SqlHelper.Table("WITH " + Shops(false) + ", " + Sale + select, userName, from, to, CodeHelper.Blank(region), CodeHelper.Blank(city), parentId, employeeId);
        }

        /// <summary>The sell-out by dealer: ObjectName, Quantity, Amount.</summary>
        public DataTable SaleOutDashboardbyAccount(string from, string to, string region, string city, int? parentId, int? employeeId, string userName)
        {
            return SaleTable(@"SELECT shop.ObjectName, SUM(sale.Quantity) AS Quantity, SUM(sale.Amount) AS Amount
                FROM sale JOIN shop ON shop.ShopId = sale.ShopId GROUP BY shop.ObjectId, shop.ObjectName ORDER BY shop.ObjectName",
                from, to, region, city, parentId, employeeId, userName);
        }

        /// <summary>The sell-out by outlet against its target (ProductTarget amounts of the months from to to): ShopName, Amount, targetamount.</summary>
        public DataTable SaleOutDashboardbyOutletTrend(string from, string to, string region, string city, int? parentId, int? employeeId, string userName)
        {
            // The target sums every ProductTarget of the outlet in the months of from through to,
            // whatever product the sale filters keep. An outlet without targets gets NULL.
            return SaleTable(@"SELECT shop.ShopName, SUM(sale.Amount) AS Amount,
                    (SELECT SUM(t.TargetAmt) FROM ProductTarget t WHERE t.ShopId = shop.ShopId
                        AND substr(t.ActiveDate, 1, 7) BETWEEN substr(@p1, 1, 7) AND substr(@p2, 1, 7)) AS targetamount
                FROM sale JOIN shop ON shop.ShopId = sale.ShopId GROUP BY shop.ShopId, shop.ShopName ORDER BY shop.ShopName",
                from, to, region, city, parentId, employeeId, userName);
        }

        /// <summary>The sell-out by product category: Product, Amount.</summary>
        public DataTable SaleOutDashboardbyProduct(string from, string to, string region, string city, int? parentId, int? employeeId, string userName)
        {
            return SaleTable("SELECT Product, SUM(Amount) AS Amount FROM sale GROUP BY Product ORDER BY Product",
                from, to, region, city, parentId, employeeId, userName);
        }

        /// <summary>The sell-out amount by region: Region, then one column per product category.</summary>
        public DataTable SaleOutDashboardbyRegionbyProduct(string from, string to, string userName)
        {
            DataTable data = SaleTable(@"SELECT COALESCE(shop.Region, '') AS Region, sale.Product, SUM(sale.Amount) AS Amount
                FROM sale JOIN shop ON shop.ShopId = sale.ShopId GROUP BY 1, 2 ORDER BY 1, 2", from, to, null, null, null, null, userName);
            return Pivot(data, "Region", "Product", "Amount");
        }

        /// <summary>A table with the distinct values of rowField as rows and those of columnField as columns, holding value.</summary>
        private static DataTable Pivot(DataTable data, string rowField, string columnField, string value)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(rowField, typeof(string));
            List<string> columns = data.AsEnumerable().Select(r => Convert.ToString(r[columnField])).Distinct().OrderBy(c => c).ToList();
            foreach (string c in columns)
                dt.Columns.Add(c, typeof(object));
            foreach (string key in data.AsEnumerable().Select(r => Convert.ToString(r[rowField])).Distinct().OrderBy(k => k))
            {
                DataRow row = dt.NewRow();
                row[rowField] = key;
                foreach (DataRow r in data.Rows)
                    if (Convert.ToString(r[rowField]) == key) row[1 + columns.IndexOf(Convert.ToString(r[columnField]))] = r[value];
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>The days of a week of the month: 1 = 1-7, 2 = 8-15, 3 = 16-22, 4 = 23-29 (23 to the end in February),
        /// otherwise the 30th to the end.</summary>
        internal static void WeekOfMonth(int year, int month, int week, out DateTime from, out DateTime to)
        {
            DateTime first = new DateTime(year, month, 1);
            DateTime end = first.AddMonths(1).AddDays(-1);
            int[] starts = { 1, 8, 16, 23 };
            // Week 2 runs eight days (8 to 15). Week 4 ends on the 29th, or on the last day in
            // February. Any week outside 1 to 4, zero or negative included, takes the else branch:
            // a 31-day month gives the 30th to 31st, a 30-day month the 30th alone.
            int[] ends = { 7, 15, 22, month == 2 ? end.Day : 29 };
            if (week >= 1 && week <= 4) { from = first.AddDays(starts[week - 1] - 1); to = first.AddDays(ends[week - 1] - 1); }
            else { from = first.AddDays(29); to = end; }
        }

        /// <summary>The displayed quantity by brand from to to: Brand, Quantity (double).</summary>
        private static DataTable DisplayByBrand(string userName, DateTime[] span)
        {
            DataTable dt = new DataTable("Display");
            dt.Columns.Add("Brand", typeof(string));
            dt.Columns.Add("Quantity", typeof(double));
            foreach (var g in DisplayCounts(userName, Day(span[0]), Day(span[1])).AsEnumerable().GroupBy(r => (string)r["Brand"]))
                dt.Rows.Add(g.Key, g.Sum(r => Convert.ToDouble(r["Quantity"] == DBNull.Value ? 0 : r["Quantity"])));
            return dt;
        }

        /// <summary>Each brand's share (%) of the displayed quantity of each product category from to to: Brand, then one
        /// column per category.</summary>
        private static DataTable MarketShareByBrand(string userName, DateTime[] span)
        {
            DataTable counts = DisplayCounts(userName, Day(span[0]), Day(span[1]));
            DataTable share = new DataTable();
            share.Columns.Add("Brand", typeof(string));
            share.Columns.Add("Product", typeof(string));
            share.Columns.Add("Share", typeof(double));
            foreach (DataRow r in counts.Rows)
            {
                string product = (string)r["Product"];
                double total = counts.AsEnumerable().Where(x => (string)x["Product"] == product).Sum(x => Convert.ToDouble(x["Quantity"] == DBNull.Value ? 0 : x["Quantity"]));
                double own = Convert.ToDouble(r["Quantity"] == DBNull.Value ? 0 : r["Quantity"]);
                // The share is a percent rounded to two places: 30 of 120 in a category gives 25.
                // A category totalling 0 gives 0.
                share.Rows.Add(r["Brand"], product, total > 0 ? Math.Round(own * 100 / total, 2) : 0);
            }
            return Pivot(share, "Brand", "Product", "Share");
        }

        /// <summary>The first and last day of a period: the day, else the week of the month (WeekOfMonth), else the month,
        /// else the year.</summary>
        private static DateTime[] Span(int year, int? month, int? day, int? week)
        {
            // A null month means January and a null day means the 1st. An impossible year, month
            // or day throws ArgumentOutOfRangeException. A week with no month fails at
            // month.Value, so week needs a month.
            DateTime from = new DateTime(year, month ?? 1, day ?? 1), to;
            if (day != null) to = from;
            else if (week != null) WeekOfMonth(year, month.Value, week.Value, out from, out to);
            else to = month != null ? from.AddMonths(1).AddDays(-1) : new DateTime(year, 12, 31);
            return new[] { from, to };
        }

        public DataTable ChartDisplayDaily(string userName, int month, int year, int day) { return DisplayByBrand(userName, Span(year, month, day, null)); }

        public DataTable ChartDisplayWeekly(string userName, int month, int year, int week) { return DisplayByBrand(userName, Span(year, month, null, week)); }

        public DataTable ChartDisplaymonth(string userName, int month, int year) { return DisplayByBrand(userName, Span(year, month, null, null)); }

        public DataTable ChartDisplayYear(string userName, int year) { return DisplayByBrand(userName, Span(year, null, null, null)); }

        public DataTable ChartMarketSharebyBrandDaily(string userName, int month, int year, int day) { return MarketShareByBrand(userName, Span(year, month, day, null)); }

        public DataTable ChartMarketSharebyBrandWeekly(string userName, int month, int year, int week) { return MarketShareByBrand(userName, Span(year, month, null, week)); }

        public DataTable ChartMarketSharebyBrandMonth(string userName, int month, int year) { return MarketShareByBrand(userName, Span(year, month, null, null)); }

        public DataTable ChartMarketSharebyBrandYear(string userName, int year) { return MarketShareByBrand(userName, Span(year, null, null, null)); }

        // The summary reports: working plans, actual sale against the targets, outlet issues and competitor displays.

        /// <summary>"yyyy-MM-dd" of a date text (a text that is not a date stays as it is, compared as a text), or null for none.</summary>
        private static string Day(string value)
        {
            // Blank text gives null, which the queries read as no filter. Only a FormatException
            // keeps the trimmed text; other exceptions propagate.
            if (CodeHelper.Blank(value) == null) return null;
            try { return CodeHelper.DateKey(value); }
            catch (FormatException) { return value.Trim(); }
        }

        /// <summary>", MAX(CASE WHEN {day} = 'yyyy-MM-01' THEN {value} END) AS [1]" ... for the 31 days of a month ("yyyy-MM" in @p1).</summary>
        private static string DayColumns(string day, string value)
        {
            StringBuilder columns = new StringBuilder();
            for (int i = 1; i <= 31; i++)
                columns.Append(", MAX(CASE WHEN " + day + " = @p1 || '-" + i.ToString("00") + "' THEN " + value + " END) AS [" + i + "]");
            return columns.ToString();
        }

        /// <summary>The working plan of a month, a row per employee the user sees with a plan that month: Region, EmployeeName,
        /// Position, then "1" ... "31" the day's planned shift. empId and parentId null: no filter.</summary>
        public DataTable WorkingPlan(string userName, int? empId, int? parentId, int? month, int year)
        {
            // With month null, @p1 is NULL and the month condition never holds, so the table is
            // empty. wp.WorkingDate is compared as stored, without date(), so a plan cell only
            // fills when it is stored as "yyyy-MM-dd".
            return SqlHelper.Table(EmployeeBL.ScopeCte("NULL", "@p0") + @"SELECT o.Region, e.EmployeeName, e.Position" + DayColumns("wp.WorkingDate", "wp.ShiftType") + @"
                FROM Employee e JOIN WorkingPlan wp ON wp.EmployeeId = e.EmployeeId LEFT JOIN Outlet o ON o.ShopId = e.ShopId
                WHERE e.Deleted = 0 AND substr(wp.WorkingDate, 1, 7) = @p1 AND (@p2 IS NULL OR e.EmployeeId = @p2) AND (@p3 IS NULL OR e.ParentId = @p3)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p0") + @"
                GROUP BY e.EmployeeId ORDER BY o.Region, e.EmployeeName",
                CodeHelper.Blank(userName), month == null ? null : CodeHelper.MonthKey(year, month.Value), empId, parentId);
        }

        /// <summary>The worked days of a month, a row per employee of that position the user sees with a plan or a check-in that
        /// month: Region, EmployeeName, Position, then "1" ... "31": 1 a day checked in, 0 a working day planned but not checked
        /// in, nothing otherwise.</summary>
        public DataTable ActualWorkingPlan(string userName, int? empId, int? parentId, int? month, int year, string position)
        {
            // An attendance gives 1 and a planned shift other than "off" (any case) gives 0. MAX
            // makes a check-in win over a plan on the same day, and a day with neither stays
            // empty.
            return SqlHelper.Table(EmployeeBL.ScopeCte("NULL", "@p0") + @", days(EmployeeId, Day, Worked) AS (
                    SELECT EmployeeId, date(AttendantDate), 1 FROM Attendance WHERE substr(AttendantDate, 1, 7) = @p1
                    UNION ALL
                    SELECT EmployeeId, date(WorkingDate), 0 FROM WorkingPlan WHERE substr(WorkingDate, 1, 7) = @p1 AND lower(COALESCE(ShiftType, '')) <> 'off')
                SELECT o.Region, e.EmployeeName, e.Position" + DayColumns("d.Day", "d.Worked") + @"
                FROM Employee e JOIN days d ON d.EmployeeId = e.EmployeeId LEFT JOIN Outlet o ON o.ShopId = e.ShopId
                WHERE e.Deleted = 0 AND (@p2 IS NULL OR e.EmployeeId = @p2) AND (@p3 IS NULL OR e.ParentId = @p3)
                  AND (@p4 IS NULL OR e.Position = @p4 COLLATE NOCASE) AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p0") + @"
                GROUP BY e.EmployeeId ORDER BY o.Region, e.EmployeeName",
                CodeHelper.Blank(userName), month == null ? null : CodeHelper.MonthKey(year, month.Value), empId, parentId, CodeHelper.Blank(position));
        }

        /// <summary>The sell-out of the outlets against their targets, a row per outlet with sales between the dates: Region,
        /// ShopName, Category (the categories sold), NumberofPG (the PCs who sold), TotalQTY, then a column per sell-out range
        /// of the targets of the From date's month (the amount sold in that range) and targetamount (the outlet's targets of
        /// that month). Each null argument is no filter.</summary>
        public DataTable ActualSale(string userName, string region, int? shopId, int? empId, string product, string range, string capacity,
            string type, string model, string fromDate, string toDate)
        {
            DateTime month;
            // DateTime.TryParse reads with the current culture. When fromDate is missing or not a
            // date, the ranges and targets are those of the current month.
            if (!DateTime.TryParse(Day(fromDate), out month)) month = DateTime.Now;
            List<string> ranges = new PriceTargetForOutletBL().getList(month.Year, month.Month).Select(t => t.Range).Distinct().ToList();
            // The list position is the parameter number: userName @p0, region @p1, shopId @p2,
            // empId @p3, product @p4, range @p5, capacity @p6, type @p7, model @p8, the From day
            // @p9, the To day @p10 and the From month @p11. Inserting an entry here shifts every
            // @pN in the query.
            List<object> args = new List<object> { CodeHelper.Blank(userName), CodeHelper.Blank(region), shopId, empId, CodeHelper.Blank(product),
                CodeHelper.Blank(range), CodeHelper.Blank(capacity), CodeHelper.Blank(type), CodeHelper.Blank(model), Day(fromDate), Day(toDate),
                CodeHelper.MonthKey(month.Year, month.Month) };
            StringBuilder columns = new StringBuilder();
            for (int i = 0; i < ranges.Count; i++)
            {
                // Each range is added as a parameter and numbered by its position in args, so
                // range text never enters the SQL. The first range is @p12, the second @p13, and
                // so on. Aliases R0, R1, ... stand in until the range names replace them below.
                columns.Append(", SUM(CASE WHEN pr.RangeSellout = @p" + args.Count + " THEN s.Quantity * s.Price ELSE 0 END) AS R" + i);
                args.Add(ranges[i]);
            }
            // The range columns match pr.RangeSellout, while the range filter @p5 matches
            // pr.Range. targetamount covers the From month only, whatever the dates span.
            DataTable table = SqlHelper.Table(EmployeeBL.ScopeCte("NULL", "@p0") + @"SELECT o.Region, o.ShopName, GROUP_CONCAT(DISTINCT pr.Product) AS Category,
                    COUNT(DISTINCT s.EmployeeId) AS NumberofPG, SUM(s.Quantity) AS TotalQTY" + columns + @",
                    (SELECT SUM(t.TargetAmt) FROM ProductTarget t WHERE t.ShopId = s.ShopId AND substr(t.ActiveDate, 1, 7) = @p11) AS targetamount
                FROM SaleOut s JOIN Outlet o ON o.ShopId = s.ShopId LEFT JOIN Products pr ON pr.ProductId = s.ProductId
                    LEFT JOIN Employee e ON e.EmployeeId = s.EmployeeId
                WHERE s.Deleted = 0 AND (@p1 IS NULL OR o.Region = @p1) AND (@p2 IS NULL OR s.ShopId = @p2) AND (@p3 IS NULL OR s.EmployeeId = @p3)
                  AND (@p4 IS NULL OR pr.Product = @p4) AND (@p5 IS NULL OR pr.Range = @p5) AND (@p6 IS NULL OR pr.Capacity = @p6)
                  AND (@p7 IS NULL OR pr.Type = @p7) AND (@p8 IS NULL OR pr.Model = @p8)
                  AND (@p9 IS NULL OR date(s.SaleDate) >= @p9) AND (@p10 IS NULL OR date(s.SaleDate) <= @p10)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p0") + @"
                GROUP BY s.ShopId ORDER BY o.Region, o.ShopName", args.ToArray());
            for (int i = 0; i < ranges.Count; i++)
                table.Columns["R" + i].ColumnName = ranges[i];
            return table;
        }

        /// <summary>The product categories of the issue columns "1" ... "6" of Report_Broken.</summary>
        public static readonly string[] BrokenProducts = { "REF", "WM", "RAC", "VC", "RC", "AP" };

        /// <summary>The outlet issues reported between the dates, a row per outlet: City, ObjectName (the dealer), ShopName, "100"
        /// all the reports, "1" ... "6" those of the categories BrokenProducts. shopId 0 and the null arguments: no filter.</summary>
        public DataTable Report_Broken(string region, string city, int shopId, int? empId, int? parentId, string product, string from, string to,
            int? issueId, string userName)
        {
            StringBuilder columns = new StringBuilder();
            // Only the fixed BrokenProducts texts are pasted into the SQL, and column "i+1" is
            // BrokenProducts[i], matched in any case. Column "100" counts every report of the
            // outlet, including other categories.
            for (int i = 0; i < BrokenProducts.Length; i++)
                columns.Append(", SUM(CASE WHEN i.Product = '" + BrokenProducts[i] + "' COLLATE NOCASE THEN 1 ELSE 0 END) AS [" + (i + 1) + "]");
            return SqlHelper.Table(EmployeeBL.ScopeCte("NULL", "@p9") + @"SELECT o.City, d.ObjectName, o.ShopName, COUNT(*) AS [100]" + columns + @"
                FROM Issued i JOIN Outlet o ON o.ShopId = i.ShopId LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId
                    LEFT JOIN Employee e ON e.EmployeeId = i.EmployeeId
                WHERE (@p0 IS NULL OR o.Region = @p0) AND (@p1 IS NULL OR o.City = @p1) AND (@p2 = 0 OR i.ShopId = @p2)
                  AND (@p3 IS NULL OR i.EmployeeId = @p3) AND (@p4 IS NULL OR e.ParentId = @p4) AND (@p5 IS NULL OR i.Product = @p5)
                  AND (@p6 IS NULL OR date(i.ReportDate) >= @p6) AND (@p7 IS NULL OR date(i.ReportDate) <= @p7) AND (@p8 IS NULL OR i.IssueId = @p8)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p9") + @"
                GROUP BY i.ShopId ORDER BY o.City, d.ObjectName, o.ShopName",
                CodeHelper.Blank(region), CodeHelper.Blank(city), shopId, empId, parentId, CodeHelper.Blank(product), Day(from), Day(to), issueId,
                CodeHelper.Blank(userName));
        }

        /// <summary>The competitor records of a type between the dates (shopId 0 and the null arguments: no filter) the user sees.</summary>
        private static DataTable Compertitor(string select, string groupBy, string region, string city, int shopId, int? empId, int? parentId,
            string brand, string from, string to, string product, string userName, string reporttype)
        {
            // Parameters: region @p0, city @p1, shopId @p2 (0 is all), empId @p3, parentId @p4,
            // brand @p5, from @p6, to @p7, product @p8, userName @p9, reporttype @p10. select and
            // groupBy are pasted as SQL text.
            return SqlHelper.Table(EmployeeBL.ScopeCte("NULL", "@p9") + select + @"
                FROM Compertitor c JOIN Outlet o ON o.ShopId = c.ShopId LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId
                    LEFT JOIN Employee e ON e.EmployeeId = c.EmployeeId
                WHERE c.Deleted = 0 AND (@p0 IS NULL OR o.Region = @p0) AND (@p1 IS NULL OR o.City = @p1) AND (@p2 = 0 OR c.ShopId = @p2)
                  AND (@p3 IS NULL OR c.EmployeeId = @p3) AND (@p4 IS NULL OR e.ParentId = @p4) AND (@p5 IS NULL OR c.Brand = @p5)
                  AND (@p6 IS NULL OR date(c.ReportDate) >= @p6) AND (@p7 IS NULL OR date(c.ReportDate) <= @p7) AND (@p8 IS NULL OR c.Product = @p8)
                  AND (@p10 IS NULL OR c.reporttype = @p10) AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p9") + groupBy,
                CodeHelper.Blank(region), CodeHelper.Blank(city), shopId, empId, parentId, CodeHelper.Blank(brand), Day(from), Day(to),
                CodeHelper.Blank(product), CodeHelper.Blank(userName), CodeHelper.Blank(reporttype));
        }

        /// <summary>The competitor quantities by category and brand: "Ngành hàng", "Nhãn" (the brand), "Số lượng", "%" (the brand's
        /// share of the category), each category closed by a "Total" row.</summary>
        public DataTable Report_Compertitordata(string region, string city, int shopId, int? empId, int? parentId, string brand, string from, string to,
            string userName, string reporttype)
        {
            // LINQ GroupBy keeps groups in order of first appearance, so categories stay in
            // c.Product order and brands in falling quantity.
            DataTable rows = Compertitor("SELECT c.Product, c.Brand, SUM(c.Quantity) AS Quantity", @"
                GROUP BY c.Product, c.Brand ORDER BY c.Product, SUM(c.Quantity) DESC, c.Brand",
                region, city, shopId, empId, parentId, brand, from, to, null, userName, reporttype);
            DataTable table = new DataTable();
            table.Columns.Add("Ngành hàng");
            table.Columns.Add("Nhãn");
            table.Columns.Add("Số lượng", typeof(decimal));
            table.Columns.Add("%", typeof(decimal));
            foreach (var category in rows.Rows.Cast<DataRow>().GroupBy(r => Convert.ToString(r["Product"])))
            {
                decimal total = category.Sum(r => r["Quantity"] == DBNull.Value ? 0 : Convert.ToDecimal(r["Quantity"]));
                foreach (DataRow r in category)
                {
                    decimal quantity = r["Quantity"] == DBNull.Value ? 0 : Convert.ToDecimal(r["Quantity"]);
                    // The share is a fraction, not a percent: 30 of 120 gives 0.25. A category
                    // totalling 0 gives 0, and its Total row 0 instead of 1.
                    table.Rows.Add(category.Key, r["Brand"], quantity, total == 0 ? 0 : quantity / total);
                }
                table.Rows.Add(category.Key, "Total", total, total == 0 ? 0 : 1);
            }
            return table;
        }

        /// <summary>The competitor quantities of a category by outlet: Region, ObjectName, ShopName, ShopCode, City, a column per
        /// brand, Total; ordered by region, dealer and outlet.</summary>
        public DataTable Report_CompertitorProduct(string region, string city, int shopId, int? empId, int? parentId, string brand, string from,
            string to, string product, string userName, string reporttype)
        {
            DataTable rows = Compertitor("SELECT c.ShopId, o.Region, d.ObjectName, o.ShopName, o.ShopCode, o.City, c.Brand, SUM(c.Quantity) AS Quantity", @"
                GROUP BY c.ShopId, c.Brand ORDER BY o.Region, d.ObjectName, o.ShopName, c.ShopId",
                region, city, shopId, empId, parentId, brand, from, to, product, userName, reporttype);
            DataTable table = new DataTable();
            foreach (string name in new[] { "Region", "ObjectName", "ShopName", "ShopCode", "City" })
                table.Columns.Add(name);
            List<string> brands = rows.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["Brand"])).Distinct().OrderBy(b => b).ToList();
            foreach (string b in brands)
                table.Columns.Add(b, typeof(decimal));
            table.Columns.Add("Total", typeof(decimal));
            // ShopId is grouped boxed; GroupBy compares with Equals, so equal values group
            // together.
            foreach (var shop in rows.Rows.Cast<DataRow>().GroupBy(r => r["ShopId"]))
            {
                // All rows of an outlet share these fields, so the first row supplies them.
                DataRow first = shop.First();
                DataRow row = table.NewRow();
                foreach (string name in new[] { "Region", "ObjectName", "ShopName", "ShopCode", "City" })
                    row[name] = first[name];
                decimal total = 0;
                foreach (DataRow r in shop)
                {
                    decimal quantity = r["Quantity"] == DBNull.Value ? 0 : Convert.ToDecimal(r["Quantity"]);
                    row[Convert.ToString(r["Brand"])] = quantity;
                    total += quantity;
                }
                foreach (string b in brands)
                    if (row[b] == DBNull.Value) row[b] = 0m;
                row["Total"] = total;
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
