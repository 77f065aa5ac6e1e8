using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class EditWorkPlanBL
    {
        /// <summary>A request is pending until it is confirmed (BlockStatus "1").</summary>
        internal const string Pending = "COALESCE(r.BlockStatus, '') <> '1'";

        /// <summary>Adds a request (ShiftType = the asked shift; BlockStatus = its approval key, if any).</summary>
        public bool Insert(EditWorkPlan r)
        {
            return SqlHelper.Execute(@"INSERT INTO EditWorkPlan (EmployeeId, WorkingDate, ShiftType, Comment, BlockStatus, ConfirmBy)
                VALUES (@p0, date(@p1), @p2, @p3, @p4, @p5)",
                r.EmployeeId, r.WorkingDate, r.ShiftType, r.Comment, r.BlockStatus, r.ConfirmBy) > 0;
        }

        /// <summary>The pending request of an approval key, with the employee, the shop, the day's planned shift (ShiftType,
        /// FromTime, ToTime) and the asked one (NewShift, NewShiftId, NewFromTime, NewToTime); null once confirmed or deleted.</summary>
        public EditWorkPlan getKey(string key)
        {
            return SqlHelper.First<EditWorkPlan>(@"SELECT r.Id, r.EmployeeId, r.WorkingDate, r.Comment, r.BlockStatus, r.ConfirmBy, r.CreatedDate,
                    e.EmployeeCode, e.EmployeeName, o.ShopCode, o.ShopName, wp.ShiftType, ts.FromTime, ts.ToTime,
                    r.ShiftType AS NewShift, ns.Id AS NewShiftId, ns.FromTime AS NewFromTime, ns.ToTime AS NewToTime
                FROM EditWorkPlan r JOIN Employee e ON e.EmployeeId = r.EmployeeId
                    LEFT JOIN WorkingPlan wp ON wp.EmployeeId = r.EmployeeId AND wp.WorkingDate = r.WorkingDate
                    LEFT JOIN Outlet o ON o.ShopId = COALESCE(wp.ShopId, e.ShopId)
                    LEFT JOIN TimeShift ts ON ts.ShiftName = wp.ShiftType AND ts.AccountId = e.AccountId
                    LEFT JOIN TimeShift ns ON ns.ShiftName = r.ShiftType AND ns.AccountId = e.AccountId
                WHERE r.BlockStatus = @p0 AND " + Pending + " ORDER BY r.Id DESC LIMIT 1", CodeHelper.Blank(key));
        }

        /// <summary>Deletes the requests of an employee's day; false when there was none.</summary>
        public bool Delete(int? employeeId, string date)
        {
            return SqlHelper.Execute("DELETE FROM EditWorkPlan WHERE EmployeeId = @p0 AND WorkingDate = date(@p1)",
                employeeId, CodeHelper.DateKey(date)) > 0;
        }

        /// <summary>The requests the user sees (ShiftType = the asked shift, its times), newest day first; each null argument is
        /// no filter. parentId: the employees' leader; confirm: "1" the confirmed ones, "0" the pending ones.</summary>
        public List<EditWorkPlan> getList(string from, string to, int? parentId, int? empId, string username, string confirm)
        {
            from = CodeHelper.Blank(from); to = CodeHelper.Blank(to);
            return SqlHelper.Query<EditWorkPlan>(EmployeeBL.ScopeCte("NULL", "@p4")
                + @"SELECT r.Id, r.EmployeeId, r.WorkingDate, r.ShiftType, r.Comment, r.BlockStatus, r.ConfirmBy, r.CreatedDate,
                    e.EmployeeCode, e.EmployeeName, o.ShopCode, o.ShopName, ts.FromTime, ts.ToTime,
                    r.ShiftType AS NewShift, ts.Id AS NewShiftId, ts.FromTime AS NewFromTime, ts.ToTime AS NewToTime
                FROM EditWorkPlan r JOIN Employee e ON e.EmployeeId = r.EmployeeId
                    LEFT JOIN WorkingPlan wp ON wp.EmployeeId = r.EmployeeId AND wp.WorkingDate = r.WorkingDate
                    LEFT JOIN Outlet o ON o.ShopId = COALESCE(wp.ShopId, e.ShopId)
                    LEFT JOIN TimeShift ts ON ts.ShiftName = r.ShiftType AND ts.AccountId = e.AccountId
                WHERE @p4 IS NOT NULL AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p4") + @"
                  AND (@p0 IS NULL OR r.WorkingDate >= @p0) AND (@p1 IS NULL OR r.WorkingDate <= @p1)
                  AND (@p2 IS NULL OR e.ParentId = @p2) AND (@p3 IS NULL OR r.EmployeeId = @p3)
                  AND (@p5 IS NULL OR (@p5 = '1') = (COALESCE(r.BlockStatus, '') = '1'))
                ORDER BY r.WorkingDate DESC, e.EmployeeName, r.Id",
                from == null ? null : CodeHelper.DateKey(from), to == null ? null : CodeHelper.DateKey(to),
                parentId, empId, CodeHelper.Blank(username), CodeHelper.Blank(confirm));
        }
    }
}
