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
    }
}
