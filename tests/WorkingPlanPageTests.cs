using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using OfficeOpenXml;
using Xunit;
using static Tests.Site;

namespace Tests
{
    /// <summary>The timesheet, the working plan with its change requests and approvals, and the customer's PC list on the started site.</summary>
    public class WorkingPlanPageTests
    {
        /// <summary>
        /// The invariant culture keeps the yyyy-MM-dd form whatever culture the test runs under.
        /// </summary>
        static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>An employee of the site's database with a sign-in (user name = code in lower case, password "pw").</summary>
        internal static int Employee(string code, string position, int? parentId, int accountId = 1, string email = null, long? shopId = null)
        {
            // The rows must land in the database the started site reads, not a test-only one.
            Site.UseSiteDatabase();
            int id = (int)SqlHelper.Insert(@"INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId, Email, ShopId)
                VALUES (@p0, @p1, @p2, @p3, lower(@p0), @p4, @p5, @p6)", code, "NV " + code, position, parentId, accountId, email, shopId);
            // The user row with the hash of "pw" is what Open signs in with.
            SqlHelper.Execute("INSERT INTO User (UserName, Password, EmployeeId) VALUES (lower(@p0), @p1, @p2)", code, User.HashPassword("pw"), id);
            return id;
        }

        static void Plan(int employeeId, string day, string shift) =>
            SqlHelper.Execute("INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p0, @p1, @p2)", employeeId, day, shift);

        internal static Site Open(string code, string page)
        {
            // The sign-in name is the lower-cased code, matching the user row Employee writes.
            return Site.Open(page, code.ToLower(), "pw");
        }

        /// <summary>
        /// Single fails if no mail or several mails hold the text, so each test puts its own u into
        /// what it searches for.
        /// </summary>
        static string Mail(string text) =>
            Directory.GetFiles(Path.Combine(Site.Root, "src", "App_Data", "Mail"), "*.eml").Select(File.ReadAllText).Single(m => m.Contains(text));

        [Fact]
        public void TimeSheetShowsTheOwnCardsOfTheRange()
        {
            // The site database is shared across tests, so codes carry u to stay apart from other
            // tests' rows.
            string u = Uid(); int pc = Employee("P" + u, "PC", 1), other = Employee("Q" + u, "PC", 1);
            // Only the first card is the PC's own and inside March. The April card and the other
            // PC's card must not show.
            SqlHelper.Execute(@"INSERT INTO Attendance (EmployeeId, AttendantDate, ShiftType, CheckIn) VALUES
                (@p0, '2025-03-03', 'Ca sáng', '2025-03-03 08:01:00'), (@p0, '2025-04-01', 'Ca sáng', NULL), (@p1, '2025-03-04', 'Ca chiều', NULL)", pc, other);
            using (var site = Open("P" + u, "/Pages/Employee/EmployeeTimeSheet.aspx"))
            {
                site.Post(D("fFromDate", "2025-03-01", "fToDate", "2025-03-31"), "ASPxCallbackPanel1", "filter");
                var cards = Regex.Matches(site.Html, "class=\"dxcvCard\"(.*?)</div></div>", RegexOptions.Singleline);
                Assert.Single(cards);
                Assert.Contains("2025-03-03 08:01", cards[0].Value);
                Assert.Contains("NV P" + u, cards[0].Value);
                // A start after the end is refused before any search.
                site.Post(D("fFromDate", "2025-04-01", "fToDate", "2025-03-31"), "ASPxCallbackPanel1", "filter");
                Assert.Equal("[Từ ngày] phải nhỏ hơn [Đến ngày].", site.Message("cpAlert"));
                // The 30th of February is not a date, so it gets the format message, not the range
                // message.
                site.Post(D("fFromDate", "2025-02-30"), "ASPxCallbackPanel1", "filter");
                Assert.Equal("Ngày không đúng định dạng! [vd: 2017-01-01].", site.Message("cpAlert"));
                site.Post(D("fFromDate", ""), "ASPxCallbackPanel1", "filter");
                Assert.Equal("Bạn chưa chọn Ngày.", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void RegisterPlanRequestsAChangeAndMailsTheApprovers()
        {
            // The supervisor's e-mail heads the To line of the request mail.
            string u = Uid(); int sup = Employee("S" + u, "Sup", 1, 1, "s" + u.ToLower() + "@company.example"), pc = Employee("P" + u, "PC", sup);
            Plan(pc, Day(1), "Ca sáng"); Plan(pc, Day(2), "Ca chiều");
            using (var site = Open("P" + u, "/Pages/Employee/RegisterPlan.aspx"))
            {
                site.Post(D("txFromDate", Day(0), "txToDate", Day(7)), "ASPxCallbackPanel1", "filter");
                Assert.Equal(2, site.GridRows().Count);
                Assert.Contains("Ca chiều", site.GridRows()[1]);
                // The edit callback argument is taken from the first row's link, as the page
                // itself would send it.
                string edit = Regex.Match(site.GridRows()[0], "cp2.PerformCallback\\('(edit;[^']*)'\\)").Groups[1].Value;
                site.Post(D(), "ASPxCallbackPanel2", edit);
                string shifts = Regex.Match(site.Html, "<select name=\"cbShift\".*?</select>", RegexOptions.Singleline).Value;
                Assert.Contains(">Off<", shifts);
                // The shift's value is its id in the list, read from the page rather than assumed.
                string evening = Regex.Match(shifts, "value=\"(\\d+)\">Ca chiều<").Groups[1].Value;
                string save = Regex.Match(site.Html, "cp2.PerformCallback\\('(save;[^']*)'\\)").Groups[1].Value;
                // Saving without a new shift is refused with a message, and nothing is stored.
                site.Post(D("txreason", "Bận"), "ASPxCallbackPanel2", save);
                Assert.Equal("Bạn chưa chọn ca đổi!", site.Message("cpAlert"));
                site.Post(D("cbShift", evening, "txreason", "Bận"), "ASPxCallbackPanel2", save);
                Assert.Equal("Đổi ca thành công", site.Message("cpAlert"));
                Site.UseSiteDatabase();
                var request = SqlHelper.First<EditWorkPlan>("SELECT * FROM EditWorkPlan WHERE EmployeeId = @p0", pc);
                Assert.Equal("Ca chiều|Bận|" + Day(1), request.ShiftType + "|" + request.Comment + "|" + request.WorkingDate.Value.ToString("yyyy-MM-dd"));
                // The stored request key is ten characters long and is what the approve and reject
                // links carry.
                Assert.Equal(10, request.BlockStatus.Length);
                string mail = Mail(request.BlockStatus);
                // The mail goes to the supervisor first, then to the fixed approvers.
                Assert.Contains("To: s" + u.ToLower() + "@company.example, approver.one@company.example, approver.two@company.example", mail);
                Assert.Contains("Cc: hr.one@company.example, hr.two@company.example", mail);
                // The link ending in /1 approves; the one ending in /0 rejects.
                Assert.Contains("chuyen-ca/" + request.BlockStatus + "/1", mail);
                Assert.Contains("chuyen-ca/" + request.BlockStatus + "/0", mail);

                // the grid's edit row: a request without key, mailed to HR
                site.Post(D(), "gvTimeSheet", "STARTEDIT|1");
                // The grid's edit row enforces the same rule: no shift, no request.
                site.Post(D("gvTimeSheet$ec7$cbNewShift", "", "gvTimeSheet$ec7$txComments", "Ốm"), "gvTimeSheet", "UPDATE");
                Assert.Equal("Bạn chưa chọn ca đổi!", site.Message("cpAlert"));
                site.Post(D(), "gvTimeSheet", "STARTEDIT|1");
                site.Post(D("gvTimeSheet$ec7$cbNewShift", "Off", "gvTimeSheet$ec7$txComments", "Ốm " + u), "gvTimeSheet", "UPDATE");
                Assert.Contains(">Off<", site.GridRows()[1]);
                // A request from the grid is stored without a key, so it has no approval link.
                Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM EditWorkPlan WHERE EmployeeId = @p0 AND ShiftType = 'Off' AND BlockStatus IS NULL", pc));
                // That request mails only the HR list, not the supervisor.
                Assert.Contains("To: hr.two@company.example, hr.three@company.example", Mail("Ốm " + u));
            }
        }

        [Fact]
        public void RegisterPlanKeepsNameAndReasonAsTextAndFilesOnlyTheOwnPlan()
        {
            string u = Uid(); int pc = Employee("P" + u, "PC", 1), other = Employee("Q" + u, "PC", 1);
            // An apostrophe and a tag in the name test that it passes through as text.
            SqlHelper.Execute("UPDATE Employee SET EmployeeName = @p0 WHERE EmployeeId = @p1", "O'Ha <b>" + u, pc);
            Plan(pc, Day(1), "Ca sáng"); Plan(pc, Day(2), "Ca sáng"); Plan(other, Day(1), "Ca sáng");
            // The callback argument is read back as the browser would send it, with HTML and
            // script escapes undone.
            Func<string, string, string> call = (html, verb) => Regex.Unescape(System.Net.WebUtility.HtmlDecode(Regex.Match(html, "cp2.PerformCallback\\('(" + verb + ";[^']*)'\\)").Groups[1].Value));
            using (var site = Open("P" + u, "/Pages/Employee/RegisterPlan.aspx"))
            {
                site.Post(D("txFromDate", Day(0), "txToDate", Day(7)), "ASPxCallbackPanel1", "filter");
                string edit = call(site.GridRows()[0], "edit");
                // The argument carries the raw id, name, day and shift, separated by semicolons.
                Assert.Equal("edit;" + pc + ";O'Ha <b>" + u + ";" + Day(1) + ";Ca sáng", edit);
                site.Post(D(), "ASPxCallbackPanel2", edit);
                Assert.Equal("save" + edit.Substring(4), call(site.Html, "save"));
                string evening = Regex.Match(site.Html, "value=\"(\\d+)\">Ca chiều<").Groups[1].Value;
                // A save naming another employee's plan must store nothing for that employee.
                site.Post(D("cbShift", evening, "txreason", "<b>Bận"), "ASPxCallbackPanel2", "save;" + other + ";x;" + Day(1) + ";Ca sáng");
                Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM EditWorkPlan WHERE EmployeeId = @p0", other));
                site.Post(D("cbShift", evening, "txreason", "<b>Bận"), "ASPxCallbackPanel2", "save" + edit.Substring(4));
                Assert.Equal("Đổi ca thành công", site.Message("cpAlert"));
                string key = (string)Scalar("SELECT BlockStatus FROM EditWorkPlan WHERE EmployeeId = @p0", pc);
                // In the mail, the name and reason are encoded, so the tag shows as text.
                Assert.Contains(">O&#39;Ha &lt;b&gt;" + u + "<", Mail(key));
                Assert.Contains(">&lt;b&gt;Bận<", Mail(key));

                site.Post(D(), "gvTimeSheet", "STARTEDIT|1");
                site.Post(D("gvTimeSheet$ec7$cbNewShift", "Off", "gvTimeSheet$ec7$txComments", "<b>Ốm " + u), "gvTimeSheet", "UPDATE");
                Assert.Contains("<p>Tên NV: O&#39;Ha &lt;b&gt;" + u + "</p>", Mail("Ốm " + u));
                Assert.Contains("<p>Lý do: &lt;b&gt;Ốm " + u + "</p>", Mail("Ốm " + u));

                // The approval page encodes the same fields as the mail.
                site.Get("/chuyen-ca/" + key + "/1");
                Assert.Contains(">O&#39;Ha &lt;b&gt;" + u + "<", site.Html);
                Assert.Contains(">&lt;b&gt;Bận<", site.Html);
            }
        }

        [Fact]
        public void ConfirmWPApprovesOnceAndRejectsWithoutSignIn()
        {
            string u = Uid(); int pc = Employee("P" + u, "PC", 1);
            Plan(pc, "2025-05-01", "Ca sáng"); Plan(pc, "2025-05-02", "Ca sáng");
            // Requests inserted directly, with keys of their own, so the links can be called
            // without a request page.
            new EditWorkPlanBL().Insert(new EditWorkPlan { EmployeeId = pc, WorkingDate = new DateTime(2025, 5, 1), ShiftType = "Cả ngày", Comment = "Đổi " + u, BlockStatus = "A" + u });
            new EditWorkPlanBL().Insert(new EditWorkPlan { EmployeeId = pc, WorkingDate = new DateTime(2025, 5, 2), ShiftType = "Off", Comment = "Nghỉ", BlockStatus = "R" + u });
            // No sign-in: the mailed links must work for approvers who are not logged in.
            using (var site = new Site())
            {
                site.Get("/chuyen-ca/A" + u + "/1");
                string text = System.Net.WebUtility.HtmlDecode(Regex.Replace(site.Html, "<[^>]+>", " "));
                // The page shows the day as dd/MM/yyyy and both shifts with their hours.
                foreach (string part in new[] { "P" + u, "NV P" + u, "01/05/2025", "Ca sáng(08:00-14:00)", "Cả ngày(08:00-22:00)", "Đổi " + u, "DUYỆT" })
                    Assert.Contains(part, text);
                // Approving writes the requested shift into the plan.
                Assert.Equal("Cả ngày", Scalar("SELECT ShiftType FROM WorkingPlan WHERE EmployeeId = @p0 AND WorkingDate = '2025-05-01'", pc));
                const string error = "LỖI. YÊU CẦU ĐÃ ĐƯỢC DUYỆT HOẶC LIÊN KẾT KHÔNG TỒN TẠI";
                // A key serves once; a second approval gets the error.
                site.Get("/chuyen-ca/A" + u + "/1");
                Assert.Contains(error, site.Html);
                site.Get("/chuyen-ca/NOKEY" + u + "/1");
                Assert.Contains(error, site.Html);
                // Rejecting removes the request and leaves the plan's shift as it was.
                site.Get("/chuyen-ca/R" + u + "/0");
                Assert.Contains("KHÔNG DUYỆT", site.Html);
                Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM EditWorkPlan WHERE EmployeeId = @p0 AND WorkingDate = '2025-05-02'", pc));
                Assert.Equal("Ca sáng", Scalar("SELECT ShiftType FROM WorkingPlan WHERE EmployeeId = @p0 AND WorkingDate = '2025-05-02'", pc));
            }
        }

        [Fact]
        public void EditWorkPlanControlConfirmsDeletesAndExportsTheSupsRequests()
        {
            string u = Uid(); int sup = Employee("S" + u, "Sup", 1), pc = Employee("P" + u, "PC", sup), stranger = Employee("X" + u, "PC", 1);
            Plan(pc, "2025-06-02", "Ca sáng");
            // The stranger's request is outside the supervisor's team and must not be listed.
            foreach (var r in new[] { Tuple.Create(pc, 2, "Ca chiều"), Tuple.Create(pc, 3, "Off"), Tuple.Create(pc, 4, "Off"), Tuple.Create(stranger, 2, "Off") })
                new EditWorkPlanBL().Insert(new EditWorkPlan { EmployeeId = r.Item1, WorkingDate = new DateTime(2025, 6, r.Item2), ShiftType = r.Item3, Comment = "c", BlockStatus = "K" + Uid() });
            new WorkingPlanBL().EditTimeSheet(new WorkingPlan { EmployeeId = pc, WorkingDate = new DateTime(2025, 6, 4), ShiftType = "Off", confirmBy = 1 }); // by the admin, whom the SUP does not see
            using (var site = Open("S" + u, "/Pages/EditWorkPlanControl.aspx"))
            {
                // A supervisor cannot pick another leader.
                Assert.Contains("name=\"cbLearder\" disabled=\"disabled\"", site.Html);
                site.Post(D("fFromDate", "2025/06/40"), "ASPxCallbackPanel1", "filter");
                Assert.Equal("Ngày không đúng định dạng! [vd: 2017-01-01].", site.Message("cpAlert"));
                site.Post(D("fFromDate", "2025-06-01", "fToDate", "2025-06-30"), "ASPxCallbackPanel1", "filter");
                var rows = site.GridRows();
                // Only the PC's three requests show, latest day first, so the 2nd is the last row.
                Assert.Equal(3, rows.Count);
                Assert.Contains("data-key=\"" + pc + "|2025-06-02 00:00:00|Ca chiều\"", rows[2]);
                // The argument is the row's index. Confirming the third row writes its shift into
                // the plan.
                site.Post(D(), "ASPxCallbackPanel1", "2");
                Assert.Equal("Ca chiều", Scalar("SELECT ShiftType FROM WorkingPlan WHERE EmployeeId = @p0 AND WorkingDate = '2025-06-02'", pc));
                Assert.Matches(">NV S" + u + "<.*>Confirm<", site.GridRows()[2]);
                // The admin's confirmation shows an empty confirmer, since the supervisor does not
                // see the admin.
                Assert.Contains("<td></td><td>Confirm</td>", site.GridRows()[0]);
                // Deleting row 1, the 3rd, removes its request from the table.
                site.Post(D(), "gvEditWPlan", "DELETE|1");
                Assert.Equal(2, site.GridRows().Count);
                Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM EditWorkPlan WHERE EmployeeId = @p0 AND WorkingDate = '2025-06-03'", pc));

                site.Post(D(), "ToolbarExport1", "Xlsx");
                var ws = site.Excel().Workbook.Worksheets[1];
                // The export keeps the grid's confirmer and status columns.
                Assert.Equal("NV S" + u + "|Confirm", ws.Cells[3, 7].Text + "|" + ws.Cells[3, 8].Text);
                site.Post(D(), "ToolbarExport1", "Csv");
                Assert.Contains("Ca chiều,c,NV S" + u + ",Confirm", site.Html);
                site.Post(D(), "ToolbarExport1", "Pdf");
                Assert.StartsWith("%PDF", site.Html);
            }
        }

        [Fact]
        public void PCListShowsTheWeekAndExportsTheMonth()
        {
            string u = Uid();
            Site.UseSiteDatabase();
            long shop = SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, Area, Region, Latitude, Longitude) VALUES (@p0, @p0, 1, @p1, 'R', 10.5, 106.25)", "C" + u, "A" + u);
            int pc = Employee("P" + u, "PC", 1, 1, null, shop);
            // The customer shares account 1 with the PC, which is what puts the PC on the list.
            Employee("U" + u, "CUSTOMER", null);
            TermInfo week = new TermInfoBL().getWeek()[0];
            // Monday has a shift and Tuesday is Off. The rest of the week has no plan.
            Plan(pc, week.FromDate.Value.ToString("yyyy-MM-dd"), "Ca sáng"); Plan(pc, week.FromDate.Value.AddDays(1).ToString("yyyy-MM-dd"), "Off");
            using (var site = Open("U" + u, "/Pages/PC_PCList.aspx"))
            {
                // The current week is selected when the page opens.
                Assert.Contains("selected=\"selected\">" + week.IdSelected + "<", site.Html);
                string row = site.GridRows().Single(r => r.Contains(">NV P" + u + "<"));
                Assert.Matches("<td>NV P" + u + "</td><td>1</td><td>0</td>(<td>0</td>){5}<td>1</td><td>1</td><td>0</td>", row);
                Assert.Contains("class=\"dxgvFooter\"", site.Html);
                string pivot = System.Net.WebUtility.HtmlDecode(Regex.Match(site.Html, "<tr class=\"dxpgRow\"><td>NV P" + u + "</td>.*?</tr>").Value);
                // Off is shown as "off" on red.
                Assert.StartsWith("<tr class=\"dxpgRow\"><td>NV P" + u + "</td><td>Ca sáng</td><td style=\"background-color:Red;color:White;\">off</td>", pivot);
                // Filtering by this test's area leaves only its PC.
                site.Post(D("cbArea", "A" + u), "aspCallbackPanel", "filter");
                Assert.Single(site.GridRows());

                site.Post(D("cbArea", "A" + u), "aspCallbackPanel", "Export|");
                Assert.Equal("Export succsess!.", site.Message("cpAlert"));
                // The link may come with backslashes, so they are turned into URL slashes.
                string link = Regex.Match(site.Html, "id=\"hplexcel\" href=\"([^\"]+)\"").Groups[1].Value.Replace('\\', '/');
                site.Get(link);
                using (var package = site.Excel())
                {
                    var list = package.Workbook.Worksheets[1];
                    Assert.Equal("P" + u + "|C" + u + "|1", list.Cells[8, 1].Text + "|" + list.Cells[8, 4].Text + "|" + list.Cells[8, 7].Text);
                    // The map link is built from the shop's latitude and longitude.
                    Assert.Equal("HYPERLINK(\"http://maps.google.com/?q=10.5,106.25\",\"View Map\")", list.Cells[8, 10].Formula);
                    var plan = package.Workbook.Worksheets[2];
                    // Day d of the month sits in column 9 + d of the plan sheet. For example, the
                    // 5th is in column 14.
                    Assert.Equal(week.FromDate.Value.ToString("ddd", CultureInfo.InvariantCulture), plan.Cells[9, 9 + week.FromDate.Value.Day].Text);
                    Assert.Equal("P" + u + "|Ca sáng", plan.Cells[10, 1].Text + "|" + plan.Cells[10, 9 + week.FromDate.Value.Day].Text);
                    // Column 10, the 1st, is unplanned and reads off, unless Monday is the 1st.
                    // Then column 11, the Off Tuesday, is checked.
                    Assert.Equal("off", plan.Cells[10, week.FromDate.Value.Day == 1 ? 11 : 10].Text);
                }
            }
            long account = SqlHelper.Insert("INSERT INTO Account (AccountName) VALUES (@p0)", "N" + u);
            // A customer of an account with no PCs gets a message instead of a file.
            Employee("V" + u, "CUSTOMER", null, (int)account);
            using (var site = Open("V" + u, "/Pages/PC_PCList.aspx"))
            {
                site.Post(D(), "aspCallbackPanel", "Export|");
                Assert.Equal("Data not found!.", site.Message("cpAlert"));
            }
        }
    }
}
