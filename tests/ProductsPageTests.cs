using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using OfficeOpenXml;
using Xunit;
using static Tests.Site;
using Product = LogicTier.Models.Products;

namespace Tests
{
    /// <summary>Products and DownTemp on the started site; the ProductsBL rules.</summary>
    public class ProductsPageTests
    {
        /// <summary>
        /// Empty form for posts whose callback needs no field values.
        /// </summary>
        static readonly Dictionary<string, string> None = new Dictionary<string, string>();

        /// <summary>
        /// Each test passes its own category, so rows left by other tests never appear in its grid
        /// or lists.
        /// </summary>
        static Product Model(string cat, string model, string range = "R1", string capacity = "C1", string type = "T1", bool deleted = false)
        {
            return new Product { Product = cat, Model = model, Range = range, Capacity = capacity, Type = type, Deleted = deleted };
        }

        /// <summary>
        /// Opens the page already filtered to the one category, so the grid shows only this test's
        /// models.
        /// </summary>
        static Site Open(string cat)
        {
            var site = Site.Open("/Pages/Products.aspx");
            site.Post(D("cbProduct", cat), "ASPxCallbackPanel1", "filter");
            return site;
        }

        /// <summary>
        /// Without Singleline, '.' stops at a newline, so only a row rendered on a single line is
        /// matched.
        /// </summary>
        static List<string> Rows(Site site) { return Regex.Matches(site.Html, "<tr class=\"dxgvDataRow\".*?</tr>").Cast<Match>().Select(m => m.Value).ToList(); }

        [Fact]
        public void FilterCascadesFromProductToRangeCapacityAndType()
        {
            string cat = "Cat" + Uid();
            Site.UseSiteDatabase();
            // Two models that differ in range, capacity and type, so each filter step can be seen
            // to narrow the choices.
            new ProductsBL().Insert(Model(cat, "A" + cat, "LED", "55", "Smart"));
            new ProductsBL().Insert(Model(cat, "B" + cat, "OLED", "65", "Basic"));
            using (var site = Open(cat))
            {
                Assert.Equal(2, Rows(site).Count);
                // The callback parameter is the category. The list starts with a blank option,
                // then the ranges in order.
                site.Post(D("cbProduct", cat), "cbRange", cat);
                Assert.Matches("<select name=\"cbRange\".*?>\\s*<option value=\"\"></option><option value=\"LED\">LED</option><option value=\"OLED\">OLED</option>\\s*</select>", site.Html);
                // With OLED chosen, only the OLED model's capacity (65) is offered. LED's 55 is
                // gone.
                site.Post(D("cbProduct", cat, "cbRange", "OLED"), "cbCapacity", "OLED");
                Assert.Contains("<option value=\"65\">65</option>", site.Html);
                Assert.DoesNotContain("<option value=\"55\">", site.Html);
                site.Post(D("cbProduct", cat, "cbRange", "OLED", "cbCapacity", "65"), "cbType", "65");
                Assert.Contains("<option value=\"Basic\">Basic</option>", site.Html);
                // All four filters together leave only the B model.
                site.Post(D("cbProduct", cat, "cbRange", "OLED", "cbCapacity", "65", "cbType", "Basic"), "ASPxCallbackPanel1", "filter");
                Assert.Contains("B" + cat, Assert.Single(Rows(site)));
            }
        }

        [Fact]
        public void AddSavesTheModelAndRefusesAnExistingOne()
        {
            string cat = "Cat" + Uid();
            // The model is posted with spaces on both sides. The grid shows it trimmed.
            var form = D("gvProduct$ec1$cbProductedit", cat, "gvProduct$ec2$txtModel", " M" + cat + " ", "gvProduct$ec3$cbRangeedit", "LED",
                "gvProduct$ec4$cboCapacityedit", "55", "gvProduct$ec5$cbtypeedit", "Smart", "gvProduct$ec8$chkIsNew", "on",
                "gvProduct$ec9$txtRangeSellout", "TV55", "gvProduct$ec10$txtRangeDisplay", "D55", "gvProduct$ec11$txtGroupRange", "G1");
            using (var site = Open(cat))
            {
                site.Post(None, "gvProduct", "ADDNEW");
                site.Post(form, "gvProduct", "UPDATE");
                Assert.Null(site.Message("error"));
                Assert.Contains("<td>M" + cat + "</td><td>LED</td><td>55</td><td>Smart</td>", Assert.Single(Rows(site)));
                site.Post(None, "gvProduct", "ADDNEW");
                // Same model in lower case. The duplicate check ignores case, so it must be
                // refused.
                form["gvProduct$ec2$txtModel"] = "m" + cat.ToLower();
                site.Post(form, "gvProduct", "UPDATE");
                Assert.Equal("Model đã có, bạn hãy nhập lại.", site.Message("error"));
            }
            // Reads through ProductsBL from the site's database, not the test database.
            Site.UseSiteDatabase();
            var saved = Assert.Single(new ProductsBL().getList(cat, null, null, null, null, null));
            Assert.True(saved.IsNew && !saved.Deleted && saved.RangeSellout == "TV55" && saved.GroupRange == "G1");
            Assert.Contains(new ProductsBL().getProduct(), p => p.Product == cat);
        }

        [Fact]
        public void EditChangesTheFieldsAndDeleteRemovesTheModelWithItsPrices()
        {
            string cat = "Cat" + Uid();
            Site.UseSiteDatabase();
            int id = new ProductsBL().Insert(Model(cat, "E" + cat));
            // A price row for the model, so the delete at the end has to remove it too (checked
            // below).
            SqlHelper.Execute("INSERT INTO ListedPrice (ProductId, ActiveDate, Price) VALUES (@p0, '2030-01-01', 10)", id);
            using (var site = Open(cat))
            {
                site.Post(None, "gvProduct", "STARTEDIT|0");
                Assert.Contains("value=\"E" + cat + "\"", site.Html);
                // With the category as parameter, the range box keeps the current R1 and lists
                // only that category's ranges.
                site.Post(None, "gvProduct$ec3$cbRangeedit", cat);
                Assert.Matches("name=\"gvProduct\\$ec3\\$cbRangeedit\" type=\"text\" value=\"R1\".*?<datalist [^>]*><option value=\"R1\">R1</option></datalist>", site.Html);
                // Only capacity, description and IsNew are posted. Model and range must keep their
                // values.
                site.Post(D("gvProduct$ec4$cboCapacityedit", "75", "gvProduct$ec6$txtDescription", "D" + cat, "gvProduct$ec8$chkIsNew", "on"), "gvProduct", "UPDATE");
                Site.UseSiteDatabase();
                var p = new ProductsBL().getList(cat, null, null, null, null, null).Single();
                Assert.True(p.Capacity == "75" && p.IsNew && p.Range == "R1" && p.Model == "E" + cat && p.Description == "D" + cat);
                // SQLite trigger that aborts any update of this product, so the page's error path
                // shows the database message. It is named after the category and dropped in
                // finally, so later posts and tests are unaffected.
                SqlHelper.Execute("CREATE TRIGGER T" + cat + " BEFORE UPDATE ON Products WHEN NEW.ProductId = " + id + " BEGIN SELECT RAISE(ABORT, 'busy'); END");
                try
                {
                    site.Post(None, "gvProduct", "STARTEDIT|0");
                    site.Post(D("gvProduct$ec4$cboCapacityedit", "85"), "gvProduct", "UPDATE");
                    Assert.Contains("busy", site.Message("error"));
                }
                finally { SqlHelper.Execute("DROP TRIGGER T" + cat); }
                site.Post(None, "gvProduct", "DELETE|0");
                Assert.Empty(Rows(site));
            }
            Assert.Empty(new ProductsBL().getList(cat, null, null, null, null, null));
            Assert.Empty(new ProductsBL().getPriceByProduct(id));
        }

        [Fact]
        public void ExportGivesTheFilteredRows()
        {
            string cat = "Cat" + Uid();
            Site.UseSiteDatabase();
            new ProductsBL().Insert(Model(cat, "X" + cat));
            using (var site = Open(cat))
            {
                site.Post(None, "ToolbarExport1", "Xlsx");
                Assert.Contains("Product_", site.Response.Content.Headers.ContentDisposition.FileName);
                using (var p = site.Excel())
                {
                    var ws = p.Workbook.Worksheets[1];
                    // Row 1 is the header, so a last row of 2 means exactly the one filtered
                    // model.
                    Assert.Equal(2, ws.Dimension.End.Row);
                    Assert.Equal("X" + cat, ws.Cells[2, 2].Text);
                }
            }
        }

        /// <summary>
        /// Template layout: month in C1, year in C2, then model/price pairs from row 5. Item i goes
        /// to row 5 + i / 2, column 2 + i % 2. For example, item 2 (the second model) lands in row
        /// 6, column 2.
        /// </summary>
        static byte[] PriceBook(object month, object year, params object[] modelPrice)
        {
            using (var p = new ExcelPackage())
            {
                var ws = p.Workbook.Worksheets.Add("ListPrice");
                ws.Cells["C1"].Value = month;
                ws.Cells["C2"].Value = year;
                for (int i = 0; i < modelPrice.Length; i++) ws.Cells[5 + i / 2, 2 + i % 2].Value = modelPrice[i];
                return p.GetAsByteArray();
            }
        }

        [Fact]
        public void ImportListPriceChecksMonthYearModelAndPriceThenReplacesTheMonth()
        {
            string cat = "Cat" + Uid();
            Site.UseSiteDatabase();
            int id = new ProductsBL().Insert(Model(cat, "P" + cat));
            // A far year that varies per run, so a rerun is less likely to find that month's
            // prices from an earlier run.
            int year = 2090 + new Random().Next(9), month = 3;
            Func<byte[], string> import = bytes =>
            {
                using (var site = Open(cat))
                {
                    site.PostFile("uploadPrice", "price.xlsx", bytes);
                    return site.Message("CallbackData");
                }
            };
            Assert.Equal("Nhập tháng Cột C1", import(PriceBook(null, year, "P" + cat, 100)));
            Assert.Equal("Nhập năm cột C2", import(PriceBook(month, null, "P" + cat, 100)));
            // The second pair lands in row 6, column 2. An unknown model is reported by its cell.
            Assert.Equal("Vui lòng kiểm tra dòng 6 cột 2. Model không tồn tại", import(PriceBook(month, year, "P" + cat, 100, "NONE" + cat, 5)));
            Assert.Equal("Vui lòng kiểm tra dòng 5 cột 3. ListPrice không bỏ trống", import(PriceBook(month, year, "P" + cat, null)));
            // An empty model is reported the same way as an unknown one.
            Assert.Equal("Vui lòng kiểm tra dòng 6 cột 2. Model không tồn tại", import(PriceBook(month, year, "P" + cat, 100, null, 5)));
            // Model match ignores case and surrounding spaces.
            Assert.Equal("Lưu thành công", import(PriceBook(month, year, " p" + cat.ToLower(), 100)));
            // Importing the same month again replaces its prices. Only the 120 row is left
            // (checked below).
            Assert.Equal("Lưu thành công", import(PriceBook(month, year, "P" + cat, 120)));
            Site.UseSiteDatabase();
            // Aborts only the insert of price 130. "+ 0" makes SQLite compare the price as a
            // number. Since 120 survives, the failed import must not have removed the month's
            // earlier price.
            SqlHelper.Execute("CREATE TRIGGER T" + cat + " BEFORE INSERT ON ListedPrice WHEN NEW.ProductId = " + id + " AND NEW.Price + 0 = 130 BEGIN SELECT RAISE(ABORT, 'busy'); END");
            try { Assert.Contains("busy", import(PriceBook(month, year, "P" + cat, 130))); }
            finally { SqlHelper.Execute("DROP TRIGGER T" + cat); }
            var price = Assert.Single(new ProductsBL().getPriceByProduct(id));
            // The imported price is dated the first of the month.
            Assert.Equal(string.Format("{0}-03-01", year), price.ActiveDate);
            Assert.Equal(120m, price.Price);
        }

        static ExcelPackage Download(Site site, string type)
        {
            site.Get("/Pages/DownTemp.aspx?type=" + type);
            Assert.Equal("attachment", site.Response.Content.Headers.ContentDisposition.DispositionType);
            return site.Excel();
        }

        /// <summary>The cells of the first row from fromRow whose column col is value, joined with '|'.</summary>
        static string Row(ExcelWorksheet ws, int fromRow, int col, string value, params int[] cols)
        {
            // Searches from fromRow to the last used row. First throws if no cell in column col
            // equals value.
            int r = Enumerable.Range(fromRow, ws.Dimension.End.Row - fromRow + 1).First(i => ws.Cells[i, col].Text == value);
            return string.Join("|", cols.Select(c => ws.Cells[r, c].Text));
        }

        [Fact]
        public void DownTempGivesEachWorkbookWithTheAccountsData()
        {
            string code = "S" + Uid(), model = "L" + Uid();
            Site.UseSiteDatabase();
            long shop = SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, Region, City, IsDelete, FromDate) VALUES (@p0, 'Shop', 1, 'Miền Bắc', 'Hà Nội', 0, '2025-01-01')", code);
            // Gives the outlet a row for the current month.
            SqlHelper.Execute("INSERT INTO OutletByMonth (ShopId, ActiveDate) VALUES (@p0, @p1)", shop, DateTime.Now.ToString("yyyy-MM-01"));
            int id = new ProductsBL().Insert(Model("Cat" + model, model));
            // A May 2031 price. The Model sheet shows it as "2031-05".
            SqlHelper.Execute("INSERT INTO ListedPrice (ProductId, ActiveDate, Price) VALUES (@p0, '2031-05-01', 77)", id);
            using (var site = new Site())
            {
                site.SignIn("admin", "Admin@123");
                // Columns 1, 4, 7, 11 and 12 hold region, city, shop name, account and from-date.
                using (var p = Download(site, "outlet"))
                    Assert.Equal("Miền Bắc|Hà Nội|Shop|1|2025-01-01", Row(p.Workbook.Worksheets["Outlet"], 3, 6, code, 1, 4, 7, 11, 12));
                using (var p = Download(site, "listprice"))
                {
                    Assert.NotNull(p.Workbook.Worksheets["ListPrice"]);
                    Assert.Equal("77|2031-05", Row(p.Workbook.Worksheets["Model"], 3, 4, model, 5, 6));
                }
                using (var p = Download(site, "pricebybrand")) Assert.NotNull(p.Workbook.Worksheets["Import"]);
                using (var p = Download(site, "DealerInfo")) Assert.NotNull(p.Workbook.Worksheets["Import"]);
                using (var p = Download(site, "shift"))
                    Assert.Equal("Ca sáng", Row(p.Workbook.Worksheets["Shift"], 2, 2, "Ca sáng", 2));
                using (var p = Download(site, "target"))
                {
                    var ws = p.Workbook.Worksheets[1];
                    // The target template carries the current month in C1 and the year in C2.
                    Assert.Equal(DateTime.Now.Month + "/" + DateTime.Now.Year, ws.Cells["C1"].Text + "/" + ws.Cells["C2"].Text);
                    Assert.Equal("Shop|Miền Bắc", Row(ws, 5, 2, code, 3, 4));
                }
            }
        }

        [Fact]
        public void RulesModelCheckListFiltersFieldValuesAndMonthlyPrices()
        {
            LogicTierBaseTests.FreshDatabase();
            var bl = new ProductsBL();
            int tv = bl.Insert(Model("TV", "QA55", "LED", "55", "Smart"));
            bl.Insert(Model("TV", "QA65", "OLED", "65", "Smart"));
            bl.Insert(Model("TV", "OLD1", "LED", "32", "Basic", deleted: true));
            // Verifymodel is false for an existing model, even with other case and spaces. It is
            // true only for a free one.
            Assert.False(bl.Verifymodel(" qa55 "));
            Assert.True(bl.Verifymodel("QA75"));
            // The last argument filters on Deleted: false leaves out OLD1, true gives only it,
            // null gives both.
            Assert.Equal(new[] { "QA55", "QA65" }, bl.getList("TV", null, null, null, null, false).Select(p => p.Model));
            Assert.Equal("OLD1", bl.getList(null, null, null, null, null, true).Single().Model);
            // The third argument matches part of the model, ignoring case: "a6" finds QA65.
            Assert.Equal("QA65", bl.getList(null, null, "a6", null, null, null).Single().Model);
            Assert.Equal(new[] { "LED", "OLED" }, bl.getField("Product", "TV", "Range").Select(p => p.Range));
            // Deleted OLD1 is also LED but its 32 does not appear, so deleted models are left out
            // here.
            Assert.Equal(new[] { "55" }, bl.getField("Range", "LED", "Capacity").Select(p => p.Capacity));
            // A null filter value gives the capacities of every model that is not deleted, in
            // order.
            Assert.Equal(new[] { "55", "65" }, bl.getField("Range", null, "Capacity").Select(p => p.Capacity));
            // The column name goes into the SQL text, so a name outside the known fields is
            // refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => bl.getField("Product; DROP TABLE Products", "x", "Range"));
            SqlHelper.Execute("INSERT INTO ListedPrice (ProductId, ActiveDate, Price) VALUES (@p0, '2030-01-01', 10), (@p0, '2030-02-01', 12)", tv);
            // getListPrice gives the latest month's price: February's 12, not January's 10.
            Assert.Equal(12m, Convert.ToDecimal(bl.getListPrice().Select("Model = 'QA55'")[0]["Price"]));
            // Removes only February 2030's prices, so January's remains.
            bl.DeleteListPrice(2, 2030);
            Assert.Equal("2030-01-01", bl.getPriceByProduct(tv).Single().ActiveDate);
            // Only models that are not deleted, in model order.
            Assert.Equal(new[] { "QA55", "QA65" }, bl.getActive().Select(p => p.Model));
        }
    }
}
