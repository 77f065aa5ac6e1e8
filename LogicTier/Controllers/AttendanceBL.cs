using System.Collections.Generic;
using System.Data;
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

        /// <summary>The current employees who checked in during the month (an Attendance card that month) and those who did not:
        /// two rows of a label and a count.</summary>
        public DataTable GetSummaryLoginSystem(int month, int year)
        {
            return SqlHelper.Table(@"SELECT 'Có chấm công' AS Label, COUNT(*) AS Total FROM Employee e
                WHERE e.Deleted = 0 AND EXISTS (SELECT 1 FROM Attendance a WHERE a.EmployeeId = e.EmployeeId AND substr(a.AttendantDate, 1, 7) = @p0)
                UNION ALL
                SELECT 'Không chấm công', COUNT(*) FROM Employee e
                WHERE e.Deleted = 0 AND NOT EXISTS (SELECT 1 FROM Attendance a WHERE a.EmployeeId = e.EmployeeId AND substr(a.AttendantDate, 1, 7) = @p0)",
                CodeHelper.MonthKey(year, month));
        }

        /// <summary>A row per employee who checked in during the month: EmployeeCode, EmployeeName, Position, the days checked in.</summary>
        public DataTable GetDetailLoginSystem(int month, int year)
        {
            return SqlHelper.Table(@"SELECT e.EmployeeCode, e.EmployeeName, e.Position, COUNT(DISTINCT date(a.AttendantDate)) AS Days
                FROM Employee e JOIN Attendance a ON a.EmployeeId = e.EmployeeId
                WHERE e.Deleted = 0 AND substr(a.AttendantDate, 1, 7) = @p0
                GROUP BY e.EmployeeId ORDER BY e.EmployeeCode", CodeHelper.MonthKey(year, month));
        }
    }
}
