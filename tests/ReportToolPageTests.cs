using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using OfficeOpenXml;
using Xunit;
using static Tests.Site;

namespace Tests
{
    /// <summary>ReportTool's login report on the started site, then the login counts on a fresh database.</summary>
    public class ReportToolPageTests
    {
        [Fact]
        public void ExportsTheMonthsLoginCountsAndAnEmployeeRowFromRowNine()
        {
            string u = Uid();
            // The year falls between 2100 and 9099, so these check-ins are unlikely to share a
            // month with other data in the site's database.
            int year = 2100 + new Random().Next(7000), a = NewUser("PC", "la" + u), b = NewUser("PC", "lb" + u);
            // User a checks in on two distinct May days, one of them twice, and user b once in May
            // and once in June.
            SqlHelper.Execute(@"INSERT INTO Attendance (EmployeeId, AttendantDate) VALUES (@p0, @p2 || '-05-02'), (@p0, @p2 || '-05-03'), (@p0, @p2 || '-05-03'),
                (@p1, @p2 || '-05-20'), (@p1, @p2 || '-06-01')", a, b, year.ToString());
            // Every current employee without a May check-in is counted as "Không chấm công", so
            // the expected count is this total less the two users.
            int employees = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Employee WHERE Deleted = 0"));
            using (var site = As("admin", "Admin@123"))
            {
                site.Get("/Pages/ReportTool.aspx");
                // The month list defaults to the month before the current one.
                Assert.Equal((DateTime.Now.Month - 1).ToString(), site.Options("cbMonth", true).Single());
                Assert.Equal(DateTime.Now.Year.ToString(), site.Options("cbYear", true).Single());
                Assert.Equal("LoginReport", site.Options("cbReport", true).Single());

                site.PostBack("aspxExport", "Export;LoginReport;5;" + year);
                string href = Regex.Match(site.Html, "<a id=\"hpl\" href=\"([^\"]+)\">Download</a>").Groups[1].Value;
                // The link comes back with backslashes, so it is compared and fetched with forward
                // slashes.
                Assert.Equal("/Uploads/1/templateSystemLogin.xlsx", href.Replace('\\', '/'));
                site.Get(href.Replace('\\', '/'));
                using (var book = site.Excel())
                {
                    var ws = book.Workbook.Worksheets["Report"];
                    Assert.Equal(5, Convert.ToInt32(ws.Cells[3, 3].Value));
                    Assert.Equal(new object[] { "Có chấm công", 2d, "Không chấm công", (double)(employees - 2) },
                        new[] { ws.Cells[4, 2].Value, ws.Cells[4, 3].Value, ws.Cells[5, 2].Value, ws.Cells[5, 3].Value });
                    Assert.Equal("SUM(C4,C5)", ws.Cells[6, 3].Formula.TrimStart('='));
                    // Detail rows start at row 9. User a counts 2 because the repeated day counts
                    // once, and user b counts 1 because the June check-in falls outside May.
                    Assert.Equal(new object[] { "la" + u, "la" + u, "PC", 2d, "lb" + u, 1d },
                        new[] { ws.Cells[9, 2].Value, ws.Cells[9, 3].Value, ws.Cells[9, 4].Value, ws.Cells[9, 5].Value, ws.Cells[10, 2].Value, ws.Cells[10, 5].Value });
                }

                // For the same year, July has no check-ins, and the export offers no download
                // link.
                site.Get("/Pages/ReportTool.aspx");
                site.PostBack("aspxExport", "Export;LoginReport;7;" + year);
                Assert.DoesNotContain("Download", site.Html);
            }
        }

        [Fact]
        public void LoginCountsTakeTheMonthsCheckInsOfTheCurrentEmployees()
        {
            LogicTierBaseTests.FreshDatabase();
            // Employee 4 is deleted, and the check-in of employee 3 on March 31 falls outside
            // April. Rows with a NULL CheckIn still count.
            SqlHelper.Execute(@"INSERT INTO Employee (EmployeeId, EmployeeCode, EmployeeName, Position, Deleted) VALUES
                    (2, 'P2', 'Two', 'PC', 0), (3, 'P3', 'Three', 'Sup', 0), (4, 'P4', 'Gone', 'PC', 1);
                INSERT INTO Attendance (EmployeeId, AttendantDate, CheckIn) VALUES (3, '2030-04-01', '2030-04-01 08:00:00'), (2, '2030-04-30', NULL),
                    (2, '2030-04-02', NULL), (4, '2030-04-02', NULL), (3, '2030-03-31', NULL)");
            var bl = new AttendanceBL();
            Func<DataTable, object[][]> rows = t => t.Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray();
            // The "Không chấm công" count of 1 implies one current employee besides 2 and 3 comes
            // with the fresh database.
            Assert.Equal(new[] { new object[] { "Có chấm công", 2L }, new object[] { "Không chấm công", 1L } }, rows(bl.GetSummaryLoginSystem(4, 2030)));
            Assert.Equal(new[] { new object[] { "P2", "Two", "PC", 2L }, new object[] { "P3", "Three", "Sup", 1L } }, rows(bl.GetDetailLoginSystem(4, 2030)));
            // Nobody checks in during May, so all three current employees land in "Không chấm
            // công".
            Assert.Equal(new object[] { "Không chấm công", 3L }, rows(bl.GetSummaryLoginSystem(5, 2030))[1]);
            // The detail lists only employees who have check-ins in the month.
            Assert.Empty(bl.GetDetailLoginSystem(5, 2030).Rows);
        }
    }
}
