using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using Xunit;

namespace Tests
{
    /// <summary>The customer sell-out pages and the sell-out chart endpoints on the started site, then the rules they rest on.</summary>
    public class CustomerSelloutPageTests
    {
        /// <summary>
        /// First day of the previous month, so LastMonth.AddDays(n) is day n + 1 and every fixture
        /// date stays inside one whole month.
        /// </summary>
        static readonly DateTime LastMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
        static readonly string Month = LastMonth.ToString("yyyy-MM");

        /// <summary>A customer (password secret1) whose account has Shop 1 (Dealer 1, Hà Nội, region North, area N) and Shop 2
        /// (Dealer 2, Cần Thơ, South, S) with sales last month: shop 1 REF Big 2 x 1000 on day 3 and Small 1 x 500 on day 5,
        /// shop 2 REF Big 3 x 1000 on day 5 and WM Front 4 x 200 on day 7; a year before: shop 1 Big 1 x 1000 on day 3, shop 2
        /// Small 2 x 500 on day 10; last month's REF targets: shop 1 Big 4 / 4000 and Small 2 / 1000, shop 2 Big 3 / 3000.</summary>
        class Customer
        {
            public string UserName;
            public int EmployeeId, Shop1, Shop2, Dealer1;

            public Customer()
            {
                // Every name carries this id, so customers made on the shared site database never
                // collide.
                string id = Site.Uid();
                long account = SqlHelper.Insert("INSERT INTO Account (AccountName) VALUES (@p0)", "Brand " + id);
                UserName = "cus" + id;
                EmployeeId = (int)SqlHelper.Insert("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, UserName, AccountId) VALUES (@p0, 'Customer', 'CUSTOMER', @p0, @p1)", UserName, account);
                SqlHelper.Execute("INSERT INTO User (UserName, Password, EmployeeId) VALUES (@p0, @p1, @p2)", UserName, User.HashPassword("secret1"), EmployeeId);
                Dealer1 = (int)SqlHelper.Insert("INSERT INTO ObjectData (ObjectName, AccountId) VALUES ('Dealer 1', @p0)", account);
                int dealer2 = (int)SqlHelper.Insert("INSERT INTO ObjectData (ObjectName, AccountId) VALUES ('Dealer 2', @p0)", account);
                Shop1 = Shop(account, Dealer1, "Shop 1 " + id, "N", "North", "Hà Nội");
                Shop2 = Shop(account, dealer2, "Shop 2 " + id, "S", "South", "Cần Thơ");
                // REF and WM may already be present from an earlier customer on the same database.
                SqlHelper.Execute("INSERT OR IGNORE INTO ProductMaster (Product) VALUES ('REF'), ('WM')");
                int big = Model("REF", "Big", id), small = Model("REF", "Small", id), front = Model("WM", "Front", id);
                Sale(Shop1, big, LastMonth.AddDays(2), 2, 1000);
                Sale(Shop1, small, LastMonth.AddDays(4), 1, 500);
                Sale(Shop2, big, LastMonth.AddDays(4), 3, 1000);
                Sale(Shop2, front, LastMonth.AddDays(6), 4, 200);
                Sale(Shop1, big, LastMonth.AddYears(-1).AddDays(2), 1, 1000);
                Sale(Shop2, small, LastMonth.AddYears(-1).AddDays(9), 2, 500);
                Target(Shop1, "Big", 4, 4000);
                Target(Shop1, "Small", 2, 1000);
                Target(Shop2, "Big", 3, 3000);
            }

            public static int Shop(long account, int dealer, string name, string area, string region, string city)
            {
                // The name goes into both ShopCode and ShopName.
                return (int)SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, ObjectId, Area, Region, City) VALUES (@p1, @p1, @p0, @p2, @p3, @p4, @p5)",
                    account, name, dealer, area, region, city);
            }

            public static int Model(string product, string range, string id)
            {
                return (int)SqlHelper.Insert("INSERT INTO Products (Product, Model, RangeSellout) VALUES (@p0, @p1, @p2)", product, product + range + id, range);
            }

            public static void Sale(int shop, int product, DateTime day, int quantity, int price)
            {
                // Sales are booked under employee 1, not the customer, so the account is reached
                // through the shop.
                SqlHelper.Execute("INSERT INTO SaleOut (ProductId, EmployeeId, ShopId, SaleDate, Quantity, Price) VALUES (@p0, 1, @p1, @p2, @p3, @p4)",
                    product, shop, day.ToString("yyyy-MM-dd"), quantity, price);
            }

            void Target(int shop, string range, int quantity, int amount)
            {
                // Targets are dated the first of last month and tied to the REF row of
                // ProductMaster.
                SqlHelper.Execute(@"INSERT INTO ProductTarget (ActiveDate, ShopId, ProductId, ProductName, RangeSellout, TargetQty, TargetAmt)
                    VALUES (@p0, @p1, (SELECT Id FROM ProductMaster WHERE Product = 'REF'), 'REF', @p2, @p3, @p4)", LastMonth.ToString("yyyy-MM-dd"), shop, range, quantity, amount);
            }
        }

        static Customer OnSite()
        {
            // The site database is not reset, so rows from earlier runs stay; lookups go by this
            // customer's own account and names.
            Site.UseSiteDatabase();
            return new Customer();
        }

        static Site SignIn(Customer c, string page)
        {
            return Site.Open(page, c.UserName, "secret1");
        }

        /// <summary>The texts of the cells of a grid's header (dxgvHeader) or footer (dxgvFooter) row.</summary>
        static List<string> Line(Site site, string grid, string rowClass)
        {
            // The grids of the two tabbed pages are prefixed "pageControl_".
            string table = Regex.Match(site.Html, "<div id=\"(?:pageControl_)?" + grid + "\".*?</table>", RegexOptions.Singleline).Value;
            string row = Regex.Match(table, "<tr class=\"" + rowClass + "\">(.*?)</tr>", RegexOptions.Singleline).Groups[1].Value;
            // Decoded so names such as "Hà Nội" compare as plain text.
            return Regex.Matches(row, "<t[dh]>(.*?)</t[dh]>").Cast<Match>().Select(c => WebUtility.HtmlDecode(c.Groups[1].Value)).ToList();
        }

        /// <summary>The cells of the grid's data row whose first cell starts with first.</summary>
        static string[] Row(Site site, string grid, string first)
        {
            // the grids of CustomerSellout and CustomerSelloutRealtime are in the page control "pageControl"
            string id = site.Html.Contains("id=\"pageControl_" + grid + "\"") ? "pageControl_" + grid : grid;
            // Exactly one row must start with first, otherwise Single throws.
            return site.GridRows(id).Single(r => r.Cells[0].StartsWith(first)).Cells;
        }

        static string Label(Site site, string id)
        {
            // Allows a container prefix before the id.
            return WebUtility.HtmlDecode(Regex.Match(site.Html, "<span id=\"(?:\\w+_)?" + id + "\">(.*?)</span>").Groups[1].Value);
        }

        static string[] Series(Site site, string id) { return Label(site, id).Split(','); }

        [Fact]
        public void SelloutOpensOnLastMonthWithEachShopsFiguresFooterTotalsAndCharts()
        {
            var c = OnSite();
            using (var site = SignIn(c, "/Pages/CustomerSellout.aspx"))
            {
                Assert.Matches("<option value=\"" + Month + "\" selected=\"selected\"", site.Html);
                Assert.Equal(new[] { "Dealer", "Province", "Shop", "Detail", "Target", "Result", "Last year", "AT", "ALY" }, Line(site, "grDataQty", "dxgvHeader"));
                // Index 2 is the shop name, which ends in a per-run id, so it is left out. AT 50 =
                // 3 / 6 and ALY 300 = 3 / 1, both in percent.
                Assert.Equal(new[] { "Dealer 1", "Hà Nội", "Detail", "6", "3", "1", "50", "300" }, Row(site, "grDataQty", "Dealer 1").Where((v, i) => i != 2));
                Assert.Equal(new[] { "3", "3", "2", "100", "150" }, Row(site, "grDataQty", "Dealer 2").Skip(4));
                // Total: 2 counts shops. The other account's 50 units added by Fresh never show,
                // and these site tests never add them.
                Assert.Equal(new[] { "", "", "Total: 2", "", "9", "6", "3", "", "" }, Line(site, "grDataQty", "dxgvFooter"));
                // Amounts: target 4000 + 1000, result 2000 + 500, last year 1000; ALY 250 = 2500 /
                // 1000.
                Assert.Equal(new[] { "5,000", "2,500", "1,000", "50", "250" }, Row(site, "grData", "Dealer 1").Skip(4));
                Assert.Equal(new[] { "8,000", "5,500", "2,000" }, Line(site, "grData", "dxgvFooter").Skip(4).Take(3));

                Assert.Equal(DateTime.DaysInMonth(LastMonth.Year, LastMonth.Month), Series(site, "LbDay").Length);
                // A running total per day: 2 on day 3, then 2 + 1 + 3 = 6 on day 5.
                Assert.Equal(new[] { "0", "0", "2", "2", "6", "6" }, Series(site, "LbResult_Qty").Take(6));
                Assert.Equal("3", Series(site, "LbLast_Year_Qty").Last());
                Assert.Equal("5500", Series(site, "LbResult_Amt").Last());
                Assert.Equal("9", Series(site, "LbTargetQty")[0]);
                var ranges = Series(site, "RLbRange").ToList();
                // Indexed by label because the order of the ranges is not fixed here. Big is 2 + 3
                // units and a 4000 + 3000 target.
                Assert.Equal("5", Series(site, "RResult_Qty")[ranges.IndexOf("Big")]);
                Assert.Equal("7000", Series(site, "RTarget_Amt")[ranges.IndexOf("Big")]);
            }
        }

        [Fact]
        public void SelloutFollowsAnotherMonthOrProductAndAsksForAMonth()
        {
            var c = OnSite();
            using (var site = SignIn(c, "/Pages/CustomerSellout.aspx"))
            {
                site.Post(Site.D("cbMonth", LastMonth.AddYears(-1).ToString("yyyy-MM")), "aspCallbackPanel", "filter");
                // A year before, shop 1 sold 1 Big and shop 2 2 Small, with no targets that month
                // and nothing the year before that.
                Assert.Equal(new[] { "0", "1", "0" }, Row(site, "grDataQty", "Dealer 1").Skip(4).Take(3));
                Assert.Equal(new[] { "0", "2", "0" }, Row(site, "grDataQty", "Dealer 2").Skip(4).Take(3));
                // the region box writes the pick into hdfKey ("gfk"): one region, both, none
                Assert.Contains("onchange=\"hdfKey.Set(&#39;gfk&#39;, this.value);\"", site.Html);
                site.Post(Site.D("cbMonth", Month, "hdfKey", "{\"gfk\":\"South\"}"), "aspCallbackPanel", "filter");
                Assert.Equal(new[] { "Dealer 2" }, site.GridRows("pageControl_grDataQty").Select(r => r.Cells[0]));
                site.Post(Site.D("hdfKey", "{\"gfk\":\"North,South\"}"), "aspCallbackPanel", "filter");
                Assert.Equal(2, site.GridRows("pageControl_grDataQty").Count);
                // An empty gfk clears the region pick. WM is only shop 2's 4 x 200 = 800.
                site.Post(Site.D("cbMonth", Month, "rdProduct", "WM", "hdfKey", "{\"gfk\":\"\"}"), "aspCallbackPanel", "filter");
                Assert.Equal(new[] { "0", "800", "0" }, Row(site, "grData", "Dealer 2").Skip(4).Take(3));
                Assert.Equal("4", Series(site, "LbResult_Qty").Last());
                Assert.Null(site.Message("cpAlert"));
                site.Post(Site.D("cbMonth", ""), "aspCallbackPanel", "filter");
                Assert.Equal("Please select Month!.", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void DetailLinkShowsTheShopByRangeWithAtAndAly()
        {
            var c = OnSite();
            using (var site = SignIn(c, "/Pages/CustomerSellout.aspx"))
            {
                string link = WebUtility.HtmlDecode(Regex.Match(site.Html, "href=\"(CustomerSelloutByShop[^\"]*sp=" + c.Shop1 + "&[^\"]*)\"").Groups[1].Value);
                // cm is the month number as an int, with no leading zero.
                Assert.Equal("CustomerSelloutByShop.aspx?p=REF&sp=" + c.Shop1 + "&cm=" + LastMonth.Month + "&cy=" + LastMonth.Year, link);
                site.Get("/Pages/" + link);
                // Only the first six characters, since the shop name ends in the id.
                Assert.Equal("Dealer 1|Hà Nội|Shop 1", Label(site, "lbqdealer") + "|" + Label(site, "lbqprovince") + "|" + Label(site, "lbqshopname").Substring(0, 6));
                var head = Line(site, "grData", "dxgvHeader");
                int big = head.IndexOf("Big"), small = head.IndexOf("Small");
                Assert.Equal(new[] { "4,000", "1,000" }, new[] { Row(site, "grData", "Target")[big], Row(site, "grData", "Target")[small] });
                Assert.Equal("50.0%", Row(site, "grData", "AT%")[big]);
                Assert.Equal("1,000", Row(site, "grData", "Lastyear")[big]);
                // Small had no sale a year before, so its ALY is "-" and not a division by zero.
                Assert.Equal(new[] { "200%", "-" }, new[] { Row(site, "grData", "ALY%")[big], Row(site, "grData", "ALY%")[small] });
                Assert.Equal(new[] { "2", "1" }, new[] { Row(site, "grDataQty", "Result")[big], Row(site, "grDataQty", "Result")[small] });
                Assert.Equal("3", Series(site, "LbResult_Qty").Last());
                Assert.Equal("6", Series(site, "LbTargetQty")[0]);

                site.Get("/Pages/CustomerSelloutByShop.aspx?p=WM&sp=" + c.Shop2 + "&cm=" + LastMonth.Month + "&cy=" + LastMonth.Year);
                // Shop 2 has no WM target, so AT% shows "-".
                Assert.Equal("-", Row(site, "grDataQty", "AT%")[Line(site, "grDataQty", "dxgvHeader").IndexOf("Front")]);
                // Without p, cm and cy the page binds nothing and leaves the shop name empty.
                site.Get("/Pages/CustomerSelloutByShop.aspx?sp=" + c.Shop1);
                Assert.Contains("No data to display", site.Html);
                Assert.Equal("", Label(site, "lbqshopname"));
            }
        }

        [Fact]
        public void RealtimeOpensOnYesterdayAndRunsToTheChosenDateForAnArea()
        {
            var c = OnSite();
            using (var site = SignIn(c, "/Pages/CustomerSelloutRealtime.aspx"))
            {
                Assert.Contains("value=\"" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + "\" name=\"txtDate\"", site.Html);
                Assert.Equal("Last update", Line(site, "grData", "dxgvHeader").Last());
                string day6 = LastMonth.AddDays(5).ToString("yyyy-MM-dd");
                site.Post(Site.D("txtDate", day6), "aspCallbackPanel", "filter");
                Assert.Equal(new[] { "0", "0", "2", "2", "6", "6" }, Series(site, "LbResult_Qty"));
                // Last update is the latest sale date on or before the chosen day, here day 5 for
                // shop 1.
                Assert.Equal(new[] { "6", "3", "1", "50", "300", LastMonth.AddDays(4).ToString("yyyy-MM-dd") }, Row(site, "grDataQty", "Dealer 1").Skip(4));
                Assert.Equal(2, site.GridRows("pageControl_grDataQty").Count);
                site.Post(Site.D("txtDate", day6, "cbArea", "S"), "aspCallbackPanel", "filter");
                Assert.Equal(new[] { "Dealer 2" }, site.GridRows("pageControl_grDataQty").Select(r => r.Cells[0]));
                site.Post(Site.D("cbArea", "", "hdfKey", "{\"gfk\":\"North\"}"), "aspCallbackPanel", "filter");
                Assert.Equal(new[] { "Dealer 1" }, site.GridRows("pageControl_grDataQty").Select(r => r.Cells[0]));
                site.Post(Site.D("txtDate", ""), "aspCallbackPanel", "filter");
                Assert.Equal("Please select Date!.", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void StoredNamesShowAsTextAndTheShopsCallbackBindsOnce()
        {
            var c = OnSite();
            SqlHelper.Execute("UPDATE ObjectData SET ObjectName = 'Dealer <b>1' WHERE ObjectId = @p0", c.Dealer1);
            using (var site = SignIn(c, "/Pages/CustomerSelloutRealtime.aspx"))
            {
                site.Post(Site.D("txtDate", LastMonth.AddDays(5).ToString("yyyy-MM-dd")), "aspCallbackPanel", "filter");
                Assert.Contains("Dealer <b>1", site.GridRows("pageControl_grDataQty").Select(r => r.Cells[0]));
                // The stored "<b>" must appear only encoded in the page, never as markup.
                Assert.DoesNotContain("<b>1", site.Html);
                site.Get("/Pages/CustomerSelloutByShop.aspx?p=REF&sp=" + c.Shop1 + "&cm=" + LastMonth.Month + "&cy=" + LastMonth.Year);
                Assert.Equal("Dealer <b>1", Label(site, "lbqdealer"));
                var head = Line(site, "grData", "dxgvHeader");
                // A bare postback must rebuild the same header; a doubled bind would add range
                // columns again.
                site.Post(Site.D(), "aspCallbackPanel", "");
                Assert.Equal(head, Line(site, "grData", "dxgvHeader"));
                Assert.DoesNotContain("<b>1", site.Html);
            }
        }

        [Fact]
        public void MobileChartPagesOpenWithoutSignInAndTheirHandlersAnswerJson()
        {
            var c = OnSite();
            using (var site = new Site())
            {
                // These pages open without sign-in; the user comes from userId.
                foreach (string page in new[] { "SelloutChartQty", "SelloutChartRange" })
                    Assert.Equal(HttpStatusCode.OK, site.Get("/Pages/App/" + page + ".aspx?userId=" + c.EmployeeId).StatusCode);
                // The whole month, from its first to its last day.
                string query = "?userId=" + c.EmployeeId + "&fromdate=" + LastMonth.ToString("yyyy-MM-dd") + "&todate=" + LastMonth.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd");
                site.Get("/Pages/App/Handler/Mobile_Sellout_Chart_Qty.ashx" + query + "&Region=&Product=&ObjectId=&shopId=");
                Assert.Equal("[{\"Product\":\"REF\",\"Quantity\":6,\"Amount\":5500},{\"Product\":\"WM\",\"Quantity\":4,\"Amount\":800}]", site.Html);
                site.Get("/Pages/App/Handler/Mobile_Sellout_Chart_Range.ashx" + query + "&Product=REF&ObjectId=" + c.Dealer1);
                Assert.Equal("[{\"Range\":\"Big\",\"Quantity\":2,\"Amount\":2000},{\"Range\":\"Small\",\"Quantity\":1,\"Amount\":500}]", site.Html);
                site.Get("/Pages/App/Handler/Mobile_Sellout_Chart_Range.ashx" + query + "&Region=South&shopId=" + c.Shop2);
                Assert.Equal("[{\"Range\":\"Big\",\"Quantity\":3,\"Amount\":3000},{\"Range\":\"Front\",\"Quantity\":4,\"Amount\":800}]", site.Html);
            }
        }

        [Fact]
        public void SellChartHandlerAnswersThisMonthsDaysOfTheUsersAccount()
        {
            var c = OnSite();
            int model = Customer.Model("REF", "Big", "now" + c.UserName);
            Customer.Sale(c.Shop1, model, DateTime.Today, 2, 150);
            Customer.Sale(c.Shop2, model, DateTime.Today, 1, 100);
            using (var site = new Site())
            {
                site.Get("/Handler/CustomerGetSellChartHandler.ashx?username=" + c.UserName);
                Assert.Equal("[]", site.Html);
                site.SignIn(c.UserName, "secret1");
                site.Get("/Handler/CustomerGetSellChartHandler.ashx?username=nobody" + c.UserName);
                // Only today's sales count: 2 x 150 + 1 x 100 = 400 over 3 units, summed across
                // both shops into one day.
                Assert.Equal("[{\"SaleDate\":\"" + DateTime.Today.ToString("yyyy-MM-dd") + "\",\"Quantity\":3,\"Amount\":400}]", site.Html);
            }
        }

        // ---- rules, on a fresh database ----

        static Customer Fresh()
        {
            LogicTierBaseTests.FreshDatabase();
            var c = new Customer();
            // a shop of another account, same dealer name, region and category: never counted
            int other = Customer.Shop(SqlHelper.Insert("INSERT INTO Account (AccountName) VALUES ('Other')"), c.Dealer1, "Other", "N", "North", "Hà Nội");
            Customer.Sale(other, Customer.Model("REF", "Big", "other"), LastMonth.AddDays(2), 50, 1000);
            return c;
        }

        static object Value(DataTable dt, string filter, string column) { return dt.Select(filter).Single()[column]; }

        [Fact]
        public void ShopListCountsTheAccountsShopsWithAtAlyAndEachFilter()
        {
            var c = Fresh();
            var bl = new SaleOutBL();
            DataTable all = bl.customer_getSellout(c.UserName, LastMonth.Year, LastMonth.Month, null, null, null, null, null);
            Assert.Equal(new[] { c.Shop1, c.Shop2 }, all.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ShopId"])));
            Assert.False(all.Columns.Contains("Last_update"));
            // All products for shop 2: 3 + 4 = 7 units, 3000 + 800 = 3800. ALY 350 = 7 / 2 x 100.
            Assert.Equal(7L, Value(all, "ShopId = " + c.Shop2, "Result_Qty"));
            Assert.Equal(3800L, Value(all, "ShopId = " + c.Shop2, "Result_Amt"));
            Assert.Equal(350.0, Value(all, "ShopId = " + c.Shop2, "ALY_Qty"));
            DataTable reference = bl.customer_getSellout(c.UserName, LastMonth.Year, LastMonth.Month, null, null, null, null, "REF");
            Assert.Equal(50.0, Value(reference, "ShopId = " + c.Shop1, "AT_Amt"));
            Assert.Equal(100.0, Value(reference, "ShopId = " + c.Shop2, "AT_Qty"));
            DataTable wm = bl.customer_getSellout(c.UserName, LastMonth.Year, LastMonth.Month, null, null, null, null, "WM");
            // No WM target, so AT is null, not 0 or a division error.
            Assert.Equal(DBNull.Value, Value(wm, "ShopId = " + c.Shop2, "AT_Qty"));
            Assert.Contains("p=WM&amp;sp=" + c.Shop2 + "&amp;cm=", (string)Value(wm, "ShopId = " + c.Shop2, "vDetail"));
            // The 6th argument filters by area, the 7th by region (a comma list is read as
            // several) and the 8th by product.
            Assert.Equal(c.Shop1, bl.customer_getSellout(c.UserName, LastMonth.Year, LastMonth.Month, null, null, "N", null, null).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ShopId"])).Single());
            Assert.Equal(c.Shop2, bl.customer_getSellout(c.UserName, LastMonth.Year, LastMonth.Month, null, null, null, "South", null).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["ShopId"])).Single());
            Assert.Equal(2, bl.customer_getSellout(c.UserName, LastMonth.Year, LastMonth.Month, null, null, null, "North,South", null).Rows.Count);
            Assert.Equal(0, bl.customer_getSellout("nobody", LastMonth.Year, LastMonth.Month, null, null, null, null, null).Rows.Count);

            // From day 1 to day 4: shop 2's first sale is day 5, so its Last_update is null.
            DataTable toDay4 = bl.customer_getSellout(c.UserName, LastMonth.Year, LastMonth.Month, LastMonth, LastMonth.AddDays(3), null, null, null);
            Assert.Equal(LastMonth.AddDays(2).ToString("yyyy-MM-dd"), Value(toDay4, "ShopId = " + c.Shop1, "Last_update"));
            Assert.Equal(DBNull.Value, Value(toDay4, "ShopId = " + c.Shop2, "Last_update"));
            Assert.Equal(1L, Value(toDay4, "ShopId = " + c.Shop1, "Last_Year_Qty"));
        }

        [Fact]
        public void SummaryChartRunsTotalsPerDayToTheEndDateWithTargetAndLastYear()
        {
            var c = Fresh();
            DataSet ds = new SaleOutBL().customer_getSellout_Summary_Chart(c.UserName, LastMonth.Year, LastMonth.Month, null, LastMonth.AddDays(5), null, null, "REF", null);
            DataTable dt = ds.Tables[0];
            // Four leading columns, then one per day of the month.
            Assert.Equal(4 + DateTime.DaysInMonth(LastMonth.Year, LastMonth.Month), dt.Columns.Count);
            // Columns 4 to 10 are days 1 to 7, running totals 0, 0, 2, 2, 6, 6; day 7 is past the
            // end date (day 6) and stays null instead of carrying 6 on.
            Assert.Equal(new object[] { 0L, 0L, 2L, 2L, 6L, 6L, DBNull.Value }, Enumerable.Range(4, 7).Select(i => dt.Select("columnPivot='Result_Qty'")[0][i]));
            Assert.Equal(5500L, dt.Select("columnPivot='Result_Amt'")[0]["6"]);
            // Only shop 1's Big on day 3 of the year before counts by day 6; shop 2's Small on day
            // 10 is not yet in.
            Assert.Equal(1000L, dt.Select("columnPivot='Last_Year_Amt'")[0]["6"]);
            // Tables[1] holds the month's targets from column 2: 4 + 2 + 3 = 9 units, 4000 + 1000
            // + 3000 = 8000.
            Assert.Equal(new object[] { 9L, 8000L }, ds.Tables[1].Rows[0].ItemArray.Skip(2));

            ds = new SaleOutBL().customer_getSellout_Summary_Chart(c.UserName, LastMonth.Year, LastMonth.Month, null, null, null, null, "WM", c.Shop2);
            Assert.Equal(4L, ds.Tables[0].Select("columnPivot='Result_Qty'")[0][ds.Tables[0].Columns.Count - 1]);
            // Shop 2 has no WM target, so both target figures are 0, not null.
            Assert.Equal(new object[] { 0L, 0L }, ds.Tables[1].Rows[0].ItemArray.Skip(2));
        }

        [Fact]
        public void RangePivotSumsTheShopsAndByShopGivesTargetResultLastyearPerGroup()
        {
            var c = Fresh();
            var bl = new SaleOutBL();
            DataTable range = bl.customer_getSellout_ByShop_Chart_Range(c.UserName, LastMonth.Year, LastMonth.Month, null, null, null, null, "REF", null, null);
            Assert.Equal(new[] { "Big", "Small" }, range.Columns.Cast<DataColumn>().Skip(4).Select(col => col.ColumnName));
            // Targets summed over both shops: Big 4 + 3, Small 2.
            Assert.Equal(new object[] { 7L, 2L }, range.Select("DataGroup='Qty' and columnPivot='Target_Qty'")[0].ItemArray.Skip(4));
            Assert.Equal(new object[] { 5000L, 500L }, range.Select("DataGroup='Amt' and columnPivot='Result_Amt'")[0].ItemArray.Skip(4));
            Assert.Equal(new object[] { 1L, 2L }, range.Select("columnPivot='Last_Qty'")[0].ItemArray.Skip(4));
            range = bl.customer_getSellout_ByShop_Chart_Range(c.UserName, LastMonth.Year, LastMonth.Month, null, null, null, null, "REF", c.Dealer1, null);
            Assert.Equal(new object[] { 2L, 1L }, range.Select("columnPivot='Result_Qty'")[0].ItemArray.Skip(4));

            DataTable shop = bl.customer_getSellout_ByShop(c.UserName, LastMonth.Year, LastMonth.Month, null, null, null, null, null, null, c.Shop2);
            // Range columns come in name order and hold every range the shop sold, across
            // products.
            Assert.Equal(new[] { "DataGroup", "Province", "Dealer", "Shop", "Range", "Big", "Front", "Small" }, shop.Columns.Cast<DataColumn>().Select(col => col.ColumnName));
            Assert.Equal(new[] { "Amt|Target", "Amt|Result", "Amt|Lastyear", "Qty|Target", "Qty|Result", "Qty|Lastyear" },
                shop.Rows.Cast<DataRow>().Select(r => r["DataGroup"] + "|" + r["Range"]));
            // Row 1 is Amt Result; the shop and range cells are skipped. Shop 2 sold no Small last
            // month, so that cell is null.
            Assert.Equal(new object[] { "Cần Thơ", "Dealer 2", 3000L, 800L, DBNull.Value }, shop.Rows[1].ItemArray.Skip(1).Where((v, i) => i != 2 && i != 3));
            Assert.Equal(new object[] { 3L, DBNull.Value, DBNull.Value }, shop.Rows[3].ItemArray.Skip(5));
            Assert.Equal(0, bl.customer_getSellout_ByShop("nobody", LastMonth.Year, LastMonth.Month, null, null, null, null, null, null, c.Shop2).Rows.Count);
        }

        [Fact]
        public void TermsStartAtTheCurrentMonthAndAreasAreTheOutletsOnes()
        {
            Fresh();
            var terms = new TermInfoBL().getTerm();
            Assert.Equal(DateTime.Today.ToString("yyyy-MM"), terms[0].IdSelected);
            Assert.Equal(DateTime.Today.AddMonths(-1).ToString("yyyy-MM"), terms[1].IdSelected);
            // Areas are distinct: the other account's outlet is also "N" and adds no entry.
            Assert.Equal(new[] { "N", "S" }, new OutletBL().getArea().Select(o => o.Area));
        }
    }
}
