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

namespace Tests
{
    /// <summary>A supervisor with two PCs of account 1 (PC 1 works in shops 1 and 2, PC 2 in shop 2 but sits in shop 3), a leader,
    /// models of REF and WM, today's stock, display rows and photos, display rows of two weeks of a year and a task answer;
    /// names unique to the run, written into the current database.</summary>
    internal class StockData
    {
        /// <summary>
        /// Six upper-case hex characters, added to every code and name so that rows of one run
        /// never meet those of another in the shared site database.
        /// </summary>
        public readonly string U = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
        /// <summary>
        /// Same yyyy-MM-dd text as StockDate and ReportDate, so string equality in SQL matches
        /// today's rows.
        /// </summary>
        public readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>A year of its own (so that a weekly report holds only this data), its day in June and the day four weeks before.</summary>
        public readonly int Year = 2100 + Math.Abs(Guid.NewGuid().GetHashCode()) % 7800;
        /// <summary>
        /// June 18 is far enough into the year that the week four back lies in the same year; e.g.
        /// 2100-06-18 less 28 days is 2100-05-21, the MonthBefore day.
        /// </summary>
        public string Week { get { return Year + "-06-18"; } }
        public string MonthBefore { get { return Year + "-05-21"; } }
        public int Sup, Pc1, Pc2, Leader, Shop1, Shop2, Shop3, Dealer1, Dealer2, Answer;
        public long Stock1, Stock2, Stock3, Stock4;
        public string R1, R2, W1;

        static int Id(string sql, params object[] args) { return (int)SqlHelper.Insert(sql, args); }

        /// <summary>
        /// The User row takes admin's Password, so each new code signs in the same way admin does;
        /// UserName equals the employee code.
        /// </summary>
        int Employee(string code, string position, int? parent, int? shop)
        {
            int id = Id("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId, ShopId) VALUES (@p0, @p1, @p2, @p3, @p0, 1, @p4)",
                code, "Name " + code, position, parent, shop);
            SqlHelper.Execute("INSERT INTO User (UserName, Password, EmployeeId) SELECT @p0, Password, @p1 FROM User WHERE UserName = 'admin'", code, id);
            return id;
        }

        public StockData()
        {
            R1 = "R1" + U; R2 = "R2" + U; W1 = "W1" + U;
            Dealer1 = Id("INSERT INTO ObjectData (ObjectName, AccountId) VALUES (@p0, 1)", "Dealer1 " + U);
            Dealer2 = Id("INSERT INTO ObjectData (ObjectName, AccountId) VALUES (@p0, 1)", "Dealer2 " + U);
            string shop = "INSERT INTO Outlet (ShopCode, ShopName, AccountId, ObjectId, Region, City) VALUES (@p0, @p1, 1, @p2, @p3, @p4)";
            Shop1 = Id(shop, "S1" + U, "Shop1 " + U, Dealer1, "Miền Bắc", "Hà Nội");
            Shop2 = Id(shop, "S2" + U, "Shop2 " + U, Dealer2, "Miền Nam", "Hồ Chí Minh");
            Shop3 = Id(shop, "S3" + U, "Shop3 " + U, Dealer1, "Miền Bắc", "Hà Nội");
            // The two PCs hang under Sup, and Sup and Leader under employee 1; Leader has nobody
            // under him, which the scope tests count on.
            Sup = Employee("SUP" + U, "Sup", 1, null);
            Pc1 = Employee("PC1" + U, "PC", Sup, Shop1);
            // Pc2's own ShopId is Shop3, but EmployeeByShop lists him only in Shop2, so Shop3 must
            // not appear among the outlets he works in.
            Pc2 = Employee("PC2" + U, "PC", Sup, Shop3);
            Leader = Employee("LD" + U, "Leader", 1, null);
            // ActiveDate 2025-01-01 makes the shop lists empty for any earlier day, e.g.
            // 2024-12-31.
            SqlHelper.Execute("INSERT INTO EmployeeByShop (EmployeeId, ShopId, ActiveDate) VALUES (@p0, @p1, '2025-01-01'), (@p0, @p2, '2025-01-01'), (@p3, @p2, '2025-01-01')",
                Pc1, Shop1, Shop2, Pc2);
            // OR IGNORE lets a second StockData in the same database keep the existing product
            // rows instead of failing.
            SqlHelper.Execute("INSERT OR IGNORE INTO ProductMaster (Product) VALUES ('REF'), ('WM')");
            int p1 = Id("INSERT INTO Products (Product, Model, GroupName) VALUES ('REF', @p0, 'Fridge')", R1);
            int p2 = Id("INSERT INTO Products (Product, Model, GroupName) VALUES ('REF', @p0, 'Fridge')", R2);
            int p3 = Id("INSERT INTO Products (Product, Model, GroupName) VALUES ('WM', @p0, 'Washer')", W1);
            string stock = "INSERT INTO Stock (EmployeeId, ShopId, ProductId, StockDate, Quantity, BlockStatus) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
            // BlockStatus -1, -1, 0 and 2 give rows below, at and above the supervisor's level;
            // Stock4 is yesterday's, so a today-only filter drops it.
            Stock1 = SqlHelper.Insert(stock, Pc1, Shop1, p1, Today, 5, -1);
            Stock2 = SqlHelper.Insert(stock, Pc1, Shop2, p3, Today, 3, -1);
            Stock3 = SqlHelper.Insert(stock, Pc2, Shop2, p2, Today, 7, 0);
            Stock4 = SqlHelper.Insert(stock, Pc2, Shop2, p2, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), 2, 2);
            // Shop1 REF sums used by the pivot: R1 4 + 3 + 1 = 8, R2 2 + 8 = 10, together 18; in
            // the week alone R1 3 + R2 8 = 11.
            string display = "INSERT INTO StockDisplay (EmployeeId, ShopId, ReportDate, Product, Model, Display) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
            foreach (var r in new[] { new object[] { Pc1, Shop1, Today, "REF", R1, 4 }, new object[] { Pc1, Shop1, Today, "REF", R2, 2 },
                new object[] { Pc1, Shop2, Today, "WM", W1, 1 }, new object[] { Pc1, Shop1, Week, "REF", R1, 3 }, new object[] { Pc1, Shop1, Week, "REF", R2, 8 },
                new object[] { Pc2, Shop2, Week, "REF", R1, 6 }, new object[] { Pc1, Shop1, MonthBefore, "REF", R1, 1 } })
                SqlHelper.Execute(display, r);
            // Only photo a is marked for export; b and c are not.
            string photo = "INSERT INTO ImageDisplay (EmployeeId, ShopId, ReportDate, Product, Model, PhotoUrl, isExport) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)";
            SqlHelper.Execute(photo, Pc1, Shop1, Today, "REF", R1, "/UploadFiles/Display/a" + U + ".jpg", 1);
            SqlHelper.Execute(photo, Pc1, Shop1, Today, "REF", R2, "/UploadFiles/Display/b" + U + ".jpg", 0);
            SqlHelper.Execute(photo, Pc1, Shop2, Today, "WM", W1, "/UploadFiles/Display/c" + U + ".jpg", 0);
            Answer = Id("INSERT INTO TaskAnswer (BankId, AnsContent, AnsPath) VALUES (1, 'A', @p0)", "/UploadFiles/Answer/Images/old" + U + ".jpg");
        }

        /// <summary>The data-key of each grid row (in order).</summary>
        public static List<string> Keys(Site site)
        {
            // Captures the data-key of each data row in page order; an empty list means the grid
            // has no rows.
            return Regex.Matches(site.Html, "class=\"dxgvDataRow\" data-visible-index=\"\\d+\" data-key=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }
    }

    /// <summary>Stock.aspx, StockDisplay.aspx (PCs) and StockControl.aspx on the started site, then the rules they rest on.</summary>
    public class StockControlPageTests
    {
        const string Panel = "ASPxCallbackPanel1", Grid = "gvStock";

        /// <summary>
        /// Switch to the site's database first, so the started site sees the rows.
        /// </summary>
        static StockData Data() { Site.UseSiteDatabase(); return new StockData(); }

        /// <summary>
        /// Builds the grid's data-key of a stock row: StockId|EmployeeId|StockDate with a midnight
        /// time|BlockStatus|ShopId|ProductId.
        /// </summary>
        static string Key(StockData d, long id)
        {
            return Convert.ToString(SqlHelper.Scalar("SELECT StockId || '|' || EmployeeId || '|' || StockDate || ' 00:00:00|' || BlockStatus || '|' || ShopId || '|' || ProductId FROM Stock WHERE StockId = @p0", id));
        }

        [Fact]
        public void StockShowsTodaysRowsOfThePickedShopAndProductAndSavesNothing()
        {
            var d = Data();
            var site = Site.Open("/Pages/Employee/Stock.aspx", "PC1" + d.U);
            // PC1 works in Shop2 through EmployeeByShop; Shop3 is Pc2's shop only.
            Assert.Contains("<option value=\"" + d.Shop2 + "\">Shop2 " + d.U + "</option>", site.Html);
            Assert.DoesNotContain("Shop3 " + d.U, site.Html);
            Assert.Contains(d.R1, site.Html);
            Assert.Contains(d.W1, site.Html);
            site.Post(D("cbxOutlets", d.Shop1.ToString(), "cbProduct", "REF"));
            // Shop1 with REF leaves the one R1 row of quantity 5.
            Assert.Matches("<td>Shop1 " + d.U + "</td><td>" + d.R1 + "</td><td>5</td>", site.Html);
            Assert.DoesNotContain(d.W1, site.Html);
            site.Post(D(), Panel, "save");
            // All four stock rows of the two PCs, yesterday's included, still stand after the
            // save.
            Assert.Equal(4L, Scalar("SELECT COUNT(*) FROM Stock WHERE EmployeeId IN (@p0, @p1) AND Deleted = 0", d.Pc1, d.Pc2));
        }

        [Fact]
        public void StockDisplayShowsRowsAndPhotosWithTheFooterSaveOnlyInTheOwnShop()
        {
            var d = Data();
            var site = Site.Open("/Pages/Employee/StockDisplay.aspx", "PC1" + d.U);
            site.Post(D("cbxOutlets", d.Shop1.ToString(), "cbProduct", "REF"));
            Assert.Contains("<td>" + d.R1 + "</td><td>4</td>", site.Html);
            Assert.Contains("<td>" + d.R2 + "</td><td>2</td>", site.Html);
            Assert.DoesNotContain("<td>" + d.W1, site.Html);
            // Photo c is of Shop2 and WM, yet it shows, so the photo list is not narrowed by the
            // picked shop or product.
            Assert.Contains("<img src=\"/UploadFiles/Display/c" + d.U + ".jpg\"", site.Html);
            Assert.Matches("rptDisplayImg\\$ctl\\d+\\$btnSave", site.Html);
            site.Post(D(), Panel, "save");
            Assert.Equal(3L, Scalar("SELECT COUNT(*) FROM StockDisplay WHERE EmployeeId = @p0 AND ReportDate = @p1", d.Pc1, d.Today));

            var other = Site.Open("/Pages/Employee/StockDisplay.aspx", "PC2" + d.U);
            // PC2 has neither display rows nor photos today, so there is no save button and the
            // photo list is empty.
            Assert.DoesNotContain("$btnSave", other.Html);
            Assert.Contains("<ul id=\"photos\"></ul>", other.Html);
        }

        [Fact]
        public void StockControlFiltersConfirmsTheSelectedRowsAndExports()
        {
            var d = Data();
            var site = Site.Open("/Pages/StockControl.aspx", "admin");
            site.Post(D(), "cbEmployee", d.Sup.ToString());
            // The PCs under Sup, in this order.
            Assert.Equal(new[] { d.Pc1, d.Pc2 }.Select(i => i.ToString()), Regex.Matches(site.Html, "<option value=\"(\\d+)\">Name PC").Cast<Match>().Select(m => m.Groups[1].Value));
            // The value is region;city;dealer, with the city given as null.
            site.Post(D(), "cbOutlet", "Miền Nam;null;" + d.Dealer2);
            string outlets = Regex.Match(site.Html, "<select name=\"cbOutlet\".*?</select>", RegexOptions.Singleline).Value;
            Assert.Contains("<option value=\"" + d.Shop2 + "\">Shop2 " + d.U, outlets);
            Assert.DoesNotContain("Shop1 " + d.U, outlets);
            // Empty dates filter over every date, so yesterday's Stock4 is listed too; both key
            // lists are sorted because the grid order is not asserted.
            site.Post(D("fFromDate", "", "fToDate", "", "cbOutlet", d.Shop2.ToString()), Panel, "filter");
            var keys = StockData.Keys(site);
            Assert.Equal(new[] { Key(d, d.Stock3), Key(d, d.Stock2), Key(d, d.Stock4) }.OrderBy(k => k), keys.OrderBy(k => k));
            site.Post(D(Grid + "$sel", Key(d, d.Stock3)), Panel, "confirm");
            Assert.Equal("Confirm data is DONE.", site.Message("cpAlert"));
            // Admin's confirm moves the selected row from 0 to 3; Stock2, not selected, keeps -1.
            Assert.Equal(3L, Scalar("SELECT BlockStatus FROM Stock WHERE StockId = @p0", d.Stock3));
            Assert.Equal(-1L, Scalar("SELECT BlockStatus FROM Stock WHERE StockId = @p0", d.Stock2));

            site.Post(D("fFromDate", d.Today, "fToDate", d.Today, "cbOutlet", d.Shop2.ToString()), Panel, "filter");
            // Today only: Stock2 and Stock3.
            Assert.Equal(2, StockData.Keys(site).Count);
            site.Post(D(), "ToolbarExport1", "Xlsx");
            var ws = site.Excel().Workbook.Worksheets[1];
            var cells = ws.Cells[1, 1, ws.Dimension.End.Row, ws.Dimension.End.Column].Select(c => Convert.ToString(c.Value)).ToList();
            Assert.Contains("Shop2 " + d.U, cells);
            Assert.Contains(d.R2, cells);
        }

        [Fact]
        public void StockControlDeletesARowAndItsEditFormShowsTheOutletAndDate()
        {
            var d = Data();
            var site = Site.Open("/Pages/StockControl.aspx", "admin");
            site.Post(D("cbOutlet", d.Shop1.ToString()), Panel, "filter");
            Assert.Equal(new[] { Key(d, d.Stock1) }, StockData.Keys(site));
            // STARTEDIT and DELETE take the visible index, 0 being Stock1, the only row of Shop1.
            site.Post(D("cbOutlet", d.Shop1.ToString()), Grid, "STARTEDIT|0");
            Assert.Contains("<option value=\"" + d.Shop1 + "\" selected=\"selected\">Shop1 " + d.U + "</option>", site.Html);
            Assert.Matches("value=\"" + d.Today + "\" name=\"gvStock\\$ef\\$txStockDate\"", site.Html);
            site.Post(D("cbOutlet", d.Shop1.ToString(), "gvStock$ec10$ed", "99"), Grid, "UPDATE");
            // The posted 99 does not reach the row; the quantity stays 5 and the edit form closes.
            Assert.Equal(5L, Scalar("SELECT Quantity FROM Stock WHERE StockId = @p0", d.Stock1));
            Assert.DoesNotContain("dxgvEditFormRow", site.Html);

            site.Post(D("cbOutlet", d.Shop1.ToString()), Grid, "DELETE|0");
            // Delete only sets Deleted, and the grid drops the row at once.
            Assert.Equal(1L, Scalar("SELECT Deleted FROM Stock WHERE StockId = @p0", d.Stock1));
            Assert.Empty(StockData.Keys(site));
        }

        [Fact]
        public void SupervisorGetsCommandsOnHisOwnLevelAndLeaderMayNotConfirm()
        {
            var d = Data();
            var site = Site.Open("/Pages/StockControl.aspx", "SUP" + d.U);
            site.Post(D("cbOutlet", d.Shop2.ToString()), Panel, "filter");
            // Maps each row's key to whether a DELETE command is in it.
            var rows = Regex.Matches(site.Html, "data-key=\"([^\"]*)\">(.*?)</tr>").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value.Contains("DELETE|"));
            // The supervisor gets commands on the level 0 row, none on the -1 row, and does not
            // see the level 2 row at all.
            Assert.True(rows[Key(d, d.Stock3)]);
            Assert.False(rows[Key(d, d.Stock2)]);
            Assert.False(rows.ContainsKey(Key(d, d.Stock4)));

            var leader = Site.Open("/Pages/StockControl.aspx", "LD" + d.U);
            leader.Post(D(), Panel, "confirm");
            Assert.Equal("Your Permission is not allowed.", leader.Message("cpAlert"));
        }

        [Fact]
        public void RulesConfirmRaisesTheLevelOnceAndTheListFollowsLevelScopeAndFilters()
        {
            LogicTierBaseTests.FreshDatabase();
            var d = new StockData();
            var bl = new StockBL();
            // Confirm only raises the level: no level, the same level or a lower one returns
            // false, and a deleted row cannot be confirmed.
            Assert.False(bl.Confirm(d.Stock1, null));
            Assert.True(bl.Confirm(d.Stock1, 1));
            Assert.False(bl.Confirm(d.Stock1, 1));
            Assert.False(bl.Confirm(d.Stock1, 0));
            Assert.True(bl.Confirm(d.Stock1, 3));
            Assert.Equal(1, bl.Delete(d.Stock2));
            Assert.False(bl.Confirm(d.Stock2, 3));

            // Only the level and the user are set; every other filter stays null.
            Func<int?, string, int> count = (level, user) => bl.getList(null, null, null, null, null, null, null, null, null, null, level, user).Count;
            // After Stock2's delete three rows are left: Stock1 at 3, Stock3 at 0 and Stock4 at 2.
            Assert.Equal(3, count(null, null));
            Assert.Equal(1, count(1, null));
            Assert.Equal(3, count(3, "admin"));
            Assert.Equal(3, count(null, "SUP" + d.U));
            // PC1's only undeleted row is Stock1; Leader has no PCs and so no rows.
            Assert.Equal(1, count(null, "PC1" + d.U));
            Assert.Equal(0, count(null, "LD" + d.U));
            // Every filter at once still picks out Stock3 alone.
            var row = bl.getList("Miền Nam", d.Dealer2, d.Shop2, "Hồ Chí Minh", d.Today, d.Today, d.Sup, d.Pc2, "REF", d.R2, 2, "admin").Single();
            Assert.Equal(new object[] { d.Stock3, d.Pc2, DateTime.Today, 0, d.Shop2, "Name SUP" + d.U, "Name PC2" + d.U },
                new object[] { row.StockId, row.EmployeeId, row.date, row.BlockStatus, row.ShopId, row.SupName, row.EmployeeName });
            Assert.Single(bl.getByEmployee(d.Pc1, d.Shop1, d.Today, "REF"));
            Assert.Empty(bl.getByEmployee(d.Pc1, d.Shop1, d.Today, "WM"));
        }

        [Fact]
        public void RulesOutletsOfAnEmployeeOnADayAndOfTheUsersScope()
        {
            LogicTierBaseTests.FreshDatabase();
            var d = new StockData();
            var bl = new OutletBL();
            Func<IEnumerable<LogicTier.Models.Outlet>, int[]> ids = l => l.Select(o => o.ShopId.Value).OrderBy(i => i).ToArray();
            // Today Pc1 works in Shop1 and Shop2; before the ActiveDate he works nowhere.
            Assert.Equal(new[] { d.Shop1, d.Shop2 }, ids(bl.getOutletByEmployee(d.Pc1, d.Today)));
            Assert.Empty(bl.getOutletByEmployee(d.Pc1, "2024-12-31"));
            // Without a day, Sup's outlets are his PCs' shops from EmployeeByShop, which leaves
            // out Shop3 where Pc2 sits.
            Assert.Equal(new[] { d.Shop1, d.Shop2 }, ids(bl.getOutletByEmployee(d.Sup, null)));
            // In the fresh database employee 1 sees all three shops.
            Assert.Equal(new[] { d.Shop1, d.Shop2, d.Shop3 }, ids(bl.getOutletByEmployee(1, null)));
            Assert.Equal(new[] { d.Shop2 }, ids(bl.getOutletByUser(null, "Miền Nam", null, null, "SUP" + d.U)));
            Assert.Equal(new[] { d.Shop1, d.Shop3 }, ids(bl.getOutletByUser(1, null, "Hà Nội", d.Dealer1, null)));
            Assert.Empty(bl.getOutletByUser(d.Leader, null, null, null, null));
        }
    }
}
