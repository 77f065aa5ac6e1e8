using System;
using System.Collections.Generic;
using System.Data;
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
    /// <summary>StockDisplayControl.aspx, ShopChecking.aspx, SilderImageFile.aspx and ShowAccountShowSalesImg.aspx on the started
    /// site, then the rules they rest on.</summary>
    public class StockDisplayControlPageTests
    {
        const string Page = "/Pages/StockDisplayControl.aspx", Panel = "ASPxCallbackPanel1", Grid = "gridstockdisplay";

        static StockData Data() { Site.UseSiteDatabase(); return new StockData(); }

        /// <summary>
        /// Week number through the same SQL expression the reports use, so the test and the report
        /// agree on where weeks begin.
        /// </summary>
        internal static int WeekOf(string day) { return Convert.ToInt32(SqlHelper.Scalar("SELECT " + CodeHelper.IsoWeek("@p0"), day)); }

        /// <summary>Signs in as admin and filters the display rows of a shop (every date).</summary>
        static Site Filter(int shop)
        {
            var site = Site.Open(Page, "admin");
            site.Post(D("fFromDate", "", "fToDate", "", "cbOutlet", shop.ToString()), Panel, "filter");
            return site;
        }

        static byte[] Import(params object[][] rows)
        {
            using (var p = new ExcelPackage())
            {
                var ws = p.Workbook.Worksheets.Add("Display");
                ws.Cells[1, 1].Value = "ShopCode";
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++) ws.Cells[r + 3, c + 1].Value = rows[r][c];
                return p.GetAsByteArray();
            }
        }

        [Fact]
        public void FilterShowsThePivotAndTheGridOfTheShop()
        {
            var d = Data();
            var site = Filter(d.Shop1);
            // Dealer1's Shop1 row summed over every date: R1 8, R2 10, total 18.
            Assert.Contains("<tr class=\"dxpgRow\"><td>Dealer1 " + d.U + "</td><td>Shop1 " + d.U + "</td><td>8</td><td>10</td><td>18</td></tr>", site.Html);
            var ids = SqlHelper.Table("SELECT Id FROM StockDisplay WHERE ShopId = @p0", d.Shop1).Rows.Cast<DataRow>().Select(r => r[0].ToString());
            Assert.Equal(ids.OrderBy(i => i), StockData.Keys(site).OrderBy(i => i));
            site.Post(D("cbOutlet", d.Shop1.ToString()), "ToolbarExport", "Xlsx");
            var ws = site.Excel().Workbook.Worksheets[1];
            // A heading row and the five display rows of Shop1.
            Assert.Equal(6, ws.Dimension.End.Row);
            Assert.Equal("Shop1 " + d.U, ws.Cells[2, 3].Value);
        }

        [Fact]
        public void AddEditAndDeleteDisplayRows()
        {
            var d = Data();
            var site = Filter(d.Shop1);
            var shop = D("cbOutlet", d.Shop1.ToString());
            site.Post(shop, Grid, "ADDNEW");
            Assert.Contains("<option value=\"" + d.Shop2 + "\">Shop2 " + d.U + "</option>", site.Html);
            // The outlet is left empty to hit the missing-ShopId error first.
            var row = D("cbOutlet", d.Shop1.ToString(), Grid + "$ec0$txtReportDate", "2025-08-01", Grid + "$ec2$eCbxOutlets", "",
                Grid + "$ec3$cbeditEmployee", d.Pc1.ToString(), Grid + "$ec4$cbeProduct", "REF", Grid + "$ec5$cbeModel", d.R1, Grid + "$ec6$txeDisplay", "9");
            site.Post(row, Grid, "UPDATE");
            Assert.Contains("'ShopId' to be null", site.Message("error"));
            row[Grid + "$ec2$eCbxOutlets"] = d.Shop1.ToString();
            site.Post(row, Grid, "UPDATE");
            // The second new row keeps everything but the display count, which is then stored as
            // null.
            row[Grid + "$ec6$txeDisplay"] = "";
            site.Post(shop, Grid, "ADDNEW");
            site.Post(row, Grid, "UPDATE");
            // The two new rows: Display 9 and null shown as empty, both saved with BlockStatus 2
            // and Deleted 0.
            Assert.Equal("9|2|0,|2|0", Scalar("SELECT group_concat(COALESCE(Display, '') || '|' || BlockStatus || '|' || Deleted) FROM StockDisplay WHERE ShopId = @p0 AND ReportDate = '2025-08-01'", d.Shop1));

            // Display 2 picks today's R2 row of Shop1, the only one with that count.
            long old = (long)Scalar("SELECT Id FROM StockDisplay WHERE ShopId = @p0 AND Model = @p1 AND Display = 2", d.Shop1, d.R2);
            // STARTEDIT takes the visible index, found from the key's place in the grid.
            site.Post(shop, Grid, "STARTEDIT|" + StockData.Keys(site).IndexOf(old.ToString()));
            Assert.Contains("<option value=\"" + d.Shop1 + "\" selected=\"selected\">Shop1 " + d.U + "</option>", site.Html);
            Assert.Contains("<option value=\"" + d.R2 + "\" selected=\"selected\">", site.Html);
            site.Post(D("cbOutlet", d.Shop1.ToString(), Grid + "$ec2$eCbxOutlets", d.Shop1.ToString(), Grid + "$ec3$cbeditEmployee", d.Pc1.ToString(),
                Grid + "$ec4$cbeProduct", "REF", Grid + "$ec5$cbeModel", d.R2, Grid + "$ec6$txeDisplay", "11"), Grid, "UPDATE");
            // The row of 11 carries today's date and PC1, while the opened row keeps 2.
            Assert.Equal(d.Today + "|" + d.Pc1, Scalar("SELECT ReportDate || '|' || EmployeeId FROM StockDisplay WHERE ShopId = @p0 AND Model = @p1 AND Display = 11", d.Shop1, d.R2));
            Assert.Equal(2L, Scalar("SELECT Display FROM StockDisplay WHERE Id = @p0", old));

            site.Post(shop, Grid, "DELETE|" + StockData.Keys(site).IndexOf(old.ToString()));
            // Delete only sets Deleted; the row leaves the grid.
            Assert.Equal(1L, Scalar("SELECT Deleted FROM StockDisplay WHERE Id = @p0", old));
            Assert.DoesNotContain(old.ToString(), StockData.Keys(site));
        }

        [Fact]
        public void ImportNamesTheFirstBadRowOrAddsTheRows()
        {
            var d = Data();
            var site = Site.Open(Page, "admin");
            Func<byte[], string> upload = book => site.Upload("UploadControl", "display.xlsx", book);
            object[] good = { "S1" + d.U, "PC1" + d.U, "2025-07-01", d.R1, 7 };
            // The good row comes first, yet nothing is written: the first bad row stops the whole
            // file.
            Assert.Equal("Dòng 4: không có shop NO" + d.U + ".", upload(Import(good, new object[] { "NO" + d.U, "PC1" + d.U, "2025-07-01", d.R1, 7 })));
            Assert.Equal("Dòng 3: không có nhân viên X.", upload(Import(new object[] { "S1" + d.U, "X", "2025-07-01", d.R1, 7 })));
            Assert.Equal("Dòng 3: ngày không đúng định dạng.", upload(Import(new object[] { "S1" + d.U, "PC1" + d.U, "ngày", d.R1, 7 })));
            Assert.Equal("Dòng 3: không có model X.", upload(Import(new object[] { "S1" + d.U, "PC1" + d.U, "2025-07-01", "X", 7 })));
            Assert.Equal("Dòng 3: số trưng bày không đúng.", upload(Import(new object[] { "S1" + d.U, "PC1" + d.U, "2025-07-01", d.R1, "" })));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM StockDisplay WHERE ShopId = @p0 AND ReportDate = '2025-07-01'", d.Shop1));

            // A date cell holding a DateTime is read as well as text.
            Assert.Equal("Import thành công 2 dòng.", upload(Import(good, new object[] { "S2" + d.U, "PC2" + d.U, new DateTime(2025, 7, 2), d.W1, 3 })));
            // Imported rows are saved with BlockStatus 2.
            Assert.Equal("REF|7|2", Scalar("SELECT Product || '|' || Display || '|' || BlockStatus FROM StockDisplay WHERE ShopId = @p0 AND ReportDate = '2025-07-01'", d.Shop1));
            Assert.Equal("WM|3", Scalar("SELECT Product || '|' || Display FROM StockDisplay WHERE ShopId = @p0 AND ReportDate = '2025-07-02' AND EmployeeId = @p1", d.Shop2, d.Pc2));
        }

        [Fact]
        public void WeeklyReportLinksAWorkbookOfEachProductItsRawDataAndTheGap()
        {
            var d = Data();
            int week = WeekOf(d.Week);
            // more dealers this week than four weeks before
            CustomerDisplayPageTests.Dealers(1, d.Pc1, d.Week, d.R1, "Dealer3 " + d.U, "Dealer4 " + d.U);
            var site = Site.Open(Page, "admin");
            // Year and week go up with the callback; the page answers with a download link.
            site.Post(D("ddlYear", d.Year.ToString(), "ddlWeek", week.ToString()), "ImageExcelCallbackPanel", "excel");
            // Backslashes in the link are turned into slashes before it is fetched.
            string href = Regex.Match(site.Html, "id=\"hplexcel\" href=\"([^\"]+)\">Download<").Groups[1].Value.Replace('\\', '/');
            site.Get(href);
            var book = site.Excel().Workbook;
            Assert.Equal(new[] { "Gap vs last Month", "REF", "WM", "VC", "RC", "RAC", "AP", "REF RAW", "WM RAW", "RAC RAW", "VC RAW", "RC RAW", "AP RAW" },
                book.Worksheets.Select(w => w.Name));
            var re = book.Worksheets["REF"];
            int row = Enumerable.Range(3, re.Dimension.End.Row).First(r => Convert.ToString(re.Cells[r, 3].Value) == "Dealer1 " + d.U);
            Assert.Equal("W" + week, re.Cells[2, 8].Value);
            // 11 is Shop1's REF count of the week: R1 3 + R2 8.
            Assert.Equal(11.0, Convert.ToDouble(re.Cells[row, 8].Value));
            CustomerDisplayPageTests.Blocks(re, week, "Dealer1 " + d.U, "Dealer2 " + d.U, "Dealer3 " + d.U, "Dealer4 " + d.U);
            var raw = book.Worksheets["REF RAW"];
            // On the raw sheet row 2 holds the group name and row 3 the model of each column.
            int col = Enumerable.Range(4, raw.Dimension.End.Column).First(c => Convert.ToString(raw.Cells[3, c].Value) == d.R2);
            Assert.Equal("Fridge", raw.Cells[2, col].Value);
            var gap = book.Worksheets["Gap vs last Month"];
            int dealer = Enumerable.Range(3, gap.Dimension.End.Column).First(c => Convert.ToString(gap.Cells[3, c].Value) == "Dealer1 " + d.U);
            // Each dealer has two columns on the gap sheet: four weeks before, then the week.
            Assert.Equal(new object[] { "W" + (week - 4), "W" + week }, new[] { gap.Cells[4, dealer].Value, gap.Cells[4, dealer + 1].Value });
        }

        [Fact]
        public void ShopCheckingUploadsListsAndDeletesFiles()
        {
            Site.UseSiteDatabase();
            string name = "Checking " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var site = Site.Open("/Pages/ShopChecking.aspx", "admin");
            // Without a month the upload is refused with a message and nothing is stored.
            site.PostFile("upImages", "Kiem tra.pdf", new byte[] { 37, 80, 68, 70 }, D("cbyear", "2025", "txtnamenew", name));
            Assert.Equal("Chọn tháng", site.Message("CallbackData"));
            site.PostFile("upImages", "Kiem tra.pdf", new byte[] { 37, 80, 68, 70 }, D("cbmonth", "11", "cbyear", "2025", "txtnamenew", name));
            Assert.Equal("Lưu thành công!", site.Message("CallbackData"));
            var file = SqlHelper.Query<ShopCheckingInfo>("SELECT * FROM ShopChecking WHERE FileName = @p0", name).Single();
            Assert.Equal(new object[] { 1, 11, 2025, "pdf", 1 }, new object[] { file.AccountId, file.Month, file.Year, file.FileType, file.Active });
            // The stored path is ten letters or digits, an underscore and the file name with its
            // space turned into an underscore.
            Assert.Matches("^/UploadFiles/ShopChecking/[A-Za-z0-9]{10}_Kiem_tra.pdf$", file.FilePath);
            site.Get(file.FilePath);
            Assert.Equal(4, site.Response.Content.ReadAsByteArrayAsync().Result.Length);

            site.Get("/Pages/ShopChecking.aspx");
            Assert.Contains(name, site.Html);
            // a file of another account stays
            int other = Insert("INSERT INTO ShopChecking (AccountId, FileName, Month, Year, Active) VALUES (2, @p0, 11, 2025, 1)", name);
            // Deleting a file of account 2 leaves it active.
            site.Post(D(), Panel, "delete;" + other);
            Assert.Equal(1L, Scalar("SELECT Active FROM ShopChecking WHERE Id = @p0", other));
            site.Post(D(), Panel, "delete;" + file.Id);
            Assert.Equal("Xóa thành công", site.Message("cpAlert"));
            // filter;1 lists the files again; the deleted one is gone.
            site.Post(D(), Panel, "filter;1");
            Assert.DoesNotContain(name, site.Html);
        }

        [Fact]
        public void SliderListsThePhotosOfAShopProductAndDay()
        {
            var d = Data();
            var site = Site.Open("/Pages/SilderImageFile.aspx?product=REF&shopId=" + d.Shop1 + "&rpDate=" + d.Today, "admin");
            // Only the REF photos of Shop1 that day, a then b; c is of WM and Shop2.
            Assert.Contains("<ul id=\"sliders\"><li><img src=\"/UploadFiles/Display/a" + d.U + ".jpg\" /></li><li><img src=\"/UploadFiles/Display/b" + d.U + ".jpg\" /></li></ul>", site.Html);
            site.Get("/Pages/SilderImageFile.aspx?product=REF&rpDate=" + d.Today);
            // Without shopId no photo is listed.
            Assert.Contains("<ul id=\"sliders\"></ul>", site.Html);
        }

        [Fact]
        public void AnswerImageIsShownAndAnUploadStoresItsPath()
        {
            var d = Data();
            var site = new Site();
            site.Get("/Pages/ShowAccountShowSalesImg.aspx?Id=" + d.Answer);
            Assert.Contains("src=\"/UploadFiles/Answer/Images/old" + d.U + ".jpg\"", site.Html);
            // A post without a file keeps the stored path.
            site.Post(D("btnAdd", "Tải lên"));
            Assert.Equal("/UploadFiles/Answer/Images/old" + d.U + ".jpg", Scalar("SELECT AnsPath FROM TaskAnswer WHERE Id = @p0", d.Answer));
            site.PostFile("upFile", "new" + d.U + ".png", new byte[] { 137, 80, 78, 71 }, D("btnAdd", "Tải lên"));
            Assert.Equal("/UploadFiles/Answer/Images/new" + d.U + ".png", Scalar("SELECT AnsPath FROM TaskAnswer WHERE Id = @p0", d.Answer));
            Assert.Contains("src=\"ImageAnswerUploaded.aspx?width=250&amp;fileName=new" + d.U + ".png\"", site.Html);
        }

        [Fact]
        public void RulesWeeklyReportColumnsAndScope()
        {
            LogicTierBaseTests.FreshDatabase();
            var d = new StockData();
            int w = WeekOf(d.Week);
            var bl = new StockDisplayBL();
            Assert.Contains(w, bl.getWeek().Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
            Func<DataTable, string[]> cols = t => t.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            var sum = bl.DisplaySummaryWeekreport(d.Year, w, "REF", null);
            // The week and the three before it, named by number.
            Assert.Equal(new[] { "Dealer", "No. of shop", (w - 3).ToString(), (w - 2).ToString(), (w - 1).ToString(), w.ToString() }, cols(sum));
            // Dealer1 has one shop with 3 + 8 = 11 in the week, Dealer2 has 6, and four weeks back
            // Dealer1 has the single 1.
            Assert.Equal(new object[] { "Dealer1 " + d.U, 1L, 11L }, new[] { sum.Rows[0][0], sum.Rows[0][1], sum.Rows[0][5] });
            Assert.Equal(6L, sum.Rows[1][5]);
            Assert.Equal(1L, bl.DisplaySummaryWeekreport(d.Year, w - 4, "REF", null).Rows[0][5]);

            var week = bl.DisplayWeekreport(d.Year, w, "REF", "PC1" + d.U);
            // Week columns per model and a t1 column, the same four weeks back with t2, then a
            // total for each of the last four weeks.
            Assert.Equal(new[] { "City", "Dealer", "ShopName", w + "|" + d.R1, w + "|" + d.R2, "t1|", (w - 4) + "|" + d.R1, (w - 4) + "|" + d.R2, "t2|",
                (w - 3) + "|Total", (w - 2) + "|Total", (w - 1) + "|Total", w + "|Total" }, cols(week));
            // The t1 cell is null; four weeks back R1 is 1, and the week's total is 11.
            Assert.Equal(new object[] { "Shop1 " + d.U, 3L, 8L, DBNull.Value, 1L, 11L }, new[] { week.Rows[0][2], week.Rows[0][3], week.Rows[0][4], week.Rows[0][5], week.Rows[0][6], week.Rows[0][12] });
            // Scoped to PC1, only Shop1 is listed.
            Assert.Equal(1, week.Rows.Count);

            var raw = bl.DisplayRawWeekreport(d.Year, w, "REF", null);
            Assert.Equal(new[] { "City", "Dealer", "ShopName", d.R1, d.R2 }, cols(raw));
            Assert.Equal(new object[] { "Hà Nội", 3L, 8L }, new[] { raw.Rows[0]["City"], raw.Rows[0][3], raw.Rows[0][4] });

            var all = bl.DisplaySummaryAll(d.Year, w, null);
            // Column names join the week with the dealer's ObjectData id.
            Assert.Equal(new[] { "Product", "Model", "W" + (w - 4) + "|" + d.Dealer1, "W" + w + "|" + d.Dealer1, "W" + (w - 4) + "|" + d.Dealer2, "W" + w + "|" + d.Dealer2 }, cols(all));
            // R1: Dealer1 has 1 then 3, Dealer2 nothing four weeks back and 6 in the week.
            Assert.Equal(new object[] { "REF", d.R1, 1L, 3L, DBNull.Value, 6L }, all.Rows[0].ItemArray);
            Assert.Equal(2, all.Rows.Count);
            // The fresh database holds only these two dealers of account 1.
            Assert.Equal(new[] { "Dealer1 " + d.U, "Dealer2 " + d.U }, new ObjectDataBL().getlist(1, "Account").Select(o => o.ObjectName));
            Assert.Empty(new ObjectDataBL().getlist(1, "Shop"));
        }

        [Fact]
        public void RulesWeeksAreIsoWeeksAtTheYearsTurn()
        {
            LogicTierBaseTests.FreshDatabase();
            long shop = SqlHelper.Insert("INSERT INTO Outlet (ShopCode) VALUES ('S')");
            // 2027-01-01 is a Friday, so it falls in ISO week 53 of 2026 together with 2026-12-31;
            // week 1 of 2027 starts on Monday 2027-01-04.
            foreach (string day in new[] { "2026-12-31", "2027-01-01", "2027-01-04" })
                SqlHelper.Execute("INSERT INTO StockDisplay (ShopId, ReportDate, Product, Model, Display) VALUES (@p0, @p1, 'REF', 'M', 1)", shop, day);
            var bl = new StockDisplayBL();
            Assert.Equal(2L, bl.DisplaySummaryWeekreport(2026, 53, "REF", null).Rows[0]["53"]);
            Assert.Equal(1L, bl.DisplaySummaryWeekreport(2027, 1, "REF", null).Rows[0]["1"]);
            // A report asked for by that day names its column after week 53.
            Assert.Equal("53|M", bl.DisplayWeekreport(null, null, "REF", null, null, null, new DateTime(2027, 1, 1)).Columns[3].ColumnName);
        }

        [Fact]
        public void RulesPhotoFiltersAndShopCheckingActive()
        {
            LogicTierBaseTests.FreshDatabase();
            var d = new StockData();
            var img = new ImageDisplayBL();
            Func<List<ImageDisplay>, string[]> models = l => l.Select(i => i.Model).ToArray();
            // Both REF photos of Shop1 today; with level 3 and the export flag only the exported
            // photo a of R1 is left.
            Assert.Equal(new[] { d.R1, d.R2 }, models(img.dataRaw(null, null, null, d.Shop1, null, null, null, d.Today, d.Today, null, null, null, "REF", null, "admin", null)));
            Assert.Equal(new[] { d.R1 }, models(img.dataRaw(null, null, null, d.Shop1, null, null, null, d.Today, d.Today, null, null, null, "REF", 3, "admin", true)));
            // Region, dealer, city, supervisor, PC and model together pick photo c.
            Assert.Equal(new[] { d.W1 }, models(img.dataRaw(null, "Miền Nam", d.Dealer2, null, null, null, "Hồ Chí Minh", null, null, d.Sup, d.Pc1, d.W1, null, null, null)));
            // PC2 does not work in Shop1, so his scope shows none of its photos.
            Assert.Empty(img.dataRaw(null, null, null, d.Shop1, null, null, null, d.Today, d.Today, null, null, null, "REF", null, "PC2" + d.U, null));
            Assert.Empty(img.dataRaw(null, null, null, d.Shop1, null, null, null, "2025-01-01", "2025-01-02", null, null, null, null, null, null, null));
            // All three of PC1's photos today, across both shops.
            Assert.Equal(3, img.getToday(new Employee { EmployeeId = d.Pc1 }).Count);

            var bl = new ShopCheckingBL();
            // Id -1 inserts and returns the new Id; saving with that Id returns it again and
            // overwrites the row.
            int id = bl.Save(new ShopCheckingInfo { Id = -1, AccountId = 1, FileName = "a", Month = 3, Year = 2025, Active = 1 });
            Assert.Equal(id, bl.Save(new ShopCheckingInfo { Id = id, AccountId = 1, FileName = "b", Month = 4, Year = 2025, Active = 1 }));
            Assert.Equal("b", bl.getDynamic(null, 1, 4, 2025).Single().FileName);
            // Account 2 has no files.
            Assert.Empty(bl.getDynamic(null, 2, null, null));
            bl.Active(id, 0);
            // Active 0 hides the file from getDynamic, though the row stays.
            Assert.Empty(bl.getDynamic(id, null, null, null));
            Assert.Equal(0L, SqlHelper.Scalar("SELECT Active FROM ShopChecking WHERE Id = @p0", id));
        }
    }
}
