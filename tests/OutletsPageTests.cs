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
    /// <summary>Outlets.aspx on the started site (signed in as admin), then the rules its jobs rest on.</summary>
    public class OutletsPageTests
    {
        /// <summary>
        /// Pcs is the PC grid nested in gvOutlet's edit form, so it only answers while a shop row
        /// is being edited.
        /// </summary>
        const string Grid = "ASPxPageControl1$gvOutlet", Panel = "ASPxCallbackPanel1", Pcs = "ASPxPageControl1$gvOutlet$ef$gvEmployee";
        /// <summary>
        /// Read once, so every workbook month and every month query in a run agree even if the
        /// clock passes midnight mid-test.
        /// </summary>
        static readonly DateTime Now = DateTime.Now;

        /// <summary>
        /// Lazy match up to the first closing table tag; an absent id gives an empty string, so
        /// assertions fail rather than throw.
        /// </summary>
        static string Table(Site site, string id) { return Regex.Match(site.Html, "id=\"" + id + "\">(.*?)</table>", RegexOptions.Singleline).Groups[1].Value; }

        /// <summary>
        /// Switches to the site's database first, so the business layer reads the same rows the
        /// running page serves.
        /// </summary>
        static int AdminAccount() { Site.UseSiteDatabase(); return new EmployeeBL().getByUserName("admin").AccountId.Value; }

        /// <summary>
        /// Every shop gets account code "A" plus the account, the same city and a from-date of
        /// 2025-01-01; isDelete 1 makes it a stopped shop, not a removed one.
        /// </summary>
        static int Add(int account, string code, int isDelete = 0, string region = "R", int dealer = 1)
        {
            return OutletBL.InsertTem(0, account, "A" + account, code, "Shop " + code, null, null, "Hà Nội", region, dealer, null, null, 0, isDelete, null, null, new DateTime(2025, 1, 1), null);
        }

        /// <summary>
        /// Created under the admin's account so the admin's Outlets page lists it.
        /// </summary>
        static int NewShop(string code) { return Add(AdminAccount(), code); }

        /// <summary>Signs in as admin and filters the shops by the code.</summary>
        static Site Open(string code)
        {
            var site = Site.Open("/Pages/Outlets.aspx");
            // Filtering by a unique code leaves one row, which the "|0" row-index commands
            // elsewhere rely on.
            site.Post(D("ShopCode", code), Panel, "filter");
            return site;
        }

        [Fact]
        public void AddShopAndRefuseADuplicateCode()
        {
            // A unique code keeps reruns on the shared site database from colliding with earlier
            // rows.
            string code = "OA" + Uid();
            var site = Open(code);
            var values = D("ASPxPageControl1$gvOutlet$ec1$eShopCode", code, "ASPxPageControl1$gvOutlet$ec2$ed", "Shop " + code, "ASPxPageControl1$gvOutlet$ec4$cbRegion", "Miền Bắc",
                "ASPxPageControl1$gvOutlet$ec5$cbCitedit", "Hà Nội", "ASPxPageControl1$gvOutlet$ec8$eLat", "21.5", "ASPxPageControl1$gvOutlet$ec11$cbStatus", "0", "ASPxPageControl1$gvOutlet$ec13$fDate", "2025-03-01");
            // ADDNEW opens the new-row editor; the values are only saved by the UPDATE that
            // follows.
            site.Post(D(), Grid, "ADDNEW");
            site.Post(values, Grid, "UPDATE");
            // Status 0 saves the active status name, and latitude and city come back as typed.
            Assert.Equal("Đang hoạt động", Scalar("SELECT StatusName FROM Outlet WHERE ShopCode = @p0 AND Latitude = 21.5 AND City = 'Hà Nội'", code));
            Assert.Contains("data-key=\"" + Scalar("SELECT ShopId FROM Outlet WHERE ShopCode = @p0", code) + "\"", site.Html);

            // Same values again: refused with the duplicate-code alert, and the count stays at 1.
            site.Post(D(), Grid, "ADDNEW");
            site.Post(values, Grid, "UPDATE");
            Assert.Equal("Mã CH đã tồn tại, bạn hãy nhập lại.", site.Message("cpShopAlert"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM Outlet WHERE ShopCode = @p0", code));
        }

        [Fact]
        public void FilterEditAndDeleteShop()
        {
            string code = "OE" + Uid();
            int id = NewShop(code);
            var site = Open(code);
            Assert.Single(Regex.Matches(site.Html, "class=\"dxgvDataRow\""));
            site.Post(D(), Grid, "STARTEDIT|0");
            // Status 1 sets IsDelete to 1 and switches the status name.
            site.Post(D("ASPxPageControl1$gvOutlet$ec7$eAddress", "99 Tràng Tiền", "ASPxPageControl1$gvOutlet$ec11$cbStatus", "1", "ASPxPageControl1$gvOutlet$ec14$tDate", "2025-06-30"), Grid, "UPDATE");
            Assert.Equal("99 Tràng Tiền|1|Ngưng hoạt động", Scalar("SELECT Address || '|' || IsDelete || '|' || StatusName FROM Outlet WHERE ShopId = @p0", id));

            // Delete sets the Deleted flag and keeps the row, which then drops out of the grid.
            site.Post(D(), Grid, "DELETE|0");
            Assert.Equal(1L, Scalar("SELECT Deleted FROM Outlet WHERE ShopId = @p0", id));
            Assert.Contains("dxgvEmptyDataRow", site.Html);
        }

        [Fact]
        public void AssignAndRemovePCs()
        {
            string code = "OP" + Uid();
            int shop = NewShop(code);
            // The PC must belong to the admin's account to be offered in the chooser.
            int pc = new EmployeeBL().Insert(new Employee { EmployeeCode = "P" + code, EmployeeName = "PC " + code, Position = "PC", AccountId = AdminAccount() });
            var site = Open(code);
            site.Post(D(), Grid, "STARTEDIT|0");
            site.Post(D(), Pcs, "ADDNEW");
            Assert.Contains("<option value=\"" + pc + "\">P" + code + "</option>", site.Html);
            // Each chosen item carries the employee id, a tab, the shown code, then ";;" and the
            // active date saved with the assignment.
            site.Post(D("ASPxPageControl1$gvOutlet$ef$gvEmployee$ef$lbChoosen$items", pc + "\tP" + code + ";;2025-02-01"), Pcs, "UPDATE");
            Assert.Equal("2025-02-01", Scalar("SELECT date(ActiveDate) FROM EmployeeByShop WHERE ShopId = @p0 AND EmployeeId = @p1", shop, pc));
            Assert.Contains("PC " + code, site.Html);

            // Unlike a shop, removing a PC deletes the EmployeeByShop row itself.
            site.Post(D(), Pcs, "DELETE|0");
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM EmployeeByShop WHERE ShopId = @p0", shop));
        }

        [Fact]
        public void ImportShopsOfMonthThenExportTheTargetTemplateAndDeleteTheMonth()
        {
            string code = "OM" + Uid();
            int shop = NewShop(code);
            var site = Open(code);
            // Data starts at row 5, so the second row is row 6; an unknown code and a missing code
            // are both reported at its column 2.
            Assert.StartsWith("Vui lòng kiểm tra dòng 6 cột 2", site.Upload("UploadControl", "import.xlsx", Book("Shop", Now.Month, Now.Year, 5, new object[] { 1, code }, new object[] { 2, "NO" + code })));
            Assert.StartsWith("Vui lòng kiểm tra dòng 6 cột 2", site.Upload("UploadControl", "import.xlsx", Book("Shop", Now.Month, Now.Year, 5, new object[] { 1, code }, new object[] { 2 })));
            Assert.Equal("Lưu thành công", site.Upload("UploadControl", "import.xlsx", Book("Shop", Now.Month, Now.Year, 5, new object[] { 1, code })));
            string month = Now.ToString("yyyy-MM");
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM OutletByMonth WHERE ShopId = @p0 AND substr(ActiveDate, 1, 7) = @p1", shop, month));

            // The export link is a file path, hence the backslashes turned into slashes.
            site.Post(D(), "ASPxPageControl1$ImageExcelCallbackPanel", "export");
            string href = Regex.Match(site.Html, "id=\"ASPxPageControl1_hplexcel\" href=\"([^\"]+)\"").Groups[1].Value.Replace('\\', '/');
            site.Get(href);
            var ws = site.Excel().Workbook.Worksheets[1];
            // Exported shop rows start at row 4, with the code in column 2.
            Assert.Contains(Enumerable.Range(4, ws.Dimension.End.Row), r => Convert.ToString(ws.Cells[r, 2].Value) == code);

            // The download navigated away, so the page is loaded again before the next callback.
            site.Get("/Pages/Outlets.aspx");
            // Without a cbDelete choice nothing is deleted; 1 clears the month's shops, 2 its
            // product targets.
            site.Post(D("cbMonthDelete", month), Panel, "delete");
            Assert.Equal("Chọn Shop/SaleOut", site.Message("cpAlert"));
            site.Post(D("cbMonthDelete", month, "cbDelete", "1"), Panel, "delete");
            Assert.Equal("Xóa thành công", site.Message("cpAlert"));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM OutletByMonth WHERE ShopId = @p0", shop));
        }

        [Fact]
        public void ImportProductTargetsFilterTheMonthInBothPivotsAndDeleteIt()
        {
            string code = "OT" + Uid(), product = "Cat" + code;
            NewShop(code);
            new ProductsBL().Insert(new Products { Product = product, Model = "M" + code, RangeSellout = "R" + code });
            var site = Open(code);
            // The amount may carry thousands separators; the amount pivot shows it as 1500000.
            object[] good = { 1, code, "", product, "R" + code, 7, "1,500,000" };
            // Column 4 is the product; an unknown one refuses the file.
            Assert.StartsWith("Vui lòng kiểm tra dòng 6 cột 4", site.Upload("ASPxUploadControl1", "import.xlsx", Book("Product", Now.Month, Now.Year, 5, good, new object[] { 2, code, "", "NO" + code, "R" + code, 1, "1" })));
            // A row without an amount still imports.
            Assert.Equal("Import thành công", site.Upload("ASPxUploadControl1", "import.xlsx", Book("Product", Now.Month, Now.Year, 5, good, new object[] { 2, code, "", product, "R" + code, 3 })));

            site.Post(D("ShopCode", code, "cbMonth", Now.ToString("yyyy-MM")), Panel, "filter");
            Assert.Matches("<td>" + code + "</td>.*<td>7</td>", Table(site, "ASPxPageControl1_gvtargetshop"));
            Assert.Matches("<td>" + code + "</td>.*<td>1500000</td>", Table(site, "ASPxPageControl1_gvtargetshopAmt"));

            site.Post(D("cbMonthDelete", Now.ToString("yyyy-MM"), "cbDelete", "2"), Panel, "delete");
            Assert.Equal("Xóa thành công", site.Message("cpAlert"));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM ProductTarget t JOIN Outlet o ON o.ShopId = t.ShopId WHERE o.ShopCode = @p0", code));
        }

        [Fact]
        public void ImportShopMasterAndDealerActivity()
        {
            string code = "OS" + Uid(), fresh = "ON" + Uid();
            int shop = NewShop(code);
            var site = Open(code);
            // This row updates the existing shop: new city and region, an end date of 2025-05-31,
            // and the shop comes back stopped.
            object[] update = { "Miền Nam", 1, "", "Cần Thơ", "Ninh Kiều", code, "N" + code, "", "", "", 0, "", "2025-05-31" };
            // This row adds a new shop that comes back active.
            object[] add = { "Miền Bắc", 1, "", "Hà Nội", "", fresh, "N" + fresh, "", 21.0, 105.8, 1, "2025-05-01" };
            // The added row lands on row 12; cut to eleven values, its twelfth cell is empty and
            // the file is refused.
            Assert.StartsWith("Vui lòng kiểm tra dòng 12 cột 12", site.Upload("ASPxUploadControl2", "import.xlsx", Book("Outlet", Now.Month, Now.Year, 11, update, add.Take(11).ToArray())));
            // Updated and added shops are counted together: 2.
            Assert.Equal("Import thành công 2 Shop", site.Upload("ASPxUploadControl2", "import.xlsx", Book("Outlet", Now.Month, Now.Year, 11, update, add)));
            Assert.Equal("Cần Thơ|1|Ngừng hoạt động|2025-05-31", Scalar("SELECT City || '|' || IsDelete || '|' || StatusName || '|' || date(ToDate) FROM Outlet WHERE ShopId = @p0", shop));
            Assert.Equal("Đang hoạt động", Scalar("SELECT StatusName FROM Outlet WHERE ShopCode = @p0 AND Region = 'Miền Bắc'", fresh));

            // The dealer-activity refusal names the unknown code in the message.
            Assert.StartsWith("Vui lòng kiểm tra dòng 6 cột 2. Shop Code NO" + code + " không tồn tại", site.Upload("UploadDealer", "import.xlsx", Book("Import", Now.Month, Now.Year, 5, new object[] { 1, code }, new object[] { 2, "NO" + code })));
            Assert.Equal("Import thành công", site.Upload("UploadDealer", "import.xlsx", Book("Import", Now.Month, Now.Year, 5, new object[] { 1, code })));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM OutletActivity WHERE ShopId = @p0 AND substr(ActiveDate, 1, 7) = @p1", shop, Now.ToString("yyyy-MM")));
        }

        // ---- rules, on a fresh database ----

        [Fact]
        public void ShopCodeIsUniqueAmongListedShopsAndTheFiltersCombine()
        {
            // The rules below run on an empty database, so counts and single results hold exactly.
            LogicTierBaseTests.FreshDatabase();
            // SH01: account 1, region North, dealer 5, listed. SH02: account 2, South, dealer 6,
            // IsDelete 1.
            int a = Add(1, "SH01", 0, "North", 5);
            Add(2, "SH02", 1, "South", 6);
            var bl = new OutletBL();
            // The code check ignores case and trailing spaces: "sh01 " still finds SH01.
            Assert.NotNull(bl.checkExists("ShopCode", "sh01 ", null));
            // Passing the shop's own id leaves it out, so saving an edit keeps its code.
            Assert.Null(bl.checkExists("ShopCode", "SH01", a));
            // An empty code never counts as taken.
            Assert.Null(bl.checkExists("ShopCode", "", null));
            // "h0" matches inside the code and "p SH02" inside the name "Shop SH02"; the last
            // argument picks IsDelete 1.
            Assert.Equal("SH02", bl.getOutletWithReference(null, null, null, "h0", "p SH02", 1).Single().ShopCode);
            Assert.Equal("SH01", bl.getOutletWithReference(1, 5, "North", null, null, 0).Single().ShopCode);
            // Null arguments leave their columns unchanged: only the name changes, and city and
            // region stay.
            OutletBL.UpdateTem(a, null, "Alpha", null, null, null, null, null, null, null, 0, null, null, null, null, null);
            Assert.Equal("Alpha|Hà Nội|North", string.Join("|", bl.getFull().Where(o => o.ShopId == a).Select(o => o.ShopName + "|" + o.City + "|" + o.Region)));
            bl.Delete(a);
            // A removed shop frees its code.
            Assert.Null(bl.checkExists("ShopCode", "SH01", null));
            // The default listing drops the removed SH01 but keeps SH02 even though its IsDelete
            // is 1.
            Assert.Equal(new[] { "SH02" }, bl.getOutletWithReference().Select(o => o.ShopCode));
        }

        [Fact]
        public void MonthDataIsDeletedPerAccountAndMonth()
        {
            LogicTierBaseTests.FreshDatabase();
            foreach (int s in new[] { Add(1, "SH01"), Add(2, "SH02") })
                foreach (string d in new[] { "2025-03-01", "2025-04-01" })
                {
                    SqlHelper.Execute("INSERT INTO OutletByMonth (ShopId, ActiveDate) VALUES (@p0, @p1)", s, d);
                    SqlHelper.Execute("INSERT INTO ProductTarget (ActiveDate, ShopId, ProductId, ProductName, RangeSellout, TargetQty, TargetAmt) VALUES (@p1, @p0, 1, 'TV', 'R1', 3, 100)", s, d);
                }
            // Account 1, March 2025 only: one row out of four goes, and the other account's March
            // and both Aprils stay.
            Assert.Equal(1, new OutletBL().DeleteTargetMonth(1, 3, 2025));
            Assert.Equal(1, new TargetForOutletBL().DeleteProduct(1, 3, 2025));
            Assert.Equal(3L, SqlHelper.Scalar("SELECT COUNT(*) FROM OutletByMonth"));
            Assert.Equal(new[] { "SH01", "SH02" }, new TargetForOutletBL().getList(null, null, 4, 2025).Select(t => t.ShopCode));
            // Account 1 with code prefix "SH0" narrows April's amounts to SH01's single 100.
            Assert.Equal(100m, new TargetForOutletBL().getListAmt(1, "SH0", 4, 2025).Single().targetamount);
            Assert.Equal("SH02", new TargetForOutletBL().getList(null, null, 3, 2025).Single().ShopCode);
        }

        [Fact]
        public void TargetExportListsTheMonthsShopsOrElseAllActiveOnes()
        {
            LogicTierBaseTests.FreshDatabase();
            int a = Add(1, "SH01");
            Add(1, "SH02");
            Add(1, "SH03", 1);
            // With no OutletByMonth row for May, the export lists account 1's active shops; SH03
            // (IsDelete 1) is left out.
            var ds = new OutletBL().Target_Export(2025, 5, 1);
            Assert.Equal(new object[] { "SH01", "SH02" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["ShopCode"]));
            SqlHelper.Execute("INSERT INTO OutletByMonth (ShopId, ActiveDate) VALUES (@p0, '2025-05-01')", a);
            // Once the month has rows, only those shops are listed: one.
            ds = new OutletBL().Target_Export(2025, 5, 1);
            Assert.Equal(1, ds.Tables[0].Rows.Count);
            Assert.Equal(9, ds.Tables[1].Columns.Count);
        }
    }
}
