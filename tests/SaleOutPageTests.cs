using System;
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
    /// <summary>The sell-out pages on the started site: a SUP with a PC of account 1, an outlet the PC is assigned to,
    /// two models of one product and the PC's incentive target of this month.</summary>
    public class SaleOutPageTests
    {
        const string Panel = "ASPxCallbackPanel1", Grid = "gvSale", BadDate = "Ngày không đúng định dạng! [vd: 2017-01-01].";
        /// <summary>
        /// The grid shows dates in this yyyy-MM-dd form.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        internal class Team
        {
            public int Sup, Pc, Shop, Model1, Model2;
            public string Code, PcCode, ShopCode, Product;
        }

        /// <summary>A new team in the site's database; its users are "s" + Code and "p" + Code (password "pw").</summary>
        internal static Team NewTeam()
        {
            // Teams live in the shared site database, so every code carries a fresh random suffix
            // to stay apart from other tests.
            Site.UseSiteDatabase();
            string u = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            var t = new Team { Code = u, PcCode = "P" + u, ShopCode = "C" + u, Product = "Pr" + u };
            var bl = new EmployeeBL();
            t.Sup = bl.Insert(new Employee { EmployeeCode = "S" + u, EmployeeName = "Sup " + u, Position = "Sup", ParentId = 1, AccountId = 1 });
            t.Pc = bl.Insert(new Employee { EmployeeCode = t.PcCode, EmployeeName = "PC " + u, Position = "PC", ParentId = t.Sup, AccountId = 1 });
            new UserBL().Insert(new User { UserName = "s" + u, Password = User.HashPassword("pw"), EmployeeId = t.Sup });
            new UserBL().Insert(new User { UserName = "p" + u, Password = User.HashPassword("pw"), EmployeeId = t.Pc });
            t.Shop = OutletBL.InsertTem(0, 1, null, t.ShopCode, "Shop " + u, null, null, "Hà Nội", "Miền Bắc", null, null, null, 0, 0, null, null, null, null);
            // The assignment date lies in the past, so the outlet is offered on today's date.
            new EmployeeByShopBL().Insert(new EmployeeByShop { EmployeeId = t.Pc, ShopId = t.Shop, ActiveDate = new DateTime(2025, 1, 1) });
            t.Model1 = new ProductsBL().Insert(new Products { Product = t.Product, Model = "M1" + u, Range = "R1", Capacity = "55", Type = "LED" });
            t.Model2 = new ProductsBL().Insert(new Products { Product = t.Product, Model = "M2" + u, Range = "R2", Capacity = "43", Type = "LED" });
            // The target covers range R1 from the month's first day. The performance test measures
            // its rate against this 1,000,000.
            SqlHelper.Execute("INSERT INTO TargetForincentive (EmployeeId, ActiveDate, targetamount, Range) VALUES (@p0, @p1, 1000000, 'R1')",
                t.Pc, DateTime.Today.ToString("yyyy-MM-01"));
            return t;
        }

        /// <summary>
        /// PC-level sales are saved with BlockStatus -1 unless another level is given.
        /// </summary>
        internal static long Sale(Team t, string date, int quantity, decimal price, int blockStatus = -1, string phone = null)
        {
            return new SaleOutBL().Insert(new SaleOut { EmployeeId = t.Pc, ShopId = t.Shop, ProductId = t.Model1, SaleDate = date, Quantity = quantity,
                Price = price, CusPhone = phone, BlockStatus = blockStatus });
        }

        [Fact]
        public void SaleOutPcSavesEditsAndDeletesTheDaysSales()
        {
            var t = NewTeam();
            using (var site = Open("/Pages/Employee/SaleOut.aspx", "p" + t.Code, "pw"))
            {
                Assert.Empty(site.GridRows(Grid));
                site.PostBack(Panel, "save", "cbxOutlets", t.Shop.ToString(), "cbModel", "", "txQuantity", "2", "txPrice", "1000");
                Assert.Equal("Nhập cửa hàng, model, số lượng và giá.", site.Message("cpAlert"));
                // Posting a product fills the model list for that product.
                site.PostBack("cbModel", t.Product, "cbProduct", t.Product);
                Assert.Contains("M2" + t.Code, site.Html);
                site.PostBack(Panel, "save", "cbxOutlets", t.Shop.ToString(), "cbProduct", t.Product, "cbModel", t.Model2.ToString(), "txQuantity", "", "txPrice", "1000");
                Assert.Equal("Nhập cửa hàng, model, số lượng và giá.", site.Message("cpAlert"));
                site.PostBack(Panel, "save", "cbxOutlets", t.Shop.ToString(), "cbProduct", t.Product, "cbModel", t.Model2.ToString(), "cbColor", "Đen",
                    "txQuantity", "2", "txPrice", "1000", "txCustomerName", "An", "txMobile", "0901", "txAddress", "Hà Nội");
                Assert.Equal("Lưu thành công.", site.Message("cpAlert"));
                var row = site.GridRows(Grid).Single();
                // The total is 2 × 1000 = 2000.
                Assert.Equal(new[] { "Sửa", Today, "Shop " + t.Code, "M2" + t.Code, "2", "Delete", "1000", "2000", "Đen", "An", "0901" }, row.Cells);
                // The key is "SaleId|BlockStatus".
                long id = long.Parse(row.Key.Split('|')[0]);
                Assert.Equal("-1", row.Key.Split('|')[1]);

                site.PostBack(Grid, "CUSTOMBUTTON|btnEdit|0");
                Assert.Matches("name=\"hfSaleId\" value=\"" + id + "\"", site.Html);
                Assert.Contains("<span id=\"lbRange\">R2</span>", site.Html);
                // Saving with hfSaleId set updates the same row: the quantity becomes 3, the level
                // stays -1 and no second row appears.
                site.PostBack(Panel, "save", "txQuantity", "3");
                Assert.Equal("3|-1|0", string.Join("|", ((long)Scalar("SELECT Quantity FROM SaleOut WHERE SaleId = @p0", id)),
                    Scalar("SELECT BlockStatus FROM SaleOut WHERE SaleId = @p0", id), Scalar("SELECT COUNT(*) - 1 FROM SaleOut WHERE EmployeeId = @p0", t.Pc)));

                Sale(t, DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), 5, 10);
                site.PostBack(Panel, "filter", "txReportDate", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
                Assert.Equal("5", site.GridRows(Grid).Single().Cells[4]);
                site.PostBack(Panel, "filter", "txReportDate", "2017-13-45");
                Assert.Equal(BadDate, site.Message("cpAlert"));
                // An empty date falls back to today, which brings back the edited row.
                site.PostBack(Panel, "filter", "txReportDate", "");
                Assert.Equal("3", site.GridRows(Grid).Single().Cells[4]);
                site.PostBack(Grid, "DELETE|0");
                Assert.Empty(site.GridRows(Grid));
                // Deleting only sets Deleted to 1.
                Assert.Equal(1L, Scalar("SELECT Deleted FROM SaleOut WHERE SaleId = @p0", id));

                Sale(t, Today, 1, 10);
                Sale(t, Today, 1, 20, 1);
                site.PostBack(Panel, "filter", "txReportDate", Today);
                // Both of today's rows, one at -1 and one at 1, come without the edit and delete
                // buttons.
                Assert.Equal(2, site.GridRows(Grid).Count(r => !r.Cells.Contains("Delete") && !r.Cells.Contains("Sửa")));
            }
        }

        [Fact]
        public void SaleOutControlSupImportsFiltersDuplicatesAndConfirms()
        {
            var t = NewTeam();
            // Columns run: number, PC code, outlet code, an empty column, date, model, name,
            // address, phone, color, quantity, price. The copy differs only in color, so the two
            // rows are duplicates.
            object[] row = { 1, t.PcCode, t.ShopCode, null, Today, "M1" + t.Code, "Bình", "HN", "0911", "Đen", "1", "500" };
            object[] copy = (object[])row.Clone();
            copy[9] = "Trắng";
            using (var site = Open("/Pages/SaleOutControl.aspx", "s" + t.Code, "pw"))
            {
                // Without a month in C1, the upload is refused.
                Assert.Equal("Nhập tháng Cột C1", site.Upload("UploadControl", "sale.xlsx", Book("Sheet1", null, DateTime.Today.Year, 5, row)));
                long old = Sale(t, Today, 9, 9, 0);
                Assert.Equal("Import thành công", site.Upload("UploadControl", "sale.xlsx", Book("Sheet1", DateTime.Today.Month, DateTime.Today.Year, 5, row, copy)));
                // The successful import removes the sup-level sale from this month outright, not
                // just marking it deleted.
                Assert.Null(Scalar("SELECT SaleId FROM SaleOut WHERE SaleId = @p0", old));
                object[] noModel = (object[])row.Clone();
                noModel[5] = null;
                // A single row without a model fails the whole upload. The message names the
                // second data row as row 6.
                Assert.Equal("Vui lòng kiểm tra dòng 6 cột 7. Model không tồn tại trên hệ thống",
                    site.Upload("UploadControl", "sale.xlsx", Book("Sheet1", DateTime.Today.Month, DateTime.Today.Year, 5, row, noModel)));
                long pcSale = Sale(t, Today, 4, 4);

                site.PostBack(Panel, "filter", "fFromDate", Today, "fToDate", Today, "cbEmployee", t.Pc.ToString());
                var rows = site.GridRows(Grid);
                Assert.Equal(3, rows.Count);
                // The two imported rows duplicate each other and are shown in red. The PC's own
                // sale has no phone, so it is not a duplicate.
                Assert.Equal(new[] { false, true, true }, rows.Select(r => r.Red));
                // The sup gets Edit on the level-0 imported rows but not on the PC's level -1
                // sale.
                Assert.Equal(new[] { false, true, true }, rows.Select(r => r.Html.Contains(">Edit<")));
                // A value of 0 keeps only the non-duplicates, and -1 shows every row.
                site.PostBack(Panel, "filter", "radioButtonList", "0");
                Assert.Equal(pcSale.ToString(), site.GridRows(Grid).Single().Cells[0]);

                site.PostBack(Panel, "filter", "radioButtonList", "-1");
                string key = site.GridRows(Grid)[1].Key;
                site.PostBack(Panel, "confirm", "gvSale$sel", key);
                Assert.Equal("Confirm data is DONE.", site.Message("cpAlert"));
                Assert.Equal(1L, Scalar("SELECT BlockStatus FROM SaleOut WHERE SaleId = @p0", key.Split('|')[0]));
                // Once confirmed to level 1, the row loses Edit for the sup.
                Assert.DoesNotContain(">Edit<", site.GridRows(Grid).Single(r => r.Key.Split('|')[0] == key.Split('|')[0]).Html);
            }
            using (var admin = new Site())
            {
                admin.SignIn("admin", "Admin@123");
                admin.Get("/Pages/SaleOutControl.aspx");
                admin.PostBack(Panel, "filter", "fFromDate", Today, "fToDate", Today, "cbEmployee", t.Pc.ToString());
                // The admin gets Edit on all three rows, whatever their level.
                Assert.Equal(3, admin.GridRows(Grid).Count(r => r.Html.Contains(">Edit<")));
            }
        }

        [Fact]
        public void SaleOutControlSupEditsDeletesAndExports()
        {
            var t = NewTeam();
            Sale(t, Today, 2, 100, 0);
            using (var site = Open("/Pages/SaleOutControl.aspx", "s" + t.Code, "pw"))
            {
                site.PostBack(Panel, "filter", "fFromDate", Today, "fToDate", Today);
                var key = site.GridRows(Grid).Single().Key.Split('|');
                // After the SaleId, the key holds EmployeeId, date, BlockStatus, ShopId and
                // ProductId.
                Assert.Equal(new[] { t.Pc.ToString(), Today, "0", t.Shop.ToString(), t.Model1.ToString() }, key.Skip(1));
                site.PostBack(Grid, "STARTEDIT|0");
                Assert.Matches("<option value=\"" + t.Shop + "\" selected=\"selected\">Shop " + t.Code, site.Html);
                Assert.Matches("<option value=\"" + t.Model1 + "\" selected=\"selected\">M1" + t.Code, site.Html);
                site.PostBack(Grid, "UPDATE", "gvSale$ef$cbeModel", t.Model2.ToString(), "gvSale$ef$eQuantity", "7");
                // Of cells 14 to 18, the check keeps model, quantity and total, where 7 × 100 =
                // 700.
                Assert.Equal(new[] { "M2" + t.Code, "7", "700" }, site.GridRows(Grid).Single().Cells.Skip(14).Take(5).Where((c, i) => i != 1 && i != 3));

                foreach (var format in new[] { "Xlsx", "Xls", "Csv", "Pdf", "Rtf" })
                {
                    site.PostBack("ToolbarExport1", format);
                    Assert.EndsWith("." + format.ToLower() + "\"", site.Response.Content.Headers.ContentDisposition.ToString());
                    // The color is empty, which leaves the empty field between model and quantity.
                    if (format == "Csv") Assert.Contains("M2" + t.Code + ",,7,100,700", site.Html);
                    // An export answers with the file, so the page is loaded again before the next
                    // postback.
                    site.Get("/Pages/SaleOutControl.aspx");
                }
                site.PostBack(Panel, "filter", "fFromDate", Today, "fToDate", Today);
                site.PostBack(Grid, "DELETE|0");
                Assert.Empty(site.GridRows(Grid));
                Assert.Equal(1L, Scalar("SELECT Deleted FROM SaleOut WHERE SaleId = @p0", key[0]));
                // February 30 is not a valid date.
                site.PostBack(Panel, "filter", "fFromDate", "2017-02-30");
                Assert.Equal(BadDate, site.Message("cpAlert"));
            }
        }

        [Fact]
        public void SaleOutImportControlSupUploadsChecksAndConfirms()
        {
            var t = NewTeam();
            using (var site = Open("/Pages/SaleOutImportControl.aspx", "s" + t.Code, "pw"))
            {
                var book = Book("Sheet1", null, null, 4, new object[] { "M1" + t.Code, t.ShopCode, t.PcCode, Today, "Đen", "2", "150.5", "Chi", "0912", "HN" },
                    new object[] { "NoSuchModel", t.ShopCode, t.PcCode, Today, "Đen", "1", "1", "Em", "0913", "HN" });
                site.Upload("UploadControl", "sale.xlsx", book);
                // Uploading the same book twice leaves two staged rows, not four.
                Assert.Equal("Lưu thành công.", site.Upload("UploadControl", "sale.xlsx", book));
                site.PostBack(Panel, "filter");
                var rows = site.GridRows(Grid);
                Assert.Equal(new[] { "OK", "Error: Model không tồn tại" }, rows.Select(r => r.Cells[15]));
                Assert.Contains("background-color:Red", rows[1].Html);
                Assert.Equal("0", rows[0].Key.Split('|')[3]);

                site.PostBack(Panel, "confirm", "gvSale$sel", rows[1].Key);
                // Confirming only an error row brings no alert.
                Assert.Null(site.Message("cpAlert"));
                site.PostBack(Grid, "DELETE|1");
                site.PostBack(Panel, "confirm", "gvSale$sel", rows[0].Key);
                // With the bad row deleted, the good row is confirmed and the staging list
                // empties.
                Assert.Equal("Confirm data is DONE.", site.Message("cpAlert"));
                Assert.Empty(site.GridRows(Grid));

                // A file that is not a workbook gives an error message and writes exactly one log
                // row for the user today.
                site.PostFile("UploadControl", "sale.xlsx", new byte[] { 1, 2, 3 });
                Assert.Equal("Có lỗi xảy ra trong quá trình Import số liệu.", site.Message("CallbackData"));
                Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM Log WHERE user_name = @p0 AND CreatedOn >= @p1", "s" + t.Code, Today));
                site.Get("/Pages/SaleOutControl.aspx");
                site.PostBack(Panel, "filter", "fFromDate", Today, "fToDate", Today);
                // The confirmed sale keeps its color and the price of 150.5.
                Assert.Equal(new[] { "M1" + t.Code, "Đen", "2", "150.5" }, site.GridRows(Grid).Single().Cells.Skip(14).Take(4));
            }
        }

        [Fact]
        public void SalePerformanceAdminSeesEachPcAgainstTarget()
        {
            var t = NewTeam();
            Sale(t, Today, 2, 300000);
            using (var site = new Site())
            {
                site.SignIn("admin", "Admin@123");
                site.Get("/Pages/SalePerformance.aspx");
                site.PostBack(Panel, "filter", "cbEmployee", t.Pc.ToString(), "cbOutlet", t.Shop.ToString());
                // Sell-out is 2 × 300000 = 600000 against a target of 1000000, a rate of 60.
                Assert.Equal(new[] { "Sup " + t.Code, t.PcCode, "PC " + t.Code, "Shop " + t.Code, "2", "600000", "1000000", "60" },
                    site.GridRows(Grid).Single().Cells);
                site.PostBack("ToolbarExport1", "Csv");
                Assert.Contains(t.PcCode + ",PC " + t.Code + ",Shop " + t.Code + ",2,600000,1000000,60", site.Html);
                site.Get("/Pages/SalePerformance.aspx");
                site.PostBack(Panel, "filter", "txReportDate", "tomorrow");
                Assert.Equal(BadDate, site.Message("cpAlert"));
            }
        }

        [Fact]
        public void DailySalePcSeesACardPerDay()
        {
            var t = NewTeam();
            string first = DateTime.Today.ToString("yyyy-MM-01"), second = DateTime.Today.ToString("yyyy-MM-02");
            Sale(t, first, 1, 10);
            Sale(t, first, 2, 20);
            Sale(t, second, 3, 30);
            using (var site = Open("/Pages/Employee/DailySale.aspx", "p" + t.Code, "pw"))
            {
                site.PostBack(Panel, "filter");
                var cards = Regex.Matches(site.Html, "<div class=\"dxcvCard\">(.*?)</div></div>").Cast<Match>()
                    .Select(m => string.Join("|", Regex.Matches(m.Value, "</span> ([^<]*)</div>").Cast<Match>().Select(c => c.Groups[1].Value)));
                // Day 1 sums 1 + 2 = 3 units worth 10 + 40 = 50. Day 2 has 3 units worth 90.
                Assert.Equal(new[] { first + "|3|50", second + "|3|90" }, cards);
                site.PostBack(Panel, "filter", "txReportDate", "01/13/2020x");
                Assert.Equal(BadDate, site.Message("cpAlert"));
            }
        }

        [Fact]
        public void PcSaleOutListsTheMonthAndExportsItsTemplate()
        {
            var t = NewTeam();
            Sale(t, DateTime.Today.ToString("yyyy-MM-01"), 2, 50);
            using (var site = Open("/Pages/PCDesktop/PCSaleOut.aspx", "p" + t.Code, "pw"))
            {
                // Controls on this page carry the ctl00 Content prefix.
                const string grid = "ctl00_Content_gvSale", excel = "ctl00$Content$ImageExcelCallbackPanel";
                // The total is 2 × 50 = 100.
                Assert.Equal(new[] { "1", "Shop " + t.Code, DateTime.Today.ToString("yyyy-MM-01"), "M1" + t.Code, "2", "50", "100" },
                    site.GridRows(grid).Single().Cells);
                Assert.Contains("href=\"/Pages/PCDesktop/PCSaleOut.aspx\">Bán hàng", System.Net.WebUtility.HtmlDecode(site.Html));
                site.PostBack(excel, "excel");
                Assert.Equal("Export succsess!.", site.Message("cpAlert"));
                string link = Regex.Match(site.Html, "href=\"([^\"]*PCSaleOut_template.xlsx)\"").Groups[1].Value.Replace('\\', '/');
                site.Get(link);
                using (var p = site.Excel())
                    Assert.Equal("1|Shop " + t.Code + "|M1" + t.Code + "|100", string.Join("|", new[] { 1, 2, 4, 7 }.Select(c => p.Workbook.Worksheets[1].Cells[4, c].Text)));

                site.Get("/Pages/PCDesktop/PCSaleOut.aspx");
                site.PostBack("ctl00$Content$ASPxCallbackPanel1", "filter", "ctl00$Content$txFrom", "2020-01-01", "ctl00$Content$txTo", "2020-01-31");
                Assert.Empty(site.GridRows(grid));
                // A range with no sales exports nothing, and no alert or link appears.
                site.PostBack(excel, "excel", "ctl00$Content$txFrom", "2020-01-01", "ctl00$Content$txTo", "2020-01-31");
                Assert.Null(site.Message("cpAlert"));
                Assert.DoesNotContain("PCSaleOut_template.xlsx", site.Html);
            }
        }
    }
}
