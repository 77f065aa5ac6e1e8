using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class AttendanceBL
    {
        /// <summary>The timesheet cards of the employees the user sees, newest first; each null argument is no filter.
        /// parentId: the employees' leader; from and to: the days, included.</summary>
        public List<Attendance> getList(string userName, int? empId, int? parentId, string from, string to, int? shopId, int? accountId = null)
        {
            from = CodeHelper.Blank(from); to = CodeHelper.Blank(to);
            return SqlHelper.Query<Attendance>(EmployeeBL.ScopeCte("NULL", "@p0")
                + @"SELECT a.Id, a.EmployeeId, e.EmployeeCode, e.EmployeeName, a.ShopId, o.ShopCode, o.ShopName,
                    a.AttendantDate, a.ShiftType, a.CheckIn, a.CheckOut
                FROM Attendance a JOIN Employee e ON e.EmployeeId = a.EmployeeId LEFT JOIN Outlet o ON o.ShopId = a.ShopId
                WHERE " + EmployeeBL.ScopeWhere("e", "NULL", "@p0") + @"
                  AND (@p1 IS NULL OR a.EmployeeId = @p1) AND (@p2 IS NULL OR e.ParentId = @p2)
                  AND (@p3 IS NULL OR a.AttendantDate >= @p3) AND (@p4 IS NULL OR a.AttendantDate <= @p4)
                  AND (@p5 IS NULL OR a.ShopId = @p5) AND (@p6 IS NULL OR e.AccountId = @p6)
                ORDER BY a.AttendantDate DESC, e.EmployeeName, a.CheckIn",
                CodeHelper.Blank(userName), empId, parentId, from == null ? null : CodeHelper.DateKey(from),
                to == null ? null : CodeHelper.DateKey(to), shopId, accountId);
        }

        /// <summary>Per day from from to to: Date, Plan (the PCs planned, not "Off") and Actual (the PCs present) at the outlets of
        /// the account of the user (a plan's or card's shop, else the PC's), of region, area and dealer objectId and, for
        /// product, the PCs of that category (EmployeeByShop.CatName); each null filter is none.</summary>
        public System.Data.DataTable Customer_Attendance(string userName, string from, string to, string region, string area, string product, int? objectId)
        {
            return SqlHelper.Table("WITH RECURSIVE " + ReportBL.Shops(false) + @",
                days(d) AS (SELECT date(@p1) WHERE date(@p1) IS NOT NULL UNION ALL SELECT date(d, '+1 day') FROM days WHERE d < date(@p2)),
                pc AS (SELECT EmployeeId FROM Employee WHERE Position = 'PC' AND (@p5 IS NULL
                    OR EmployeeId IN (SELECT EmployeeId FROM EmployeeByShop WHERE CatName = @p5))),
                p AS (SELECT date(w.WorkingDate) AS Day, COUNT(DISTINCT w.EmployeeId) AS n FROM WorkingPlan w JOIN pc ON pc.EmployeeId = w.EmployeeId
                    JOIN Employee e ON e.EmployeeId = w.EmployeeId JOIN shop ON shop.ShopId = COALESCE(w.ShopId, e.ShopId)
                    WHERE COALESCE(w.ShiftType, '') <> 'Off' AND (@p3 IS NULL OR shop.Region = @p3) AND (@p4 IS NULL OR shop.Area = @p4)
                      AND (@p6 IS NULL OR shop.ObjectId = @p6) GROUP BY 1),
                a AS (SELECT date(t.AttendantDate) AS Day, COUNT(DISTINCT t.EmployeeId) AS n FROM Attendance t JOIN pc ON pc.EmployeeId = t.EmployeeId
                    JOIN Employee e ON e.EmployeeId = t.EmployeeId JOIN shop ON shop.ShopId = COALESCE(t.ShopId, e.ShopId)
                    WHERE (@p3 IS NULL OR shop.Region = @p3) AND (@p4 IS NULL OR shop.Area = @p4) AND (@p6 IS NULL OR shop.ObjectId = @p6) GROUP BY 1)
                SELECT d AS Date, COALESCE(p.n, 0) AS ""Plan"", COALESCE(a.n, 0) AS Actual
                FROM days LEFT JOIN p ON p.Day = d LEFT JOIN a ON a.Day = d ORDER BY d",
                CodeHelper.Blank(userName), from, to, CodeHelper.Blank(region), CodeHelper.Blank(area), CodeHelper.Blank(product), objectId);
        }
    }
}
