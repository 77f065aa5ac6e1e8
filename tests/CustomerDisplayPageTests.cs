using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>The customer's display pages (DisplayImageControlNew, CustomerDisplay, CustomerDisplayRealtime) on the started site,
    /// each with the photos and display counts of an account of its own (PhotoData), then the weekly report rules.</summary>
    public class CustomerDisplayPageTests
    {
        /// <summary>The captions of a grid's header.</summary>
        static string[] Header(Site site, string grid)
        {
            // Tags inside a caption are removed and entities decoded, so the captions compare as
            // plain text.
            string header = Regex.Match(site.Html, "<div id=\"" + grid + "\".*?<tr class=\"dxgvHeader\">(.*?)</tr>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(header, "<th>(.*?)</th>").Cast<Match>().Select(m => System.Net.WebUtility.HtmlDecode(Regex.Replace(m.Groups[1].Value, "<[^>]*>", ""))).ToArray();
        }

        /// <summary>The texts of a grid's footer cells.</summary>
        static string[] Footer(Site site, string grid)
        {
            string footer = Regex.Match(site.Html, "<div id=\"" + grid + "\".*?<tr class=\"dxgvFooter\">(.*?)</tr>", RegexOptions.Singleline).Groups[1].Value;
            return Regex.Matches(footer, "<td>(.*?)</td>").Cast<Match>().Select(m => System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();
        }

        static ExcelPackage Book(string link)
        {
            // The export is fetched over HTTP from the running site; .Result blocks until it is
            // read.
            var bytes = new System.Net.Http.HttpClient().GetByteArrayAsync(Site.Base + link).Result;
            return new ExcelPackage(new MemoryStream(bytes));
        }

        static int Week(DateTime day) { return StockDisplayControlPageTests.WeekOf(PhotoData.Day(day)); }

        /// <summary>Adds dealers (names) of the account, each with a shop and a REF display row of the PC on day; returns their names.</summary>
        internal static string[] Dealers(int account, int pc, string day, string model, params string[] names)
        {
            foreach (string n in names)
            {
                // Each dealer is its own ObjectData row, linked as the outlet's ObjectId. The name
                // serves as shop code, shop name and object name.
                int shop = Site.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, ObjectId) VALUES (@p0, @p0, @p1, @p2)", n, account,
                    Site.Insert("INSERT INTO ObjectData (ObjectName, AccountId) VALUES (@p0, @p1)", n, account));
                // Each dealer gets a REF display of 2 for the model.
                Site.Insert("INSERT INTO StockDisplay (EmployeeId, ShopId, ReportDate, Product, Model, Display) VALUES (@p0, @p1, @p2, 'REF', @p3, 2)", pc, shop, day, model);
            }
            return names;
        }

        /// <summary>A weekly sheet: both summary blocks (columns C and K from row 3) list the dealers then Total, their last columns are
        /// the week and four weeks before, and the detail starts below both, with the week first.</summary>
        internal static void Blocks(ExcelWorksheet ws, int week, params string[] dealers)
        {
            // With n dealers, rows 3 to n+2 hold them and row n+3 holds Total, in both column 3
            // and column 11.
            foreach (int col in new[] { 3, 11 })
                Assert.Equal(dealers.Concat(new[] { "Total" }), Enumerable.Range(3, dealers.Length + 1).Select(r => Convert.ToString(ws.Cells[r, col].Value)));
            // The detail header sits three rows below Total. With 3 dealers, Total is on row 6 and
            // the detail starts on row 9.
            int detail = dealers.Length + 6;
            // Row 2 of columns 8 and 16 holds the week headers, and columns 1 and 4 of the detail
            // row hold "Provinces" and the week.
            Assert.Equal(new object[] { "W" + week, "W" + (week - 4), "Provinces", "W" + week },
                new[] { ws.Cells[2, 8].Value, ws.Cells[2, 16].Value, ws.Cells[detail, 1].Value, ws.Cells[detail, 4].Value });
        }

        [Fact]
        public void ShopPhotosShowTheMonthSummaryWithSumsTheShopsAndTheirPhotos()
        {
            var d = new PhotoData(true);
            var site = Site.Open("/Pages/DisplayImageControlNew.aspx", d.Cus);
            Assert.Equal(new[] { "Dealer", "No. of shop", "REF", "WM", "RAC", "VC", "RC", "AP", "Total" }, Header(site, "grSummary"));
            Assert.Equal(new[] { "Dealer " + d.U, "1", "2", "1", "0", "0", "0", "0", "3" }, site.GridRows("grSummary").Single().Cells);
            // The footer's first cell, under the dealer names, is empty.
            Assert.Equal(new[] { "", "1", "2", "1", "0", "0", "0", "0", "3" }, Footer(site, "grSummary"));
            // the region the page's script writes into hdfKey
            site.PostBack("ASPxCallbackPanel1", "filter", "hdfKey", "{\"userName\":\"" + d.Cus + "\",\"gfk\":\"elsewhere\",\"shopid\":\"\",\"account\":\"\"}");
            // A region with no shops gives no rows.
            Assert.Empty(site.GridRows("gvSale"));
            site.PostBack("ASPxCallbackPanel1", "filter", "hdfKey", "{\"userName\":\"" + d.Cus + "\",\"gfk\":\"R" + d.U + "\",\"shopid\":\"" + d.Shop + "\",\"account\":\"\"}");
            Assert.Equal(new[] { "S" + d.U, "Shop " + d.U, "Dealer " + d.U, PhotoData.Day(d.Today), d.PcUser }, site.GridRows("gvSale").Single().Cells.Skip(1));
            // Expands the first row, whose detail lists the photos by product.
            site.PostBack("gvSale", "DETAILROW|0");
            Assert.Contains(">" + d.Wm1 + "</span>", Regex.Match(site.Html, "WM:(.*?)RAC:", RegexOptions.Singleline).Value);
            Assert.Contains(">" + d.Ref2 + "</span>", Regex.Match(site.Html, "REF:(.*?)WM:", RegexOptions.Singleline).Value);

            site.PostBack("btnDownload", "");
            string link = PhotoData.Link(site, "hpExport");
            // The file name is the customer, an eight-digit number and another number.
            Assert.Matches("^\\.\\./Pages/Uploads/" + d.Customer + "_\\d{8}_\\d+\\.pptx$", link);
            var slides = PhotoData.Slides(site, "/Pages/" + link);
            Assert.Equal(4, slides.Count);
            Assert.StartsWith("SHOP CHECKING REPORT - " + d.Cus + "|Date Report: ", slides[0]);
            Assert.StartsWith("Shop " + d.U + "|Product|Range|" + d.Today.ToString("MMM", new System.Globalization.CultureInfo("en")) + "|", slides[1]);
            Assert.Contains("|REF|R1" + d.U + "|5|", slides[1]);
            Assert.Equal("Shop " + d.U + " - Product: REF|" + d.Today.ToString("dd MMM", new System.Globalization.CultureInfo("en")), slides[2]);
            // The slides hold only this month's photos.
            Assert.DoesNotContain(slides, s => s.Contains("Month2"));
            Assert.StartsWith("Shop " + d.U + " - Product: WM|", slides[3]);

            site.PostBack("ASPxCallbackPanel1", "filter", "cbMonth", "");
            // An empty month is refused with an alert, and no export happens.
            Assert.Equal("Please select Month!.", site.Message("cpAlert"));
        }

        [Fact]
        public void ShopCheckingExportIsOfTheChosenMonthWithEveryPicture()
        {
            var d = new PhotoData(true);
            d.EmptyPhoto(d.LastMonth);
            var site = Site.Open("/Pages/DisplayImageControlNew.aspx", d.Cus);
            // This export always writes to one fixed file name per customer.
            site.PostBack("ExportASPxCallbackPanel", "export", "cbMonth", d.LastMonth.ToString("yyyy-MM"));
            string link = "/Uploads/" + d.Customer + "/ShopChecking.pptx";
            Assert.Equal(".." + link, PhotoData.Link(site, "hpExport"));
            var slides = PhotoData.Slides(site, link);
            Assert.StartsWith("SHOP CHECKING REPORT|" + d.LastMonth.ToString("yyyy-MM"), slides[0]);
            Assert.Contains(slides, s => s.Contains("|Shop " + d.U + "|" + d.LastMonth.ToString("dd/MM/yyyy")));
            // Every picture the file refers to resolves.
            Assert.Empty(PhotoData.Unlinked(link));
        }

        [Fact]
        public void DisplayShowsTheWeekOfAProductWithTotalsAndExportsItsWorkbook()
        {
            var d = new PhotoData(true);
            var site = Site.Open("/Pages/CustomerDisplay.aspx", d.Cus);
            // weeks[0] is the week shown on open; weeks[1] is another week.
            var weeks = new TermInfoBL().getWeek();
            Assert.Equal("W" + weeks[0].WeekByYear, Header(site, "grDisplayWeek").Last());
            var row = site.GridRows("grData").Single();
            Assert.Contains("Shop " + d.U, row.Cells);
            Assert.Contains("5", row.Cells);
            Assert.Contains("Total: 1", Footer(site, "grData"));
            Assert.Contains("R1" + d.U, Header(site, "grData"));

            site.PostBack("aspCallbackPanel", "week", "cbWeek", weeks[1].IdSelected);
            Assert.Equal("W" + weeks[1].WeekByYear, Header(site, "grDisplayWeek").Last());
            // Today's display of 5 does not appear in the other week.
            Assert.DoesNotContain("5", site.GridRows("grData").SelectMany(r => r.Cells));

            site.PostBack("aspCallbackPanel", "product", "cbWeek", weeks[0].IdSelected, "rdProduct", "WM");
            Assert.Contains("W1" + d.U, Header(site, "grData"));
            Assert.Contains("2", site.GridRows("grData").Single().Cells);
            site.PostBack("aspCallbackPanel", "area", "cbArea", "A" + d.U);
            Assert.Single(site.GridRows("grData"));

            // Dealers added after the page loaded are still in the export, which reads the data
            // when it runs.
            var dealers = Dealers(d.Account, d.Pc, PhotoData.Day(d.Today), "R2" + d.U, "Dealer " + d.U + " 2", "Dealer " + d.U + " 3");
            site.PostBack("ImageExcelCallbackPanel", "excel");
            Assert.Equal("Export success!.", site.Message("cpAlert"));
            string link = Regex.Match(site.Html, "<a id=\"hplexcel\" href=\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal("../Uploads/" + d.Customer + "/template_weeklydisplay.xlsx", link);
            using (var book = Book("/Pages/" + link))
            {
                var names = book.Workbook.Worksheets.Select(w => w.Name).ToList();
                // The sheets come in this order: the gap sheet, one per product, then the raw
                // sheets.
                Assert.Equal(new[] { "Gap vs last Month", "REF", "WM", "VC", "RC", "RAC", "AP", "REF RAW", "WM RAW", "VC RAW", "RC RAW", "RAC RAW", "AP RAW" }, names);
                var refs = book.Workbook.Worksheets["REF"];
                Assert.Contains(refs.Cells.Where(c => c.Value != null), c => Convert.ToString(c.Value) == "Shop " + d.U);
                Blocks(refs, weeks[0].WeekByYear.Value, new[] { "Dealer " + d.U }.Concat(dealers).ToArray());
                Assert.Contains(book.Workbook.Worksheets["WM RAW"].Cells.Where(c => c.Value != null), c => Convert.ToString(c.Value) == "Shop " + d.U);
            }
        }

        [Fact]
        public void RealtimeShowsYesterdaysWeekAndExportsTheGapOfTheDealers()
        {
            var d = new PhotoData(true);
            var site = Site.Open("/Pages/CustomerDisplayRealtime.aspx", d.Cus);
            // The date box opens on yesterday.
            Assert.Contains(PhotoData.Day(d.Today.AddDays(-1)), Regex.Match(site.Html, "<input[^>]*name=\"txtDate\"[^>]*>").Value);
            var row = site.GridRows("grData").Single();
            Assert.Contains("Shop " + d.U, row.Cells);
            Assert.Contains("1", row.Cells);
            Assert.Equal("W" + Week(d.Today.AddDays(-1)), Header(site, "grDisplayWeek").Last());

            var dealers = Dealers(d.Account, d.Pc, PhotoData.Day(d.Today.AddDays(-1)), "R2" + d.U, "Dealer " + d.U + " 2", "Dealer " + d.U + " 3");
            site.PostBack("ImageExcelCallbackPanel", "excel");
            // The alert text is matched exactly as this page sends it, and it differs from
            // CustomerDisplay's.
            Assert.Equal("Export succsess!.", site.Message("cpAlert"));
            // The link comes with backslashes, which are turned into slashes to make a URL.
            string link = Regex.Match(site.Html, "<a id=\"hplexcel\" href=\"([^\"]+)\"").Groups[1].Value.Replace('\\', '/');
            using (var book = Book(link))
            {
                var gap = book.Workbook.Worksheets["Gap vs last Month"];
                Assert.Equal("Dealer " + d.U, gap.Cells[3, 3].Value);
                Assert.Equal("R2" + d.U, gap.Cells[5, 2].Value);
                // No working sheet named tmp is left in the file.
                Assert.Null(book.Workbook.Worksheets["tmp"]);
                Blocks(book.Workbook.Worksheets["REF"], Week(d.Today.AddDays(-1)), new[] { "Dealer " + d.U }.Concat(dealers).ToArray());
            }

            site.PostBack("ImageExcelCallbackPanel", "excel", "txtDate", "");
            Assert.Equal("Please select Date!.", site.Message("cpAlert"));
        }

        [Fact]
        public void RealtimeExportsTheWeeksAtTheTurnOfTheYear()
        {
            var d = new PhotoData(true);
            var site = Site.Open("/Pages/CustomerDisplayRealtime.aspx", d.Cus);
            Func<string, ExcelWorksheet> export = day =>
            {
                site.PostBack("ImageExcelCallbackPanel", "excel", "txtDate", day);
                return Book(Regex.Match(site.Html, "<a id=\"hplexcel\" href=\"([^\"]+)\"").Groups[1].Value.Replace('\\', '/')).Workbook.Worksheets["REF"];
            };
            // 1 January 2027 is in week 53 of 2026
            Site.Insert("INSERT INTO StockDisplay (EmployeeId, ShopId, ReportDate, Product, Model, Display) VALUES (@p0, @p1, '2026-12-31', 'REF', @p2, 4)", d.Pc, d.Shop, "R1" + d.U);
            var ws = export("2027-01-01");
            // The 2026-12-31 display of 4 appears under W53 for the dealer.
            Assert.Equal(new object[] { "Dealer " + d.U, "W53", 4.0 }, new[] { ws.Cells[3, 3].Value, ws.Cells[2, 8].Value, Convert.ToDouble(ws.Cells[3, 8].Value) });
            Assert.Contains(ws.Cells.Where(c => c.Value != null), c => Convert.ToString(c.Value) == "Shop " + d.U);
            // week 1 of 2027 has more dealers than week 50 of 2026, four weeks before
            var dealers = Dealers(d.Account, d.Pc, "2027-01-08", "R1" + d.U, "Dealer " + d.U + " 2", "Dealer " + d.U + " 3", "Dealer " + d.U + " 4", "Dealer " + d.U + " 5");
            ws = export("2027-01-08");
            // Four weeks before W1 is W50. The five dealers fill rows 3 to 7, Total is on row 8
            // and the detail starts on row 11.
            Assert.Equal(new object[] { "W50", "Dealer " + d.U, "Total", "Provinces" },
                new[] { ws.Cells[2, 16].Value, ws.Cells[3, 11].Value, ws.Cells[dealers.Length + 3, 3].Value, ws.Cells[dealers.Length + 6, 1].Value });
        }

        // ---- rules ----

        [Fact]
        public void WeeklyReportsKeepTheAreaAndTheDaysAsked()
        {
            var d = new PhotoData(true);
            var bl = new StockDisplayBL();
            int week = Week(d.Today);
            var all = bl.DisplayWeekreport(d.Today.Year, week, "REF", d.Cus);
            // Week columns are named week|model.
            Assert.Equal("5", Convert.ToString(all.Rows[0][week + "|R1" + d.U]));
            Assert.Empty(bl.DisplayWeekreport(d.Today.Year, week, "REF", d.Cus, "elsewhere", null, null).Rows);
            var yesterday = bl.DisplayWeekreport(null, null, "REF", d.Cus, "A" + d.U, d.Today.AddDays(-1), d.Today.AddDays(-1));
            // Yesterday has no R1 display, so its cell is empty, while R2 has 1.
            Assert.Equal("", Convert.ToString(yesterday.Rows[0][Week(d.Today.AddDays(-1)) + "|R1" + d.U]));
            Assert.Equal("1", Convert.ToString(yesterday.Rows[0][Week(d.Today.AddDays(-1)) + "|R2" + d.U]));
            var raw = bl.DisplayRawWeekreport(null, null, "REF", d.Cus, d.Today, d.Today);
            Assert.Equal("5", Convert.ToString(raw.Rows[0]["R1" + d.U]));
            var gap = bl.DisplaySummaryAll(null, null, d.Cus, d.Today, d.Today);
            // The gap table has one column per dealer for four weeks back and one for the week.
            Assert.Equal(new[] { "Product", "Model", "W" + (week - 4) + "|" + d.Dealer, "W" + week + "|" + d.Dealer }, gap.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            // A second account's report does not include this account's shop.
            Assert.Empty(new StockDisplayBL().DisplayWeekreport(d.Today.Year, week, "REF", new PhotoData(true).Cus).Rows.Cast<System.Data.DataRow>()
                .Where(r => Convert.ToString(r["ShopName"]) == "Shop " + d.U));
        }
    }
}
