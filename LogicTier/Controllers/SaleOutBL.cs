using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using LogicTier.Helper;
using LogicTier.Models;
using Mono.Data.Sqlite;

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

        /// <summary>The customer's PCs in a week (the ISO week of the year: Monday first, week 1 holds January 4th): PC, then per day
        /// Mon ... Sun 1 when a working shift is planned, the working days, the days off and the days with attendance.</summary>
        public DataTable customer_getPclist(string userName, int year, int week, string area, string gfk)
        {
            StringBuilder days = new StringBuilder();
            string[] names = { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
            // i is added to the week's Monday: i = 2 tests date(w.d, '+2 days'), the Wednesday.
            // names must therefore stay in Mon ... Sun order.
            for (int i = 0; i < 7; i++)
                days.Append("SUM(CASE WHEN wp.WorkingDate = date(w.d, '+" + i + " days') AND lower(wp.ShiftType) <> 'off' THEN 1 ELSE 0 END) AS " + names[i] + ", ");
            // The LEFT JOIN keeps PCs with no plan in the week: their ShiftType is null,
            // lower(NULL) <> 'off' is null, and every count is 0. The arguments bind in
            // customerPcs' order: @p0 user, @p1 year, @p2 week, @p3 area, @p4 regions. An unknown
            // user matches no AccountId and gives no rows. The region test wraps both sides in
            // commas, so "North,South" matches North or South exactly, and a space after a comma
            // becomes part of the next name.
            return SqlHelper.Table("WITH w(d) AS (SELECT " + CodeHelper.IsoMonday("@p1", "@p2") + "), " + customerPcs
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
            // m.d is the month's first day as "yyyy-MM-dd"; for month 3, date(m.d, '+1 month', '-1
            // day') gives the 31st. WorkingDate is compared as text, so it must be stored as
            // "yyyy-MM-dd".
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
            // DateTime.DaysInMonth throws ArgumentOutOfRangeException for a month outside 1 ...
            // 12, before any query runs. Each day becomes a correlated subquery with an invariant
            // "yyyy-MM-dd" literal. A month of 31 days adds 31 columns named "1" ... "31".
            for (int day = 1; day <= DateTime.DaysInMonth(year, month); day++)
                days.Append(", COALESCE((SELECT CASE WHEN lower(wp.ShiftType) = 'off' THEN 'off' ELSE wp.ShiftType END FROM WorkingPlan wp"
                    + " WHERE wp.EmployeeId = pc.EmployeeId AND wp.WorkingDate = '" + new DateTime(year, month, day).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    + "'), 'off') AS [" + day + "]");
            // The arguments bind as in customerPcs; @p2 is the month here.
            return SqlHelper.Table("WITH m(d) AS (SELECT printf('%04d-%02d-01', @p1, @p2)), " + customerPcs
                + @"SELECT pc.EmployeeCode, pc.EmployeeName, pc.Sup, pc.ShopCode, pc.ShopName, pc.Region, pc.Area, pc.City,
                    (SELECT COUNT(*) FROM WorkingPlan wp WHERE wp.EmployeeId = pc.EmployeeId AND lower(wp.ShiftType) <> 'off'
                        AND wp.WorkingDate BETWEEN m.d AND date(m.d, '+1 month', '-1 day')) AS WorkingDays" + days + @"
                FROM pc CROSS JOIN m ORDER BY pc.EmployeeCode",
                CodeHelper.Blank(userName), year, month, CodeHelper.Blank(area), CodeHelper.Blank(gfk));
        }

        /// <summary>The places of the customer's PCs (the CTE "pc", area @p3, regions @p4) in the exams open in a month (@p1, @p2),
        /// of the dealers (Outlet.ObjectId) of a list ("3,5", @p5; null: all) and of one PC (@p6; null: all).</summary>
        private const string monthPlaces = @"m(d) AS (SELECT printf('%04d-%02d-01', @p1, @p2)),
                r AS (SELECT pc.*, c.ExamId, l.CourseName, x.FromDate, x.ToDate, x.NoQuestion, c.Finish, c.NoCorrect, c.Percent,
                        c.Knowledge, c.Manner
                    FROM pc CROSS JOIN m JOIN TrainingCourses c ON c.EmployeeId = pc.EmployeeId JOIN TrainingExam x ON x.Id = c.ExamId
                        JOIN Lessons l ON l.Id = x.CourseId
                    WHERE date(x.FromDate) <= date(m.d, '+1 month', '-1 day') AND date(x.ToDate) >= m.d
                      AND (@p5 IS NULL OR instr(',' || @p5 || ',', ',' || (SELECT o.ObjectId FROM Employee y JOIN Outlet o ON o.ShopId = y.ShopId
                          WHERE y.EmployeeId = pc.EmployeeId) || ',') > 0)
                      AND (@p6 IS NULL OR pc.EmployeeId = @p6)) ";

        /// <summary>The online test results of the customer's PCs in the exams open in a month, a row per PC and exam; filters:
        /// area, regions (gfk, "North,South") and dealers (account, "3,5"), null for all.</summary>
        public DataTable customer_exportOnlinetest(string userName, int year, int month, string area, string gfk, string account)
        {
            // An exam counts for the month when its FromDate ... ToDate overlaps the month, so one
            // running from the 20th of the previous month to the 5th of this one is included. The
            // dealer list matches whole ObjectIds: "3,5" keeps 3 and 5 but not 35. When a list is
            // given, a PC whose shop has no ObjectId drops out. Only PCs with a TrainingCourses
            // row appear, one row per course row. The trailing null binds @p6, which means all
            // PCs.
            return SqlHelper.Table("WITH " + customerPcs.Trim() + ", " + monthPlaces
                + @"SELECT EmployeeCode, EmployeeName, ShopName, Region, CourseName, date(FromDate) AS FromDate, date(ToDate) AS ToDate,
                    NoQuestion, NoCorrect, Percent, Knowledge, Manner
                FROM r ORDER BY EmployeeCode, FromDate, ExamId",
                CodeHelper.Blank(userName), year, month, CodeHelper.Blank(area), CodeHelper.Blank(gfk), CodeHelper.Blank(account), null);
        }

        /// <summary>The month's evaluation of the customer's PCs (of the regions gfk), a row per PC: EmployeeId and EmployeeCode
        /// (keys), EmployeeName, ShopName, Region, the exams, those done, the right answers, their average percent and the
        /// average Knowledge and Manner scores.</summary>
        public DataTable customer_getEvaluation(string userName, int year, int month, string gfk)
        {
            // Exams counts every course row, while Done counts only those with NoCorrect set. AVG
            // skips nulls, so a PC with no results shows null averages. Area, dealers and PC are
            // all bound null.
            return SqlHelper.Table("WITH " + customerPcs.Trim() + ", " + monthPlaces
                + @"SELECT EmployeeId, EmployeeCode, EmployeeName, ShopName, Region, COUNT(*) AS Exams, COUNT(NoCorrect) AS Done,
                    SUM(NoCorrect) AS Correct, ROUND(AVG(Percent), 2) AS Percent, ROUND(AVG(Knowledge), 2) AS Knowledge, ROUND(AVG(Manner), 2) AS Manner
                FROM r GROUP BY EmployeeId ORDER BY EmployeeCode",
                CodeHelper.Blank(userName), year, month, null, CodeHelper.Blank(gfk), null, null);
        }

        /// <summary>One PC's places in the exams open in a month, with EmployeeName (filters as customer_exportOnlinetest;
        /// region: one region or a list).</summary>
        public DataTable customer_exportEvaluation(string userName, int? pcId, int year, int month, string area, string region, string account)
        {
            // pcId binds @p6; null gives every PC in scope.
            return SqlHelper.Table("WITH " + customerPcs.Trim() + ", " + monthPlaces
                + @"SELECT EmployeeName, CourseName, date(FromDate) AS FromDate, date(ToDate) AS ToDate, NoQuestion, Finish, NoCorrect,
                    Percent, Knowledge, Manner
                FROM r ORDER BY FromDate, ExamId",
                CodeHelper.Blank(userName), year, month, CodeHelper.Blank(area), CodeHelper.Blank(region), CodeHelper.Blank(account), pcId);
        }

        /// <summary>The sales with their outlet, dealer, employee, leader and model; Duplicate is 1 when another current sale
        /// has the same model and customer phone on the same day (the same month when @ismonth is 1).</summary>
        private static string Sales(string ismonth)
        {
            // ismonth is spliced into the SQL text, not bound, so callers pass the literal "0" or
            // a parameter name such as "@p16". A sale without a phone (null or empty) is never a
            // duplicate. Otherwise both sales of a pair are flagged, since each finds the other.
            // The month test compares substr(..., 1, 7), the "yyyy-MM" part. The text ends with
            // "WHERE s.Deleted = 0 ", so callers append "AND ..." clauses directly.
            return @"SELECT s.SaleId, s.ProductId, s.EmployeeId, s.ShopId, date(s.SaleDate) AS SaleDate, s.Color, s.Quantity, s.Price,
                    s.Quantity * s.Price AS TotalValue, s.CusName, s.CusPhone, s.CussAdd, s.CreatedDate, s.BlockStatus,
                    o.ShopCode, o.ShopName, o.Region, o.City, o.ObjectId, d.ObjectName, e.EmployeeCode, e.EmployeeName, e.ParentId,
                    p.EmployeeName AS ParentName, pr.Product, pr.Model, pr.Range, pr.Capacity, pr.Type,
                    CASE WHEN COALESCE(s.CusPhone, '') <> '' AND EXISTS (SELECT 1 FROM SaleOut x WHERE x.Deleted = 0 AND x.SaleId <> s.SaleId
                        AND x.ProductId = s.ProductId AND x.CusPhone = s.CusPhone
                        AND (CASE WHEN " + ismonth + @" = 1 THEN substr(date(x.SaleDate), 1, 7) = substr(date(s.SaleDate), 1, 7)
                            ELSE date(x.SaleDate) = date(s.SaleDate) END)) THEN 1 ELSE 0 END AS Duplicate
                FROM SaleOut s LEFT JOIN Outlet o ON o.ShopId = s.ShopId LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId
                    LEFT JOIN Employee e ON e.EmployeeId = s.EmployeeId LEFT JOIN Employee p ON p.EmployeeId = e.ParentId
                    LEFT JOIN Products pr ON pr.ProductId = s.ProductId
                WHERE s.Deleted = 0 ";
        }

        /// <summary>The sales of an employee (null: all those userName sees) from one day to another (texts "yyyy-MM-dd").</summary>
        public List<SaleOut> getList(string userName, int? empId, string from, string to)
        {
            // The same @p0 feeds both ScopeCte and ScopeWhere. A from or to text that SQLite's
            // date() cannot read becomes NULL, and the comparison then drops every row instead of
            // leaving the filter off.
            return SqlHelper.Query<SaleOut>(EmployeeBL.ScopeCte("NULL", "@p0") + Sales("0")
                + @"AND (@p1 IS NULL OR s.EmployeeId = @p1)
                  AND (@p2 IS NULL OR date(s.SaleDate) >= date(@p2)) AND (@p3 IS NULL OR date(s.SaleDate) <= date(@p3))
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p0") + @"
                ORDER BY date(s.SaleDate) DESC, s.SaleId DESC",
                CodeHelper.Blank(userName), empId, CodeHelper.Blank(from), CodeHelper.Blank(to));
        }

        /// <summary>The sales of SaleOutControl; each null argument is no filter. BlockStatus: the viewer's level (PC 0 ... Admin 3),
        /// only rows up to it; Duplicate: 0 the rows without a duplicate, 1 those with one, -1 all; Ismonth: duplicates within the month.</summary>
        public List<SaleOut> getSaleOut(string Region, int? ObjectId, int? ShopId, string city, string FromDate, string ToDate, int? ParentId,
            int? EmployeeId, int? productId, string product, string range, string capacity, string type, int? BlockStatus, string userName,
            int? Duplicate, bool? Ismonth)
        {
            // The sale query is wrapped in SELECT * FROM (...) so the outer WHERE can filter on
            // the computed Duplicate column. A null Ismonth counts as false, which means
            // duplicates of the same day. A Duplicate of null or -1 keeps every row.
            return SqlHelper.Query<SaleOut>(EmployeeBL.ScopeCte("NULL", "@p14") + "SELECT * FROM (" + Sales("@p16")
                + @"AND (@p0 IS NULL OR o.Region = @p0) AND (@p1 IS NULL OR o.ObjectId = @p1) AND (@p2 IS NULL OR s.ShopId = @p2)
                  AND (@p3 IS NULL OR o.City = @p3)
                  AND (@p4 IS NULL OR date(s.SaleDate) >= date(@p4)) AND (@p5 IS NULL OR date(s.SaleDate) <= date(@p5))
                  AND (@p6 IS NULL OR e.ParentId = @p6) AND (@p7 IS NULL OR s.EmployeeId = @p7) AND (@p8 IS NULL OR s.ProductId = @p8)
                  AND (@p9 IS NULL OR pr.Product = @p9) AND (@p10 IS NULL OR pr.Range = @p10) AND (@p11 IS NULL OR pr.Capacity = @p11)
                  AND (@p12 IS NULL OR pr.Type = @p12) AND (@p13 IS NULL OR s.BlockStatus <= @p13)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p14") + @")
                WHERE @p15 IS NULL OR @p15 = -1 OR Duplicate = @p15
                ORDER BY SaleDate DESC, SaleId DESC",
                CodeHelper.Blank(Region), ObjectId, ShopId, CodeHelper.Blank(city), CodeHelper.Blank(FromDate), CodeHelper.Blank(ToDate), ParentId,
                EmployeeId, productId, CodeHelper.Blank(product), CodeHelper.Blank(range), CodeHelper.Blank(capacity), CodeHelper.Blank(type),
                BlockStatus, CodeHelper.Blank(userName), Duplicate, Ismonth == true);
        }

        public SaleOut getById(long id)
        {
            // Sales already filters Deleted = 0, so a deleted sale is not found. Duplicate here is
            // of the same day.
            return SqlHelper.First<SaleOut>(Sales("0") + "AND s.SaleId = @p0", id);
        }

        /// <summary>Adds a sale; returns its SaleId.</summary>
        public long Insert(SaleOut s)
        {
            // CreatedDate is the server's local time. A null BlockStatus stores 0, and Deleted
            // starts at 0.
            return SqlHelper.Insert(@"INSERT INTO SaleOut (ProductId, EmployeeId, ShopId, SaleDate, Color, Quantity, Price, CusName, CusPhone, CussAdd,
                    CreatedDate, BlockStatus, Deleted)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, COALESCE(@p11, 0), 0)",
                s.ProductId, s.EmployeeId, s.ShopId, CodeHelper.DateKey(s.SaleDate), CodeHelper.Blank(s.Color), s.Quantity, s.Price,
                s.CusName, s.CusPhone, s.CussAdd, DateTime.Now, s.BlockStatus);
        }

        /// <summary>Updates the outlet, model, colour, quantity, price and customer of a sale; a missing date keeps the stored one.</summary>
        public int Update(SaleOut s)
        {
            // EmployeeId, BlockStatus and Deleted are never changed, and a deleted sale is updated
            // too. Returns the affected rows, 0 for an unknown SaleId.
            return SqlHelper.Execute(@"UPDATE SaleOut SET ShopId = @p1, ProductId = @p2, SaleDate = COALESCE(@p3, SaleDate), Color = @p4,
                    Quantity = @p5, Price = @p6, CusName = @p7, CusPhone = @p8, CussAdd = @p9
                WHERE SaleId = @p0",
                s.SaleId, s.ShopId, s.ProductId, CodeHelper.Blank(s.SaleDate) == null ? null : CodeHelper.DateKey(s.SaleDate),
                CodeHelper.Blank(s.Color), s.Quantity, s.Price, s.CusName, s.CusPhone, s.CussAdd);
        }

        /// <summary>Marks a sale deleted.</summary>
        public int Delete(long id)
        {
            // The row stays, but the reads here skip it, and it no longer counts as another sale's
            // duplicate.
            return SqlHelper.Execute("UPDATE SaleOut SET Deleted = 1 WHERE SaleId = @p0", id);
        }

        /// <summary>Raises a sale to the confirming level (PC 0, Sup 1, PM 2, Admin 3); a sale already at that level or above
        /// stays. True when the sale was raised.</summary>
        public bool Confirm(long id, int? status)
        {
            // A null level changes nothing and returns false without a query.
            if (status == null) return false;
            // BlockStatus < @p1 makes confirming one-way: confirming at 1 a sale already at 2
            // leaves it at 2 and returns false.
            return SqlHelper.Execute("UPDATE SaleOut SET BlockStatus = @p1 WHERE SaleId = @p0 AND Deleted = 0 AND BlockStatus < @p1", id, status) > 0;
        }

        /// <summary>Removes the sales of a month at the outlets of an account (null: every account), in the transaction when one is given.</summary>
        public int DeleteMonthly(int? accountId, int month, int year, SqliteTransaction transaction = null)
        {
            // This is a hard delete and removes rows marked deleted as well. MonthKey's text must
            // match substr(date(SaleDate), 1, 7), the "yyyy-MM" prefix. A SaleDate that date()
            // cannot read is never removed. accountId binds @p0 and the month @p1.
            return SqlHelper.Execute(transaction, @"DELETE FROM SaleOut WHERE substr(date(SaleDate), 1, 7) = @p1
                AND (@p0 IS NULL OR ShopId IN (SELECT ShopId FROM Outlet WHERE AccountId = @p0))", accountId, CodeHelper.MonthKey(year, month));
        }

        /// <summary>The report of an employee's sales (RowNum, ShopName, SaleDate, Model, Quantity, Price, TotalValue), by day;
        /// shopId and productId null: every outlet and model.</summary>
        public List<SaleOut> PCReport(int? employeeId, int? shopId, int? productId, string fromDate, string toDate)
        {
            // A null employeeId matches nothing, since EmployeeId = NULL is never true. RowNum
            // follows the same order as the result, so it runs 1, 2, 3 down the list.
            return SqlHelper.Query<SaleOut>(@"SELECT ROW_NUMBER() OVER (ORDER BY date(s.SaleDate), s.SaleId) AS RowNum, s.SaleId, o.ShopName,
                    date(s.SaleDate) AS SaleDate, pr.Model, s.Quantity, s.Price, s.Quantity * s.Price AS TotalValue
                FROM SaleOut s LEFT JOIN Outlet o ON o.ShopId = s.ShopId LEFT JOIN Products pr ON pr.ProductId = s.ProductId
                WHERE s.Deleted = 0 AND s.EmployeeId = @p0 AND (@p1 IS NULL OR s.ShopId = @p1) AND (@p2 IS NULL OR s.ProductId = @p2)
                  AND (@p3 IS NULL OR date(s.SaleDate) >= date(@p3)) AND (@p4 IS NULL OR date(s.SaleDate) <= date(@p4))
                ORDER BY RowNum", employeeId, shopId, productId, CodeHelper.Blank(fromDate), CodeHelper.Blank(toDate));
        }

        /// <summary>"yyyy-MM" of a month; null (no rows) when the month is not given.</summary>
        private static string Month(int? year, int? month)
        {
            // A null key makes substr(...) = NULL never true, so the caller gets no rows.
            return year == null || month == null ? null : CodeHelper.MonthKey(year.Value, month.Value);
        }

        /// <summary>An employee's sales of a month by day: SaleDate, Quantity and TotalValue of the day.</summary>
        public List<SaleOut> getDailySale(string userName, int? empId, int? month, int? year)
        {
            // The inner join to Employee leaves out a sale whose employee row is missing. A null
            // empId gives no rows.
            return SqlHelper.Query<SaleOut>(EmployeeBL.ScopeCte("NULL", "@p0") + @"SELECT date(s.SaleDate) AS SaleDate, SUM(s.Quantity) AS Quantity,
                    SUM(s.Quantity * s.Price) AS TotalValue
                FROM SaleOut s JOIN Employee e ON e.EmployeeId = s.EmployeeId
                WHERE s.Deleted = 0 AND s.EmployeeId = @p1 AND substr(date(s.SaleDate), 1, 7) = @p2
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p0") + @"
                GROUP BY date(s.SaleDate) ORDER BY date(s.SaleDate)", CodeHelper.Blank(userName), empId, Month(year, month));
        }

        /// <summary>The PCs' sell-out of a month against their incentive target (TargetForincentive summed over the ranges):
        /// ParentName, EmployeeCode, EmployeeName, Outlets, Quantity, SellOut, Target, Rate (% of the target).
        /// ShopId and account (a dealer) count only the sales there, and then list only the PCs that sold there.</summary>
        public DataTable getPerformance(string userName, int? empId, int? ParentId, int? ShopId, int? account, int? month, int? year)
        {
            // The text after ScopeCte continues its WITH list, hence the leading ", sales AS". A
            // PC appears when he sold in the month within the shop and dealer filters, or, when
            // neither filter is set, when he has a target. Rate is null without a positive target;
            // a SellOut of 1500000 against a Target of 2000000 gives 75.0. ActiveDate must start
            // with "yyyy-MM".
            return SqlHelper.Table(EmployeeBL.ScopeCte("NULL", "@p0") + @", sales AS (
                    SELECT s.EmployeeId, SUM(s.Quantity) AS Quantity, SUM(s.Quantity * s.Price) AS SellOut,
                        GROUP_CONCAT(DISTINCT o.ShopName) AS Outlets
                    FROM SaleOut s LEFT JOIN Outlet o ON o.ShopId = s.ShopId
                    WHERE s.Deleted = 0 AND substr(date(s.SaleDate), 1, 7) = @p5
                      AND (@p3 IS NULL OR s.ShopId = @p3) AND (@p4 IS NULL OR o.ObjectId = @p4)
                    GROUP BY s.EmployeeId),
                  target AS (SELECT EmployeeId, SUM(targetamount) AS Target FROM TargetForincentive
                    WHERE substr(ActiveDate, 1, 7) = @p5 GROUP BY EmployeeId)
                SELECT e.EmployeeId, p.EmployeeName AS ParentName, e.EmployeeCode, e.EmployeeName, sa.Outlets,
                    COALESCE(sa.Quantity, 0) AS Quantity, COALESCE(sa.SellOut, 0) AS SellOut, t.Target,
                    CASE WHEN t.Target > 0 THEN ROUND(100.0 * COALESCE(sa.SellOut, 0) / t.Target, 2) END AS Rate
                FROM Employee e LEFT JOIN Employee p ON p.EmployeeId = e.ParentId
                    LEFT JOIN sales sa ON sa.EmployeeId = e.EmployeeId LEFT JOIN target t ON t.EmployeeId = e.EmployeeId
                WHERE e.Deleted = 0 AND e.Position = 'PC' COLLATE NOCASE
                  AND (sa.EmployeeId IS NOT NULL OR (t.EmployeeId IS NOT NULL AND @p3 IS NULL AND @p4 IS NULL))
                  AND (@p1 IS NULL OR e.EmployeeId = @p1) AND (@p2 IS NULL OR e.ParentId = @p2)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p0") + @"
                ORDER BY p.EmployeeName, e.EmployeeCode",
                CodeHelper.Blank(userName), empId, ParentId, ShopId, account, Month(year, month));
        }

        /// <summary>
        /// The first failing check wins, in the order model, shop code, employee code, date. Only a
        /// row passing all four gets 'OK', the value temSaleOutConfirm tests.
        /// </summary>
        private const string temStatus = @"CASE WHEN pr.ProductId IS NULL THEN 'Error: Model không tồn tại'
                WHEN o.ShopId IS NULL THEN 'Error: Shop Code không tồn tại' WHEN e.EmployeeId IS NULL THEN 'Error: Mã nhân viên không tồn tại'
                WHEN date(t.SaleDate) IS NULL THEN 'Error: Ngày không đúng định dạng' ELSE 'OK' END";

        /// <summary>
        /// Each code is looked up in a subquery with LIMIT 1, so a code held by several non-deleted
        /// rows joins exactly one of them and a temp row never multiplies. Matching trims the
        /// imported value and ignores letter case, ASCII only under NOCASE.
        /// </summary>
        private const string temJoins = @"FROM SaleOutTemp t
                LEFT JOIN Products pr ON pr.ProductId = (SELECT x.ProductId FROM Products x WHERE x.Deleted = 0 AND x.Model = trim(t.Model) COLLATE NOCASE LIMIT 1)
                LEFT JOIN Outlet o ON o.ShopId = (SELECT x.ShopId FROM Outlet x WHERE x.Deleted = 0 AND x.ShopCode = trim(t.ShopCode) COLLATE NOCASE LIMIT 1)
                LEFT JOIN Employee e ON e.EmployeeId = (SELECT x.EmployeeId FROM Employee x WHERE x.Deleted = 0 AND x.EmployeeCode = trim(t.EmployeeCode) COLLATE NOCASE LIMIT 1) ";

        /// <summary>The imported rows of a user (SaleOutTemp) with SaleStatus "OK" or "Error ..." for a code or date that is not known.</summary>
        public List<SaleOut> getTemList(int? EmployeeId)
        {
            // EmployeeId is compared with t.UserId; null gives no rows.
            return SqlHelper.Query<SaleOut>(@"SELECT t.SaleId, t.Model, t.ShopCode, t.EmployeeCode, t.SaleDate, t.Color, t.Quantity, t.Price,
                    t.Quantity * t.Price AS TotalValue, t.CusName, t.CusPhone, t.CussAdd, t.BlockStatus, t.UserId,
                    o.ShopName, e.EmployeeName, pr.Product, " + temStatus + " AS SaleStatus "
                + temJoins + "WHERE t.UserId = @p0 AND t.Deleted = 0 ORDER BY t.SaleId", EmployeeId);
        }

        public int temSaleoutDelete(long id)
        {
            // A hard delete, unlike Delete on SaleOut.
            return SqlHelper.Execute("DELETE FROM SaleOutTemp WHERE SaleId = @p0", id);
        }

        /// <summary>Moves the imported rows of ids ("1,2,3") whose status is OK into SaleOut; the rows with an error stay.
        /// True when a row was moved.</summary>
        public bool temSaleOutConfirm(string ids)
        {
            // Each id goes through long.Parse and back to text, so only integer digits reach the
            // IN list spliced into the SQL. A non-numeric or too large id throws FormatException
            // or OverflowException before any query runs. Empty items, as in "1,,2" or a trailing
            // comma, are skipped.
            var list = (ids ?? "").Split(',').Select(i => i.Trim()).Where(i => i.Length > 0)
                .Select(i => long.Parse(i, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)).ToList();
            if (list.Count == 0) return false;
            // The status test uses the same joins as the insert. A row is OK only when its model,
            // shop code, employee code and date all resolve, each to the single row its join
            // picks.
            string ok = "SELECT t.SaleId " + temJoins + "WHERE t.SaleId IN (" + string.Join(",", list) + ") AND " + temStatus + " = 'OK'";
            // Moved rows take the resolved ProductId, EmployeeId and ShopId, a normalized
            // date(SaleDate), an empty Color as null, one shared CreatedDate (@p0), and
            // BlockStatus 0 when none is set.
            int moved = SqlHelper.Execute(@"INSERT INTO SaleOut (ProductId, EmployeeId, ShopId, SaleDate, Color, Quantity, Price, CusName, CusPhone,
                    CussAdd, CreatedDate, BlockStatus, Deleted)
                SELECT pr.ProductId, e.EmployeeId, o.ShopId, date(t.SaleDate), NULLIF(t.Color, ''), t.Quantity, t.Price, t.CusName, t.CusPhone,
                    t.CussAdd, @p0, COALESCE(t.BlockStatus, 0), 0 " + temJoins + "WHERE t.SaleId IN (" + ok + ")", DateTime.Now);
            // This runs after the insert and repeats the same OK test, so it removes exactly the
            // rows just copied. Rows with an error stay for correction. Run first, it would leave
            // nothing to copy.
            SqlHelper.Execute("DELETE FROM SaleOutTemp WHERE SaleId IN (SELECT SaleId FROM (" + ok + "))");
            // True when at least one row was copied.
            return moved > 0;
        }

        /// <summary>The dealers (ObjectId, Account = its name) that have outlets, by name.</summary>
        public List<SaleOut> getAccountGroup()
        {
            return SqlHelper.Query<SaleOut>(@"SELECT d.ObjectId, d.ObjectName AS Account FROM ObjectData d
                WHERE EXISTS (SELECT 1 FROM Outlet o WHERE o.ObjectId = d.ObjectId AND o.Deleted = 0)
                ORDER BY d.ObjectName");
        }

        /// <summary>The raw sell-out rows of the summary export with the model's listed price of the sale's month; each null
        /// argument is no filter. block: the viewer's Permission.GetBlock (PC -1 ... Admin 2): the rows up to the level he
        /// confirms (block + 1). Duplicate: 0 the rows without a duplicate of the day, 1 those with one.</summary>
        public List<SaleOut> dataRaw(int? ObjectId, string Region, int? ShopId, int? ParentId, int? EmployeeId, string area, string city,
            string FromDate, string ToDate, int? productId, string product, string range, string capacity, string type, string model,
            string color, string cusPhone, int? Duplicate, int? block, string userName)
        {
            // @p18 + 1 maps the GetBlock level onto BlockStatus: block 0 keeps rows up to
            // BlockStatus 1, and block -1 keeps only 0. ListedPrice is the row with the highest
            // ListedPriceId whose ActiveDate starts with the sale's "yyyy-MM", and null when that
            // month has none. userName is @p19, the last argument, and is also the scope
            // parameter.
            return SqlHelper.Query<SaleOut>(EmployeeBL.ScopeCte("NULL", "@p19") + @"SELECT x.*,
                    (SELECT lp.Price FROM ListedPrice lp WHERE lp.ProductId = x.ProductId AND substr(lp.ActiveDate, 1, 7) = substr(x.SaleDate, 1, 7)
                        ORDER BY lp.ListedPriceId DESC LIMIT 1) AS ListedPrice
                FROM (" + Sales("0") + @"AND (@p0 IS NULL OR o.ObjectId = @p0) AND (@p1 IS NULL OR o.Region = @p1) AND (@p2 IS NULL OR s.ShopId = @p2)
                  AND (@p3 IS NULL OR e.ParentId = @p3) AND (@p4 IS NULL OR s.EmployeeId = @p4)
                  AND (@p5 IS NULL OR o.Area = @p5) AND (@p6 IS NULL OR o.City = @p6)
                  AND (@p7 IS NULL OR date(s.SaleDate) >= date(@p7)) AND (@p8 IS NULL OR date(s.SaleDate) <= date(@p8))
                  AND (@p9 IS NULL OR s.ProductId = @p9) AND (@p10 IS NULL OR pr.Product = @p10) AND (@p11 IS NULL OR pr.Range = @p11)
                  AND (@p12 IS NULL OR pr.Capacity = @p12) AND (@p13 IS NULL OR pr.Type = @p13) AND (@p14 IS NULL OR pr.Model = @p14)
                  AND (@p15 IS NULL OR s.Color = @p15) AND (@p16 IS NULL OR s.CusPhone = @p16)
                  AND (@p18 IS NULL OR s.BlockStatus <= @p18 + 1)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p19") + @") x
                WHERE @p17 IS NULL OR x.Duplicate = @p17
                ORDER BY x.Region, x.ShopName, x.SaleDate, x.SaleId",
                ObjectId, CodeHelper.Blank(Region), ShopId, ParentId, EmployeeId, CodeHelper.Blank(area), CodeHelper.Blank(city),
                CodeHelper.Blank(FromDate), CodeHelper.Blank(ToDate), productId, CodeHelper.Blank(product), CodeHelper.Blank(range),
                CodeHelper.Blank(capacity), CodeHelper.Blank(type), CodeHelper.Blank(model), CodeHelper.Blank(color), CodeHelper.Blank(cusPhone),
                Duplicate, block, CodeHelper.Blank(userName));
        }

        /// <summary>The sales of the summary pivot (those of getSaleOut), each with its Month ("Jan" ... "Dec"). No user: none.</summary>
        public List<SaleOut> getSummarySale(string Region, int? ObjectId, int? ShopId, string city, string FromDate, string ToDate,
            int? ParentId, int? EmployeeId, int? BlockStatus, string userName)
        {
            // When CodeHelper.Blank gives null for the user, nothing is queried.
            if (CodeHelper.Blank(userName) == null) return new List<SaleOut>();
            // Duplicate -1 with Ismonth false returns every sale whatever its duplicates; the
            // product filters are all off.
            var list = getSaleOut(Region, ObjectId, ShopId, city, FromDate, ToDate, ParentId, EmployeeId, null, null, null, null, null,
                BlockStatus, userName, -1, false);
            // SaleDate comes from date() as "yyyy-MM-dd", the form ParseExact requires. "MMM"
            // under the invariant culture gives "Jan" ... "Dec" whatever the server's language.
            foreach (var s in list)
                s.Month = DateTime.ParseExact(s.SaleDate, "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("MMM", CultureInfo.InvariantCulture);
            return list;
        }

        /// <summary>The sell-out of the customer reports, as CTEs: shop = the outlets of the account of employee @p0 (user name)
        /// or @p11 (EmployeeId) with area @p1, regions @p2 ("North,South"), ShopId @p3 and dealer @p4 (null: all); sale = their
        /// sales of category @p5 (null: all) from @p6 to @p7 (LastYear 0) and from @p8 to @p9 (LastYear 1), Qty and Amt = Qty x Price;
        /// target = their ProductTarget of the month @p10 ("yyyy-MM") for category @p5.</summary>
        internal const string Scope = @"WITH shop AS (
                SELECT o.ShopId, o.ObjectId, o.ShopName, o.City, o.IsDelete, d.ObjectName
                FROM Outlet o LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId
                WHERE o.Deleted = 0 AND o.AccountId = (SELECT AccountId FROM Employee WHERE UserName = @p0 COLLATE NOCASE OR EmployeeId = @p11)
                  AND (@p1 IS NULL OR o.Area = @p1) AND (@p2 IS NULL OR instr(',' || @p2 || ',', ',' || o.Region || ',') > 0)
                  AND (@p3 IS NULL OR o.ShopId = @p3) AND (@p4 IS NULL OR o.ObjectId = @p4)),
            sale AS (
                SELECT s.ShopId, date(s.SaleDate) AS Day, p.Product, p.RangeSellout AS Range,
                    CASE WHEN date(s.SaleDate) BETWEEN @p6 AND @p7 THEN 0 ELSE 1 END AS LastYear,
                    COALESCE(s.Quantity, 0) AS Qty, COALESCE(s.Quantity, 0) * COALESCE(s.Price, 0) AS Amt
                FROM SaleOut s JOIN shop ON shop.ShopId = s.ShopId JOIN Products p ON p.ProductId = s.ProductId
                WHERE s.Deleted = 0 AND (@p5 IS NULL OR p.Product = @p5)
                  AND (date(s.SaleDate) BETWEEN @p6 AND @p7 OR date(s.SaleDate) BETWEEN @p8 AND @p9)),
            target AS (
                SELECT t.ShopId, t.RangeSellout AS Range, COALESCE(t.TargetQty, 0) AS Qty, COALESCE(t.TargetAmt, 0) AS Amt
                FROM ProductTarget t JOIN shop ON shop.ShopId = t.ShopId LEFT JOIN ProductMaster pm ON pm.Id = t.ProductId
                WHERE substr(t.ActiveDate, 1, 7) = @p10 AND (@p5 IS NULL OR COALESCE(pm.Product, t.ProductName) = @p5)),
            ranges AS (
                SELECT Range FROM sale UNION SELECT Range FROM target
                UNION SELECT RangeSellout FROM Products WHERE Deleted = 0 AND (@p5 IS NULL OR Product = @p5)) ";

        /// <summary>The period of a report: from (else the first day of the month year/month, else of from's or to's month,
        /// else of this month) to to (else the last day of that month).</summary>
        internal static void Period(int? year, int? month, DateTime? from, DateTime? to, out DateTime start, out DateTime end)
        {
            // any picks the month when year or month is missing: from's month, else to's, else
            // today's.
            DateTime any = from ?? to ?? DateTime.Today;
            DateTime first = year != null && month != null ? new DateTime(year.Value, month.Value, 1) : new DateTime(any.Year, any.Month, 1);
            // With nothing given, the period runs from this month's first day to its last. With
            // from alone, it runs from from to the end of from's month.
            start = (from ?? first).Date;
            // first.AddMonths(1).AddDays(-1) is the last day of first's month: the 29th for
            // February of a leap year.
            end = (to ?? first.AddMonths(1).AddDays(-1)).Date;
        }

        /// <summary>The arguments @p0 ... @p11 of Scope.</summary>
        internal static object[] Args(string userName, int? employeeId, int? year, int? month, DateTime? from, DateTime? to,
            string area, string region, string product, int? objectId, int? shopId)
        {
            DateTime start, end;
            Period(year, month, from, to, out start, out end);
            DateTime first = year != null && month != null ? new DateTime(year.Value, month.Value, 1) : new DateTime(start.Year, start.Month, 1);
            // This order is Scope's @p0 ... @p11, which every caller binds by position; appended
            // values continue at @p12. Last year is the same dates shifted by AddYears(-1), which
            // maps the 29th of February to the 28th. @p10, the target month, is year/month when
            // given, else the month of start.
            return new object[] { CodeHelper.Blank(userName), CodeHelper.Blank(area), CodeHelper.Blank(region), shopId, objectId,
                CodeHelper.Blank(product), Day(start), Day(end), Day(start.AddYears(-1)), Day(end.AddYears(-1)),
                CodeHelper.MonthKey(first.Year, first.Month), employeeId };
        }

        private static string Day(DateTime d)
        {
            // Invariant "yyyy-MM-dd", so the value compares as text with the output of date() in
            // Scope.
            return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>The daily chart of the customer's sell-out: [0] the rows Result_Amt, Result_Qty, Last_Year_Amt, Last_Year_Qty
        /// (columnPivot, after Year, Month, DataGroup) with a column per day of the month ("1" ... "31") holding the running total
        /// from the first day of the period (from, else day 1) to its last (to, else the month's end; later days are empty);
        /// last year is the same dates a year before. [1] one row: Year, Month, TargetQty, TargetAmt (ProductTarget of the month, 0 when none).</summary>
        public DataSet customer_getSellout_Summary_Chart(string userName, int? year, int? month, DateTime? from, DateTime? to,
            string area, string region, string product, int? shopId)
        {
            object[] args = Args(userName, null, year, month, from, to, area, region, product, null, shopId);
            DateTime start, end;
            Period(year, month, from, to, out start, out end);
            // days is a recursive CTE from @p6 to @p7 inclusive, one row per day; when start is
            // after end, only the start day is produced. The window w has no frame, so it covers
            // every day up to the current one, and each column is a running total. Last year's
            // sales are moved forward with date(Day, '+1 year') so they line up with this year's
            // days.
            DataTable days = SqlHelper.Table(Scope + @", days(d) AS (SELECT @p6 UNION ALL SELECT date(d, '+1 day') FROM days WHERE d < @p7)
                SELECT d AS Day,
                    SUM(COALESCE(r.Qty, 0)) OVER w AS Result_Qty, CAST(ROUND(SUM(COALESCE(r.Amt, 0)) OVER w) AS INTEGER) AS Result_Amt,
                    SUM(COALESCE(l.Qty, 0)) OVER w AS Last_Year_Qty, CAST(ROUND(SUM(COALESCE(l.Amt, 0)) OVER w) AS INTEGER) AS Last_Year_Amt
                FROM days
                LEFT JOIN (SELECT Day, SUM(Qty) AS Qty, SUM(Amt) AS Amt FROM sale WHERE LastYear = 0 GROUP BY Day) r ON r.Day = d
                LEFT JOIN (SELECT date(Day, '+1 year') AS Day, SUM(Qty) AS Qty, SUM(Amt) AS Amt FROM sale WHERE LastYear = 1 GROUP BY Day) l ON l.Day = d
                WINDOW w AS (ORDER BY d)
                ORDER BY d", args);
            // Append binds start's Year and Month as @p12 and @p13. The target itself is filtered
            // by @p10, the month from Args.
            DataTable target = SqlHelper.Table(Scope + @"SELECT @p12 AS Year, @p13 AS Month, COALESCE(SUM(Qty), 0) AS TargetQty,
                    CAST(ROUND(COALESCE(SUM(Amt), 0)) AS INTEGER) AS TargetAmt FROM target",
                Append(args, start.Year, start.Month));

            List<string> dayNames = new List<string>();
            // One column per day of start's month, 28 to 31 of them.
            for (int d = 1; d <= DateTime.DaysInMonth(start.Year, start.Month); d++)
                dayNames.Add(d.ToString(CultureInfo.InvariantCulture));
            DataTable chart = Pivot("Chart", dayNames);
            foreach (string pivot in new[] { "Result_Amt", "Result_Qty", "Last_Year_Amt", "Last_Year_Qty" })
            {
                DataRow row = PivotRow(chart, start, pivot);
                foreach (DataRow day in days.Rows)
                {
                    DateTime date = DateTime.ParseExact(Convert.ToString(day["Day"]), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Only days of start's month are placed. Days of a longer period outside that
                    // month are dropped, and columns after the period's end stay DBNull.
                    if (date.Year == start.Year && date.Month == start.Month)
                        row[date.Day.ToString(CultureInfo.InvariantCulture)] = day[pivot];
                }
                chart.Rows.Add(row);
            }
            target.TableName = "Target";
            DataSet ds = new DataSet();
            ds.Tables.Add(chart);
            ds.Tables.Add(target);
            return ds;
        }

        /// <summary>A pivot: Year, Month, DataGroup ("Qty"/"Amt"), columnPivot, then the value columns.</summary>
        private static DataTable Pivot(string name, IEnumerable<string> columns)
        {
            DataTable dt = new DataTable(name);
            dt.Columns.Add("Year", typeof(int));
            dt.Columns.Add("Month", typeof(int));
            dt.Columns.Add("DataGroup", typeof(string));
            dt.Columns.Add("columnPivot", typeof(string));
            // The value columns are typed object so they can hold integers or DBNull.
            foreach (string column in columns) dt.Columns.Add(column, typeof(object));
            return dt;
        }

        /// <summary>A new row of a pivot for the month of start; its DataGroup is the end of its columnPivot.</summary>
        private static DataRow PivotRow(DataTable dt, DateTime start, string pivot)
        {
            DataRow row = dt.NewRow();
            row["Year"] = start.Year;
            row["Month"] = start.Month;
            // DataGroup is the last three characters: "Last_Year_Qty" gives "Qty". Every pivot
            // name must therefore end in Qty or Amt.
            row["DataGroup"] = pivot.Substring(pivot.Length - 3);
            row["columnPivot"] = pivot;
            return row;
        }

        /// <summary>
        /// Builds a new array and leaves args as it is, so the same args can serve another query.
        /// </summary>
        private static object[] Append(object[] args, params object[] more)
        {
            object[] all = new object[args.Length + more.Length];
            args.CopyTo(all, 0);
            more.CopyTo(all, args.Length);
            return all;
        }

        /// <summary>The figures of each range (RangeSellout) of the products and targets in scope, per shop:
        /// ShopId, Province, Dealer, Shop, Range, Target/Result/Last_Qty and _Amt (null when none).</summary>
        private static DataTable RangeFigures(object[] args)
        {
            // The CROSS JOIN gives every shop a row for every range. ranges includes every
            // non-deleted product of the category, so a range without figures still gets a row,
            // with nulls. Blank ranges are dropped. Scope puts a day in this period (LastYear 0)
            // whenever it falls there, so for a period longer than a year the overlap counts only
            // as this year.
            return SqlHelper.Table(Scope + @"SELECT shop.ShopId, shop.City AS Province, shop.ObjectName AS Dealer, shop.ShopName AS Shop, r.Range,
                    t.Qty AS Target_Qty, s.Qty AS Result_Qty, l.Qty AS Last_Qty,
                    CAST(ROUND(t.Amt) AS INTEGER) AS Target_Amt, CAST(ROUND(s.Amt) AS INTEGER) AS Result_Amt, CAST(ROUND(l.Amt) AS INTEGER) AS Last_Amt
                FROM shop CROSS JOIN ranges r
                LEFT JOIN (SELECT ShopId, Range, SUM(Qty) AS Qty, SUM(Amt) AS Amt FROM target GROUP BY ShopId, Range) t ON t.ShopId = shop.ShopId AND t.Range = r.Range
                LEFT JOIN (SELECT ShopId, Range, SUM(Qty) AS Qty, SUM(Amt) AS Amt FROM sale WHERE LastYear = 0 GROUP BY ShopId, Range) s ON s.ShopId = shop.ShopId AND s.Range = r.Range
                LEFT JOIN (SELECT ShopId, Range, SUM(Qty) AS Qty, SUM(Amt) AS Amt FROM sale WHERE LastYear = 1 GROUP BY ShopId, Range) l ON l.ShopId = shop.ShopId AND l.Range = r.Range
                WHERE COALESCE(r.Range, '') <> ''
                ORDER BY shop.ObjectName, shop.ShopName, shop.ShopId, r.Range", args);
        }

        /// <summary>The ranges of RangeFigures, in order.</summary>
        private static List<string> Ranges(DataTable figures)
        {
            List<string> ranges = new List<string>();
            foreach (DataRow row in figures.Rows)
            {
                string range = Convert.ToString(row["Range"]);
                // Convert.ToString turns DBNull into "", but RangeFigures has already dropped
                // blank ranges.
                if (!ranges.Contains(range)) ranges.Add(range);
            }
            // The ordinal sort puts upper case before lower: "B" comes before "a".
            ranges.Sort(StringComparer.Ordinal);
            return ranges;
        }

        /// <summary>The by-range chart of the customer's sell-out: rows DataGroup Qty (columnPivot Target_Qty, Result_Qty, Last_Qty)
        /// and Amt (Target_Amt, Result_Amt, Last_Amt), after Year and Month, with a column per range holding the sum over the shops.</summary>
        public DataTable customer_getSellout_ByShop_Chart_Range(string userName, int? year, int? month, DateTime? from, DateTime? to,
            string area, string region, string product, int? objectId, int? shopId)
        {
            object[] args = Args(userName, null, year, month, from, to, area, region, product, objectId, shopId);
            DataTable figures = RangeFigures(args);
            List<string> ranges = Ranges(figures);
            DateTime start, end;
            Period(year, month, from, to, out start, out end);
            DataTable dt = Pivot("Range", ranges);
            foreach (string pivot in new[] { "Target_Qty", "Result_Qty", "Last_Qty", "Target_Amt", "Result_Amt", "Last_Amt" })
            {
                DataRow row = PivotRow(dt, start, pivot);
                foreach (DataRow f in figures.Rows)
                {
                    // Null figures are skipped, so a range with no value in any shop stays DBNull
                    // instead of 0.
                    if (f[pivot] == DBNull.Value) continue;
                    string range = Convert.ToString(f["Range"]);
                    // Sums over the shops: a Result_Qty of 3 at one shop and 4 at another gives 7.
                    row[range] = (row[range] == DBNull.Value ? 0 : Convert.ToInt64(row[range])) + Convert.ToInt64(f[pivot]);
                }
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>One shop's (or each shop's) sell-out by range: per shop the rows DataGroup Amt then Qty, each with Range
        /// Target, Result and Lastyear, after Province, Dealer and Shop, with a column per range (empty when none).</summary>
        public DataTable customer_getSellout_ByShop(string userName, int? year, int? month, DateTime? from, DateTime? to,
            string area, string region, string product, int? objectId, int? shopId)
        {
            DataTable figures = RangeFigures(Args(userName, null, year, month, from, to, area, region, product, objectId, shopId));
            List<string> ranges = Ranges(figures);
            DataTable dt = new DataTable("ByShop");
            foreach (string name in new[] { "DataGroup", "Province", "Dealer", "Shop", "Range" }) dt.Columns.Add(name, typeof(string));
            foreach (string range in ranges) dt.Columns.Add(range, typeof(object));
            List<string> shops = new List<string>();
            foreach (DataRow f in figures.Rows)
                if (!shops.Contains(Convert.ToString(f["ShopId"]))) shops.Add(Convert.ToString(f["ShopId"]));
            foreach (string shop in shops)
            {
                // rows[0] always exists, because every shop in the list came from figures.
                DataRow[] rows = figures.Select("ShopId = '" + shop + "'");
                foreach (string group in new[] { "Amt", "Qty" })
                {
                    // The label and the column prefix differ: "Lastyear" reads "Last_Amt" and
                    // "Last_Qty", built as prefix plus group.
                    string[][] lines = { new[] { "Target", "Target_" }, new[] { "Result", "Result_" }, new[] { "Lastyear", "Last_" } };
                    foreach (string[] line in lines)
                    {
                        DataRow row = dt.NewRow();
                        row["DataGroup"] = group;
                        row["Province"] = rows[0]["Province"];
                        row["Dealer"] = rows[0]["Dealer"];
                        row["Shop"] = rows[0]["Shop"];
                        row["Range"] = line[0];
                        // Each shop has a row for every range, so every range column is written,
                        // with DBNull where there is no figure.
                        foreach (DataRow f in rows) row[Convert.ToString(f["Range"])] = f[line[1] + group];
                        dt.Rows.Add(row);
                    }
                }
            }
            return dt;
        }

        /// <summary>The customer's sell-out per shop: ShopId, ObjectId, Dealer, Province, Shop, vDetail (link to the shop's detail),
        /// Target/Result/Last_Year/AT/ALY _Qty and _Amt (AT = result / target x 100, ALY = result / last year x 100, empty when
        /// that is 0) and, when to is given, Last_update (the day of the latest sale). Stopped shops are listed only with figures.</summary>
        public DataTable customer_getSellout(string userName, int? year, int? month, DateTime? from, DateTime? to,
            string area, string region, string product)
        {
            object[] args = Args(userName, null, year, month, from, to, area, region, product, null, null);
            DateTime start, end;
            Period(year, month, from, to, out start, out end);
            // The link goes into an HTML attribute, so & is written as "&amp;"; product is
            // URL-escaped.
            string link = "CustomerSelloutByShop.aspx?p=" + Uri.EscapeDataString(CodeHelper.Blank(product) ?? "") + "&amp;sp=";
            string when = "&amp;cm=" + start.Month + "&amp;cy=" + start.Year;
            // link and when bind as @p12 and @p13 around the ShopId, giving
            // href="CustomerSelloutByShop.aspx?p=TV&amp;sp=17&amp;cm=3&amp;cy=...". AT_Qty for 45
            // against a target of 60 is 75.0, and null for a zero denominator. A shop with
            // IsDelete set is listed only when Target_Qty, Result_Qty, Last_Year_Qty or Target_Amt
            // is non-zero.
            return SqlHelper.Table(Scope + @", f AS (
                    SELECT shop.ShopId, shop.ObjectId, shop.ObjectName AS Dealer, shop.City AS Province, shop.ShopName AS Shop,
                        '<a href=""' || @p12 || shop.ShopId || @p13 || '"">Detail</a>' AS vDetail,
                        COALESCE((SELECT SUM(Qty) FROM target t WHERE t.ShopId = shop.ShopId), 0) AS Target_Qty,
                        COALESCE((SELECT SUM(Qty) FROM sale s WHERE s.ShopId = shop.ShopId AND LastYear = 0), 0) AS Result_Qty,
                        COALESCE((SELECT SUM(Qty) FROM sale s WHERE s.ShopId = shop.ShopId AND LastYear = 1), 0) AS Last_Year_Qty,
                        CAST(ROUND(COALESCE((SELECT SUM(Amt) FROM target t WHERE t.ShopId = shop.ShopId), 0)) AS INTEGER) AS Target_Amt,
                        CAST(ROUND(COALESCE((SELECT SUM(Amt) FROM sale s WHERE s.ShopId = shop.ShopId AND LastYear = 0), 0)) AS INTEGER) AS Result_Amt,
                        CAST(ROUND(COALESCE((SELECT SUM(Amt) FROM sale s WHERE s.ShopId = shop.ShopId AND LastYear = 1), 0)) AS INTEGER) AS Last_Year_Amt,
                        (SELECT MAX(Day) FROM sale s WHERE s.ShopId = shop.ShopId AND LastYear = 0) AS Last_update, shop.IsDelete
                    FROM shop)
                SELECT ShopId, ObjectId, Dealer, Province, Shop, vDetail,
                    Target_Qty, Result_Qty, Last_Year_Qty,
                    CASE WHEN Target_Qty <> 0 THEN ROUND(100.0 * Result_Qty / Target_Qty, 1) END AS AT_Qty,
                    CASE WHEN Last_Year_Qty <> 0 THEN ROUND(100.0 * Result_Qty / Last_Year_Qty, 1) END AS ALY_Qty,
                    Target_Amt, Result_Amt, Last_Year_Amt,
                    CASE WHEN Target_Amt <> 0 THEN ROUND(100.0 * Result_Amt / Target_Amt, 1) END AS AT_Amt,
                    CASE WHEN Last_Year_Amt <> 0 THEN ROUND(100.0 * Result_Amt / Last_Year_Amt, 1) END AS ALY_Amt"
                + (to != null ? ", Last_update" : "") + @"
                FROM f
                WHERE COALESCE(IsDelete, 0) = 0 OR Target_Qty <> 0 OR Result_Qty <> 0 OR Last_Year_Qty <> 0 OR Target_Amt <> 0
                ORDER BY Dealer, Shop, ShopId", Append(args, link, when));
        }

        /// <summary>The customer's sell-out per day from from to to (null: this month's first and last days): SaleDate, Quantity, Amount.
        /// Only days with sales; none for an unknown user.</summary>
        public DataTable customer_getSelloutChart(string userName, DateTime? from, DateTime? to)
        {
            // Year and month are null, so the period comes from from and to alone. An unknown user
            // matches no account and returns no rows.
            return SqlHelper.Table(Scope + @"SELECT Day AS SaleDate, SUM(Qty) AS Quantity, CAST(ROUND(SUM(Amt)) AS INTEGER) AS Amount
                FROM sale WHERE LastYear = 0 GROUP BY Day ORDER BY Day",
                Args(userName, null, null, null, from, to, null, null, null, null, null));
        }
    }
}
