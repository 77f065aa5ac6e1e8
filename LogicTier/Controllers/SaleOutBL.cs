using System;
using System.Data;
using System.Globalization;
using System.Text;
using LogicTier.Helper;

namespace LogicTier.Controllers
{
    public class SaleOutBL
    {
        /// <summary>CTE "pc": the current PCs of the account of the customer userName (@p0), of an area (Outlet.Area, @p3) and
        /// of a list of regions (gfk, "North,South", @p4) of their shops; null is no filter.</summary>
        private const string customerPcs = @"pc AS (SELECT e.EmployeeId, e.EmployeeCode, e.EmployeeName, p.EmployeeName AS Sup,
                    o.ShopCode, o.ShopName, o.Region, o.Area, o.City, o.Latitude, o.Longitude
                FROM Employee e LEFT JOIN Employee p ON p.EmployeeId = e.ParentId LEFT JOIN Outlet o ON o.ShopId = e.ShopId
                WHERE e.Deleted = 0 AND e.Position = 'PC' COLLATE NOCASE
                  AND e.AccountId = (SELECT AccountId FROM Employee WHERE UserName = @p0 COLLATE NOCASE AND Deleted = 0)
                  AND (@p3 IS NULL OR o.Area = @p3) AND (@p4 IS NULL OR instr(',' || @p4 || ',', ',' || o.Region || ',') > 0)) ";

        /// <summary>The customer's PCs in a week (weeks of the year start on Monday, as strftime's %W): PC, then per day
        /// Mon ... Sun 1 when a working shift is planned, the working days, the days off and the days with attendance.</summary>
        public DataTable customer_getPclist(string userName, int year, int week, string area, string gfk)
        {
            StringBuilder days = new StringBuilder();
            string[] names = { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
            for (int i = 0; i < 7; i++)
                days.Append("SUM(CASE WHEN wp.WorkingDate = date(w.d, '+" + i + " days') AND lower(wp.ShiftType) <> 'off' THEN 1 ELSE 0 END) AS " + names[i] + ", ");
            return SqlHelper.Table("WITH w(d) AS (SELECT date(printf('%04d-01-01', @p1), 'weekday 1', ((@p2 - 1) * 7) || ' days')), " + customerPcs
                + "SELECT pc.EmployeeName AS PC, " + days
                + @"SUM(CASE WHEN lower(wp.ShiftType) <> 'off' THEN 1 ELSE 0 END) AS [Working days],
                    SUM(CASE WHEN lower(wp.ShiftType) = 'off' THEN 1 ELSE 0 END) AS [Off days],
                    (SELECT COUNT(DISTINCT a.AttendantDate) FROM Attendance a WHERE a.EmployeeId = pc.EmployeeId
                        AND a.AttendantDate BETWEEN w.d AND date(w.d, '+6 days')) AS Attendance
                FROM pc CROSS JOIN w LEFT JOIN WorkingPlan wp ON wp.EmployeeId = pc.EmployeeId AND wp.WorkingDate BETWEEN w.d AND date(w.d, '+6 days')
                GROUP BY pc.EmployeeId ORDER BY pc.EmployeeName, pc.EmployeeId",
                CodeHelper.Blank(userName), year, week, CodeHelper.Blank(area), CodeHelper.Blank(gfk));
        }

        /// <summary>The customer's PC list of a month, a row per PC: EmployeeCode, EmployeeName, Sup, ShopCode, ShopName, Region,
        /// the month's working days, then the shop's Latitude (column 7) and Longitude (column 8).</summary>
        public DataTable customer_Pclist_Sheet1(string userName, int year, int month, string area, string gfk)
        {
            return SqlHelper.Table("WITH m(d) AS (SELECT printf('%04d-%02d-01', @p1, @p2)), " + customerPcs
                + @"SELECT pc.EmployeeCode, pc.EmployeeName, pc.Sup, pc.ShopCode, pc.ShopName, pc.Region,
                    (SELECT COUNT(*) FROM WorkingPlan wp WHERE wp.EmployeeId = pc.EmployeeId AND lower(wp.ShiftType) <> 'off'
                        AND wp.WorkingDate BETWEEN m.d AND date(m.d, '+1 month', '-1 day')) AS WorkingDays,
                    pc.Latitude, pc.Longitude
                FROM pc CROSS JOIN m ORDER BY pc.EmployeeCode",
                CodeHelper.Blank(userName), year, month, CodeHelper.Blank(area), CodeHelper.Blank(gfk));
        }

        /// <summary>The customer's working plan of a month, a row per PC: EmployeeCode, EmployeeName, Sup, ShopCode, ShopName,
        /// Region, Area, City, the month's working days, then a column per day of the month (1, 2, ...) with the shift's
        /// name, or "off" for a day off or without plan.</summary>
        public DataTable customer_Pclist_Sheet2(string userName, int year, int month, string area, string gfk)
        {
            StringBuilder days = new StringBuilder();
            for (int day = 1; day <= DateTime.DaysInMonth(year, month); day++)
                days.Append(", COALESCE((SELECT CASE WHEN lower(wp.ShiftType) = 'off' THEN 'off' ELSE wp.ShiftType END FROM WorkingPlan wp"
                    + " WHERE wp.EmployeeId = pc.EmployeeId AND wp.WorkingDate = '" + new DateTime(year, month, day).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    + "'), 'off') AS [" + day + "]");
            return SqlHelper.Table("WITH m(d) AS (SELECT printf('%04d-%02d-01', @p1, @p2)), " + customerPcs
                + @"SELECT pc.EmployeeCode, pc.EmployeeName, pc.Sup, pc.ShopCode, pc.ShopName, pc.Region, pc.Area, pc.City,
                    (SELECT COUNT(*) FROM WorkingPlan wp WHERE wp.EmployeeId = pc.EmployeeId AND lower(wp.ShiftType) <> 'off'
                        AND wp.WorkingDate BETWEEN m.d AND date(m.d, '+1 month', '-1 day')) AS WorkingDays" + days + @"
                FROM pc CROSS JOIN m ORDER BY pc.EmployeeCode",
                CodeHelper.Blank(userName), year, month, CodeHelper.Blank(area), CodeHelper.Blank(gfk));
        }
    }
}
