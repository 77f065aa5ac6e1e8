using System;
using System.Collections.Generic;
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
    /// <summary>The PC's competitor page and the competitor control page on the started site, then the rules they rest on.</summary>
    public class CompertitorPageTests
    {
        /// <summary>
        /// Control names as posted back by the page; the grid's editor fields are addressed under
        /// Grid.
        /// </summary>
        const string Grid = "ASPxPageControl1$gvCompertitor", Panel = "ASPxCallbackPanel1";
        /// <summary>
        /// Filters and new rows use today's date as yyyy-MM-dd text.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");


        /// <summary>
        /// The grid marks each row with data-key holding the record id. Single fails if the row is
        /// absent or repeated.
        /// </summary>
        static string Row(Site site, int id) { return site.GridRows().Single(r => r.Contains("data-key=\"" + id + "\"")); }

        /// <summary>
        /// Grid commands such as STARTEDIT| and DELETE| take the row's visible index, not its key.
        /// </summary>
        static string Index(Site site, int id) { return Regex.Match(Row(site, id), "data-visible-index=\"(\\d+)\"").Groups[1].Value; }

        /// <summary>A PC (under a Sup) assigned to a new outlet; returns { pc, shop, sup }.</summary>
        static int[] PcWithOutlet(string u)
        {
            int sup = Site.NewUser("Sup", "sup" + u);
            int pc = Site.NewUser("PC", "pc" + u, sup);
            int shop = OutletBL.InsertTem(0, 1, "A1", "SC" + u, "Shop " + u, null, null, "Hà Nội", "Miền Bắc", null, null, null, 0, 0, null, null, null, null);
            // The assignment starts 30 days ago, so the outlet is in the PC's list today.
            new EmployeeByShopBL().Insert(new EmployeeByShop { EmployeeId = pc, ShopId = shop, ActiveDate = DateTime.Today.AddDays(-30) });
            return new[] { pc, shop, sup };
        }

        /// <summary>
        /// Model and Type are filled only for Price rows. block is the BlockStatus stored with the
        /// record.
        /// </summary>
        static int Record(int pc, int shop, string product, int quantity, int block, string type = "Display")
        {
            return new CompertitorBL().Insert(new Compertitor { EmployeeId = pc, ShopId = shop, ReportDate = DateTime.Today, Brand = "LG", Product = product,
                Model = type == "Price" ? "LG-1" : null, Type = type == "Price" ? "Retail" : null, Quantity = quantity, BlockStatus = block, reporttype = type });
        }

        static Site Filter(Site site, int pc, string type)
        {
            site.Post(D("fFromDate", Today, "fToDate", Today, "cbEmployee", pc.ToString(), "radioButtonList", type), Panel, "filter");
            return site;
        }

        [Fact]
        public void PCSeesHisOutletsAndTheCompetitorBrands()
        {
            string u = Uid().ToLower();
            var ids = PcWithOutlet(u);
            using (var site = new Site())
            {
                site.SignIn("pc" + u, "pw");
                site.Get("/Pages/Employee/Compertitor.aspx");
                Assert.Matches("<select name=\"cbxOutlets\"[^>]*>\\s*<option value=\"\"></option><option value=\"" + ids[1] + "\">Shop " + u + "</option>\\s*</select>", site.Html);
                Assert.Contains("<option value=\"Samsung\">Samsung</option>", Regex.Match(site.Html, "<select name=\"ASPxPageControl1\\$cbCompetitorName2\".*?</select>", RegexOptions.Singleline).Value);
            }
        }

        [Fact]
        public void AdminFiltersConfirmsEditsAddsDeletesAndExports()
        {
            string u = Uid().ToLower();
            var ids = PcWithOutlet(u);
            // Three records at different levels: done at 1, open at -1, price at 0 as a Price row.
            int done = Record(ids[0], ids[1], "REF", 3, 1), open = Record(ids[0], ids[1], "WM", 4, -1), price = Record(ids[0], ids[1], "RC", 990, 0, "Price");
            using (var site = new Site())
            {
                site.SignIn("admin", "Admin@123");
                site.Get("/Pages/Compertitor.aspx");
                Filter(site, ids[0], "Price");
                Assert.Contains("<td>LG-1</td><td>Retail</td><td>990</td>", Assert.Single(site.GridRows()));
                Filter(site, ids[0], "Display");
                Assert.Equal(2, site.GridRows().Count);
                // The Display view has no Model column.
                Assert.DoesNotContain("<th>Model</th>", site.Html);
                // For admin, Edit shows on the row at level 1 and not on the one at -1.
                Assert.Contains(">Edit</a>", Row(site, done));
                Assert.DoesNotContain(">Edit</a>", Row(site, open));

                // The pivot's product columns come in a fixed order, so WM comes before REF
                // although REF was recorded first.
                int wm = site.Html.IndexOf("<th>WM</th>"), rf = site.Html.IndexOf("<th>REF</th>");
                Assert.True(wm > 0 && rf > wm, "the pivot's products in the order of l");

                site.Post(D(), "ASPxPageControl1$ToolbarExport1", "Xlsx");
                using (var book = site.Excel())
                    Assert.Equal(2, book.Workbook.Worksheets[1].Dimension.End.Row - 1);
                site.Get("/Pages/Compertitor.aspx");
                Filter(site, ids[0], "Display");

                site.Post(D(), Grid, "STARTEDIT|" + Index(site, done));
                Assert.Contains("<option value=\"" + ids[1] + "\" selected=\"selected\">Shop " + u + "</option>", site.Html);
                Assert.Contains("<option value=\"" + ids[0] + "\" selected=\"selected\">pc" + u + "</option>", site.Html);
                site.Post(D(Grid + "$ec10$txQuantity", "7", Grid + "$ec6$eBrand", "Sharp", Grid + "$ec4$eCbxOutlets", ids[1].ToString(),
                    Grid + "$ec5$cbeditEmployee", ids[0].ToString()), Grid, "UPDATE");
                // An admin edit stores the new values and sets BlockStatus to 2, after which Edit
                // is no longer offered.
                Assert.Equal("7|Sharp|2", Scalar("SELECT Quantity || '|' || Brand || '|' || BlockStatus FROM Compertitor WHERE CompertitorId = @p0", done));
                Assert.DoesNotContain(">Edit</a>", Row(site, done));

                site.Post(D(), Grid, "ADDNEW");
                site.Post(D(Grid + "$ec1$txtReportDate", Today, Grid + "$ec4$eCbxOutlets", ids[1].ToString(), Grid + "$ec5$cbeditEmployee", ids[0].ToString(),
                    Grid + "$ec6$eBrand", "Aqua", Grid + "$ec7$eProduct", "AP", Grid + "$ec10$txQuantity", "2"), Grid, "UPDATE");
                // A row added through the grid is stored at level 2 as Display.
                Assert.Equal("2|2|Display", Scalar("SELECT Quantity || '|' || BlockStatus || '|' || reporttype FROM Compertitor WHERE EmployeeId = @p0 AND Brand = 'Aqua' AND Product = 'AP'", ids[0]));

                Record(ids[0], ids[1], "VC", 1, 1);
                // The record added after the last filter needs a new filter before it gets a
                // visible index.
                Filter(site, ids[0], "Display");
                int gone = Convert.ToInt32(Scalar("SELECT MAX(CompertitorId) FROM Compertitor WHERE EmployeeId = @p0", ids[0]));
                site.Post(D(), Grid, "DELETE|" + Index(site, gone));
                // Delete only marks the row Deleted; it stays in the table.
                Assert.Equal(1L, Scalar("SELECT Deleted FROM Compertitor WHERE CompertitorId = @p0", gone));

                // The selected keys go in $sel; admin confirming the open row sets it to 2.
                site.Post(D(Grid + "$sel", open.ToString()), Panel, "confirm");
                Assert.Equal("Confirm data is DONE.", site.Message("cpAlert"));
                Assert.Equal(2L, Scalar("SELECT BlockStatus FROM Compertitor WHERE CompertitorId = @p0", open));
            }
        }

        [Fact]
        public void ASupMayNotConfirm()
        {
            string u = Uid().ToLower();
            var ids = PcWithOutlet(u);
            int rec = Record(ids[0], ids[1], "REF", 1, -1);
            using (var site = new Site())
            {
                site.SignIn("sup" + u, "pw");
                site.Get("/Pages/Compertitor.aspx");
                Filter(site, ids[0], "Display");
                Assert.Contains("data-key=\"" + rec + "\"", site.Html);
                site.Post(D(Grid + "$sel", rec.ToString()), Panel, "confirm");
                // A Sup's confirm is refused and the record keeps its level -1.
                Assert.Equal("Your Permission is not allowed.", site.Message("cpAlert"));
                Assert.Equal(-1L, Scalar("SELECT BlockStatus FROM Compertitor WHERE CompertitorId = @p0", rec));
            }
        }

        [Fact]
        public void ConfirmRaisesTheLevelOnlyAndListsRowsUpToTheViewersLevel()
        {
            // Its own fresh database so the counts below are exact.
            LogicTierBaseTests.FreshDatabase();
            int sup = new EmployeeBL().Insert(new Employee { EmployeeCode = "S", Position = "Sup", UserName = "sup", AccountId = 1 });
            int pc = new EmployeeBL().Insert(new Employee { EmployeeCode = "P", Position = "PC", UserName = "pc", ParentId = sup, AccountId = 1 });
            int other = new EmployeeBL().Insert(new Employee { EmployeeCode = "O", Position = "PC", UserName = "other", AccountId = 1 });
            var bl = new CompertitorBL();
            int a = Record(pc, 0, "REF", 1, -1), b = Record(pc, 0, "WM", 1, 1, "Price");
            Record(other, 0, "RC", 1, -1);
            // Confirm succeeds only when it raises the level: -1 to 0 works, 0 to 0 and 1 to 0
            // fail, and a null level fails.
            Assert.True(bl.Confirm(a, 0));
            Assert.False(bl.Confirm(a, 0));
            Assert.False(bl.Confirm(b, 0));
            Assert.False(bl.Confirm(a, null));
            Func<string, int?, int?, int> count = (user, block, type) => bl.getCompertitor(null, null, null, null, null, null, null, null, block, user, type).Count;
            // sup sees the two rows of its child pc and not those of other, which has no parent.
            // admin sees all three, and a null user sees none.
            Assert.Equal(2, count("sup", null, null));
            Assert.Equal(1, count("sup", 0, null));
            Assert.Equal(1, count("sup", null, 0));
            Assert.Equal(3, count("admin", null, null));
            Assert.Equal(0, count(null, null, null));
            Assert.Equal(1, bl.getList("pc", null, null, "Price", "LG", null, null).Count);
            // A deleted record drops out of the list.
            bl.Delete(a);
            Assert.Equal(1, count("sup", null, null));
        }

        [Fact]
        public void AnEditStoresTheDateGiven()
        {
            string u = Uid().ToLower();
            var ids = PcWithOutlet(u);
            int rec = Record(ids[0], ids[1], "REF", 3, 1);
            string day = DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd");
            using (var site = Open("/Pages/Compertitor.aspx"))
            {
                Filter(site, ids[0], "Display");
                site.Post(D(), Grid, "STARTEDIT|" + Index(site, rec));
                site.Post(D(Grid + "$ec1$txtReportDate", day, Grid + "$ec4$eCbxOutlets", ids[1].ToString(), Grid + "$ec5$cbeditEmployee", ids[0].ToString()), Grid, "UPDATE");
                // The edit stores the date typed in, two days back, not today.
                Assert.Equal(day, Scalar("SELECT date(ReportDate) FROM Compertitor WHERE CompertitorId = @p0", rec));
            }
        }

        [Fact]
        public void CommandCellsShowOnlyOnTheRowsTheUserMayStillEdit()
        {
            string u = Uid().ToLower();
            var ids = PcWithOutlet(u);
            int pcRow = Record(ids[0], ids[1], "REF", 1, -1), supRow = Record(ids[0], ids[1], "WM", 1, 0);
            using (var site = new Site())
            {
                site.SignIn("pc" + u, "pw");
                site.Get("/Pages/Compertitor.aspx");
                Filter(site, ids[0], "Display");
                // A PC gets Delete only on rows still at -1. A delete posted for a row at 0 leaves
                // it undeleted.
                Assert.Contains(">Delete</a>", Row(site, pcRow));
                Assert.DoesNotContain(">Delete</a>", Row(site, supRow));
                site.Post(D(), Grid, "DELETE|" + Index(site, supRow));
                Assert.Equal(0L, Scalar("SELECT Deleted FROM Compertitor WHERE CompertitorId = @p0", supRow));
            }
        }
    }
}
