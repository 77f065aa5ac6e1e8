using System;
using System.Linq;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using Xunit;

namespace Tests
{
    /// <summary>The attendance rules on a fresh database: a SUP (sup1) of account 1 with two PCs at two shops, and the
    /// seeded shift "Ca sáng" (08:00-14:00).</summary>
    public class AttendanceRulesTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so these ids come from the constructor's
        /// inserts into that test's own database.
        /// </summary>
        int sup, pc1, pc2, shop1, shop2;

        public AttendanceRulesTests()
        {
            // Every test starts from an empty database, so row counts and ids below do not depend
            // on other tests.
            LogicTierBaseTests.FreshDatabase();
            shop1 = (int)SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, Area, Region) VALUES ('O1', 'Shop 1', 1, 'A1', 'North')");
            shop2 = (int)SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, Area, Region) VALUES ('O2', 'Shop 2', 1, 'A2', 'South')");
            sup = (int)SqlHelper.Insert("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, UserName, AccountId) VALUES ('S1', 'Sup', 'Sup', 'sup1', 1)");
            // Only pc1 has sup as its parent, so sup1's scope covers pc1 and never pc2.
            pc1 = (int)SqlHelper.Insert("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, AccountId, ShopId) VALUES ('P1', 'PC 1', 'PC', @p0, 1, @p1)", sup, shop1);
            // pc2 has no parent but sits at shop2, which is in the South region and area A2; the
            // customer filters below rely on this.
            pc2 = (int)SqlHelper.Insert("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, AccountId, ShopId) VALUES ('P2', 'PC 2', 'PC', 1, @p0)", shop2);
            // cus1 is the customer user that the Customer_* reports are run as.
            SqlHelper.Execute("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, UserName, AccountId) VALUES ('C1', 'Customer', 'CUSTOMER', 'cus1', 1)");
        }

        /// <summary>
        /// The shop is taken from the employee's ShopId. A null checkOut gives a NULL CheckOut
        /// column, since || with NULL yields NULL. CommentIn is always 'in', which Duplicate copies
        /// into the check-out.
        /// </summary>
        long Card(int pc, string day, string shift, string checkIn, string checkOut, byte[] imgIn = null)
        {
            return SqlHelper.Insert(@"INSERT INTO Attendance (EmployeeId, ShopId, AttendantDate, ShiftType, CheckIn, CheckOut, ImgIn, CommentIn)
                VALUES (@p0, (SELECT ShopId FROM Employee WHERE EmployeeId = @p0), @p1, @p2, @p1 || ' ' || @p3, @p1 || ' ' || @p4, @p5, 'in')",
                pc, day, shift, checkIn, checkOut, imgIn);
        }

        /// <summary>
        /// Appending '' turns a stored value into text but keeps NULL as NULL, so a missing column
        /// reads as null.
        /// </summary>
        static string Text(string column, long id) { return SqlHelper.Scalar("SELECT " + column + " || '' FROM Attendance WHERE Id = @p0", id) as string; }

        [Fact]
        public void LateIsALaterHourOrTheSameHourWithLaterMinutesAndEarlyTheOpposite()
        {
            // The date is fixed and only the time of day matters to IsLate and IsEarly.
            Func<int, int, DateTime> at = (h, m) => new DateTime(2025, 3, 3, h, m, 0);
            Assert.True(AttendanceBL.IsLate(at(9, 0), "08:30"));
            Assert.True(AttendanceBL.IsLate(at(8, 31), "08:30"));
            // The exact start minute is not late, and the exact end minute (14:00) is not early.
            Assert.False(AttendanceBL.IsLate(at(8, 30), "08:30"));
            Assert.False(AttendanceBL.IsLate(at(7, 59), "08:30"));
            Assert.True(AttendanceBL.IsEarly(at(13, 59), "14:00"));
            Assert.False(AttendanceBL.IsEarly(at(14, 0), "14:00"));

            Card(pc1, "2025-03-03", "Ca sáng", "08:01:00", "13:30:00");
            // A lower-case shift name still matches the seeded shift, and a missing check-out
            // gives an empty StatusOut.
            Card(pc1, "2025-03-04", "ca sáng", "08:00:00", null);
            // A shift that is not known leaves both statuses empty.
            Card(pc1, "2025-03-05", "Unknown", "09:00:00", "10:00:00");
            var days = new AttendanceBL().getPCAttendance(pc1, null, null, "2025-03-01", "2025-03-31");
            Assert.Equal(new[] { "Late|Early", "On time|", "|" }, days.Select(d => d.StatusIn + "|" + d.StatusOut));
            Assert.Equal(new[] { "08:00", "14:00", "08:01", "13:30", "Shop 1" }, new[] { days[0].FromTime, days[0].ToTime, days[0].CheckInTime, days[0].CheckOutTime, days[0].ShopName });
            // A range whose start and end are the same day includes that day.
            Assert.Single(new AttendanceBL().getPCAttendance(pc1, null, null, "2025-03-04", "2025-03-04"));
            Assert.Empty(new AttendanceBL().getPCAttendance(pc2, null, null, null, null));
        }

        [Fact]
        public void UpdateSetsTheTimeAndCommentOnTheChecksOwnDay()
        {
            long id = Card(pc1, "2025-03-03", "Ca sáng", "08:20:00", null);
            var bl = new AttendanceDetailBL();
            // Only the time of day of CreatedDate is used; the date stays the card's own day, as
            // the 09:15 on 2025-03-03 shows.
            Assert.True(bl.Update(new AttendanceDetail { Id = id, aType = "In", Comments = "bus", CreatedDate = DateTime.Today.AddHours(9).AddMinutes(15) }));
            Assert.Equal("2025-03-03 09:15:00", Text("CheckIn", id));
            Assert.Equal("bus", Text("CommentIn", id));
            Assert.True(bl.Update(new AttendanceDetail { Id = id, aType = "Out", Comments = "late out", CreatedDate = DateTime.Today.AddHours(18) }));
            Assert.Equal("2025-03-03 18:00:00", Text("CheckOut", id));
            // An aType other than In or Out, or an id with no card, makes Update return false.
            Assert.False(bl.Update(new AttendanceDetail { Id = id, aType = "Lunch", CreatedDate = DateTime.Today }));
            Assert.False(bl.Update(new AttendanceDetail { Id = id + 1, aType = "In", CreatedDate = DateTime.Today }));
        }

        [Fact]
        public void DuplicateCopiesTheCheckInAsTheMissingCheckOutAndDeleteRemovesOneCheck()
        {
            long id = Card(pc1, "2025-03-03", "Ca sáng", "08:20:00", null, AttendancePageTests.Photo(1));
            var bl = new AttendanceDetailBL();
            // With CheckOut NULL the card yields only an In check.
            Assert.Equal(new[] { "In" }, bl.getList(id).Select(d => d.aType));
            // Duplicate copies the check-in time, image and comment into the empty check-out. It
            // fails once a check-out exists or the check-in is gone.
            Assert.True(bl.Duplicate(id));
            Assert.Equal("2025-03-03 08:20:00", Text("CheckOut", id));
            var checks = bl.getList(id);
            Assert.Equal(new[] { "In", "Out" }, checks.Select(d => d.aType));
            Assert.Equal(AttendancePageTests.Photo(1), checks[1].BinaryImg);
            Assert.Equal("in", checks[1].Comments);
            Assert.False(bl.Duplicate(id));

            Assert.True(bl.UpdateImage(id, "Out", AttendancePageTests.Photo(5)));
            Assert.Equal(AttendancePageTests.Photo(5), bl.getList(id)[1].BinaryImg);
            // Deleting one check clears its columns, ImgIn included, and a second delete of the
            // same check returns false.
            Assert.True(bl.Delete(id, "In"));
            Assert.False(bl.Delete(id, "In"));
            Assert.Null(Text("ImgIn", id));
            Assert.Equal(new[] { "Out" }, bl.getList(id).Select(d => d.aType));
            Assert.False(bl.Duplicate(id));
            // AttendanceBL.Delete removes the whole card, so no checks remain.
            Assert.True(new AttendanceBL().Delete(id));
            Assert.Empty(bl.getList(id));
        }

        [Fact]
        public void GetByReferencesGivesTheDaysCheckInAndCheckOutOfAShop()
        {
            Card(pc1, "2025-03-03", "Ca sáng", "08:00:00", "14:00:00", AttendancePageTests.Photo(1));
            Card(pc2, "2025-03-03", "Ca sáng", "08:00:00", null);
            var bl = new AttendanceBL();
            // One card gives an In and an Out entry. A null shop matches any shop, and a wrong
            // shop or another day gives nothing.
            var both = bl.getByReferences(pc1, shop1, "2025-03-03", null).ToList();
            Assert.Equal(new[] { "In", "Out" }, both.Select(a => a.aType));
            Assert.Equal(AttendancePageTests.Photo(1), both[0].BinaryImg);
            Assert.Equal(new[] { "Out" }, bl.getByReferences(pc1, null, "2025-03-03", "Out").Select(a => a.aType));
            Assert.Equal(new[] { "In" }, bl.getByReferences(pc2, shop2, "2025-03-03", null).Select(a => a.aType));
            Assert.Empty(bl.getByReferences(pc1, shop2, "2025-03-03", null));
            Assert.Empty(bl.getByReferences(pc1, shop1, "2025-03-04", null));
        }

        [Fact]
        public void TimesheetRowsFollowTheUsersScope()
        {
            Card(pc1, "2025-03-03", "Ca sáng", "08:00:00", "14:30:00");
            Card(pc2, "2025-03-03", "Ca sáng", "08:00:00", null);
            var bl = new AttendanceBL();
            // sup1 sees only its child pc1, admin sees every card, and a null user sees none.
            var mine = bl.getList("sup1", null, null, "2025-03-01", "2025-03-31");
            Assert.Equal(new[] { pc1 }, mine.Select(a => a.EmployeeId.Value));
            // 08:00 to 14:30 is 390 minutes, which the table shows as "06:30".
            Assert.Equal(TimeSpan.FromMinutes(390), mine[0].Duration);
            Assert.Equal(2, bl.getList("admin", null, null, "2025-03-01", "2025-03-31").Count);
            Assert.Empty(bl.getList(null, null, null, "2025-03-01", "2025-03-31"));
            Assert.Empty(bl.getList("sup1", pc2, null, null, null));
            var table = bl.getListToTable("sup1", null, sup, "2025-03-01", "2025-03-31", null);
            Assert.Equal(new object[] { "P1", "PC 1", "Shop 1", "2025-03-03", "Ca sáng", "08:00", "14:30", "06:30" }, table.Rows[0].ItemArray);
        }

        [Fact]
        public void CustomerDayCountsEachPcOnceByStatusAndTheMonthIsNullWithoutCards()
        {
            Card(pc1, "2025-03-03", "Ca sáng", "08:05:00", null);
            var bl = new AttendanceBL();
            var day = new DateTime(2025, 3, 3);
            // pc1 checked in at 08:05, after the shift's 08:00, so it is Late. pc2 has no card and
            // counts as Absent.
            var ds = bl.Customer_DsAttendance("cus1", day, day, null, null, null, null, null);
            Assert.Equal(new[] { "P1|Late", "P2|Absent" }, ds.Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => r["EmployeeCode"] + "|" + r["Status"]));
            Assert.Equal(new[] { "Late|1", "Absent|1" }, ds.Tables[1].Rows.Cast<System.Data.DataRow>().Select(r => r[0] + "|" + r[1]));
            // The region filter takes a comma list; "South,East" keeps only pc2, whose shop is in
            // South.
            Assert.Single(bl.Customer_DsAttendance("cus1", day, day, "South,East", null, null, null, null).Tables[0].Rows);
            Assert.Single(bl.Customer_DsAttendance("cus1", day, day, null, "A1", null, null, null).Tables[0].Rows);
            Assert.Equal("P2", bl.Customer_DsAttendance("cus1", day, day, null, null, null, null, "Absent").Tables[0].Rows[0]["EmployeeCode"]);
            // On a day with no cards, both PCs count as Absent.
            Assert.Equal("Absent|2", string.Join(";", bl.Customer_DsAttendance("cus1", day.AddDays(1), day.AddDays(1), null, null, null, null, null).Tables[1].Rows.Cast<System.Data.DataRow>().Select(r => r[0] + "|" + r[1])));

            // The month export lists only employees that have cards in that month.
            var month = bl.Customer_export_Attendance("cus1", 2025, 3, null, null, null);
            Assert.Equal("P1", month.Tables[0].Rows.Cast<System.Data.DataRow>().Single()["EmployeeCode"]);
            Assert.Equal(new object[] { "P1", "PC 1", 1L, 1L }, month.Tables[1].Rows[0].ItemArray);
            // It returns null when the month, or the month within the area, has no cards; pc2 in
            // A2 has none.
            Assert.Null(bl.Customer_export_Attendance("cus1", 2025, 4, null, null, null));
            Assert.Null(bl.Customer_export_Attendance("cus1", 2025, 3, "A2", null, null));
        }
    }
}
