using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>The monthly incentive targets of the employees by product range (table TargetForincentive).</summary>
    public class TargetForIncentiveBL
    {
        /// <summary>The targets of the month of activedate ("yyyy-MM..." text) for the pivot gvincentive; each null argument is no filter;
        /// userName: only the employees that user sees.</summary>
        public List<TargetForIncentive> getList(string activedate, string EmployeeCode, string Position, int? ParentId, string userName)
        {
            string month = CodeHelper.Blank(activedate);
            return SqlHelper.Query<TargetForIncentive>(EmployeeBL.ScopeCte("NULL", "@p4") + @"
                SELECT t.TargetId, t.EmployeeId, e.EmployeeCode, e.EmployeeName, e.Position, e.ParentId, p.EmployeeName AS ParentName,
                    t.ActiveDate, t.Range, t.targetamount
                FROM TargetForincentive t JOIN Employee e ON e.EmployeeId = t.EmployeeId LEFT JOIN Employee p ON p.EmployeeId = e.ParentId
                WHERE e.Deleted = 0
                  AND (@p0 IS NULL OR substr(t.ActiveDate, 1, 7) = substr(@p0, 1, 7))
                  AND (@p1 IS NULL OR e.EmployeeCode LIKE '%' || @p1 || '%')
                  AND (@p2 IS NULL OR e.Position = @p2 COLLATE NOCASE)
                  AND (@p3 IS NULL OR e.ParentId = @p3)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p4") + @"
                ORDER BY e.EmployeeCode, t.Range",
                month, CodeHelper.Blank(EmployeeCode), CodeHelper.Blank(Position), ParentId, CodeHelper.Blank(userName));
        }
    }
}
