using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using LogicTier.Helper;

namespace LogicTier.Controllers
{
    /// <summary>The summary reports: working plans, actual sale against the targets, outlet issues and competitor displays.</summary>
    public class ReportBL
    {
        /// <summary>"yyyy-MM-dd" of a date text (a text that is not a date stays as it is, compared as a text), or null for none.</summary>
        private static string Day(string value)
        {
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
            if (!DateTime.TryParse(Day(fromDate), out month)) month = DateTime.Now;
            List<string> ranges = new PriceTargetForOutletBL().getList(month.Year, month.Month).Select(t => t.Range).Distinct().ToList();
            List<object> args = new List<object> { CodeHelper.Blank(userName), CodeHelper.Blank(region), shopId, empId, CodeHelper.Blank(product),
                CodeHelper.Blank(range), CodeHelper.Blank(capacity), CodeHelper.Blank(type), CodeHelper.Blank(model), Day(fromDate), Day(toDate),
                CodeHelper.MonthKey(month.Year, month.Month) };
            StringBuilder columns = new StringBuilder();
            for (int i = 0; i < ranges.Count; i++)
            {
                columns.Append(", SUM(CASE WHEN pr.RangeSellout = @p" + args.Count + " THEN s.Quantity * s.Price ELSE 0 END) AS R" + i);
                args.Add(ranges[i]);
            }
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
            foreach (var shop in rows.Rows.Cast<DataRow>().GroupBy(r => r["ShopId"]))
            {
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
