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
    /// <summary>PriceByBrand, PriceControl, PriceActivity, CustomerPriceActivity, CustomerMarketATL and DocumentView on the
    /// started site, then the rules their jobs rest on.</summary>
    public class PricePageTests
    {
        /// <summary>
        /// From the 16th the current month, otherwise the previous one; the page preselects this
        /// same month in its list.
        /// </summary>
        static readonly DateTime Term = DateTime.Now.Day >= 16 ? DateTime.Now : DateTime.Now.AddMonths(-1);


        /// <summary>
        /// Data rows of one grid; an absent grid gives an empty list.
        /// </summary>
        static List<string> Rows(Site site, string grid)
        {
            string html = Regex.Match(site.Html, "<div id=\"" + grid + "\">(.*?)</table>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(html, "<tr class=\"dxgvDataRow\".*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).ToList();
        }

        static ExcelPackage Download(Site site)
        {
            // The export link is a file path, hence the backslashes turned into slashes.
            string href = Regex.Match(site.Html, "id=\"hplexcel\" href=\"([^\"]+)\"").Groups[1].Value.Replace('\\', '/');
            site.Get(href);
            return site.Excel();
        }

        /// <summary>
        /// Dealers are ObjectData rows under account 1; the returned id is what goes in the sheet's
        /// dealer row.
        /// </summary>
        static int Dealer(string name) { return (int)SqlHelper.Insert("INSERT INTO ObjectData (ObjectName, AccountId) VALUES (@p0, 1)", name); }

        /// <summary>An "Import" sheet: B1 the report date, row 3 the dealers from column 8, the models from row 5
        /// (Brand, Product, Cat, Range, Model, Cap, then a price per dealer).</summary>
        static byte[] PriceBook(object date, int[] dealers, params object[][] rows)
        {
            using (var p = new ExcelPackage())
            {
                var ws = p.Workbook.Worksheets.Add("Import");
                ws.Cells["B1"].Value = date;
                // Model rows start at column 2, so the seventh value, the first price, lands in
                // column 8 under the first dealer.
                for (int c = 0; c < dealers.Length; c++) ws.Cells[3, 8 + c].Value = dealers[c];
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++) ws.Cells[5 + r, 2 + c].Value = rows[r][c];
                return p.GetAsByteArray();
            }
        }

        [Fact]
        public void PriceByBrandImportsFiltersAndExports()
        {
            string u = Uid();
            // OR IGNORE keeps a single REF on the shared database across runs.
            Insert("INSERT OR IGNORE INTO ProductMaster (Product) VALUES ('REF')");
            int d1 = Dealer("D1" + u), d2 = Dealer("D2" + u);
            string date = Term.ToString("yyyy-MM-") + "10";
            var site = Open("/Pages/PriceByBrand.aspx");
            Assert.Contains("<option value=\"" + Term.ToString("yyyy-MM") + "\" selected=\"selected\">", Regex.Match(site.Html, "<select name=\"cbMonth\".*?</select>", RegexOptions.Singleline).Value);
            Assert.Matches("checked=\"checked\"[^>]*value=\"REF\"|value=\"REF\"[^>]*checked=\"checked\"", site.Html);

            // An empty B1 refuses the file before any row is read.
            Assert.Equal("Nhập ngày báo cáo Cột B1", site.Upload("UploadControl", "price.xlsx", PriceBook(null, new[] { d1 }, new object[] { "LG", "REF", "C", "R", "OLD" + u, "300L", 100 })));
            Assert.Equal("Lưu thành công", site.Upload("UploadControl", "price.xlsx", PriceBook(date, new[] { d1 }, new object[] { "LG", "REF", "C", "R", "OLD" + u, "300L", 100 })));
            Assert.Equal("Lưu thành công", site.Upload("UploadControl", "price.xlsx", PriceBook(date, new[] { d1, d2 },
                new object[] { "Hitachi", "REF", "C", "R", "H" + u, "400L", 1500000, 1400000 },
                new object[] { "Hitachi", "REF", "C", "R", "K" + u, "500L", 2000000, 2100000 },
                new object[] { "Samsung", "REF", "C", "R", "S" + u, "450L", 1700000 })));
            // Importing the same report date again replaced the earlier prices, so the OLD model
            // is gone.
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM PriceByBrand WHERE Model = @p0", "OLD" + u));
            // Samsung resolves to BrandId 5, and Cap is saved as given.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM ProductByBrand WHERE Model = @p0 AND BrandId = 5 AND Cap = '450L'", "S" + u));

            site.Post(D(), "aspCallbackPanel", "Filter|");
            string row = Rows(site, "pageControl_grHitachi").Single(r => r.Contains("H" + u));
            // The dealer prices come first, then min and max across dealers, all with thousands
            // separators.
            Assert.Contains("<td>1,500,000</td><td>1,400,000</td><td>1,400,000</td><td>1,500,000</td>", row);
            Assert.Contains("S" + u, Assert.Single(Rows(site, "pageControl_grSamsung")));

            site.Post(D(), "aspCallbackPanel", "Export|");
            Assert.Equal("Export Success", site.Message("cpAlert"));
            using (var book = Download(site))
            {
                // One sheet per brand, named in capitals; models start at D6 in import order and
                // the report date sits in L2.
                var ws = book.Workbook.Worksheets["HITACHI"];
                Assert.Equal("H" + u, ws.Cells["D6"].Text);
                Assert.Equal("K" + u, ws.Cells["D7"].Text);
                Assert.Equal(date, ws.Cells["L2"].Text);
                Assert.Equal("S" + u, book.Workbook.Worksheets["SAMSUNG"].Cells["D6"].Text);
            }
        }

        [Fact]
        public void PriceByBrandImportRefusesAnUnknownBrandOrAMissingCell()
        {
            string u = Uid();
            // Dealers must go into the site's database, or the page's import would not find them.
            Site.UseSiteDatabase();
            int d = Dealer("D" + u);
            string date = Term.ToString("yyyy-MM-") + "11";
            var site = Open("/Pages/PriceByBrand.aspx");
            // Column 2 is the brand and column 4 the Cat; either fault names its cell.
            Assert.Equal("Vui lòng kiểm tra dòng 5 cột 2. Brand không tồn tại", site.Upload("UploadControl", "price.xlsx", PriceBook(date, new[] { d }, new object[] { "Acme", "REF", "C", "R", "A" + u, "1L", 1 })));
            Assert.Equal("Vui lòng kiểm tra dòng 5 cột 4. Cat không bỏ trống", site.Upload("UploadControl", "price.xlsx", PriceBook(date, new[] { d }, new object[] { "LG", "REF", null, "R", "A" + u, "1L", 1 })));
            // Nothing from a refused file is saved.
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM ProductByBrand WHERE Model = @p0", "A" + u));
        }

        [Fact]
        public void SurveyByBrandHasADealerColumnAndTheListedPrices()
        {
            LogicTierBaseTests.FreshDatabase();
            int lg = (int)new ProductByBrandBL().Save(new ProductByBrand { BrandId = 2, BrandName = "LG", Product = "REF", Cat = "C1", Range = "R", Model = "M1", Cap = "1" });
            new ProductByBrandBL().Save(new ProductByBrand { BrandId = 2, BrandName = "LG", Product = "REF", Cat = "C2", Range = "R", Model = "M2", Cap = "1" });
            int product = new ProductsBL().Insert(new Products { Product = "REF", Model = "M1" });
            SqlHelper.Execute("INSERT INTO ListedPrice (ProductId, ActiveDate, Price, RefePrice) VALUES (@p0, '2025-01-01', 900, 950), (@p0, '2025-04-01', 1, 1)", product);
            SqlHelper.Execute(@"INSERT INTO PriceByBrand (ReportDate, BrandId, AccountId, Model, Price, ProductId) VALUES
                ('2025-03-05', 2, 7, 'M1', 1000, @p0), ('2025-03-05', 2, 12, 'M1', 800, @p0), ('2025-02-05', 2, 5, 'M1', 5, @p0), ('2025-03-05', 2, 7, 'M2', 10, @p0 + 1)", lg);
            var dt = new ReportPriceBL().customer_getPrice_Brand("Hitachi", 2025, 3, "C1");
            // One column per dealer account that reported in March (7 and 12); February's account
            // 5 is left out.
            Assert.Equal("Brand,Product,Range,Model,Cap,7,12,Min,Max,RefePrice,Price", string.Join(",", dt.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName)));
            // Min 800 and max 1000 span the dealers; the listed price is January's 900/950,
            // because April's row is after March.
            Assert.Equal("LG|M1|1000|800|800|1000|950|900", string.Join("|", new[] { "Brand", "Model", "7", "12", "Min", "Max", "RefePrice", "Price" }.Select(c => Convert.ToString(dt.Rows.Cast<System.Data.DataRow>().Single()[c]))));
            // Without the Cat filter both models come back.
            Assert.Equal(2, new ReportPriceBL().customer_getPrice_Brand("Hitachi", 2025, 3, null).Rows.Count);
            Assert.Equal("2025-03-05", new ReportPriceBL().GetReportDate(3, 2025));
            // Only the three March rows are deleted; after that the month has no report date and
            // the result is an empty string.
            Assert.Equal(3, new ProductByBrandBL().DeletePriceByBrand(3, 2025));
            Assert.Equal("", new ReportPriceBL().GetReportDate(3, 2025));
        }

        /// <summary>Two dealers with an outlet each, two models and the month's shop prices (model A twice at the first shop).</summary>
        static int[] PriceData(string u, int month, int year)
        {
            int d1 = Dealer("DA" + u), d2 = Dealer("DB" + u);
            int s1 = OutletBL.InsertTem(0, 1, "A1", "SA" + u, "Shop A" + u, null, null, "HN", "R", d1, null, null, 0, 0, null, null, null, null);
            int s2 = OutletBL.InsertTem(0, 1, "A1", "SB" + u, "Shop B" + u, null, null, "HN", "R", d2, null, null, 0, 0, null, null, null, null);
            int a = new ProductsBL().Insert(new Products { Product = "REF", Model = "A" + u, Range = "R" });
            int b = new ProductsBL().Insert(new Products { Product = "REF", Model = "B" + u, Range = "R" });
            // All reports fall on the 3rd of the month.
            string day = new DateTime(year, month, 3).ToString("yyyy-MM-dd");
            // Model a twice at shop 1 (100 and 90), once at shop 2 (120); model b once at shop 2.
            SqlHelper.Execute(@"INSERT INTO PriceReport (ShopId, ProductId, Price, FromDate, ToDate, ReportDate) VALUES
                (@p0, @p2, 100, @p4, @p4, @p4), (@p0, @p2, 90, @p4, @p4, @p4), (@p1, @p2, 120, @p4, @p4, @p4), (@p1, @p3, 50, @p4, @p4, @p4)", s1, s2, a, b, day);
            return new[] { d1, d2, s1, s2, a, b };
        }

        [Fact]
        public void PriceControlFiltersShowsADetailExportsAndDeletes()
        {
            string u = Uid();
            Site.UseSiteDatabase();
            var ids = PriceData(u, DateTime.Now.Month, DateTime.Now.Year);
            string month = DateTime.Now.ToString("yyyy-MM");
            var site = Open("/cus/price-control.html");
            Assert.Contains("id=\"DeleteButton\"", site.Html);
            // An empty month is refused with an alert instead of an empty grid.
            site.Post(D("cbMonth", ""), "aspCallbackPanel", "Filter|");
            Assert.Equal("Please select Month!.", site.Message("cpAlert"));
            site.Post(D("cbMonth", month), "aspCallbackPanel", "Filter|");
            // A at dealer DA: one shop, min 90, max 100.
            Assert.Contains("<td>A" + u + "</td><td>DA" + u + "</td><td>1</td><td>90</td><td>100</td>", string.Join("", Rows(site, "grReportPrice")));
            // The detail key is the product id, an underscore, then the dealer name; it shows both
            // of shop 1's records.
            site.Post(D("cbMonth", month), "cpDetail", ids[4] + "_DA" + u);
            Assert.Equal(2, Rows(site, "grReportPriceDetail").Count);

            site.Post(D("cbMonth", month), "ImageExcelCallbackPanel", "Export");
            Assert.Equal("Export succsess!.", site.Message("cpAlert"));
            using (var book = Download(site))
            {
                // Each dealer gets a sheet named after it, with the shop name in C4.
                Assert.Equal("Shop A" + u, book.Workbook.Worksheets["DA" + u].Cells["C4"].Text);
                var raw = book.Workbook.Worksheets["raw"];
                int r = Enumerable.Range(4, 200).First(i => raw.Cells[i, 4].Text == "A" + u);
                // A's three records share one model cell merged over three rows, and column 10
                // joins three values with '|'.
                Assert.True(raw.Cells[r, 4, r + 2, 4].Merge);
                Assert.Equal(3, raw.Cells[r, 10].Text.Split('|').Count(p => p != ""));
                Assert.NotNull(book.Workbook.Worksheets["summary"]);
                // The tmp sheet is removed before the book is saved.
                Assert.Null(book.Workbook.Worksheets["tmp"]);
            }
            site.Get("/cus/price-control.html");

            var values = D("cbMonthDelete", month, "cbModel", ids[4].ToString(), "cbOutlet", ids[2].ToString());
            // The delete panel is filtered by month, model and shop: shop 1's two A records.
            site.Post(values, "cpPriceDelete", "show");
            Assert.Equal(2, Rows(site, "grPriceReportDelete").Count);
            long id = (long)Scalar("SELECT MIN(Id) FROM PriceReport WHERE ShopId = @p0", ids[2]);
            // The delete command carries the PriceReport id; the alert text is "delete".
            site.Post(values, "cpPriceDelete", "delete_" + id);
            Assert.Equal("delete", site.Message("cpAlert"));
            Assert.Single(Rows(site, "grPriceReportDelete"));
            Assert.Null(Scalar("SELECT Id FROM PriceReport WHERE Id = @p0", id));
        }

        [Fact]
        public void PriceControlHidesTheDeleteButtonFromACustomer()
        {
            Site.NewUser("CUSTOMER", "Cus" + Uid().Substring(0, 4).ToLower());
            // The user name is read back from Employee and used to sign in with "pw".
            string user = (string)Scalar("SELECT UserName FROM Employee WHERE Position = 'CUSTOMER' ORDER BY EmployeeId DESC LIMIT 1");
            var site = Open("/Pages/PriceControl.aspx", user, "pw");
            Assert.Contains("id=\"grReportPrice\"", site.Html);
            Assert.DoesNotContain("id=\"DeleteButton\"", site.Html);
            int id = Insert("INSERT INTO PriceReport (ShopId, ProductId, Price, ReportDate) VALUES (0, 0, 1, '2025-01-01')");
            // The server refuses the delete callback itself, not just the hidden button, so the
            // row stays.
            site.Post(D(), "cpPriceDelete", "delete_" + id);
            Assert.NotEqual("delete", site.Message("cpAlert"));
            Assert.NotNull(Scalar("SELECT Id FROM PriceReport WHERE Id = @p0", id));
        }

        [Fact]
        public void ShopPriceReportsGroupTheModelsRows()
        {
            LogicTierBaseTests.FreshDatabase();
            var ids = PriceData("X", 5, 2025);
            var model = new ReportPriceBL().customer_getPrice_Model("Draviria", 2025, 5, null);
            // Mercell is the model's record count, repeated on each of its rows: 3 for A, 1 for B.
            Assert.Equal(new long[] { 3, 3, 3, 1 }, model.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt64(r["Mercell"])).ToArray());
            // Min and max span all shops: 90 to 120.
            Assert.Equal("AX|90|120", string.Join("|", model.Rows[0]["Model"], model.Rows[0]["MinPrice"], model.Rows[0]["MaxPrice"]));
            // With the first dealer's id only shop 1's two records of A remain.
            Assert.Equal(2, new ReportPriceBL().customer_getPrice_Model("Draviria", 2025, 5, ids[0]).Rows.Cast<System.Data.DataRow>().Count(r => Convert.ToInt64(r["Mercell"]) == 2));
            var dealer = new ReportPriceBL().GetPriceReportByDealer(5, 2025, null);
            Assert.Equal(13, dealer.Columns.Count);
            // One shop and two records at DAX for A, min 90, max 100.
            Assert.Equal("DAX|AX|1|2|90|100", string.Join("|", new[] { "Dealer", "Model", "Shops", "Records", "MinPrice", "MaxPrice" }.Select(c => dealer.Rows[0][c])));
            Assert.Equal(2, new ReportPriceBL().customer_getPrice_Shop("Draviria", 2025, 5, ids[1]).Rows.Count);
            // June has no reports, so the result has no rows.
            Assert.Empty(new ReportPriceBL().customer_getPrice_Shop("Draviria", 2025, 6, null).Rows.Cast<object>());
            // On a fresh database the only grouped accounts are the two dealers.
            Assert.Equal("DAX,DBX", string.Join(",", new SaleOutBL().getAccountGroup().Select(a => a.Account)));
        }

        [Fact]
        public void PriceActivityUploadsListsAndDeletes()
        {
            string u = Uid();
            Site.UseSiteDatabase();
            int dealer = Dealer("DP" + u);
            var site = Open("/Pages/PriceActivity.aspx");
            // A four-byte body is enough; brand 2 is saved as LG, the dealer id as its name, and
            // the file type from the extension.
            Assert.Equal("Lưu thành công!", site.Upload("upImages", "promo.pdf", new byte[] { 37, 80, 68, 70 }, D("cbBrand", "2", "cbAccount", dealer.ToString(), "deDatePost", "2025-07-09", "txtnamenew", "Doc" + u)));
            // A blank brand and dealer are saved as nulls, not zeros.
            Assert.Equal("Lưu thành công!", site.Upload("upImages", "plain.pdf", new byte[] { 37, 80, 68, 70 }, D("cbBrand", "", "cbAccount", "", "deDatePost", "2025-07-09", "txtnamenew", "Plain" + u)));
            Assert.Equal("LG|DP" + u + "|pdf", Scalar("SELECT BrandName || '|' || DealerName || '|' || FileType FROM PriceActivity WHERE ActivityName = @p0", "Doc" + u));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM PriceActivity WHERE ActivityName = @p0 AND BrandId IS NULL AND DealerId IS NULL", "Plain" + u));

            site.Post(D("cbYear", "2025", "cbMonth", "7"), "ASPxCallbackPanel1", "filter");
            string row = Rows(site, "grData").Single(r => r.Contains("Doc" + u));
            string id = Regex.Match(row, "DocumentView.aspx\\?Id=(\\d+)").Groups[1].Value;
            // August hides a July document.
            site.Post(D("cbYear", "2025", "cbMonth", "8"), "ASPxCallbackPanel1", "filter");
            Assert.DoesNotContain("Doc" + u, site.Html);
            site.Post(D(), "ASPxCallbackPanel1", "del;" + id);
            Assert.Equal("Xóa thành công!", site.Message("cpAlert"));
            Assert.Null(Scalar("SELECT Id FROM PriceActivity WHERE Id = @p0", id));
        }

        [Fact]
        public void CustomerPagesShowTheMonthsDocumentsAndTheATLLink()
        {
            string u = Uid();
            Site.NewUser("CUSTOMER", "Draviria");
            var bl = new PriceActivityBL();
            DateTime day = new DateTime(Term.Year, Term.Month, 2);
            // Ids -1 and 0 both insert a new document.
            bl.Save(new PriceActivityInfo { Id = -1, ActivityName = "Brand" + u, BrandId = 1, BrandName = "Hitachi", ActivityDate = day, FilePath = "/x.pdf", FileType = "pdf", Active = 1 });
            bl.Save(new PriceActivityInfo { Id = 0, ActivityName = "Dealer" + u, DealerId = 9, DealerName = "D", ActivityDate = day, FilePath = "/y.pdf", FileType = "pdf", Active = 1 });
            var site = Open("/market-information.html", "Draviria", "pw");
            // The ATL link is shown to this user only; another customer doesn't get it.
            Assert.Contains("<a href=\"/market-information-atl.html\"", site.Html);
            Assert.Contains("Brand" + u, string.Join("", Rows(site, "grDataBrand")));
            Assert.Contains("Dealer" + u, string.Join("", Rows(site, "grData")));
            site.Post(D("cbMonth", ""), "aspCallbackPanel", "Filter|");
            Assert.Equal("Please select Month!.", site.Message("cpAlert"));

            site.Get("/market-information-atl.html");
            // The ATL upload answers in CallbackData rather than through an alert.
            site.PostFile("upImages", "atl.mp4", new byte[] { 1, 2, 3 }, D("txFrom", day.ToString("yyyy-MM-dd"), "txtnamenew", "Atl" + u));
            Assert.Equal("Lưu thành công!", site.Message("CallbackData"));
            site.Post(D(), "ASPxCallbackPanel1", "filter;0");
            string id = Regex.Match(Rows(site, "grData").Single(r => r.Contains("Atl" + u)), "Id=(\\d+)").Groups[1].Value;
            site.Get("/market-information.html");
            site.Post(D("cbMonth", Term.ToString("yyyy-MM")), "aspCallbackPanel", "Filter|");
            Assert.Contains("Atl" + u, string.Join("", Rows(site, "grALT")));
            // The ATL grid holds only ATL uploads, never brand documents, even with an empty user
            // name in hdfKey.
            Assert.DoesNotContain("Brand" + u, string.Join("", Rows(site, "grALT")));
            site.Post(D("cbMonth", Term.ToString("yyyy-MM"), "hdfKey", "{\"userName\":\"\"}"), "aspCallbackPanel", "Filter|");
            Assert.DoesNotContain("Brand" + u, string.Join("", Rows(site, "grALT")));

            site.Get("/market-information-atl.html");
            site.Post(D(), "ASPxCallbackPanel1", "delete;" + id);
            Assert.Equal("Xóa thành công!", site.Message("cpAlert"));
            site.Post(D(), "ASPxCallbackPanel1", "filter;0");
            Assert.DoesNotContain("Atl" + u, site.Html);
            // An unknown id gives the failure alert.
            site.Post(D(), "ASPxCallbackPanel1", "delete;999999999");
            Assert.Equal("Xóa KHÔNG thành công!", site.Message("cpAlert"));

            Site.NewUser("CUSTOMER", "Other" + u);
            site = Open("/market-information.html", "Other" + u, "pw");
            Assert.DoesNotContain("market-information-atl.html", site.Html);
        }

        [Fact]
        public void DocumentViewShowsEachFileType()
        {
            Site.UseSiteDatabase();
            var bl = new PriceActivityBL();
            // Saving without an id inserts and returns the new id.
            Func<string, int> doc = type => bl.Save(new PriceActivityInfo { ActivityName = "V", FilePath = "/UploadFiles/PriceActivity/f." + type, FileType = type, Active = 1 });
            var site = Open("/Pages/DocumentView.aspx?Id=" + doc("pdf"));
            Assert.Contains("<embed src='/UploadFiles/PriceActivity/f.pdf' type='application/pdf'", site.Html);
            site.Get("/Pages/DocumentView.aspx?Id=" + doc("mp4"));
            Assert.Contains("<source src='/UploadFiles/PriceActivity/f.mp4' type='video/mp4' />", site.Html);
            site.Get("/Pages/DocumentView.aspx?Id=" + doc("png"));
            Assert.Contains("<img src='/UploadFiles/PriceActivity/f.png'", site.Html);
            site.Get("/Pages/DocumentView.aspx?Id=" + doc("xlsx"));
            // Office files are shown through an online viewer fed with the file's full address.
            Assert.Contains("src=\"https://view.officeapps.live.com/op/embed.aspx?src=https://files.example//UploadFiles/PriceActivity/f.xlsx\"", site.Html);
            // Without an Id nothing is embedded.
            site.Get("/Pages/DocumentView.aspx");
            Assert.DoesNotContain("UploadFiles", site.Html);
        }

        [Fact]
        public void DocumentsSaveActivateAndDelete()
        {
            LogicTierBaseTests.FreshDatabase();
            var bl = new PriceActivityBL();
            int id = bl.Save(new PriceActivityInfo { Id = -1, ActivityName = "A", ActivityDate = new DateTime(2025, 3, 1), Active = 1, BrandId = 0, DealerId = 4 });
            // Saving with an existing id updates that row and returns the same id.
            Assert.Equal(id, bl.Save(new PriceActivityInfo { Id = id, ActivityName = "B", ActivityDate = new DateTime(2025, 3, 1), Active = 1, DealerId = 4 }));
            Assert.Equal("B", bl.getAdmin(null, 2025, 3, 4).Single().ActivityName);
            Assert.Empty(bl.getAdmin(null, 2025, 4, null));
            Assert.Empty(bl.getDynamic(null, null, null, "Draviria", null, null));
            Assert.Equal(1, bl.Active(id, 0));
            // A document with Active 0 drops out of the admin list, but a lookup by id still finds
            // it.
            Assert.Empty(bl.getAdmin(null, null, null, null));
            Assert.Single(bl.getDynamic(id, null, null, null, null, null));
            // Active returns the number of rows changed: 0 for an unknown id.
            Assert.Equal(0, bl.Active(id + 1, 0));
            Assert.Equal(1, bl.Delete(id));
            Assert.Empty(bl.getDynamic(id, null, null, null, null, null));
        }
    }
}
