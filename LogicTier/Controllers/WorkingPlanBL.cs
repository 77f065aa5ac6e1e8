using System.Collections.Generic;
using System.Data;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class WorkingPlanBL
    {
        /// <summary>Sets the day's shift of the plan (adding the day if missing) and confirms that day's pending requests
        /// (BlockStatus "1", ConfirmBy).</summary>
        public int EditTimeSheet(WorkingPlan wp)
        {
            return SqlHelper.Execute(@"INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType, ShiftId, ShopId)
                    VALUES (@p0, date(@p1), @p2, @p3, (SELECT ShopId FROM Employee WHERE EmployeeId = @p0))
                    ON CONFLICT (EmployeeId, WorkingDate) DO UPDATE SET ShiftType = excluded.ShiftType, ShiftId = excluded.ShiftId;
                UPDATE EditWorkPlan AS r SET BlockStatus = '1', ConfirmBy = @p4
                    WHERE r.EmployeeId = @p0 AND r.WorkingDate = date(@p1) AND " + EditWorkPlanBL.Pending,
                wp.EmployeeId, wp.WorkingDate, wp.ShiftType, wp.ShiftId, wp.confirmBy);
        }

        /// <summary>The plan days of the employees the user sees (empId: one of them), from and to included, with the shop,
        /// the shift's times and the shift of the day's latest pending request (NewShift).</summary>
        public List<WorkingPlan> getList(string username, int? empId, string from, string to)
        {
            from = CodeHelper.Blank(from); to = CodeHelper.Blank(to);
            return SqlHelper.Query<WorkingPlan>(EmployeeBL.ScopeCte("NULL", "@p0")
                + @"SELECT wp.EmployeeId, wp.WorkingDate, wp.ShiftType, wp.ShiftId, wp.ShopId, e.EmployeeCode, e.EmployeeName,
                    o.ShopCode, o.ShopName, ts.FromTime, ts.ToTime,
                    (SELECT r.ShiftType FROM EditWorkPlan r WHERE r.EmployeeId = wp.EmployeeId AND r.WorkingDate = wp.WorkingDate
                        AND " + EditWorkPlanBL.Pending + @" ORDER BY r.Id DESC LIMIT 1) AS NewShift
                FROM WorkingPlan wp JOIN Employee e ON e.EmployeeId = wp.EmployeeId
                    LEFT JOIN Outlet o ON o.ShopId = COALESCE(wp.ShopId, e.ShopId)
                    LEFT JOIN TimeShift ts ON ts.ShiftName = wp.ShiftType AND ts.AccountId = e.AccountId
                WHERE @p0 IS NOT NULL AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p0") + @"
                  AND (@p1 IS NULL OR wp.EmployeeId = @p1)
                  AND (@p2 IS NULL OR wp.WorkingDate >= @p2) AND (@p3 IS NULL OR wp.WorkingDate <= @p3)
                ORDER BY wp.WorkingDate, e.EmployeeName",
                CodeHelper.Blank(username), empId, from == null ? null : CodeHelper.DateKey(from), to == null ? null : CodeHelper.DateKey(to));
        }

        /// <summary>The week's plan of the PCs of the user's account: a row per PC and day of the week (PC, Day "yyyy-MM-dd ddd",
        /// Shift = the shift's name, or "off" for a day off or without plan).</summary>
        public DataTable getByWeek(string UserName, int Week, int Year)
        {
            return SqlHelper.Table("WITH RECURSIVE monday(d) AS (SELECT " + CodeHelper.IsoMonday("@p2", "@p1") + @"),
                    week(d, n) AS (SELECT d, 0 FROM monday UNION ALL SELECT date(d, '+1 day'), n + 1 FROM week WHERE n < 6)
                SELECT e.EmployeeName AS PC,
                    w.d || ' ' || substr('SunMonTueWedThuFriSat', 1 + 3 * CAST(strftime('%w', w.d) AS INTEGER), 3) AS Day,
                    CASE WHEN wp.ShiftType IS NULL OR lower(wp.ShiftType) = 'off' THEN 'off' ELSE wp.ShiftType END AS Shift
                FROM Employee e CROSS JOIN week w
                    LEFT JOIN WorkingPlan wp ON wp.EmployeeId = e.EmployeeId AND wp.WorkingDate = w.d
                WHERE e.Deleted = 0 AND e.Position = 'PC' COLLATE NOCASE
                  AND e.AccountId = (SELECT AccountId FROM Employee WHERE UserName = @p0 COLLATE NOCASE AND Deleted = 0)
                ORDER BY e.EmployeeName, e.EmployeeId, w.d", CodeHelper.Blank(UserName), Week, Year);
        }
    }
}
