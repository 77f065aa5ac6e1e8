using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>Notify and the outlet issue pages on the started site (Issue and Issuedlist as a PC, IssuedControl as admin),
    /// then the rules they rest on. Issues and photos are written into the database: no page creates them.</summary>
    public class IssuePagesTests
    {
        /// <summary>
        /// Same yyyy-MM-dd form the date fields take and the grids show.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>A supervisor under the admin and a PC under him working at a new shop; returns the PC's user name.</summary>
        internal static string NewPC(out int pcId, out int supId, out int shop)
        {
            // The supervisor is put under the admin (ParentId 1) and the PC under him. The
            // EmployeeByShop row is what lets the PC save issues for the shop.
            string sup = SignInTests.CreateUser("Sup", "secret1"), pc = SignInTests.CreateUser("PC", "secret1");
            // Region and city are set so the outlet and city lookups on IssuedControl find this
            // shop.
            shop = (int)SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, Region, City) VALUES (@p0, @p0, 1, 'Miền Trung', 'Đà Nẵng')", "SI" + Site.Uid());
            supId = Convert.ToInt32(Site.Scalar("SELECT EmployeeId FROM Employee WHERE UserName = @p0", sup));
            pcId = Convert.ToInt32(Site.Scalar("SELECT EmployeeId FROM Employee WHERE UserName = @p0", pc));
            SqlHelper.Execute("UPDATE Employee SET ParentId = 1, Deleted = 0 WHERE EmployeeId = @p0", supId);
            SqlHelper.Execute("UPDATE Employee SET ParentId = @p0, ShopId = @p1 WHERE EmployeeId = @p2", supId, shop, pcId);
            SqlHelper.Execute("INSERT INTO EmployeeByShop (EmployeeId, ShopId, ActiveDate) VALUES (@p0, @p1, '2025-01-01 00:00:00')", pcId, shop);
            return pc;
        }

        /// <summary>The rows of a grid, each as its cells' texts joined by '|'.</summary>
        internal static List<string> Cells(Site site, string grid)
        {
            return site.GridRows(grid).Select(r => string.Join("|", r.Cells)).ToList();
        }

        /// <summary>The nodes of the issue tree, each as its cells' texts joined by '|'.</summary>
        static List<string> TreeRows(Site site)
        {
            // Tags are stripped, entities decoded and cells trimmed. The "-- " depth prefix of
            // child nodes stays in the text.
            return Regex.Matches(site.Html, "<tr class=\"dxtlDataRow\"[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(r => string.Join("|", Regex.Matches(r.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                    .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", "")).Trim()))).ToList();
        }

        /// <summary>Writes a report of an issue (state 1 to 4) at an hour of today; returns its id.</summary>
        static int Report(int shop, int pc, int state, int hour, long? parent = null, string name = "Đèn hỏng")
        {
            // A null parent makes a top-level report. The IssueId column holds the state, 1 to 4.
            return (int)SqlHelper.Insert(@"INSERT INTO Issued (ParentID, ShopId, EmployeeId, ReportDate, Product, IssueName, IssueId)
                VALUES (@p0, @p1, @p2, @p3, 'Đèn', @p4, @p5)", parent, shop, pc, DateTime.Today.AddHours(hour), name, state);
        }

        [Fact]
        public void NotifyListNewEditAndDelete()
        {
            string name = "Họp " + Site.Uid();
            using (var site = Site.As("admin", "Admin@123"))
            {
                site.Get("/Pages/Notify.aspx");
                // "new" opens an empty popup whose save argument is -1, meaning insert.
                site.Post(Site.D(), "PopupCallback", "new;x");
                Assert.Contains("PerformCallback('save;-1')", site.Html);
                site.Post(Site.D("txtNotifyName", ""), "PopupCallback", "save;-1");
                Assert.Equal("Nhập tên thông báo", site.Message("cpAlert"));
                site.Post(Site.D("txtNotifyName", name, "memoContent", "Nội dung", "deDatePost", Today, "rdStatus", "1",
                    "clbRegion", "Miền Nam", "clbPosition", "PC"), "PopupCallback", "save;-1");
                Assert.Equal("Thành công", site.Message("cpAlert"));
                int id = Convert.ToInt32(Site.Scalar("SELECT Id FROM Articles WHERE ArticleName = @p0", name));

                site.Post(Site.D("fFromDate", Today, "fToDate", Today), "DataCallback", "filter");
                Assert.Contains(Cells(site, "gvNotify"), r => r.StartsWith(name + "|" + Today + "|Miền Nam|PC|Hiển thị"));
                // A from-date of tomorrow hides today's notice.
                site.Post(Site.D("fFromDate", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd")), "DataCallback", "filter");
                Assert.DoesNotContain(Cells(site, "gvNotify"), r => r.StartsWith(name));

                // Reloads the page so the edit callback starts from a clean form.
                site.Get("/Pages/Notify.aspx");
                site.Post(Site.D(), "PopupCallback", "edit;" + id);
                Assert.Contains("value=\"" + name + "\" name=\"txtNotifyName\"", site.Html);
                Assert.Contains("name=\"clbRegion\" value=\"Miền Nam\" checked", site.Html);
                Assert.Contains("name=\"clbPosition\" value=\"PC\" checked", site.Html);
                Assert.DoesNotContain("name=\"clbRegion\" value=\"Miền Bắc\" checked", site.Html);

                site.Post(Site.D(), "PopupCallback", "delete;" + id);
                Assert.Equal("Thành công", site.Message("cpAlert"));
                Assert.Equal(0L, Site.Scalar("SELECT COUNT(*) FROM Articles WHERE Id = @p0", id));
            }
        }

        [Fact]
        public void IssueFormTakesTheNextStateAndSavesOnlyForHisShop()
        {
            int pc, sup, shop;
            string user = NewPC(out pc, out sup, out shop);
            // The second report follows the first at state 2. Its form preselects the next state,
            // 3.
            int first = Report(shop, pc, 1, 8), second = Report(shop, pc, 2, 9, first);
            using (var site = Site.As(user, "secret1"))
            {
                site.Get("/Pages/Employee/Issue.aspx?Id=" + second);
                Assert.Contains("<option value=\"" + shop + "\" selected=\"selected\">", site.Html);
                Assert.Contains("<option value=\"Đèn\" selected=\"selected\">", site.Html);
                Assert.Contains("<option value=\"3\" selected=\"selected\">Chờ sửa", site.Html);
                Assert.Contains("value=\"Đèn hỏng\" name=\"txtIssueName\"", site.Html);
                Assert.Contains("btnSave", site.Html);

                site.Get("/Pages/Employee/Issue.aspx?Id=0");
                Assert.DoesNotContain("selected=\"selected\"", site.Html);
                Assert.Contains("name=\"txtIssueName\"", site.Html);
            }
            // Without the EmployeeByShop row the PC still sees the issue but gets no save button.
            SqlHelper.Execute("DELETE FROM EmployeeByShop WHERE EmployeeId = @p0", pc);
            using (var site = Site.As(user, "secret1"))
            {
                site.Get("/Pages/Employee/Issue.aspx?Id=" + second);
                Assert.DoesNotContain("btnSave", site.Html);
            }
        }

        [Fact]
        public void IssueTreeOffersTheNextStepByState()
        {
            int pc, sup, shop;
            string user = NewPC(out pc, out sup, out shop);
            int first = Report(shop, pc, 1, 8);
            // "done" is a separate top-level report at 11:00. Top-level nodes come newest first,
            // with children nested under their parent.
            int second = Report(shop, pc, 2, 9, first), third = Report(shop, pc, 3, 10, second), done = Report(shop, pc, 4, 11, null, "Kệ gãy");
            using (var site = Site.As(user, "secret1"))
            {
                site.Get("/Pages/Employee/Issuedlist.aspx");
                var rows = TreeRows(site);
                Assert.Equal(4, rows.Count);
                // A finished issue offers no next step, so its last cell is empty.
                Assert.EndsWith("|Kệ gãy|Hoàn thành|", rows[0]);
                Assert.EndsWith("|Báo hư|báo hư lần 2", rows[1]);
                Assert.StartsWith("-- ", rows[2]);
                Assert.EndsWith("|Báo hư lần 2|Chờ sữa", rows[2]);
                Assert.StartsWith("---- ", rows[3]);
                Assert.EndsWith("|Chờ sửa|báo hoàn thành", rows[3]);
            }
        }

        [Fact]
        public void IssuedControlFiltersShowsPhotosEditsDeletesAndExports()
        {
            int pc, sup, shop;
            NewPC(out pc, out sup, out shop);
            int broken = Report(shop, pc, 1, 8), done = Report(shop, pc, 4, 9, null, "Kệ gãy");
            // The photo is tied to a report by shop, employee, report date and state, not by the
            // Issued id.
            SqlHelper.Execute("INSERT INTO IssuedImage (ShopId, EmployeeId, ReportDate, IssueId, ImagePath) VALUES (@p0, @p1, @p2, 1, '/UploadFiles/Issue/p1.jpg')",
                shop, pc, DateTime.Today.AddHours(8));
            using (var site = Site.As("admin", "Admin@123"))
            {
                site.Get("/Pages/IssuedControl.aspx");
                Assert.Contains("<option value=\"" + sup + "\">", site.Html);
                // Selecting the supervisor fills the employee list with the PCs under him.
                site.Post(Site.D("cbLearder", sup.ToString()), "cbEmployee", sup.ToString());
                Assert.Contains("<option value=\"" + pc + "\">", site.Html);
                // Argument is "region;city;…", and null parts do not filter.
                site.Post(Site.D(), "cbOutlet", "Miền Trung;null;null");
                Assert.Contains("<option value=\"" + shop + "\">", site.Html);
                site.Post(Site.D(), "cbCity", "Miền Trung");
                Assert.Contains("<option value=\"Đà Nẵng\">", site.Html);

                site.Post(Site.D("cbOutlet", shop.ToString(), "fFromDate", Today, "fToDate", Today), "ASPxCallbackPanel1", "filter");
                var rows = Cells(site, "gvSale");
                // Newest first: "done" at 9:00, then "broken" at 8:00, which is row 1 below.
                Assert.Equal(2, rows.Count);
                Assert.Contains("|Kệ gãy|Hoàn thành|", rows[0]);
                site.Post(Site.D(), "gvSale", "DETAILROW|1");
                Assert.Contains("<img src='/UploadFiles/Issue/p1.jpg'", site.Html);

                site.Post(Site.D(), "gvSale", "STARTEDIT|1");
                // Editors 7 and 8 hold state and note. The update writes both to the "broken" row.
                site.Post(Site.D("gvSale$ec7$ed", "3", "gvSale$ec8$ed", "Đã gọi thợ"), "gvSale", "UPDATE");
                Assert.Equal("3|Đã gọi thợ", Site.Scalar("SELECT statusid || '|' || Note FROM Issued WHERE Id = @p0", broken));
                Assert.Contains(Cells(site, "gvSale"), r => r.EndsWith("|Chờ sửa|Đã gọi thợ"));

                site.Post(Site.D(), "ToolbarExport1", "Xlsx");
                using (var p = site.Excel())
                    Assert.Equal("Kệ gãy", p.Workbook.Worksheets[1].Cells[2, 5].Text);

                site.Get("/Pages/IssuedControl.aspx");
                site.Post(Site.D("cbOutlet", shop.ToString()), "ASPxCallbackPanel1", "filter");
                // Row 0 is the newest, "done".
                site.Post(Site.D(), "gvSale", "DELETE|0");
                Assert.Equal(0L, Site.Scalar("SELECT COUNT(*) FROM Issued WHERE Id = @p0", done));
                Assert.Single(Cells(site, "gvSale"));
                // The CSV export follows the grid after the delete.
                site.Post(Site.D(), "ToolbarExport1", "Csv");
                string csv = Encoding.UTF8.GetString(site.Response.Content.ReadAsByteArrayAsync().Result);
                Assert.Contains("Đèn hỏng", csv);
                Assert.DoesNotContain("Kệ gãy", csv);
            }
        }

        // ---- rules, on a fresh database ----

        [Fact]
        public void ArticleSaveInsertsThenKeepsWhatIsNotGiven()
        {
            LogicTierBaseTests.FreshDatabase();
            // Id -1 means insert.
            int id = ArticlesBL.Save(new Articles { Id = -1, ArticleName = "A", ArticleType = "Notify", ArticleContent = "C", DatePost = new DateTime(2025, 3, 2), StatusId = 1 }).Value;
            Assert.True(id > 0);
            Assert.Equal(id, ArticlesBL.Save(new Articles { Id = id, ImagePath = "/i.png" }));
            var a = ArticlesBL.GetList(id, "Notify").Single();
            Assert.Equal("A|C|1|/i.png", a.ArticleName + "|" + a.ArticleContent + "|" + a.StatusId + "|" + a.ImagePath);
            Assert.Equal(0, ArticlesBL.Save(new Articles { Id = id + 1, ArticleName = "B" }));
            // The type filters too, so a Notify article is not found as News.
            Assert.Empty(ArticlesBL.GetList(id, "News"));
            Assert.Single(ArticlesBL.GetList(null, "Notify", "2025-03-02", "2025-03-02"));
            // A from-date after the post date leaves nothing.
            Assert.Empty(ArticlesBL.GetList(null, "Notify", "2025-03-03"));
            Assert.Equal(1, ArticlesBL.Delete(id));
        }

        [Fact]
        public void IssuesAreSeenByTheirEmployeeAndThoseAbove()
        {
            LogicTierBaseTests.FreshDatabase();
            var bl = new EmployeeBL();
            int sup = bl.Insert(new Employee { EmployeeCode = "S1", Position = "Sup", ParentId = 1, UserName = "s1", AccountId = 1 });
            int pc = bl.Insert(new Employee { EmployeeCode = "P1", Position = "PC", ParentId = sup, UserName = "p1", AccountId = 1 });
            // P2 has no parent, so only the admin is above him.
            int other = bl.Insert(new Employee { EmployeeCode = "P2", Position = "PC", UserName = "p2", AccountId = 1 });
            int shop = (int)SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId) VALUES ('S', 'S', 1)");
            Report(shop, pc, 1, 8);
            Report(shop, other, 2, 9);
            var issued = new IssuedBL();
            // The supervisor sees his PC's report but not P2's.
            Assert.Single(issued.getIssued(null, null, null, null, "s1"));
            Assert.Empty(issued.getTree(null));
            // The admin sees both reports of the shop.
            Assert.Equal(2, issued.getIssued(null, shop, Today, Today, "admin").Count);
            Assert.Empty(issued.getIssued(null, shop, DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), null, "admin"));
            Assert.Equal(2, issued.getList("admin", null, null, "Đèn", null, null, 2).Single().IssueId);
            // The states are 1 to 4 in order.
            Assert.Equal(new[] { 1, 2, 3, 4 }, issued.getState().Select(s => s.IssueId));
        }
    }
}
