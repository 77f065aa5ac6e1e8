using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using LogicTier.Helper;
using LogicTier.Models;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>The attendance pages on the started site: a new account with its shifts, a SUP with two PCs each at a shop
    /// today, today's checks with photos (PC 1 late, PC 2 on time and not yet out) and a CUSTOMER of the account.</summary>
    public class AttendancePageTests
    {
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        internal class Crew
        {
            public int Account, Sup, Pc1, Pc2, Shop1, Shop2;
            public long Card1, Card2;
            public string Code;
        }

        /// <summary>The crew's users are "s", "p1", "p2", "c" + Code (password "pw"); a new account unless the admin's (1, whose
        /// "Ca sáng" is 08:00-14:00 too).</summary>
        internal static Crew NewCrew(bool adminsAccount = false)
        {
            Site.UseSiteDatabase();
            // This suffix goes on every name and code, so crews from different tests don't collide
            // in the shared database.
            string u = Site.Uid();
            var c = new Crew { Code = u, Account = 1 };
            if (!adminsAccount)
            {
                c.Account = (int)SqlHelper.Insert("INSERT INTO Account (AccountName) VALUES (@p0)", "Acc " + u);
                SqlHelper.Execute("INSERT INTO TimeShift (ShiftName, FromTime, ToTime, AccountId) VALUES ('Ca sáng', '08:00', '14:00', @p0)", c.Account);
            }
            // Area is 'A' plus the shop code, e.g. "AO2" + code for Shop2. Region is North or
            // South. The customer test filters on both values.
            c.Shop1 = (int)SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, Area, Region) VALUES (@p0, @p1, @p2, 'A' || @p0, 'North')", "O1" + u, "Shop1 " + u, c.Account);
            c.Shop2 = (int)SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, Area, Region) VALUES (@p0, @p1, @p2, 'A' || @p0, 'South')", "O2" + u, "Shop2 " + u, c.Account);
            c.Sup = Person("s" + u, "Sup", null, c.Account, null);
            c.Pc1 = Person("p1" + u, "PC", c.Sup, c.Account, c.Shop1);
            c.Pc2 = Person("p2" + u, "PC", c.Sup, c.Account, c.Shop2);
            Person("c" + u, "CUSTOMER", null, c.Account, null);
            // Both assignments start five days back, so they already hold today.
            SqlHelper.Execute("INSERT INTO EmployeeByShop (EmployeeId, ShopId, ActiveDate) VALUES (@p0, @p1, date('now', '-5 days')), (@p2, @p3, date('now', '-5 days'))",
                c.Pc1, c.Shop1, c.Pc2, c.Shop2);
            // PC 1 checks in at 08:20 against the 08:00 shift start, so it is late, and checks out
            // at 14:05, so it worked 14:05 - 08:20 = 05:45. The grid shows this as "05:45:00" and
            // the export as "'05:45".
            c.Card1 = SqlHelper.Insert(@"INSERT INTO Attendance (EmployeeId, ShopId, AttendantDate, ShiftType, CheckIn, CheckOut, ImgIn, CommentIn, ImgOut)
                VALUES (@p0, @p1, @p2, 'Ca sáng', @p2 || ' 08:20:00', @p2 || ' 14:05:00', @p3, 'traffic', @p4)", c.Pc1, c.Shop1, Today, Photo(1), Photo(2));
            // PC 2 checks in at 07:55, which is on time. It has no check-out, so its start page
            // still offers the out panel.
            c.Card2 = SqlHelper.Insert(@"INSERT INTO Attendance (EmployeeId, ShopId, AttendantDate, ShiftType, CheckIn, ImgIn)
                VALUES (@p0, @p1, @p2, 'Ca sáng', @p2 || ' 07:55:00', @p3)", c.Pc2, c.Shop2, Today, Photo(3));
            return c;
        }

        static int Person(string user, string position, int? parentId, int account, int? shop)
        {
            // EmployeeCode is the upper-cased user name ("P1" + code), and EmployeeName is "N "
            // plus the user name ("N p1" + code). These are the texts the grids, exports and
            // dropdowns are checked for.
            int id = (int)SqlHelper.Insert(@"INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId, ShopId)
                VALUES (upper(@p0), 'N ' || @p0, @p1, @p2, @p0, @p3, @p4)", user, position, parentId, account, shop);
            // The password is stored through User.HashPassword, so every crew user signs in with
            // "pw".
            SqlHelper.Execute("INSERT INTO User (UserName, Password, EmployeeId) VALUES (@p0, @p1, @p2)", user, User.HashPassword("pw"), id);
            return id;
        }

        /// <summary>
        /// n tells the photos apart. The pages embed them as base64 data:image/jpeg, so they are
        /// compared in that form.
        /// </summary>
        internal static byte[] Photo(byte n) { return new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, n }; }

        /// <summary>
        /// The sign-in must redirect to the role's start page before that page is fetched.
        /// </summary>
        static Site SignIn(string user, string expectedStart)
        {
            var site = new Site();
            site.SignIn(user, "pw");
            Assert.Equal(expectedStart, site.Location);
            site.Get(expectedStart);
            Assert.Equal(HttpStatusCode.OK, site.Response.StatusCode);
            return site;
        }

        static byte[] Download(Site site, string link)
        {
            // The href can hold a file path with backslashes and HTML entities, so both are undone
            // before it is requested.
            string href = Regex.Match(site.Html, "<a id=\"" + link + "\" href=\"([^\"]+)\"").Groups[1].Value.Replace('\\', '/');
            Assert.NotEqual("", href);
            site.Get(WebUtility.HtmlDecode(href));
            Assert.Equal(HttpStatusCode.OK, site.Response.StatusCode);
            return site.Response.Content.ReadAsByteArrayAsync().Result;
        }

        static ExcelWorksheet Sheet(byte[] file, int index) { return new ExcelPackage(new MemoryStream(file)).Workbook.Worksheets[index]; }

        /// <summary>
        /// Singleline lets .*? span lines, and the lazy match stops at this select's own closing
        /// tag.
        /// </summary>
        static string Select(Site site, string name) { return Regex.Match(site.Html, "<select name=\"" + Regex.Escape(name) + "\".*?</select>", RegexOptions.Singleline).Value; }

        [Fact]
        public void SupervisorFiltersItsPcsDaysWithTheLateOneRed()
        {
            var c = NewCrew();
            using (var site = SignIn("s" + c.Code, "/Pages/Suppervisor/Attendance.aspx"))
            {
                // The from-date opens on the first of the current month.
                Assert.Contains("value=\"" + DateTime.Today.ToString("yyyy-MM-01") + "\"", site.Html);
                site.PostBack("ASPxCallbackPanel1", "filter");
                var rows = site.GridRows("grWPlan");
                // Grid keys are "attendance id|date 00:00:00". Row order is not fixed, so both
                // sides are sorted.
                Assert.Equal(new[] { c.Card1 + "|" + Today + " 00:00:00", c.Card2 + "|" + Today + " 00:00:00" }.OrderBy(k => k), rows.Select(r => r.Key).OrderBy(k => k));
                Assert.Contains(Regex.Matches(site.Html, "<tr class=\"dxgvDataRow\" style=\"color:Red;\"[^>]*data-key=\"(\\d+)").Cast<Match>(), m => m.Groups[1].Value == c.Card1.ToString());
                Assert.DoesNotMatch("style=\"color:Red;\"[^>]*data-key=\"" + c.Card2 + "\\|", site.Html);
                Assert.Contains(rows, r => r.Cells.Contains("05:45:00"));

                site.PostBack("ASPxCallbackPanel1", "filter", "cbEmployee", c.Pc2.ToString());
                Assert.Equal(c.Card2 + "|" + Today + " 00:00:00", site.GridRows("grWPlan").Single().Key);
                // Sending "" clears the PC filter. The supervisor filter alone then gives both of
                // its PCs.
                site.PostBack("ASPxCallbackPanel1", "filter", "cbEmployee", "", "cbLearder", c.Sup.ToString());
                Assert.Equal(2, site.GridRows("grWPlan").Count);

                // A from-date later than the to-date is refused before any search.
                site.PostBack("ASPxCallbackPanel1", "filter", "cbLearder", "", "fFromDate", Today, "fToDate", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
                Assert.Equal("[From date] must be less than [To date].", site.Message("cpAlert"));
                site.PostBack("ASPxCallbackPanel1", "filter", "fFromDate", "");
                Assert.Equal("Please choose Date to filter.", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void AdminEditsDeletesDuplicatesAndRephotographsAChecksThenDeletesARow()
        {
            // This uses the admin's own account 1, so the admin's Attendant page lists the crew.
            var c = NewCrew(true);
            using (var site = new Site())
            {
                site.SignIn("admin", "Admin@123");
                site.Get("/Pages/Attendant.aspx");
                site.PostBack("ASPxCallbackPanel1", "filter", "cbEmployee", c.Pc1.ToString());
                Assert.Single(site.GridRows("grWPlan"));
                // This expands the detail row. Detail item ctl00 is the check-in and ctl01 is the
                // check-out.
                site.PostBack("grWPlan", "DETAILROW|0");
                Assert.Contains(">\r\ntraffic</textarea>", site.Html);
                const string item = "grWPlan$dr$gvDetail$ctl00$";

                // Only the time is entered. The date stays the attendance day.
                site.PostBack("grWPlan", "Update;0;0", item + "txCreatedDate", "09:10", item + "txComments", "bus");
                Assert.Equal("Save success.", site.Message("cpDetail"));
                Assert.Equal(Today + " 09:10:00", Site.Scalar("SELECT CheckIn || '' FROM Attendance WHERE Id = @p0", c.Card1));
                Assert.Equal("bus", Site.Scalar("SELECT CommentIn FROM Attendance WHERE Id = @p0", c.Card1));

                site.PostFile(item + "BinaryImg", "new.jpg", Photo(9), Site.D("__EVENTARGUMENT", "UpdatePic;0;0"), "grWPlan");
                Assert.Equal("Save success.", site.Message("cpDetail"));
                Assert.Equal(Photo(9), Site.Scalar("SELECT ImgIn FROM Attendance WHERE Id = @p0", c.Card1));

                // This deletes detail item 1, the check-out, while the attendance row itself
                // stays.
                site.PostBack("grWPlan", "Delete;0;1");
                Assert.Equal("Delete success.", site.Message("cpDetail"));
                // In SQLite, NULL || '' stays NULL, so a cleared CheckOut still reads as null
                // while a set one reads as text.
                Assert.Null(Site.Scalar("SELECT CheckOut || '' FROM Attendance WHERE Id = @p0", c.Card1));
                Assert.DoesNotContain("grWPlan$dr$gvDetail$ctl01$", site.Html);

                // Duplicating the check-in fills the missing check-out with its time, 09:10.
                site.PostBack("grWPlan", "Duplicate;0;0");
                Assert.Equal("Duplicate is Done.", site.Message("cpDetail"));
                Assert.Equal(Today + " 09:10:00", Site.Scalar("SELECT CheckOut || '' FROM Attendance WHERE Id = @p0", c.Card1));
                Assert.Contains("grWPlan$dr$gvDetail$ctl01$", site.Html);

                // This deletes the whole attendance row, with both checks.
                site.PostBack("grWPlan", "DELETE|0");
                Assert.Null(Site.Scalar("SELECT Id FROM Attendance WHERE Id = @p0", c.Card1));
                Assert.Empty(site.GridRows("grWPlan"));
            }
        }

        [Fact]
        public void SupervisorExportsTheRowsToTemplatesAndDownloads()
        {
            var c = NewCrew();
            using (var site = SignIn("s" + c.Code, "/Pages/Suppervisor/Attendance.aspx"))
            {
                site.PostBack("ASPxCallbackPanel1", "filter");
                site.PostBack("ToolbarExport1", "Xlsx");
                var sheet = Sheet(Download(site, "hplexcel"), 1);
                Assert.Equal(new[] { "P1" + c.Code, "P2" + c.Code }, new[] { sheet.Cells[2, 1].Text, sheet.Cells[3, 1].Text }.OrderBy(x => x));
                // Row order in the sheet is not fixed, so the late PC 1 row is located first.
                int late = sheet.Cells[2, 1].Text == "P1" + c.Code ? 2 : 3;
                Assert.Equal(Today, sheet.Cells[late, 4].Text);
                Assert.Equal("'05:45", sheet.Cells[late, 8].Text);
                Assert.Equal(Today + " 08:20|" + Today + " 14:05", sheet.Cells[late, 6].Text + "|" + sheet.Cells[late, 7].Text);

                site.Get("/Pages/Suppervisor/Attendance.aspx");
                site.PostBack("ImageExcelCallbackPanel", "excel");
                sheet = Sheet(Download(site, "hplexcel"), 1);
                Assert.Equal("N p1" + c.Code, new[] { sheet.Cells[2, 2].Text, sheet.Cells[3, 2].Text }.Min());
                // The sheet holds only the header and the two PCs.
                Assert.Equal("", sheet.Cells[4, 1].Text);

                site.Get("/Pages/Suppervisor/Attendance.aspx");
                site.PostBack("ASPxCallbackPanel1", "filter");
                foreach (string format in new[] { "Pdf", "Rtf", "Csv" })
                {
                    // The response is the exported file itself. The page is loaded and filtered
                    // again before the next format.
                    site.PostBack("ToolbarExport1", format);
                    Assert.Contains("TimeSheet_", site.Response.Content.Headers.ContentDisposition.ToString());
                    Assert.Contains("Shop1 " + c.Code, site.Html);
                    site.Get("/Pages/Suppervisor/Attendance.aspx");
                    site.PostBack("ASPxCallbackPanel1", "filter");
                }
            }
        }

        [Fact]
        public void CustomerSeesTheDaysAttendanceWithItsSummaryAndExportsTheMonth()
        {
            var c = NewCrew();
            using (var site = SignIn("c" + c.Code.ToLower(), "/Pages/CustomerMain.aspx"))
            {
                Assert.Contains("href='/cus/pc-attendance.html'", site.Html);
                site.Get("/cus/pc-attendance.html");
                Assert.Equal(HttpStatusCode.OK, site.Response.StatusCode);
                var rows = site.GridRows("grData");
                Assert.Equal(2, rows.Count);
                Assert.Contains(rows, r => r.Cells.Contains("P1" + c.Code) && r.Cells.Contains("Late"));
                Assert.Contains(rows, r => r.Cells.Contains("P2" + c.Code) && r.Cells.Contains("On time"));
                // Summary for today: PC 1 is late and PC 2 is on time, out of two PCs.
                Assert.Contains("<tr><td>On time</td><td>1</td></tr><tr><td>Late</td><td>1</td></tr><tr><td>Total</td><td>2</td></tr>", site.Html);

                site.PostBack("aspCallbackPanel", "filter", "cbStatus", "Late");
                Assert.Equal("P1" + c.Code, site.GridRows("grData").Single().Cells[1]);
                // "AO2" + code is Shop2's Area, so only PC 2 remains.
                site.PostBack("aspCallbackPanel", "filter", "cbStatus", "", "cbArea", "AO2" + c.Code);
                Assert.Equal("P2" + c.Code, site.GridRows("grData").Single().Cells[1]);
                // North is Shop1's Region, so only PC 1 remains.
                site.PostBack("aspCallbackPanel", "filter", "cbArea", "", "hdfKey", "{\"gfk\":\"North\",\"account\":\"\",\"shopid\":\"\"}");
                Assert.Equal("P1" + c.Code, site.GridRows("grData").Single().Cells[1]);
                // Yesterday has no checks, so both PCs count as Absent and the total stays 2.
                site.PostBack("aspCallbackPanel", "filter", "hdfKey", "{\"gfk\":\"\"}", "txtDate", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
                Assert.All(site.GridRows("grData"), r => Assert.Equal("Absent", r.Cells.Last()));
                Assert.Contains("<tr><td>Total</td><td>2</td></tr>", site.Html);

                site.PostBack("aspCallbackPanel", "export|", "txtDate", Today);
                Assert.Equal("Export succsess!.", site.Message("cpAlert"));
                var book = Download(site, "hplexcel");
                Assert.Equal("PC ATTENDENCE " + DateTime.Today.Month + "/" + DateTime.Today.Year, Sheet(book, 1).Cells["A5"].Text);
                Assert.Equal(new[] { "P1" + c.Code, "P2" + c.Code }, new[] { Sheet(book, 1).Cells[8, 2].Text, Sheet(book, 1).Cells[9, 2].Text });
                // The second sheet holds a count of 1 for the crew's month.
                Assert.Equal("1", Sheet(book, 2).Cells[8, 4].Text);

                site.Get("/cus/pc-attendance.html");
                // A month with no attendance gives a message instead of a file.
                site.PostBack("aspCallbackPanel", "export|", "txtDate", "2001-02-03");
                Assert.Equal("Data not found!.", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void PcSeesItsMonthWithShiftHoursAndStatusAndExportsIt()
        {
            var c = NewCrew();
            using (var site = SignIn("p1" + c.Code.ToLower(), "/Pages/Employee/Support.aspx"))
            {
                site.Get("/Pages/PCDesktop/PCProfile.aspx");
                Assert.Contains("PCAttendance.aspx", site.Html);
                site.Get("/Pages/PCDesktop/PCAttendance.aspx");
                // Against the 08:00-14:00 shift, check-in 08:20 is late and check-out 14:05 is on
                // time.
                Assert.Equal(new[] { Today, "Shop1 " + c.Code, "Ca sáng", "08:00", "14:00", "08:20", "Late", "14:05", "On time" }, site.GridRows("ctl00_Content_gvAttendance").Single().Cells);

                site.PostBack("ctl00$Content$ImageExcelCallbackPanel", "excel");
                Assert.Equal("Export succsess!.", site.Message("cpAlert"));
                var sheet = Sheet(Download(site, "ctl00_Content_hplexcel"), 1);
                Assert.Equal("Late 08:20", sheet.Cells[4, 7].Text);
                Assert.Equal("", sheet.Cells[5, 1].Text);

                site.Get("/Pages/PCDesktop/PCAttendance.aspx");
                // A range with no attendance leaves the grid empty.
                site.PostBack("ctl00$Content$ASPxCallbackPanel1", "filter", "ctl00$Content$txFrom", "2001-01-01", "ctl00$Content$txTo", "2001-01-31");
                Assert.Empty(site.GridRows("ctl00_Content_gvAttendance"));
            }
        }

        [Fact]
        public void PcStartPageShowsTheDaysShopAndItsChecks()
        {
            var c = NewCrew();
            using (var site = SignIn("p2" + c.Code.ToLower(), "/Pages/Employee/Support.aspx"))
            {
                // PC 2's shop for today is preselected, and its check-in photo is shown.
                Assert.Contains("<option value=\"" + c.Shop2 + "\" selected=\"selected\">Shop2 " + c.Code + "</option>", site.Html);
                Assert.Contains("<span id=\"imgCheckIn\" class=\"dxBinaryImage\"><img src=\"data:image/jpeg;base64," + Convert.ToBase64String(Photo(3)), site.Html);
                // PC 2 has a check-in but no check-out, so only the out panel and its button
                // appear.
                Assert.DoesNotContain("id=\"dvPanelIn\"", site.Html);
                Assert.Contains("id=\"dvPanelOut\"", site.Html);
                Assert.Contains("name=\"btnOut\"", site.Html);
            }
            using (var site = SignIn("p1" + c.Code.ToLower(), "/Pages/Employee/Support.aspx"))
            {
                Assert.Contains("base64," + Convert.ToBase64String(Photo(1)), site.Html);
                Assert.Contains("<span id=\"imgCheckOut\" class=\"dxBinaryImage\"><img src=\"data:image/jpeg;base64," + Convert.ToBase64String(Photo(2)), site.Html);
                // PC 1 has both checks, so no out panel is offered.
                Assert.DoesNotContain("id=\"dvPanelOut\"", site.Html);
            }
            // PC 3 has no shop and no checks, so only the check-in button shows.
            Person("p3" + c.Code.ToLower(), "PC", c.Sup, c.Account, null);
            using (var site = SignIn("p3" + c.Code.ToLower(), "/Pages/Employee/Support.aspx"))
            {
                Assert.DoesNotContain("id=\"dvPanelOut\"", site.Html);
                Assert.Contains("name=\"btnIn\"", site.Html);
                Assert.DoesNotContain("id=\"imgCheckIn\"", site.Html);
            }
        }

        [Fact]
        public void DashboardFiltersOpenOnThisMonthAndCascade()
        {
            var c = NewCrew(true);
            using (var site = new Site())
            {
                site.SignIn("admin", "Admin@123");
                site.Get("/Pages/Dashboard.aspx");
                var fields = site.Fields();
                Assert.Equal(DateTime.Today.ToString("yyyy-MM-01"), fields["fFromDate"]);
                // The to-date is the first of next month less one day, i.e. the month's last day,
                // e.g. the 30th in a 30-day month.
                Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd"), fields["fToDate"]);
                Assert.Contains("<option value=\"1\" selected=\"selected\">1</option>", Select(site, "ddlWeek"));
                Assert.Contains("<option value=\"" + DateTime.Today.Month + "\" selected=\"selected\">", Select(site, "ddlMonth"));
                Assert.Contains("<option value=\"" + DateTime.Today.Year + "\" selected=\"selected\">", Select(site, "ddlYear"));
                Assert.Contains(">N s" + c.Code + "</option>", Select(site, "cbLearder"));

                // Choosing a region narrows the city list to that region's cities.
                site.PostBack("cbCity", "Miền Nam");
                Assert.Contains("Cần Thơ", Select(site, "cbCity"));
                Assert.DoesNotContain("Hà Nội", WebUtility.HtmlDecode(Select(site, "cbCity")));

                // Only the supervisor's two PCs are listed.
                site.PostBack("cbEmployee", c.Sup.ToString());
                Assert.Equal(2, Regex.Matches(Select(site, "cbEmployee"), "<option value=\"\\d+\"").Count);
                // "null" drops the supervisor filter, so PCs of every supervisor are listed again.
                site.PostBack("cbEmployee", "null");
                Assert.Contains(">N p1" + c.Code + "</option>", Select(site, "cbEmployee"));
                Assert.True(Regex.Matches(Select(site, "cbEmployee"), "<option value=\"\\d+\"").Count > 2);
                Assert.Null(site.Message("error"));
            }
        }

        [Fact]
        public void MonthlyAttendanceOnTheDashboardOffersTheYearsAndMonthsWithTheCurrentOnesSelected()
        {
            using (var site = new Site())
            {
                site.SignIn("admin", "Admin@123");
                site.Get("/Pages/ReportDashboard.aspx");
                string years = Select(site, "MonthlyAttendance$cbYear"), months = Select(site, "MonthlyAttendance$cbMonth");
                var values = Regex.Matches(years, "<option value=\"(\\d+)\"").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value));
                // Range(2017, Year - 2015) yields Year - 2015 values, so the list runs from 2017
                // to one year past the current one.
                Assert.Equal(Enumerable.Range(2017, DateTime.Today.Year - 2015), values);
                Assert.Contains("<option value=\"" + DateTime.Today.Year + "\" selected=\"selected\">", years);
                Assert.Equal(12, Regex.Matches(months, "<option value=\"\\d+\"").Count);
                Assert.Contains("<option value=\"" + DateTime.Today.Month + "\" selected=\"selected\">", months);
                Assert.Contains("/Handler/MonthlyAttendanceHandler.ashx", site.Html);
            }
        }
    }
}
