using System;
using System.Globalization;
using System.Linq;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using Xunit;

namespace Tests
{
    /// <summary>The rules the working plan pages rest on, on a fresh database.</summary>
    public class WorkingPlanRulesTests
    {
        static int Employee(string code, string position, int? parentId, int accountId = 1)
        {
            return (int)SqlHelper.Insert("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId) VALUES (@p0, @p0, @p1, @p2, lower(@p0), @p3)",
                code, position, parentId, accountId);
        }

        static EditWorkPlan Request(int employeeId, string day, string shift, string key)
        {
            var r = new EditWorkPlan { EmployeeId = employeeId, WorkingDate = DateTime.Parse(day, CultureInfo.InvariantCulture), ShiftType = shift, Comment = "c", BlockStatus = key };
            // Each helper request must be stored, or the test stops here.
            Assert.True(new EditWorkPlanBL().Insert(r));
            return r;
        }

        [Fact]
        public void TheKeyOfARequestServesOnceUntilApprovedOrRejected()
        {
            LogicTierBaseTests.FreshDatabase();
            int pc = Employee("PC1", "PC", 1);
            SqlHelper.Execute("INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p0, '2025-01-02', 'Ca sáng')", pc);
            // KEY1 asks to change a planned day. KEY2 asks for a day with no plan.
            Request(pc, "2025-01-02", "Ca chiều", "KEY1"); Request(pc, "2025-01-03", "Off", "KEY2");
            EditWorkPlan r = new EditWorkPlanBL().getKey("KEY1");
            // The key brings both shifts with their start times: the current one from 08:00, the
            // new one (id 2) from 14:00.
            Assert.Equal("Ca sáng|08:00|Ca chiều|2|14:00", r.ShiftType + "|" + r.FromTime + "|" + r.NewShift + "|" + r.NewShiftId + "|" + r.NewFromTime);
            Assert.Null(new EditWorkPlanBL().getKey("1"));
            Assert.Null(new EditWorkPlanBL().getKey(null));

            // Applying the new shift confirms the request, so its key no longer serves.
            new WorkingPlanBL().EditTimeSheet(new WorkingPlan { EmployeeId = pc, WorkingDate = r.WorkingDate, ShiftType = r.NewShift, ShiftId = r.NewShiftId });
            Assert.Null(new EditWorkPlanBL().getKey("KEY1"));
            Assert.True(new EditWorkPlanBL().Delete(pc, "2025-01-03"));
            Assert.Null(new EditWorkPlanBL().getKey("KEY2"));
            // Deleting succeeds once; the second delete finds nothing.
            Assert.False(new EditWorkPlanBL().Delete(pc, "2025-01-03"));
        }

        [Fact]
        public void EditTimeSheetSetsThePlanAndConfirmsThatDaysRequests()
        {
            LogicTierBaseTests.FreshDatabase();
            int pc = Employee("PC1", "PC", 1);
            SqlHelper.Execute("INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p0, '2025-01-02', 'Ca sáng')", pc);
            Request(pc, "2025-01-02", "Off", "K1"); Request(pc, "2025-01-05", "Off", "K2");
            var bl = new WorkingPlanBL();
            // Setting a day with confirmBy also marks that day's request with BlockStatus 1 and
            // ConfirmBy 1. The request of the 5th keeps its key.
            bl.EditTimeSheet(new WorkingPlan { EmployeeId = pc, WorkingDate = new DateTime(2025, 1, 2), ShiftType = "Off", ShiftId = 0, confirmBy = 1 });
            // A day with no plan row gets one.
            bl.EditTimeSheet(new WorkingPlan { EmployeeId = pc, WorkingDate = new DateTime(2025, 1, 4), ShiftType = "Cả ngày", ShiftId = 3 });
            Assert.Equal("2025-01-02 Off 0,2025-01-04 Cả ngày 3", SqlHelper.Scalar(
                "SELECT group_concat(WorkingDate || ' ' || ShiftType || ' ' || ShiftId, ',') FROM (SELECT * FROM WorkingPlan WHERE EmployeeId = @p0 ORDER BY WorkingDate)", pc));
            Assert.Equal("2025-01-02 1 1,2025-01-05 K2 ", SqlHelper.Scalar(
                "SELECT group_concat(WorkingDate || ' ' || BlockStatus || ' ' || COALESCE(ConfirmBy, ''), ',') FROM (SELECT * FROM EditWorkPlan ORDER BY WorkingDate)"));

            var plan = bl.getList("pc1", null, "2025-01-01", "2025-01-31");
            Assert.Equal(new[] { "Off", "Cả ngày" }, plan.Select(p => p.ShiftType));
            // A pending request without a key shows on the plan as NewShift.
            Request(pc, "2025-01-04", "Ca sáng", null);
            Assert.Equal("Ca sáng", bl.getList("pc1", pc, "2025-01-04", "2025-01-04").Single().NewShift);
            // Without a user nothing is listed.
            Assert.Empty(bl.getList(null, null, null, null));
        }

        [Fact]
        public void ListsShowWhatTheUserSees()
        {
            LogicTierBaseTests.FreshDatabase();
            int sup = Employee("SUP1", "Sup", 1), pc = Employee("PC1", "PC", sup), other = Employee("PC2", "PC", 1), foreign = Employee("PC3", "PC", null, 2);
            Func<string, string> names = user => string.Join(",", new EmployeeBL().getListAdmin(null, null, null, null, user, null).Select(e => e.EmployeeCode));
            Assert.Equal("PC1", names("pc1"));
            // A supervisor sees themselves and their PCs. The admin sees account 1, not the PC of
            // account 2.
            Assert.Equal("PC1,SUP1", names("sup1"));
            Assert.Equal("AD0001,PC1,PC2,SUP1", names("admin"));

            foreach (int id in new[] { pc, other, foreign }) Request(id, "2025-02-03", "Off", "K" + id);
            new WorkingPlanBL().EditTimeSheet(new WorkingPlan { EmployeeId = pc, WorkingDate = new DateTime(2025, 2, 3), ShiftType = "Off", confirmBy = sup });
            var bl = new EditWorkPlanBL();
            // The admin's confirmation still leaves the PC's request in its supervisor's list.
            Assert.Equal(new[] { pc }, bl.getList(null, null, null, null, "sup1", null).Select(r => r.EmployeeId.Value));
            Assert.Equal(new[] { pc, other }, bl.getList("2025-02-03", "2025-02-03", null, null, "admin", null).Select(r => r.EmployeeId.Value).OrderBy(i => i));
            // "0" keeps unconfirmed requests and "1" confirmed ones.
            Assert.Equal(new[] { other }, bl.getList(null, null, null, null, "admin", "0").Select(r => r.EmployeeId.Value));
            Assert.Equal(new[] { pc }, bl.getList(null, null, sup, null, "admin", "1").Select(r => r.EmployeeId.Value));
            Assert.Empty(bl.getList("2025-02-04", null, null, null, "admin", null));
            Assert.Empty(bl.getList(null, null, null, null, null, null));

            SqlHelper.Execute("INSERT INTO Attendance (EmployeeId, AttendantDate) VALUES (@p0, '2025-02-03'), (@p1, '2025-02-03'), (@p0, '2025-03-01')", pc, other);
            Assert.Equal(new[] { pc }, new AttendanceBL().getList("sup1", null, null, "2025-02-01", "2025-02-28", null, null).Select(a => a.EmployeeId.Value));
            // The range ends at the end of February, so the March card is left out.
            Assert.Equal(2, new AttendanceBL().getList("admin", null, null, null, "2025-02-28", null).Count);
        }

        [Fact]
        public void WeeksStartOnMondayCurrentFirstAndReadBackAsTheSameWeek()
        {
            LogicTierBaseTests.FreshDatabase();
            var weeks = new TermInfoBL().getWeek();
            // (DayOfWeek + 6) % 7 counts days since Monday. For example, Sunday (0) gives 6.
            DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            Assert.Equal(monday, weeks[0].FromDate);
            Assert.Equal(monday.AddDays(-7), weeks[1].FromDate);
            // A week belongs to the month of its Thursday, so a week across two months goes to the
            // month holding most of its days.
            Assert.Equal(monday.AddDays(3).Month, weeks[0].Month);

            int pc = Employee("PC1", "PC", 1); Employee("CUS1", "CUSTOMER", null);
            foreach (var w in weeks.Take(3))
                SqlHelper.Execute("INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p0, @p1, @p2)", pc, w.FromDate.Value.AddDays(6).ToString("yyyy-MM-dd"), "Shift" + w.WeekByYear);
            foreach (var w in weeks.Take(3))
            {
                var rows = new WorkingPlanBL().getByWeek("cus1", w.WeekByYear.Value, w.Year.Value).Rows;
                Assert.Equal(7, rows.Count);
                // An unplanned day reads "off", so a week always has seven rows.
                Assert.Equal(w.FromDate.Value.ToString("yyyy-MM-dd") + " Mon|off", rows[0]["Day"] + "|" + rows[0]["Shift"]);
                Assert.Equal("Shift" + w.WeekByYear, rows[6]["Shift"]);
                var list = new SaleOutBL().customer_getPclist("cus1", w.Year.Value, w.WeekByYear.Value, null, null);
                Assert.Equal("PC1|0|1|1", list.Rows[0]["PC"] + "|" + list.Rows[0]["Mon"] + "|" + list.Rows[0]["Sun"] + "|" + list.Rows[0]["Working days"]);
            }
            // a week across the new year (Monday 2024-12-30: week 1 of 2025)
            SqlHelper.Execute("INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p0, '2025-01-01', 'Ca sáng')", pc);
            // Week 1 of 2025 starts on a Monday of 2024, as a week across the new year must.
            Assert.Equal("2024-12-30 Mon", new WorkingPlanBL().getByWeek("cus1", 1, 2025).Rows[0]["Day"]);
            Assert.Equal(1L, new SaleOutBL().customer_getPclist("cus1", 2025, 1, null, null).Rows[0]["Wed"]);
        }

        [Fact]
        public void CustomerSheetsHoldTheAccountsPCsOfAnAreaAndRegions()
        {
            LogicTierBaseTests.FreshDatabase();
            long north = SqlHelper.Insert("INSERT INTO Outlet (ShopCode, AccountId, Area, Region, Latitude, Longitude) VALUES ('N1', 1, 'City', 'North', 1.5, 2.5)");
            long south = SqlHelper.Insert("INSERT INTO Outlet (ShopCode, AccountId, Area, Region) VALUES ('S1', 1, 'Town', 'South')");
            int a = Employee("PC1", "PC", 1), b = Employee("PC2", "PC", 1); Employee("PC3", "PC", null, 2); Employee("CUS1", "CUSTOMER", null);
            SqlHelper.Execute("UPDATE Employee SET ShopId = @p1 WHERE EmployeeId = @p0; UPDATE Employee SET ShopId = @p3 WHERE EmployeeId = @p2", a, north, b, south);
            // The plan of the 1st of March is outside February and must not show in its sheet.
            SqlHelper.Execute("INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p0, '2025-02-27', 'Ca sáng'), (@p0, '2025-02-28', 'Off'), (@p0, '2025-03-01', 'Ca sáng')", a);
            var bl = new SaleOutBL();
            var sheet1 = bl.customer_Pclist_Sheet1("cus1", 2025, 2, null, null);
            Assert.Equal(new[] { "PC1", "PC2" }, sheet1.Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
            Assert.Equal("1|1.5|2.5", sheet1.Rows[0][6] + "|" + sheet1.Rows[0][7] + "|" + sheet1.Rows[0][8]);
            var sheet2 = bl.customer_Pclist_Sheet2("cus1", 2025, 2, "City", null);
            // Nine fixed columns plus one per day of February 2025: 9 + 28.
            Assert.Equal(9 + 28, sheet2.Columns.Count);
            // Unplanned days and Off both read "off".
            Assert.Equal("PC1|off|Ca sáng|off", sheet2.Rows.Cast<System.Data.DataRow>().Single()[0] + "|" + sheet2.Rows[0]["1"] + "|" + sheet2.Rows[0]["27"] + "|" + sheet2.Rows[0]["28"]);
            // An unknown region in the list matches nothing.
            Assert.Equal("PC2", bl.customer_Pclist_Sheet1("cus1", 2025, 2, null, "West,South").Rows.Cast<System.Data.DataRow>().Single()[0]);
            // A PC, not a customer, gets no rows.
            Assert.Equal(0, bl.customer_Pclist_Sheet1("pc3", 2025, 2, "City", null).Rows.Count);
        }
    }
}
