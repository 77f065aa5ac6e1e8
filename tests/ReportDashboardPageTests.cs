using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.Site;

namespace Tests
{
    /// <summary>The admin's dashboard, the customer's start page, the dealer information and the chart handlers on the started
    /// site, then the report rules they rest on.</summary>
    public class ReportDashboardPageTests
    {
        /// <summary>
        /// Taken once, so every date in a test refers to the same day even if midnight passes.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;
        static string Day(DateTime d) { return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }

        /// <summary>A new account with a user of that position ("u" + u, ShopId its first outlet), a PC under him ("pc" + u, at
        /// the first outlet), a dealer, outlets in North and South and the categories REF and WM:
        /// { user, pc, north shop, south shop, account, REF product, WM product }.</summary>
        static int[] Seed(string position, string u)
        {
            int account = (int)SqlHelper.Insert("INSERT INTO Account (AccountName) VALUES (@p0)", "Acc " + u);
            int dealer = (int)SqlHelper.Insert("INSERT INTO ObjectData (ObjectName, AccountId) VALUES (@p0, @p1)", "Dealer " + u, account);
            int north = Shop(account, dealer, "N" + u, "North"), south = Shop(account, dealer, "S" + u, "South");
            int user = Employee(position, "u" + u, null, account, north);
            int pc = Employee("PC", "pc" + u, user, account, north);
            // Products are inserted directly, giving them the categories REF and WM.
            int re = (int)SqlHelper.Insert("INSERT INTO Products (Product, Model) VALUES ('REF', @p0)", "R" + u);
            int wm = (int)SqlHelper.Insert("INSERT INTO Products (Product, Model) VALUES ('WM', @p0)", "W" + u);
            return new[] { user, pc, north, south, account, re, wm };
        }

        static int Shop(int account, int dealer, string code, string region)
        {
            return (int)SqlHelper.Insert(@"INSERT INTO Outlet (ShopCode, ShopName, AccountId, ObjectId, Region, City, Area)
                VALUES (@p0, @p0, @p1, @p2, @p3, @p3 || ' city', 'A1')", code, account, dealer, region);
        }

        static int Employee(string position, string userName, int? parent, int account, int shop)
        {
            int id = (int)SqlHelper.Insert(@"INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId, ShopId)
                VALUES (@p0, @p0, @p1, @p2, @p0, @p3, @p4)", userName, position, parent, account, shop);
            // Every seeded employee can sign in with password "pw".
            new UserBL().Insert(new User { UserName = userName, Password = User.HashPassword("pw"), EmployeeId = id });
            return id;
        }

        static void Sale(int pc, int shop, int product, DateTime day, int quantity, decimal price)
        {
            SqlHelper.Execute("INSERT INTO SaleOut (ProductId, EmployeeId, ShopId, SaleDate, Quantity, Price) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                product, pc, shop, Day(day), quantity, price);
        }

        static void Display(int pc, int shop, string brand, string product, DateTime day, int quantity)
        {
            new CompertitorBL().Insert(new Compertitor { EmployeeId = pc, ShopId = shop, ReportDate = day, Brand = brand, Product = product,
                Quantity = quantity, BlockStatus = -1, reporttype = "Display" });
        }

        /// <summary>Today at the account: sales 2 x 100 REF and 1 x 50 WM (and one of last month), displays Draviria 3 / LG 1
        /// (REF) and LG 4 (WM), the PC's plan, a day off of the user, the PC's card (twice) and his shift change request.</summary>
        static int[] SeedToday(string position, string u)
        {
            int[] ids = Seed(position, u);
            Sale(ids[1], ids[2], ids[5], Today, 2, 100);
            Sale(ids[1], ids[3], ids[6], Today, 1, 50);
            // A sale in the previous month. No figure for this month may include its 9 x 100.
            Sale(ids[1], ids[2], ids[5], Today.AddMonths(-1), 9, 100);
            Display(ids[1], ids[2], "Draviria", "REF", Today, 3);
            Display(ids[1], ids[2], "LG", "REF", Today, 1);
            Display(ids[1], ids[3], "LG", "WM", Today, 4);
            // The PC's morning shift counts as a plan. The user's Off must not. Two attendances on
            // one day count as one actual.
            SqlHelper.Execute(@"INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType, ShopId) VALUES (@p0, @p2, 'Ca sáng', NULL), (@p1, @p2, 'Off', NULL);
                INSERT INTO Attendance (EmployeeId, ShopId, AttendantDate) VALUES (@p0, @p3, @p2), (@p0, @p3, @p2);
                INSERT INTO EditWorkPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p0, @p2, 'Ca chiều')", ids[1], ids[0], Day(Today), ids[2]);
            return ids;
        }

        /// <summary>The page, signed in as the user of the account seeded as u.</summary>
        static Site Open(string u, string page)
        {
            return Site.Open(page, "u" + u, "pw");
        }

        static string Label(Site site, string id) { return Regex.Match(site.Html, "<span id=\"" + id + "\">(.*?)</span>").Groups[1].Value; }

        static string Selected(Site site, string name)
        {
            string select = Regex.Match(site.Html, "<select name=\"" + Regex.Escape(name) + "\".*?</select>", RegexOptions.Singleline).Value;
            // The year box offers 2017 through next year, so Today.Year + 2 - 2017 options. The
            // month box offers 12.
            Assert.Equal(Regex.Matches(select, "<option value=\"\\d+\"").Count, name.EndsWith("cbYear") ? Today.Year + 2 - 2017 : 12);
            return Regex.Match(select, "<option value=\"(\\d+)\" selected").Groups[1].Value;
        }

        [Fact]
        public void AdminDashboardShowsTheMonthsSellOutDraviriaShareAndTodaysAttendance()
        {
            UseSiteDatabase();
            string u = Uid().ToLower();
            SeedToday("Admin", u);
            using (var site = Open(u, "/Pages/ReportDashboard.aspx"))
            {
                // 2 x 100 + 1 x 50 = 250. Last month's sale is left out.
                Assert.Contains("250", Label(site, "lblValue"));
                // Quantity 2 + 1 = 3.
                Assert.Equal("3", Label(site, "lblNumber"));
                // Draviria has 3 of the 8 displayed units (3 + 1 + 4), which is 37.5%.
                Assert.Equal("37.5%", Label(site, "lblmartket"));
                Assert.Equal(new[] { "1", "1", "1" }, new[] { Label(site, "lblPlan"), Label(site, "lblActual"), Label(site, "lblChange") });
                Assert.Contains("&quot;username&quot;:&quot;u" + u + "&quot;", site.Html);
                foreach (string control in new[] { "MonthlySale", "MonthlyMarketShare" })
                {
                    Assert.Equal(Today.Year.ToString(), Selected(site, control + "$cbYear"));
                    Assert.Equal(Today.Month.ToString(), Selected(site, control + "$cbMonth"));
                }
                var controls = new[] { "MonthlySale", "MonthlyMarketShare", "MonthlyAttendance" };
                // One postback sets year and month on all three controls. Each keeps its own
                // selection afterwards.
                site.Post(D(controls.SelectMany(c => new[] { c + "$cbYear", "2018", c + "$cbMonth", "3" }).ToArray()));
                foreach (string control in controls)
                    Assert.Equal("2018|3", Selected(site, control + "$cbYear") + "|" + Selected(site, control + "$cbMonth"));
            }
        }

        [Fact]
        public void DashboardOfAnAccountWithoutDataShowsZeros()
        {
            UseSiteDatabase();
            string u = Uid().ToLower();
            Seed("Admin", u);
            using (var site = Open(u, "/Pages/ReportDashboard.aspx"))
            {
                // With no displays, the share reads "0%", not a division error.
                Assert.Equal(new[] { "0", "0", "0%", "0", "0", "0" },
                    new[] { "lblValue", "lblNumber", "lblmartket", "lblPlan", "lblActual", "lblChange" }.Select(l => Label(site, l)));
            }
        }

        static string[] Tiles(Site site) { return Regex.Matches(site.Html, "<p class='b-title'>(.*?)</p>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray(); }

        [Fact]
        public void CustomerMainShowsTheSixTilesTodaysDateAndItsLinksOpen()
        {
            UseSiteDatabase();
            string u = Uid().ToLower();
            Seed("CUSTOMER", u);
            using (var site = Open(u, "/Pages/CustomerMain.aspx"))
            {
                Assert.Equal(new[] { "Display", "Sell out", "Market", "PC management", "Local Sales", "Community" }, Tiles(site));
                // 11, 12 and 13 fall through to "th". For example, the 2nd gives "2nd March 2026".
                string suffix = new[] { 1, 21, 31 }.Contains(Today.Day) ? "st" : new[] { 2, 22 }.Contains(Today.Day) ? "nd" : new[] { 3, 23 }.Contains(Today.Day) ? "rd" : "th";
                string date = Today.Day + suffix + " " + Today.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
                Assert.Contains("&quot;dateFormat&quot;:&quot;" + date + "&quot;", site.Html);
                Assert.Equal(System.Net.HttpStatusCode.OK, site.Get("/Content/Images/ic-6.jpg").StatusCode);
                foreach (string link in new[] { "CustomerSellout.aspx", "CustomerDealerInfo.aspx" })
                    Assert.Equal(System.Net.HttpStatusCode.OK, site.Get("/Pages/" + link).StatusCode);
                Assert.Equal(System.Net.HttpStatusCode.OK, site.Get("/tasks.html").StatusCode);
            }
        }

        [Fact]
        public void QuarizaSeesOnlyDisplaySellOutAndMarket()
        {
            // This user name shows only three tiles and no price-control link.
            NewUser("CUSTOMER", "QUARIZA");
            using (var site = new Site())
            {
                site.SignIn("QUARIZA", "pw");
                site.Get("/Pages/CustomerMain.aspx");
                Assert.Equal(new[] { "Display", "Sell out", "Market" }, Tiles(site));
                Assert.DoesNotContain("/cus/price-control.html", site.Html);
            }
        }

        static string[] Cells(Site site, string grid) { return site.GridRows(grid).SelectMany(r => r.Cells).ToArray(); }

        static string Headers(Site site, string grid)
        {
            return string.Join("|", Regex.Matches(Regex.Match(site.Html, "<div id=\"" + grid + "\".*?</tr>", RegexOptions.Singleline).Value, "<th>(.*?)</th>")
                .Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void DealerInfoShowsTheMonthLastMonthGapAndAlmAndFollowsTheMonthChosen()
        {
            UseSiteDatabase();
            string u = Uid().ToLower();
            int[] ids = Seed("CUSTOMER", u);
            int dealer = Convert.ToInt32(SqlHelper.Scalar("SELECT ObjectId FROM Outlet WHERE ShopId = @p0", ids[2]));
            int north2 = Shop(ids[4], dealer, "N2" + u, "North"), north3 = Shop(ids[4], dealer, "N3" + u, "North");
            // The shown month is the current one from the 16th on, otherwise the previous one.
            DateTime month = new DateTime(Today.Year, Today.Month, 1).AddMonths(Today.Day >= 16 ? 0 : -1), last = month.AddMonths(-1);
            // Shown month: two North outlets and one South. Previous month: three North.
            foreach (var a in new[] { Tuple.Create(ids[2], month), Tuple.Create(north2, month), Tuple.Create(ids[3], month),
                Tuple.Create(ids[2], last), Tuple.Create(north2, last), Tuple.Create(north3, last) })
                SqlHelper.Execute("INSERT INTO OutletActivity (ShopId, ActiveDate) VALUES (@p0, @p1)", a.Item1, Day(a.Item2));
            using (var site = Open(u, "/Pages/CustomerDealerInfo.aspx"))
            {
                Assert.Equal("Dealer|North|South|Total", Headers(site, "gvALM"));
                // The gap is this month minus last month per region: North 2 - 3 = -1, South 1 - 0
                // = 1, Total 3 - 3 = 0.
                Assert.Equal(new[] { "Dealer " + u, "2", "1", "3" }, Cells(site, "gvMonth"));
                Assert.Equal(new[] { "Dealer " + u, "3", "0", "3" }, Cells(site, "gvLastMonth"));
                Assert.Equal(new[] { "Dealer " + u, "-1", "1", "0" }, Cells(site, "gvGap"));
                // ALM is this month over last month: North 2 / 3 = 67%, Total 3 / 3 = 100%. South
                // is blank because last month had none.
                Assert.Equal(new[] { "Dealer " + u, "67%", "", "100%" }, Cells(site, "gvALM"));
                Assert.Equal("Update at " + month.ToString("MM/yyyy", CultureInfo.InvariantCulture), Label(site, "lblMonth"));
                Assert.Equal("Update at " + last.ToString("MMM yyyy", CultureInfo.InvariantCulture), Label(site, "lblLastMonth"));
                Assert.Equal("Gap Against " + month.ToString("MM/yyyy", CultureInfo.InvariantCulture) + " vs " + last.ToString("MMM yyyy", CultureInfo.InvariantCulture), Label(site, "lblGap"));

                // In the earlier month there is no South activity, so the South column drops out.
                // ALM is blank because the month before it has no activity.
                site.Post(D("cbMonth", last.ToString("yyyy-MM")), "aspCallbackPanel", "Filter|");
                Assert.Equal("Dealer|North|Total", Headers(site, "gvALM"));
                Assert.Equal(new[] { "Dealer " + u, "3", "3" }, Cells(site, "gvMonth"));
                Assert.Equal(new[] { "Dealer " + u, "", "" }, Cells(site, "gvALM"));
                Assert.Equal("Update at " + last.AddMonths(-1).ToString("MMM yyyy", CultureInfo.InvariantCulture), Label(site, "lblLastMonth"));

                // A month without activity leaves every grid empty.
                site.Post(D("cbMonth", last.AddMonths(-2).ToString("yyyy-MM")), "aspCallbackPanel", "Filter|");
                Assert.Empty(site.GridRows("gvMonth"));
                Assert.Empty(site.GridRows("gvALM"));
            }
        }

        static JToken Json(Site site, string url)
        {
            site.Get(url);
            return JToken.Parse(site.Html);
        }

        [Fact]
        public void ChartHandlersAnswerTheAccountsSaleAttendanceAndShares()
        {
            UseSiteDatabase();
            string u = Uid().ToLower();
            SeedToday("CUSTOMER", u);
            string first = Day(new DateTime(Today.Year, Today.Month, 1)), q = "username=u" + u;
            string month = "&month=" + Today.Month + "&year=" + Today.Year;
            using (var site = new Site())
            {
                site.SignIn("u" + u, "pw");
                // One row per day from the 1st through today. The last is today's 250.
                var sale = Json(site, "/Handler/DailySaleHandler.ashx?" + q + "&from=" + first + "&to=" + Day(Today) + "&by=Day");
                Assert.Equal(Today.Day, sale.Count());
                Assert.Equal(250, (double)sale.Last()["Price"]);
                // 2 + 1 units this month.
                Assert.Equal(3, (double)Json(site, "/Handler/MonthlySaleHandler.ashx?" + q + month + "&by=Total")[0]["Quantity"]);

                var attendance = Json(site, "/Handler/DailyAttendanceHandler.ashx?" + q + "&from=" + Day(Today) + "&to=" + Day(Today) + "&by=Total")[0];
                Assert.Equal(new[] { 1, 1, 1 }, new[] { (int)attendance["Plan"], (int)attendance["Actual"], (int)attendance["Edit"] });
                Assert.Equal(1, (int)Json(site, "/Handler/MonthlyAttendanceHandler.ashx?" + q + month + "&by=Total")[0]["Plan"]);

                var daily = Json(site, "/Handler/DailyMarketShareHandler.ashx?" + q + "&from=" + first + "&to=" + Day(Today) + "&by=Category");
                Assert.Equal(new[] { "REF", "WM" }, daily.Select(c => (string)c["categorie"]));
                // REF displays: Draviria 3 of 4, so 0.75, drawn sliced in its own colour.
                var draviria = daily[0]["data"].Single(b => (string)b["name"] == "Draviria");
                Assert.Equal(0.75, (double)draviria["y"]);
                Assert.True((bool)draviria["sliced"]);
                Assert.Equal("#c51919", (string)draviria["color"]);
                var monthly = Json(site, "/Handler/MonthlyMarketShareHandler.ashx?" + q + month + "&by=Total").Single();
                Assert.Equal("TOTAL", (string)monthly["title"]);
                // LG has 1 + 4 of the 8 units = 0.625.
                Assert.Equal(0.625, (double)monthly["series"].Single(b => (string)b["name"] == "LG")["data"]);

                var customer = Json(site, "/Handler/CustomerAttendanceHandler.ashx?" + q + "&fromdate=" + Day(Today.AddDays(-1)) + "&todate=" + Day(Today));
                // Yesterday has no attendance. Today has one, even though two were recorded.
                Assert.Equal(new[] { 0, 1 }, customer.Select(d => (int)d["Actual"]));
                Assert.Equal(1, (int)customer[1]["Plan"]);

                // the figures are those of the signed-in user, whatever name the query gives; none without a session
                Assert.Equal(3, (double)Json(site, "/Handler/MonthlySaleHandler.ashx?username=admin" + month + "&by=Total")[0]["Quantity"]);
                using (var anonymous = new Site())
                    Assert.Equal(JTokenType.Null, Json(anonymous, "/Handler/MonthlySaleHandler.ashx?" + q + month + "&by=Total")[0]["Quantity"].Type);
            }
        }

        [Fact]
        public void DashboardHandlerAnswersSellOutAndDisplayChartsOrNothing()
        {
            UseSiteDatabase();
            string u = Uid().ToLower();
            int[] ids = SeedToday("CUSTOMER", u);
            string q = "/Handler/DashboardHandler.ashx?UserName=u" + u + "&Month=" + Today.Month + "&Year=" + Today.Year;
            using (var anonymous = new Site())
            {
                // Without a session the handler answers with an empty body.
                anonymous.Get(q + "&Function=SELLOUT&Type=ACCOUNT&Filter=3");
                Assert.Equal("", anonymous.Html);
            }
            using (var site = new Site())
            {
                site.SignIn("u" + u, "pw");
                var account = Json(site, q + "&Function=SELLOUT&Type=ACCOUNT&Filter=3");
                Assert.Equal("SELL OUT BY OUTLET ACCOUNT", (string)account["Title"]);
                // Quantity 3 and amount 250 for the account.
                Assert.Equal(new[] { 3.0, 250 }, account["Series"][0]["data"].Select(v => (double)v));
                var trend = Json(site, q + "&Function=SELLOUT&Type=TREND&Filter=1&FromDate=" + Day(Today) + "&ToDate=" + Day(Today) + "&ParentId=" + ids[0]);
                Assert.Equal(new[] { "N" + u, "S" + u }, trend["Categories"].Select(c => (string)c));
                // The second series holds the amounts per outlet: 200 in the North outlet, 50 in
                // the South.
                Assert.Equal(new[] { 200.0, 50 }, trend["Series"][1]["data"].Select(v => (double)v));
                var product = Json(site, q + "&Function=SELLOUT&Type=PRODUCT&Filter=3&EmployeeId=" + ids[1]);
                Assert.Equal("SELL OUT BY PRODUCT", (string)product["Title"]);
                Assert.Equal(250, product["Series"][0]["data"].Sum(p => (double)p["data"]));
                var region = Json(site, q + "&Function=SELLOUT&Type=REGION&Filter=3");
                Assert.Equal(new[] { "North", "South" }, region["Categories"].Select(c => (string)c));
                Assert.Equal(new[] { "REF", "WM" }, region["Series"].Select(s => (string)s["name"]));

                var brand = Json(site, q + "&Function=DISPLAY&Type=BRAND&Filter=1&FromDate=" + Day(Today));
                Assert.Equal("Market Share by Brand", (string)brand[0]["Title"]);
                // Draviria's 3 of 8 units, 37.5%, rounded to 38.
                Assert.Equal(38, (double)brand[1]["Series"][0]["data"][0]["y"]);
                var byProduct = Json(site, q + "&Function=DISPLAY&Type=PRODUCT&Filter=3");
                Assert.Equal(new[] { "Draviria", "LG" }, byProduct["Categories"].Select(c => (string)c));
                // REF in percent: Draviria 3 of 4, LG 1 of 4.
                Assert.Equal(new[] { 75.0, 25 }, byProduct["Series"][0]["data"].Select(v => (double)v));

                // A year with no data gives an empty body, not an empty chart.
                site.Get(q.Replace("&Year=" + Today.Year, "&Year=2001") + "&Function=SELLOUT&Type=ACCOUNT&Filter=4");
                Assert.Equal("", site.Html);
                site.Get("/Handler/DashboardHandler.ashx?UserName=u" + u + "&Month=2&Year=" + Today.Year + "&Function=DISPLAY&Type=BRAND&Filter=2&Week=5");
                Assert.Equal("", site.Html);
            }
        }

        // ---- the rules, on a fresh database ----

        [Fact]
        public void ChartSaleSumsTheAccountsOutletsOnlyInTotalOrPerDay()
        {
            LogicTierBaseTests.FreshDatabase();
            // Two accounts. Only the sales at account a's outlets may count.
            int[] a = Seed("CUSTOMER", "a"), b = Seed("CUSTOMER", "b");
            Sale(a[1], a[2], a[5], new DateTime(2026, 3, 2), 2, 10);
            Sale(a[1], a[3], a[6], new DateTime(2026, 3, 4), 1, 5);
            Sale(b[1], b[2], b[5], new DateTime(2026, 3, 2), 7, 1000);
            // A deleted sale on the same day. It must not count.
            SqlHelper.Execute("INSERT INTO SaleOut (ProductId, EmployeeId, ShopId, SaleDate, Quantity, Price, Deleted) VALUES (@p0, @p1, @p2, '2026-03-02', 5, 1, 1)", a[5], a[1], a[2]);

            DataRow total = ReportBL.ChartSale("2026-03-01", "2026-03-31", "ua", "Total").Rows.Cast<DataRow>().Single();
            // 2 x 10 + 1 x 5 = 25 over 3 units. Account b's 7000 is left out.
            Assert.Equal(new[] { 25.0, 3 }, new[] { Convert.ToDouble(total["Price"]), Convert.ToDouble(total["Quantity"]) });
            DataTable days = ReportBL.ChartSale("2026-03-01", "2026-03-04", "ua", "Day");
            Assert.Equal(new[] { "2026-03-01", "2026-03-02", "2026-03-03", "2026-03-04" }, days.Rows.Cast<DataRow>().Select(r => (string)r["Date"]));
            // Every day in the range gets a row. Days without sales carry a null price, not 0.
            Assert.Equal(new object[] { DBNull.Value, 20L, DBNull.Value, 5L }, days.Rows.Cast<DataRow>().Select(r => r["Price"] is DBNull ? r["Price"] : (object)Convert.ToInt64(r["Price"])));
            DataRow none = ReportBL.ChartSale("2026-04-01", "2026-04-30", "ua", "Total").Rows[0];
            // A range with no sales still gives one row, with nulls.
            Assert.True(none["Price"] is DBNull && none["Quantity"] is DBNull);
        }

        [Fact]
        public void MarketSharesSumToOnePerCategoryWithADraviriaColumnAlways()
        {
            LogicTierBaseTests.FreshDatabase();
            int[] a = Seed("CUSTOMER", "a");
            DateTime d = new DateTime(2026, 3, 2);
            Display(a[1], a[2], "LG", "REF", d, 1);
            Display(a[1], a[2], "Samsung", "REF", d, 3);
            Display(a[1], a[3], "Draviria", "WM", d, 2);
            // Next month's display must not enter March.
            Display(a[1], a[3], "LG", "WM", d.AddMonths(1), 50);

            DataTable share = ReportBL.ChartMartketShare("2026-03-01", "2026-03-31", "ua", "Category");
            // Draviria always comes right after Total, then the other brands by name.
            Assert.Equal(new[] { "categories", "Total", "Draviria", "LG", "Samsung" }, share.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { "REF", "WM" }, share.Rows.Cast<DataRow>().Select(r => (string)r["categories"]));
            foreach (DataRow row in share.Rows)
                Assert.Equal(1.0, share.Columns.Cast<DataColumn>().Skip(2).Sum(c => row[c] is DBNull ? 0 : (double)row[c]), 6);
            // REF has no Draviria column value (null). LG 1 of 4 = 0.25, Samsung 3 of 4 = 0.75.
            Assert.Equal(new object[] { DBNull.Value, 0.25, 0.75 }, share.Rows[0].ItemArray.Skip(2));
            DataRow total = ReportBL.ChartMartketShare("2026-03-01", "2026-03-31", "ua", "Total").Rows.Cast<DataRow>().Single();
            // 1 + 3 + 2 units in the month. Draviria's 2 gives 2 / 6.
            Assert.Equal(6.0, total["Total"]);
            Assert.Equal(2.0 / 6, (double)total["Draviria"], 6);
            Assert.True(ReportBL.ChartMartketShare("2025-01-01", "2025-01-31", "ua", "Total").Rows[0]["Draviria"] is DBNull);
        }

        [Fact]
        public void AttendanceCountsPlannedShiftsAttendancesAndShiftChangesOfTheAccount()
        {
            LogicTierBaseTests.FreshDatabase();
            int[] a = Seed("CUSTOMER", "a"), b = Seed("CUSTOMER", "b");
            // A second PC of account a, under its user, at the South outlet.
            int pc2 = Employee("PC", "pc2a", a[0], a[4], a[3]);
            SqlHelper.Execute(@"INSERT INTO WorkingPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p0, '2026-03-02', 'Ca sáng'), (@p1, '2026-03-02', 'Off'),
                    (@p1, '2026-03-03', 'Cả ngày'), (@p2, '2026-03-02', 'Ca sáng');
                INSERT INTO Attendance (EmployeeId, ShopId, AttendantDate) VALUES (@p0, NULL, '2026-03-02'), (@p0, NULL, '2026-03-02'), (@p2, NULL, '2026-03-02');
                INSERT INTO EditWorkPlan (EmployeeId, WorkingDate, ShiftType) VALUES (@p1, '2026-03-03', 'Off'), (@p2, '2026-03-03', 'Off')", a[1], pc2, b[1]);

            DataRow total = ReportBL.ChartAttendance("2026-03-01", "2026-03-31", "ua", "Total").Rows.Cast<DataRow>().Single();
            // Plan 2: a's PC on the 2nd and pc2's full day on the 3rd; pc2's Off on the 2nd is not
            // a plan. Actual 1: two rows on one day. Edit 1: pc2's change. Account b is left out.
            Assert.Equal(new long[] { 2, 1, 1 }, new[] { "Plan", "Actual", "Edit" }.Select(c => Convert.ToInt64(total[c])));
            DataTable days = ReportBL.ChartAttendance("2026-03-02", "2026-03-03", "ua", "Day");
            Assert.Equal("2026-03-03", days.Rows[1]["Date"]);
            // Per day as Plan, Actual, Edit: the 2nd is 1, 1, 0 and the 3rd is 1, 0, 1.
            Assert.Equal(new long[] { 1, 1, 0, 1, 0, 1 }, days.Rows.Cast<DataRow>().SelectMany(r => new[] { "Plan", "Actual", "Edit" }.Select(c => Convert.ToInt64(r[c]))));

            DataTable customer = new AttendanceBL().Customer_Attendance("ua", "2026-03-02", "2026-03-03", null, null, null, null);
            Assert.Equal(new long[] { 1, 1, 1, 0 }, customer.Rows.Cast<DataRow>().SelectMany(r => new[] { "Plan", "Actual" }.Select(c => Convert.ToInt64(r[c]))));
            // The region comes from the employee's shop, since the attendances carry no shop. Only
            // pc2, at the South outlet, is left: no plan on the 2nd (Off) and one on the 3rd.
            DataTable south = new AttendanceBL().Customer_Attendance("ua", "2026-03-02", "2026-03-03", "South", null, null, null);
            Assert.Equal(new long[] { 0, 0, 1, 0 }, south.Rows.Cast<DataRow>().SelectMany(r => new[] { "Plan", "Actual" }.Select(c => Convert.ToInt64(r[c]))));
        }

        [Fact]
        public void DisplayChartsTakeTheWeekOfMonthDaysAndGiveDoubleQuantities()
        {
            LogicTierBaseTests.FreshDatabase();
            int[] a = Seed("CUSTOMER", "a");
            // Each day's quantity equals its day number, so a sum shows which days a week took in.
            foreach (int day in new[] { 7, 8, 15, 16, 29, 30 })
                Display(a[1], a[2], "LG", "REF", new DateTime(2026, 3, day), day);
            Display(a[1], a[2], "Draviria", "REF", new DateTime(2026, 2, 28), 4);
            Display(a[1], a[2], "LG", "WM", new DateTime(2026, 2, 28), 12);
            var bl = new ReportBL();

            Func<DataTable, double> sum = t => t.Rows.Cast<DataRow>().Sum(r => (double)r["Quantity"]);
            // March 2026: week 1 holds day 7, week 2 days 8 and 15 (23), week 4 day 29, week 5 day
            // 30.
            Assert.Equal(7, sum(bl.ChartDisplayWeekly("ua", 3, 2026, 1)));
            Assert.Equal(23, sum(bl.ChartDisplayWeekly("ua", 3, 2026, 2)));
            Assert.Equal(29, sum(bl.ChartDisplayWeekly("ua", 3, 2026, 4)));
            Assert.Equal(30, sum(bl.ChartDisplayWeekly("ua", 3, 2026, 5)));
            // February's 28th falls in week 4 (4 + 12). February has no week 5 rows.
            Assert.Equal(16, sum(bl.ChartDisplayWeekly("ua", 2, 2026, 4)));
            Assert.Equal(0, bl.ChartDisplayWeekly("ua", 2, 2026, 5).Rows.Count);
            Assert.Equal(16, sum(bl.ChartDisplayDaily("ua", 3, 2026, 16)));
            // 7 + 8 + 15 + 16 + 29 + 30 = 105. The year adds February's 16, making 121.
            Assert.Equal(105, sum(bl.ChartDisplaymonth("ua", 3, 2026)));
            Assert.Equal(121, sum(bl.ChartDisplayYear("ua", 2026)));

            DataTable share = bl.ChartMarketSharebyBrandMonth("ua", 2, 2026);
            Assert.Equal(new[] { "Brand", "REF", "WM" }, share.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Share within each category in percent: Draviria is all of REF, LG all of WM. Null
            // where a brand has no display.
            Assert.Equal(new object[] { "Draviria", 100.0, DBNull.Value }, share.Rows[0].ItemArray);
            Assert.Equal(new object[] { "LG", DBNull.Value, 100.0 }, share.Rows[1].ItemArray);
            Assert.Equal(2, bl.ChartMarketSharebyBrandYear("ua", 2026).Rows.Count);
        }

        [Fact]
        public void DealerInformationCountsActiveShopsGapAndAlmPerDealerAndRegion()
        {
            LogicTierBaseTests.FreshDatabase();
            int[] a = Seed("CUSTOMER", "a"), b = Seed("CUSTOMER", "b");
            // A second dealer of account a, with one North outlet.
            int other = (int)SqlHelper.Insert("INSERT INTO ObjectData (ObjectName, AccountId) VALUES ('Other', @p0)", a[4]);
            int otherShop = Shop(a[4], other, "O1", "North");
            // January: both of a's outlets and Other's. December: a's North outlet and Other's.
            // Account b's January row must not count.
            SqlHelper.Execute(@"INSERT INTO OutletActivity (ShopId, ActiveDate) VALUES (@p0, '2026-01-01'), (@p1, '2026-01-01'), (@p2, '2026-01-01'),
                (@p0, '2025-12-01'), (@p2, '2025-12-01'), (@p2, '2025-11-01'), (@p3, '2026-01-01')", a[2], a[3], otherShop, b[2]);

            DataSet ds = ReportBL.DealerInfomation("2026-01-01", "2026-01-31", a[0], null, null);
            Assert.Equal(4, ds.Tables.Count);
            Assert.Equal(new[] { "Dealer", "North", "South", "Total" }, ds.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Func<int, object[][]> rows = t => ds.Tables[t].Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray();
            // Tables are this month, last month, gap and ALM, each per dealer with North, South
            // and Total.
            Assert.Equal(new[] { new object[] { "Dealer a", 1L, 1L, 2L }, new object[] { "Other", 1L, 0L, 1L } }, rows(0));
            Assert.Equal(new[] { new object[] { "Dealer a", 1L, 0L, 1L }, new object[] { "Other", 1L, 0L, 1L } }, rows(1));
            Assert.Equal(new[] { new object[] { "Dealer a", 0L, 1L, 1L }, new object[] { "Other", 0L, 0L, 0L } }, rows(2));
            // ALM is this month over last month in percent. Dealer a's Total is 2 / 1 = 200%.
            // South is null because last month had none there.
            Assert.Equal(new[] { new object[] { "Dealer a", 100.0, DBNull.Value, 200.0 }, new object[] { "Other", 100.0, DBNull.Value, 100.0 } }, rows(3));
            // A month without activity gives all four tables with no rows.
            Assert.All(ReportBL.DealerInfomation("2026-03-01", "2026-03-31", a[0], null, null).Tables.Cast<DataTable>(), t => Assert.Empty(t.Rows));
        }

        [Fact]
        public void SellOutDashboardsFollowTheLeaderPcRegionAndTarget()
        {
            LogicTierBaseTests.FreshDatabase();
            int[] a = Seed("CUSTOMER", "a");
            // A PC with no leader, at the South outlet.
            int pc2 = Employee("PC", "pc2a", null, a[4], a[3]);
            Sale(a[1], a[2], a[5], new DateTime(2026, 3, 2), 2, 10);
            Sale(pc2, a[3], a[6], new DateTime(2026, 3, 2), 1, 5);
            // The April target must not enter March.
            SqlHelper.Execute("INSERT INTO ProductTarget (ActiveDate, ShopId, TargetAmt) VALUES ('2026-03-01', @p0, 100), ('2026-04-01', @p0, 999)", a[2]);
            var bl = new ReportBL();

            Assert.Equal(25.0, Convert.ToDouble(bl.SaleOutDashboardbyAccount("2026-03-01", "2026-03-31", null, null, null, null, "ua").Rows[0]["Amount"]));
            DataRow trend = bl.SaleOutDashboardbyOutletTrend("2026-03-01", "2026-03-31", null, null, a[0], null, "ua").Rows.Cast<DataRow>().Single();
            // Only a's PC reports to a[0], so the trend holds just the North outlet: amount 20
            // against target 100.
            Assert.Equal(new object[] { "Na", 20.0, 100.0 }, new[] { trend[0], Convert.ToDouble(trend[1]), Convert.ToDouble(trend[2]) });
            DataTable product = bl.SaleOutDashboardbyProduct("2026-03-01", "2026-03-31", "South", null, null, pc2, "ua");
            Assert.Equal("WM", product.Rows.Cast<DataRow>().Single()["Product"]);
            Assert.Empty(bl.SaleOutDashboardbyProduct("2026-03-01", "2026-03-31", "North", null, null, pc2, "ua").Rows);
            Assert.Empty(bl.SaleOutDashboardbyAccount("2026-03-01", "2026-03-31", null, null, null, null, "nobody").Rows);
            DataTable region = bl.SaleOutDashboardbyRegionbyProduct("2026-03-01", "2026-03-31", "ua");
            Assert.Equal(new object[] { "North", 20L, DBNull.Value }, region.Rows[0].ItemArray.Select(v => v is DBNull || v is string ? v : Convert.ToInt64(v)));
            Sale(a[1], a[2], (int)SqlHelper.Insert("INSERT INTO Products (Model) VALUES ('no category')"), new DateTime(2026, 5, 2), 1, 7);
            // A product with no category still counts toward its region: North gets 7.
            Assert.Equal(new object[] { "North", 7L }, bl.SaleOutDashboardbyRegionbyProduct("2026-05-01", "2026-05-31", "ua").Rows[0].ItemArray.Select(v => v is string ? v : (object)Convert.ToInt64(v)));
        }
    }
}
