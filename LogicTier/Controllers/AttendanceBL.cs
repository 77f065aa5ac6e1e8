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

        /// <summary>getList in the form of the timesheet grid's data source (odsAttendant); no rows before the page names its user.</summary>
        public List<Attendance> getList(string username, int? empId, int? parentId, string from, string to)
        {
            if (CodeHelper.Blank(username) == null) return new List<Attendance>();
            return getList(username, empId, parentId, from, to, null);
        }

        /// <summary>The rows of getList as text (dates yyyy-MM-dd, times HH:mm): EmployeeCode, EmployeeName, ShopName,
        /// AttendantDate, ShiftType, CheckIn, CheckOut, Duration.</summary>
        public System.Data.DataTable getListToTable(string userName, int? empId, int? parentId, string from, string to, int? shopId)
        {
            var dt = new System.Data.DataTable("Attendance");
            foreach (string column in new[] { "EmployeeCode", "EmployeeName", "ShopName", "AttendantDate", "ShiftType", "CheckIn", "CheckOut", "Duration" })
                dt.Columns.Add(column, typeof(string));
            foreach (Attendance a in getList(userName, empId, parentId, from, to, shopId))
                dt.Rows.Add(a.EmployeeCode, a.EmployeeName, a.ShopName, a.AttendantDate == null ? "" : a.AttendantDate.Value.ToString("yyyy-MM-dd"),
                    a.ShiftType, Time(a.CheckIn), Time(a.CheckOut), a.Duration == null ? "" : string.Format("{0:00}:{1:00}", (int)a.Duration.Value.TotalHours, a.Duration.Value.Minutes));
            return dt;
        }

        private static string Time(System.DateTime? value)
        {
            return value == null ? "" : value.Value.ToString("HH:mm");
        }

        public bool Delete(long id)
        {
            return SqlHelper.Execute("DELETE FROM Attendance WHERE Id = @p0", id) > 0;
        }

        /// <summary>The checks of an employee on a day ("yyyy-MM-dd") at a shop (null: any): a row "In" per check-in and "Out"
        /// per check-out, with its time (CheckIn / CheckOut), comment and photo (BinaryImg); aType: only that kind (null: both).</summary>
        public IEnumerable<Attendance> getByReferences(int? employeeId, int? shopId, string date, string aType)
        {
            const string cols = "a.Id, a.EmployeeId, a.ShopId, a.AttendantDate, a.ShiftType, a.CheckIn, a.CheckOut, a.CommentIn, a.CommentOut, ";
            const string where = " FROM Attendance a WHERE a.EmployeeId = @p0 AND (@p1 IS NULL OR a.ShopId = @p1) AND date(a.AttendantDate) = date(@p2) AND ";
            return SqlHelper.Query<Attendance>("SELECT " + cols + "'In' AS aType, a.ImgIn AS BinaryImg" + where + "a.CheckIn IS NOT NULL AND (@p3 IS NULL OR @p3 = 'In')"
                + " UNION ALL SELECT " + cols + "'Out' AS aType, a.ImgOut AS BinaryImg" + where + "a.CheckOut IS NOT NULL AND (@p3 IS NULL OR @p3 = 'Out')"
                + " ORDER BY 1, aType", employeeId, shopId, CodeHelper.DateKey(date), CodeHelper.Blank(aType));
        }

        /// <summary>The late rule: a time is late against a shift time ("HH:mm") when its hour is later, or the same hour with
        /// later minutes; before is the opposite (early).</summary>
        public static bool IsLate(System.DateTime time, string shiftTime)
        {
            System.DateTime shift = System.Convert.ToDateTime(shiftTime);
            return time.Hour > shift.Hour || (time.Hour == shift.Hour && time.Minute > shift.Minute);
        }

        public static bool IsEarly(System.DateTime time, string shiftTime)
        {
            System.DateTime shift = System.Convert.ToDateTime(shiftTime);
            return time.Hour < shift.Hour || (time.Hour == shift.Hour && time.Minute < shift.Minute);
        }

        /// <summary>An employee's attendance days from from to to (null: no limit), at a shop (null: any), with the hours of the
        /// shift of its name in the employee's account (accountId: that account's shifts instead), StatusIn "Late" / "On time"
        /// against its start and StatusOut "Early" / "On time" against its end.</summary>
        public List<PCAttendanceInfo> getPCAttendance(int? employeeId, int? shopId, int? accountId, string from, string to)
        {
            from = CodeHelper.Blank(from); to = CodeHelper.Blank(to);
            var rows = SqlHelper.Query<Attendance>(@"SELECT a.Id, a.AttendantDate, a.ShiftType, a.CheckIn, a.CheckOut, o.ShopName
                FROM Attendance a LEFT JOIN Outlet o ON o.ShopId = a.ShopId
                WHERE a.EmployeeId = @p0 AND (@p1 IS NULL OR a.ShopId = @p1)
                  AND (@p2 IS NULL OR date(a.AttendantDate) >= @p2) AND (@p3 IS NULL OR date(a.AttendantDate) <= @p3)
                ORDER BY a.AttendantDate, a.CheckIn", employeeId, shopId, from == null ? null : CodeHelper.DateKey(from), to == null ? null : CodeHelper.DateKey(to));
            int? account = accountId ?? (int?)(SqlHelper.Scalar("SELECT AccountId FROM Employee WHERE EmployeeId = @p0", employeeId) as long?);
            var list = new List<PCAttendanceInfo>();
            foreach (Attendance a in rows)
            {
                TimeShiftInfo shift = a.ShiftType == null ? null : new TimeShiftBL().getByType(a.ShiftType, account);
                var item = new PCAttendanceInfo
                {
                    WorkingDate = a.AttendantDate == null ? "" : a.AttendantDate.Value.ToString("yyyy-MM-dd"), ShopName = a.ShopName, ShiftType = a.ShiftType,
                    FromTime = shift == null ? "" : shift.FromTime, ToTime = shift == null ? "" : shift.ToTime,
                    CheckInTime = Time(a.CheckIn), CheckOutTime = Time(a.CheckOut), StatusIn = "", StatusOut = ""
                };
                if (shift != null && a.CheckIn != null) item.StatusIn = IsLate(a.CheckIn.Value, shift.FromTime) ? "Late" : "On time";
                if (shift != null && a.CheckOut != null) item.StatusOut = IsEarly(a.CheckOut.Value, shift.ToTime) ? "Early" : "On time";
                list.Add(item);
            }
            return list;
        }

        /// <summary>The attendance rows from @p1 to @p2 of the current PCs of the account of the customer @p0: one per PC and
        /// day without check-in (Status "Absent"), else one per card ("Late" after the shift's start, else "On time"); the
        /// shop is the card's, else the PC's. Filters (null: none): regions @p3 (a list "North,South"), area @p4, the PCs of
        /// category @p5 (EmployeeByShop.CatName), dealer @p6 (the shop's ObjectId or dealer name), status @p7.</summary>
        private const string customerRows = @"WITH RECURSIVE days(d) AS (SELECT date(@p1) UNION ALL SELECT date(d, '+1 day') FROM days WHERE d < date(@p2)),
            pc AS (SELECT e.EmployeeId, e.EmployeeCode, e.EmployeeName, e.ShopId, e.AccountId, p.EmployeeName AS Sup
                FROM Employee e LEFT JOIN Employee p ON p.EmployeeId = e.ParentId
                WHERE e.Deleted = 0 AND e.Position = 'PC' COLLATE NOCASE
                  AND e.AccountId = (SELECT AccountId FROM Employee WHERE UserName = @p0 COLLATE NOCASE AND Deleted = 0)
                  AND (@p5 IS NULL OR e.EmployeeId IN (SELECT EmployeeId FROM EmployeeByShop WHERE CatName = @p5))),
            r AS (SELECT days.d AS Date, pc.EmployeeCode, pc.EmployeeName, pc.Sup, COALESCE(a.ShopId, pc.ShopId) AS ShopId, a.ShiftType,
                    strftime('%H:%M', a.CheckIn) AS CheckIn, strftime('%H:%M', a.CheckOut) AS CheckOut,
                    CASE WHEN a.CheckIn IS NULL THEN 'Absent'
                         WHEN strftime('%H:%M', a.CheckIn) > strftime('%H:%M', (SELECT t.FromTime FROM TimeShift t WHERE t.ShiftName = a.ShiftType COLLATE NOCASE
                              AND (t.AccountId IS NULL OR t.AccountId = pc.AccountId) ORDER BY t.Id LIMIT 1)) THEN 'Late' ELSE 'On time' END AS Status
                FROM days CROSS JOIN pc LEFT JOIN Attendance a ON a.EmployeeId = pc.EmployeeId AND date(a.AttendantDate) = days.d)
            SELECT r.Date, r.EmployeeCode, r.EmployeeName, r.Sup, o.ShopName, o.Region, o.Area, r.ShiftType, r.CheckIn, r.CheckOut, r.Status
            FROM r LEFT JOIN Outlet o ON o.ShopId = r.ShopId LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId
            WHERE (@p3 IS NULL OR instr(',' || @p3 || ',', ',' || o.Region || ',') > 0) AND (@p4 IS NULL OR o.Area = @p4)
              AND (@p6 IS NULL OR o.ObjectId = @p6 OR d.ObjectName = @p6) AND (@p7 IS NULL OR r.Status = @p7) ";

        /// <summary>The customer's attendance from from to to (null: today): Tables[0] the rows (Date, EmployeeCode, EmployeeName,
        /// Sup, ShopName, Region, Area, ShiftType, CheckIn, CheckOut, Status; see customerRows for the filters), Tables[1]
        /// the summary: each Status with its count (Status, Count).</summary>
        public System.Data.DataSet Customer_DsAttendance(string userName, System.DateTime? from, System.DateTime? to, string region, string area,
            string product, string distributor, string status)
        {
            string f = (from ?? System.DateTime.Today).ToString("yyyy-MM-dd"), t = (to ?? from ?? System.DateTime.Today).ToString("yyyy-MM-dd");
            object[] args = { CodeHelper.Blank(userName), f, t, CodeHelper.Blank(region), CodeHelper.Blank(area), CodeHelper.Blank(product),
                CodeHelper.Blank(distributor), CodeHelper.Blank(status) };
            var ds = new System.Data.DataSet();
            ds.Tables.Add(SqlHelper.Table(customerRows + "ORDER BY r.Date, r.EmployeeCode, r.CheckIn", args));
            ds.Tables.Add(SqlHelper.Table("SELECT Status, COUNT(*) AS Count FROM (" + customerRows + @") GROUP BY Status
                ORDER BY CASE Status WHEN 'On time' THEN 0 WHEN 'Late' THEN 1 ELSE 2 END", args));
            return ds;
        }

        /// <summary>The customer's attendance of a month: Tables[0] its cards (Date, EmployeeCode, EmployeeName, Sup, ShopName,
        /// Region, Area, ShiftType, CheckIn, CheckOut, Status), Tables[1] a row per PC with a card (EmployeeCode, EmployeeName,
        /// Days present, Late days); by area, regions gfk and product (null: all). Null when the month has no card.</summary>
        public System.Data.DataSet Customer_export_Attendance(string userName, int year, int month, string area, string gfk, string product)
        {
            var first = new System.DateTime(year, month, 1);
            object[] args = { CodeHelper.Blank(userName), first.ToString("yyyy-MM-dd"), first.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd"),
                CodeHelper.Blank(gfk), CodeHelper.Blank(area), CodeHelper.Blank(product), null, null };
            var cards = SqlHelper.Table(customerRows + "AND r.Status <> 'Absent' ORDER BY r.Date, r.EmployeeCode, r.CheckIn", args);
            if (cards.Rows.Count == 0) return null;
            var ds = new System.Data.DataSet();
            ds.Tables.Add(cards);
            ds.Tables.Add(SqlHelper.Table(@"SELECT EmployeeCode, EmployeeName, COUNT(DISTINCT Date) AS Days,
                    COUNT(DISTINCT CASE WHEN Status = 'Late' THEN Date END) AS Late
                FROM (" + customerRows + "AND r.Status <> 'Absent') GROUP BY EmployeeCode, EmployeeName ORDER BY EmployeeCode", args));
            return ds;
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
