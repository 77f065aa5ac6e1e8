using System;
using System.Collections.Generic;
using System.Data;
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
    /// <summary>SummaryReport on the started site (a month of sell-out, targets, competitor displays, outlet issues, a working plan
    /// and attendance in a region of its own, in a year no other test uses), then the report rules on a fresh database.</summary>
    public class SummaryReportPageTests
    {
        const string Url = "/Pages/SummaryReport.aspx";

        /// <summary>The seeded data: region, cities, the Sup and his PCs, the year (its February is the month).</summary>
        class Data { public string Region, City1, City2, Range; public int Year, Sup, Pc1, Pc2, S1, S2; public string Feb(int day) { return Year + "-02-" + day.ToString("00"); } }

        static int Insert(string sql, params object[] args) { return (int)SqlHelper.Insert(sql, args); }

        /// <summary>Outlets 1 (city 1) and 2 (city 2) of a dealer; PCs 1 (outlet 1) and 2 under a Sup; REF models of two sell-out
        /// ranges with targets; sales in January, February and March; displays of brands A and B; issues; a plan and a check-in.</summary>
        static Data Seed(bool site)
        {
            // The site tests share the started site's database, so each seeds its own region and
            // its own year; the rule tests start from an empty database in 2030.
            if (site) UseSiteDatabase(); else LogicTierBaseTests.FreshDatabase();
            string u = Uid();
            // A random year from 2100 to 9099 keeps two site runs from summing each other's sales;
            // the rule tests rely on the fixed 2030.
            var d = new Data { Region = "R" + u, City1 = "C1" + u, City2 = "C2" + u, Range = "Rg" + u, Year = site ? 2100 + new Random().Next(7000) : 2030 };
            int dealer = Insert("INSERT INTO ObjectData (ObjectName, AccountId) VALUES (@p0, 1)", "D" + u);
            int s1 = Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, ObjectId, Region, City) VALUES (@p0, @p1, 1, @p2, @p3, @p4)", "A" + u, "Shop A" + u, dealer, d.Region, d.City1);
            int s2 = Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, ObjectId, Region, City) VALUES (@p0, @p1, 1, @p2, @p3, @p4)", "B" + u, "Shop B" + u, dealer, d.Region, d.City2);
            // On the site the users must be able to log in; on a fresh database a plain Employee
            // row is enough, with its code, name and user name all set to the given name.
            Func<string, string, int, int> user = (position, name, parent) => site ? NewUser(position, name, parent)
                : Insert("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId) VALUES (@p0, @p0, @p1, @p2, @p0, 1)", name, position, parent);
            d.Sup = user("Sup", "sup" + u, 1);
            d.Pc1 = user("PC", "pca" + u, d.Sup);
            d.Pc2 = user("PC", "pcb" + u, d.Sup);
            d.S1 = s1; d.S2 = s2;
            // Each PC gets its own outlet, so NumberofPG is 1 on both outlets' rows.
            SqlHelper.Execute("UPDATE Employee SET ShopId = @p1 WHERE EmployeeId = @p0; UPDATE Employee SET ShopId = @p2 WHERE EmployeeId = @p3", d.Pc1, s1, s2, d.Pc2);
            // 'REF' may already be in ProductMaster from an earlier seed, so the insert is ignored
            // on a clash and the id is read back.
            SqlHelper.Execute("INSERT OR IGNORE INTO ProductMaster (Product) VALUES ('REF')");
            int pm = Convert.ToInt32(SqlHelper.Scalar("SELECT Id FROM ProductMaster WHERE Product = 'REF'"));
            int m1 = Insert("INSERT INTO Products (Product, Model, Range, Capacity, Type, RangeSellout) VALUES ('REF', @p0, @p1, 'Cap' || @p2, 'Ty' || @p2, 'RS1' || @p2)", "M1" + u, d.Range, u);
            int m2 = Insert("INSERT INTO Products (Product, Model, Range, Capacity, Type, RangeSellout) VALUES ('REF', @p0, @p1, 'Cap' || @p2, 'Ty' || @p2, 'RS2' || @p2)", "M2" + u, d.Range, u);
            // Targets are keyed by ProductMaster id and outlet, dated February 1. Per outlet this
            // gives A 1000 + 500 = 1500 and B 300; per range it gives RS1 1000 + 300 = 1300 and
            // RS2 500.
            SqlHelper.Execute(@"INSERT INTO ProductTarget (ActiveDate, ShopId, ProductId, RangeSellout, TargetAmt) VALUES
                (@p0, @p1, @p3, 'RS1' || @p4, 1000), (@p0, @p1, @p3, 'RS2' || @p4, 500), (@p0, @p2, @p3, 'RS1' || @p4, 300)", d.Feb(1), s1, s2, pm, u);
            // Only M1 has a listed price, so M2 sales show a null ListedPrice.
            SqlHelper.Execute("INSERT INTO ListedPrice (ProductId, ActiveDate, Price) VALUES (@p0, @p1, 120)", m1, d.Feb(1));
            // The January and March sales fall outside February, so month-bounded checks can see
            // whether the range was applied.
            var sales = new[] { new object[] { d.Pc1, s1, m1, d.Feb(5), 2, 100 }, new object[] { d.Pc1, s1, m2, d.Feb(6), 1, 50 },
                new object[] { d.Pc2, s2, m1, d.Feb(7), 3, 100 }, new object[] { d.Pc1, s1, m1, d.Year + "-01-20", 4, 100 }, new object[] { d.Pc2, s2, m2, d.Year + "-03-03", 5, 10 } };
            foreach (var s in sales)
                new SaleOutBL().Insert(new SaleOut { EmployeeId = (int)s[0], ShopId = (int)s[1], ProductId = (int)s[2], SaleDate = (string)s[3], Quantity = (int)s[4], Price = (int)s[5], BlockStatus = 0 });
            // The 'Price' row is there to prove reporttype filters; Display totals stay A 10, B 2.
            SqlHelper.Execute(@"INSERT INTO Compertitor (EmployeeId, ShopId, ReportDate, Brand, Product, Quantity, reporttype) VALUES
                (@p0, @p1, @p3, 'A', 'REF', 6, 'Display'), (@p0, @p1, @p3, 'B', 'REF', 2, 'Display'), (@p0, @p2, @p3, 'A', 'REF', 4, 'Display'),
                (@p0, @p2, @p3, 'B', 'REF', 99, 'Price')", d.Pc1, s1, s2, d.Feb(8));
            // The March 'later' issue sits outside February and is counted only when the range
            // runs to March 31.
            SqlHelper.Execute(@"INSERT INTO Issued (ShopId, EmployeeId, ReportDate, Product, IssueName, IssueId) VALUES
                (@p0, @p2, @p3, 'REF', 'x', 1), (@p0, @p2, @p3, 'REF', 'y', 1), (@p0, @p2, @p3, 'WM', 'z', 1), (@p1, @p2, @p3, 'AP', 'w', 1),
                (@p1, @p2, @p4, 'AP', 'later', 1)", s1, s2, d.Pc1, d.Feb(9), d.Year + "-03-09");
            // Feb 1 is planned and checked in, Feb 2 is Off, and Feb 3 is planned with no
            // check-in. The actual plan shows these as 1, empty and 0.
            SqlHelper.Execute(@"INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p0, @p1, 'Ca sáng'), (@p0, @p2, 'Off'), (@p0, @p3, 'Ca chiều');
                INSERT INTO Attendance (EmployeeId, ShopId, AttendantDate, CheckIn) VALUES (@p0, 1, @p1, @p1 || ' 08:00:00')", d.Pc1, d.Feb(1), d.Feb(2), d.Feb(3));
            return d;
        }

        static Site Open(string user = "admin", string password = "Admin@123")
        {
            return Site.Open(Url, user, password);
        }

        /// <summary>The pivot's header texts and rows (cell texts).</summary>
        static List<string[]> Pivot(Site site)
        {
            // Cells are HTML-decoded so the Vietnamese headers compare as plain text.
            string table = Regex.Match(site.Html, "<div id=\"gvSummarySale\".*?</table>", RegexOptions.Singleline).Value;
            return Regex.Matches(table, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(r => Regex.Matches(r.Groups[1].Value, "<t[hd][^>]*>(.*?)</t[hd]>").Cast<Match>().Select(c => System.Net.WebUtility.HtmlDecode(c.Groups[1].Value)).ToArray()).ToList();
        }

        static string[] Filter(Data d, string from, string to, params string[] more)
        {
            // The region filter keeps other tests' outlets on the shared site out of the sums.
            return new[] { "fFromDate", from, "fToDate", to, "cbRegion", d.Region }.Concat(more).ToArray();
        }

        [Fact]
        public void OpensFromYesterdayToTheMonthsEndWithTheLeaderComboForAdminOnly()
        {
            var d = Seed(true);
            using (var site = Open())
            {
                // The page opens on yesterday through the last day of the current month; on the
                // 15th of a 31-day month that is the 14th to the 31st.
                Assert.Equal(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), site.Fields()["fFromDate"]);
                Assert.Equal(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd"), site.Fields()["fToDate"]);
                Assert.DoesNotMatch("<select name=\"cbLearder\"[^>]*disabled", site.Html);
                Assert.Contains(d.Sup.ToString(), site.Options("cbLearder"));
            }
            // Region is "R" + uid, so Substring(1) recovers the uid used in the Sup's user name.
            using (var site = Open("sup" + d.Region.Substring(1), "pw"))
                Assert.Matches("<select name=\"cbLearder\"[^>]*disabled", site.Html);
        }

        [Fact]
        public void CombosCascadeLeaderToPcsRegionToCitiesAndProductToItsModels()
        {
            var d = Seed(true);
            using (var site = Open())
            {
                site.PostBack("cbEmployee", d.Sup.ToString());
                Assert.Equal(new[] { d.Pc1, d.Pc2 }.Select(i => i.ToString()), site.Options("cbEmployee"));
                site.PostBack("cbCity", d.Region);
                Assert.Equal(new[] { d.City1, d.City2 }, site.Options("cbCity"));
                site.PostBack("cbRange", "REF");
                Assert.Contains(d.Range, site.Options("cbRange"));
                site.PostBack("cbCapacity", d.Range);
                string cap = "Cap" + d.Region.Substring(1);
                Assert.Equal(new[] { cap }, site.Options("cbCapacity"));
                site.PostBack("cbType", cap);
                Assert.Equal(new[] { "Ty" + d.Region.Substring(1) }, site.Options("cbType"));
                // The model combo's argument is product;range;capacity;type, with "null" where no
                // type is chosen.
                site.PostBack("cbModel", "REF;" + d.Range + ";" + cap + ";null");
                Assert.Equal(new[] { "M1", "M2" }.Select(m => m + d.Region.Substring(1)), site.Options("cbModel"));
            }
        }

        [Fact]
        public void FilterSumsTheSellOutByMonthInCalendarOrderAndStaysBound()
        {
            var d = Seed(true);
            using (var site = Open())
            {
                site.PostBack("SummaryCallbackPanel", "filter", Filter(d, d.Year + "-01-01", d.Year + "-03-31"));
                var pivot = Pivot(site);
                Assert.Equal(new[] { "Vùng", "Cửa hàng", "Ngành hàng", "Jan - Số lượng", "Jan - Doanh số", "Feb - Số lượng", "Feb - Doanh số",
                    "Mar - Số lượng", "Mar - Doanh số", "Grand Total - Số lượng", "Grand Total - Doanh số" }, pivot[0]);
                // Shop A in January is 4 × 100 = 400. In February it is 2 × 100 + 1 × 50 = 250,
                // and its total is 7 units for 650.
                Assert.Equal(new[] { d.Region, "Shop A" + d.Region.Substring(1), "REF", "4", "400", "3", "250", "", "", "7", "650" }, pivot[1]);
                // Shop B in February is 3 × 100 = 300. In March it is 5 × 10 = 50, and its total
                // is 8 units for 350.
                Assert.Equal(new[] { d.Region, "Shop B" + d.Region.Substring(1), "REF", "", "", "3", "300", "5", "50", "8", "350" }, pivot[2]);
                Assert.Equal(new[] { "Grand Total", "", "", "4", "400", "6", "550", "5", "50", "15", "1000" }, pivot[3]);
                // A city postback still carries the filter, so the pivot shrinks to February's 6
                // units and 550 plus the grand total.
                site.PostBack("cbCity", d.Region, Filter(d, d.Year + "-02-01", d.Year + "-02-28"));
                Assert.Equal(new[] { "Grand Total", "", "", "6", "550", "6", "550" }, Pivot(site).Last());
                // February 30 is not a date, so the alert appears instead of a pivot.
                site.PostBack("SummaryCallbackPanel", "filter", Filter(d, d.Year + "-02-30", ""));
                Assert.Equal("Ngày không đúng định dạng! [vd: 2017-01-01].", site.Message("cpAlert"));
            }
        }
        /// <summary>Exports the report type for February and opens the workbook of the "Download" link.</summary>
        static ExcelPackage Export(Site site, Data d, int type, params string[] more)
        {
            // Each export is posted from a freshly loaded page, not from the previous export's
            // response.
            site.Get(Url);
            site.PostBack("ExportASPxCallbackPanel", "export", Filter(d, d.Feb(1), d.Feb(28), new[] { "cbreporttype", type.ToString() }.Concat(more).ToArray()));
            var link = Regex.Match(site.Html, "<a id=\"hpExport\" href=\"([^\"]+)\"[^>]*>Download</a>");
            Assert.True(link.Success, site.Html);
            // The link is relative to /Pages/, hence the prefix added when it is fetched.
            Assert.StartsWith("../Uploads/1/", link.Groups[1].Value);
            site.Get("/Pages/" + link.Groups[1].Value);
            return site.Excel();
        }

        static object[] Cells(ExcelWorksheet ws, int row, int from, int to)
        {
            // Numeric cells are read as double and turned into decimal, so expected values can be
            // written as m literals; text and null cells pass through unchanged.
            return Enumerable.Range(from, to - from + 1).Select(c => ws.Cells[row, c].Value is double ? (object)Convert.ToDecimal(ws.Cells[row, c].Value) : ws.Cells[row, c].Value).ToArray();
        }

        [Fact]
        public void ExportsActualSaleBrokenCompetitorAndWorkingPlanWorkbooks()
        {
            var d = Seed(true);
            string u = d.Region.Substring(1);
            using (var site = Open())
            {
                using (var book = Export(site, d, 1))
                {
                    var raw = book.Workbook.Worksheets[1];
                    Assert.Equal(new object[] { 1m, d.Region, "Shop A" + u, "REF", d.Feb(5).Substring(8) + "/02/" + d.Year }, Cells(raw, 3, 1, 5));
                    // Quantity 2 at price 100 gives an amount of 200; 120 is M1's listed price.
                    Assert.Equal(new object[] { 2m, 100m, 120m, 200m }, Cells(raw, 3, 14, 17));
                    Assert.Equal("Shop B" + u, raw.Cells[5, 3].Value);
                    // Rows 3 to 5 are February's three sales, and the total row sums them.
                    Assert.Equal("SUM(N3:N5)", raw.Cells[6, 14].Formula);
                    var actual = book.Workbook.Worksheets[2];
                    Assert.Equal(new object[] { "RS1" + u, "RS2" + u, "Amount" }, Cells(actual, 13, 7, 9));
                    // The range totals over both outlets are RS1 1000 + 300 = 1300 and RS2 500.
                    Assert.Equal(new object[] { 1300m, 500m }, Cells(actual, 14, 7, 8));
                    Assert.Equal(new object[] { d.Region, "Shop A" + u, "REF", 1m, 3m, 200m, 50m }, Cells(actual, 15, 2, 8));
                    Assert.Equal(1500m, Convert.ToDecimal(actual.Cells[15, 10].Value));
                    Assert.Equal(new object[] { "Shop B" + u, 300m, 0m, 300m }, Cells(actual, 16, 3, 3).Concat(Cells(actual, 16, 7, 8)).Concat(Cells(actual, 16, 10, 10)).ToArray());
                    Assert.Equal("SUM(G15:H15)", actual.Cells[15, 9].Formula);
                    Assert.Equal("SUM(G15:G16)", actual.Cells[17, 7].Formula);
                }
                using (var book = Export(site, d, 5))
                {
                    var ws = book.Workbook.Worksheets[1];
                    // Shop A's issues total 3: REF 2 and WM 1.
                    Assert.Equal(new object[] { 1m, d.City1, "D" + u, "Shop A" + u, 3m, 2m, 1m, 0m, 0m, 0m, 0m }, Cells(ws, 5, 1, 11));
                    // Shop B has only the AP issue from February, in the last column.
                    Assert.Equal(new object[] { 2m, d.City2, "D" + u, "Shop B" + u, 1m, 0m, 0m, 0m, 0m, 0m, 1m }, Cells(ws, 6, 1, 11));
                }
                using (var book = Export(site, d, 6, "cbProduct", "REF"))
                {
                    var data = book.Workbook.Worksheets["DATA"];
                    Assert.Equal(new object[] { "Ngành hàng", "Nhãn", "Số lượng", "%" }, Cells(data, 1, 1, 4));
                    Assert.Equal(new object[] { "REF", "A", 10m }, Cells(data, 2, 1, 3));
                    Assert.Equal(new object[] { "REF", "Total", 12m, 1m }, Cells(data, 4, 1, 4));
                    var sheet = book.Workbook.Worksheets["REF"];
                    Assert.Equal(new object[] { "A", null, "B", null, "Total" }, Cells(sheet, 2, 3, 7));
                    // Shop A's row gives A 6 of 8 = 0.75 and B 2 of 8 = 0.25.
                    Assert.Equal(new object[] { "D" + u, "Shop A" + u, 6m, 0.75m, 2m, 0.25m, 8m }, Cells(sheet, 4, 1, 7));
                    Assert.Equal(d.Region, sheet.Cells[6, 1].Value);
                    Assert.Null(book.Workbook.Worksheets["WM"].Cells[4, 1].Value);
                }
                using (var book = Export(site, d, 7))
                {
                    var plan = book.Workbook.Worksheets[1];
                    Assert.Equal("BẢNG CHẤM CÔNG NHÂN VIÊN THÁNG 02/" + d.Year, plan.Cells[5, 1].Value);
                    Assert.Equal(new object[] { 1m, d.Region, "pca" + u, "PC", "Ca sáng", "Off", "Ca chiều", "" }, Cells(plan, 10, 1, 8));
                    var worked = book.Workbook.Worksheets[2];
                    // Days 1 to 4 read checked in, Off, missed and unplanned.
                    Assert.Equal(new object[] { 1m, null, 0m, null }, Cells(worked, 10, 5, 8));
                    // Columns E to AI are the 31 day columns, and their total is in column 36.
                    Assert.Equal("SUM(E10:AI10)", worked.Cells[10, 36].Formula);
                }
            }
        }

        /// <summary>
        /// Integer and real values are all turned into decimal, so one numeric type serves in the
        /// expected rows.
        /// </summary>
        static object[][] Rows(DataTable t) { return t.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(v => v is long || v is int || v is double ? Convert.ToDecimal(v) : v).ToArray()).ToArray(); }

        static readonly ReportBL report = new ReportBL();

        [Fact]
        public void ActualSaleSumsEachOutletsRangesOfTheFromMonthsTargets()
        {
            var d = Seed(false);
            string u = d.Region.Substring(1);
            // Only February has targets, so January yields none.
            Assert.Equal(new[] { "REF RS1" + u + " 1300", "REF RS2" + u + " 500" }, new PriceTargetForOutletBL().getList(2030, 2).Select(t => t.Product + " " + t.Range + " " + t.targetamount));
            Assert.Empty(new PriceTargetForOutletBL().getList(2030, 1));
            var feb = report.ActualSale("admin", null, null, null, null, null, null, null, null, d.Feb(1), d.Feb(28));
            Assert.Equal(new[] { "Region", "ShopName", "Category", "NumberofPG", "TotalQTY", "RS1" + u, "RS2" + u, "targetamount" }, feb.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { new object[] { d.Region, "Shop A" + u, "REF", 1m, 3m, 200m, 50m, 1500m }, new object[] { d.Region, "Shop B" + u, "REF", 1m, 3m, 300m, 0m, 300m } }, Rows(feb));
            var quarter = report.ActualSale("admin", null, null, null, null, null, null, null, null, "2030-01-01", "2030-03-31");
            // A quarter starting in January takes January's targets. There are none, so no range
            // columns exist and targetamount is null; Shop A's quantity is 4 + 3 = 7.
            Assert.Equal(new object[] { d.Region, "Shop A" + u, "REF", 1m, 7m, DBNull.Value }, Rows(quarter)[0]);
            // The PC pcb sees only his own outlet.
            Assert.Single(Rows(report.ActualSale("pcb" + u, null, null, null, null, null, null, null, null, d.Feb(1), d.Feb(28))));
            Assert.Empty(report.ActualSale("admin", d.Region, d.S1, null, "WM", null, null, null, null, d.Feb(1), d.Feb(28)).Rows);
            Assert.Single(Rows(report.ActualSale("admin", d.Region, d.S1, null, "REF", d.Range, null, null, "M1" + u, d.Feb(1), d.Feb(28))));
        }

        [Fact]
        public void BrokenCountsTheOutletsIssuesByCategoryAndOutletZeroIsAll()
        {
            var d = Seed(false);
            Func<string, int, string, object[][]> broken = (region, shop, to) => Rows(report.Report_Broken(region, null, shop, null, null, null, d.Feb(1), to, null, "admin"));
            // Outlet 0 means every outlet of the region.
            Assert.Equal(new object[] { d.City1, "D" + d.Region.Substring(1), "Shop A" + d.Region.Substring(1), 3m, 2m, 1m, 0m, 0m, 0m, 0m }, broken(d.Region, 0, d.Feb(28))[0]);
            Assert.Equal(2, broken(d.Region, 0, d.Feb(28)).Length);
            Assert.Single(broken(null, d.S2, d.Feb(28)));
            // To March 31, Shop B has w and later, so 2 issues.
            Assert.Equal(2m, broken(d.Region, d.S2, "2030-03-31")[0][3]);
            Assert.Empty(broken("elsewhere", 0, d.Feb(28)));
            // The PC viewer gets no rows here, not even for his own outlet.
            Assert.Empty(Rows(report.Report_Broken(d.Region, null, 0, null, null, null, d.Feb(1), d.Feb(28), null, "pcb" + d.Region.Substring(1))));
        }

        [Fact]
        public void CompetitorReportsShareEachCategoryAndOutletByBrand()
        {
            var d = Seed(false);
            string u = d.Region.Substring(1);
            // Display shares are A 10 of 12 and B 2 of 12, and the Total row has a share of 1.
            Assert.Equal(new[] { new object[] { "REF", "A", 10m, 10m / 12 }, new object[] { "REF", "B", 2m, 2m / 12 }, new object[] { "REF", "Total", 12m, 1m } },
                Rows(report.Report_Compertitordata(d.Region, null, 0, null, null, null, d.Feb(1), d.Feb(28), "admin", "Display")));
            Assert.Equal(new object[] { "REF", "B", 99m, 1m }, Rows(report.Report_Compertitordata(d.Region, null, d.S2, null, null, null, d.Feb(1), d.Feb(28), "admin", "Price"))[0]);
            var product = report.Report_CompertitorProduct(d.Region, null, 0, null, null, null, d.Feb(1), d.Feb(28), "REF", "admin", "Display");
            Assert.Equal(new[] { "Region", "ObjectName", "ShopName", "ShopCode", "City", "A", "B", "Total" }, product.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { d.Region, "D" + u, "Shop B" + u, "B" + u, d.City2, 4m, 0m, 4m }, Rows(product)[1]);
            // With no dates given, only the chosen outlet's Display row is returned.
            Assert.Single(report.Report_CompertitorProduct(null, null, d.S2, null, null, null, null, null, "REF", "admin", "Display").Rows);
            Assert.Empty(report.Report_CompertitorProduct(d.Region, null, 0, null, null, null, d.Feb(1), d.Feb(28), "WM", "admin", "Display").Rows);
        }

        [Fact]
        public void WorkingPlanShowsThePlannedShiftsAndTheActualOneTheCheckIns()
        {
            var d = Seed(false);
            var plan = Rows(report.WorkingPlan("admin", null, null, 2, 2030));
            Assert.Equal(new object[] { d.Region, "pca" + d.Region.Substring(1), "PC", "Ca sáng", "Off", "Ca chiều", DBNull.Value }, plan.Single().Take(7));
            // The row has 3 leading columns plus 31 days.
            Assert.Equal(34, plan[0].Length);
            Assert.Equal(new object[] { 1m, DBNull.Value, 0m, DBNull.Value }, Rows(report.ActualWorkingPlan("admin", null, null, 2, 2030, "PC")).Single().Skip(3).Take(4));
            Assert.Empty(report.ActualWorkingPlan("admin", null, null, 2, 2030, "Sup").Rows);
            Assert.Empty(report.WorkingPlan("pcb" + d.Region.Substring(1), null, null, 2, 2030).Rows);
            Assert.Empty(report.WorkingPlan("admin", null, null, 3, 2030).Rows);
        }

        [Fact]
        public void RawSellOutHasTheMonthsListedPriceUpToTheViewersLevelAndThePivotItsMonths()
        {
            var d = Seed(false);
            var bl = new SaleOutBL();
            Func<int, string, SaleOut[]> raw = (block, city) => bl.dataRaw(null, d.Region, null, null, null, null, city, d.Feb(1), d.Feb(28),
                null, null, null, null, null, null, null, null, null, block, "admin").ToArray();
            Assert.Equal(new decimal?[] { 120, null, 120 }, raw(2, null).Select(s => s.ListedPrice));
            Assert.Single(raw(2, d.City2));
            SqlHelper.Execute("UPDATE SaleOut SET BlockStatus = 2 WHERE ShopId = @p0", d.S2);
            // After Shop B's sales are set to BlockStatus 2, block 0 returns Shop A's two February
            // sales, while block 1 still returns all three.
            Assert.Equal(2, raw(0, null).Length);
            Assert.Equal(3, raw(1, null).Length);
            // The sales come back newest month first: one March, three February and one January.
            Assert.Equal(new[] { "Mar", "Feb", "Feb", "Feb", "Jan" }, bl.getSummarySale(d.Region, null, null, null, null, null, null, null, 3, "admin").Select(s => s.Month));
            // With no viewer, nothing is returned.
            Assert.Empty(bl.getSummarySale(d.Region, null, null, null, null, null, null, null, 3, null));
        }
    }
}
