using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using OfficeOpenXml;
using Xunit;
using static Tests.Site;

namespace Tests
{
    /// <summary>Employees.aspx on the started site (signed in as admin), then the rules its jobs rest on.</summary>
    public class EmployeesPageTests
    {
        const string Grid = "gvEmployee", E = "gvEmployee$", Panel = "ASPxCallbackPanel1", Act = E + "ef$ASPxPageControl1$gvActivity", Shop = E + "ef$ASPxPageControl1$gvEmpShop";

        /// <summary>
        /// Posts an empty form, for callbacks that need no field.
        /// </summary>
        static void Do(Site site, string target, string argument) => site.Post(D(), target, argument);

        static int NewEmployee(string code)
        {
            // The rows are written to the site's database, so the page sees them.
            Site.UseSiteDatabase(); // on the site's database
            return new EmployeeBL().Insert(new Employee { EmployeeCode = code, EmployeeName = "NV " + code, Position = "PC", ParentId = 1, AccountId = 1, IdNumber = "ID" + code, Sex = false });
        }

        static Site Open(string code)
        {
            var site = Site.Open("/Pages/Employees.aspx");
            // Filters by code, so the grid lists only this test's employee.
            site.Post(D("fEmployeeCode", code), Panel, "filter");
            return site;
        }

        /// <summary>
        /// A row that is not shown gives an empty index.
        /// </summary>
        static string Row(Site site, int id) => Regex.Match(site.Html, "data-visible-index=\"(\\d+)\" data-key=\"" + id + "\"").Groups[1].Value;

        static string Options(Site site, string name) =>
            Regex.Match(site.Html, "<select name=\"" + Regex.Escape(name) + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;

        static ExcelWorksheet Sheet(Site site) =>
            site.Excel().Workbook.Worksheets[1];

        [Fact]
        public void FilterAddAndDuplicateCodeOrIdNumber()
        {
            string u = Uid();
            NewEmployee("F" + u); NewEmployee("G" + u);
            using (var site = Open("F" + u))
            {
                // Filtering on F leaves G out.
                Assert.Single(Regex.Matches(site.Html, "class=\"dxgvDataRow\""));
                var form = D(E + "ec2$eEmployeeCode", "A" + u, E + "ec3$ed", "Người " + u, E + "ec4$ePosition", "PC",
                    E + "ec5$cmbParentName", "1", E + "ec7$pIdNumber", "N" + u, E + "ec8$radioButtonList", "True", E + "ec13$eShitfType", "2");
                Do(site, Grid, "ADDNEW");
                site.Post(form, Grid, "UPDATE");
                Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM Employee WHERE EmployeeCode = @p0 AND Sex = 1 AND ShiftType = '2' AND ParentId = 1", "A" + u));
                Do(site, Grid, "ADDNEW");
                // The same code with a new IdNumber is rejected as a duplicate code.
                form[E + "ec7$pIdNumber"] = "M" + u;
                site.Post(form, Grid, "UPDATE");
                Assert.Equal("Mã Nhân viên đã có, bạn hãy nhập lại.", site.Message("cpempAlert"));
                form[E + "ec2$eEmployeeCode"] = "B" + u; form[E + "ec7$pIdNumber"] = "ID" + "G" + u;
                site.Post(form, Grid, "UPDATE");
                Assert.Equal("CMND đã tồn tại, bạn hãy nhập lại.", site.Message("cpempAlert"));
                Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM Employee WHERE EmployeeCode = @p0 OR IdNumber = @p1", "B" + u, "M" + u));
            }
        }

        [Fact]
        public void EditThenDelete()
        {
            string u = Uid(); int id = NewEmployee("E" + u);
            using (var site = Open("E" + u))
            {
                Do(site, Grid, "STARTEDIT|" + Row(site, id));
                site.Post(D(E + "ec3$ed", "Đã sửa", E + "ec4$ePosition", "PC", E + "ec13$eShitfType", "3"), Grid, "UPDATE");
                // IdNumber is kept even though the edit form does not post it.
                Assert.Equal("Đã sửa|3|ID" + "E" + u, Scalar("SELECT EmployeeName || '|' || ShiftType || '|' || IdNumber FROM Employee WHERE EmployeeId = @p0", id));
                Do(site, Grid, "DELETE|" + Row(site, id));
                // Delete only sets Deleted; the row stays.
                Assert.Equal(1L, Scalar("SELECT Deleted FROM Employee WHERE EmployeeId = @p0", id));
            }
        }

        [Fact]
        public void CreateAndUpdateSignInAccount()
        {
            string u = Uid(), user = "u" + u.ToLower(); int id = NewEmployee("U" + u);
            using (var site = Open("U" + u))
            {
                Do(site, Grid, "STARTEDIT|" + Row(site, id));
                // With no user name or password the account is not created.
                Do(site, Panel, "CreateUser");
                Assert.Equal("Có lỗi xảy ra, hãy kiểm tra lại.", site.Message("cpAlert"));
                site.Post(D(E + "ef$ASPxPageControl1$eUserName", user, E + "ef$ASPxPageControl1$ePassword", "pw-1"), Panel, "CreateUser");
                Assert.Equal("Tạo tài khoản thành công.", site.Message("cpAlert"));
                using (var other = new Site()) other.SignIn(user, "pw-1");
                // The same user name again updates the password instead of adding an account.
                site.Post(D(E + "ef$ASPxPageControl1$eUserName", user, E + "ef$ASPxPageControl1$ePassword", "pw-2"), Panel, "CreateUser");
                Assert.Equal("Cập nhật Tài khoản thành công.", site.Message("cpAlert"));
                using (var other = new Site()) other.SignIn(user, "pw-2");
            }
        }

        [Fact]
        public void ActivitiesAndShopsKeepTheHireDateRule()
        {
            string u = Uid(); int id = NewEmployee("H" + u);
            long shop = SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, IsDelete, City) VALUES (@p0, @p0, 1, 0, 'X')", "S" + u);
            long cat = SqlHelper.Insert("INSERT INTO ProductMaster (Product) VALUES (@p0)", "C" + u);
            // The active date 2024-03-01 falls after the hire date 2024-02-01.
            var assign = D(Shop + "$ec1$cbCat", cat.ToString(), Shop + "$ec2$eActiveDate", "2024-03-01", Shop + "$ec3$eShopList", shop.ToString());
            using (var site = Open("H" + u))
            {
                Do(site, Grid, "STARTEDIT|" + Row(site, id));
                Action add = () => { Do(site, Shop, "ADDNEW"); site.Post(assign, Shop, "UPDATE"); };
                add();
                // A shop cannot be assigned before the employee has a hire date.
                Assert.StartsWith("Bạn chưa chọn Ngày vào làm", site.Message("cpEmpShop"));
                Do(site, Act, "ADDNEW");
                site.Post(D(Act + "$ec1$eActivityType", "HireDate", Act + "$ec2$ed", "2024-02-01"), Act, "UPDATE");
                add();
                Assert.Null(site.Message("cpEmpShop"));
                add();
                // The same shop and category twice is rejected; only one row exists.
                Assert.Equal("Dữ liệu đã tồn tại, bạn hãy chọn lại.", site.Message("cpEmpShop"));
                Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM EmployeeByShop WHERE EmployeeId = @p0", id));
                Do(site, Shop, "DELETE|0");
                Do(site, Act, "DELETE|0");
                // Deleting from these two grids removes the rows themselves.
                Assert.Equal(0L, Scalar("SELECT (SELECT COUNT(*) FROM EmployeeByShop WHERE EmployeeId = @p0) + (SELECT COUNT(*) FROM EmployeeActivity WHERE EmployeeId = @p0)", id));
            }
        }

        [Fact]
        public void CascadingCombosFill()
        {
            string u = Uid(); int id = NewEmployee("K" + u);
            SqlHelper.Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, IsDelete, City, District) VALUES (@p0, @p0, 1, 0, @p1, @p2)", "S" + u, "City" + u, "Dist" + u);
            using (var site = Open("K" + u))
            {
                Do(site, "fParentId", "Sup");
                Assert.Contains(">Administrator<", Options(site, "fParentId"));
                Do(site, Grid, "STARTEDIT|" + Row(site, id));
                // "init;PC" preselects parent 1, the ParentId NewEmployee gives.
                Do(site, E + "ec5$cmbParentName", "init;PC");
                Assert.Contains("value=\"1\" selected=\"selected\"", Options(site, E + "ec5$cmbParentName"));
                Do(site, E + "ec12$eDistrict", "City" + u);
                Assert.Contains("Dist" + u, Options(site, E + "ec12$eDistrict"));
                Do(site, Shop, "ADDNEW");
                // Only this test's shop is in that city.
                Do(site, Shop + "$ec3$eShopList", "null;City" + u);
                Assert.Single(Regex.Matches(Options(site, Shop + "$ec3$eShopList"), "value=\"\\d+\""));
            }
        }

        [Fact]
        public void ExportGridXlsxHoldsTheRows()
        {
            string u = Uid(); NewEmployee("X" + u);
            using (var site = Open("X" + u))
            {
                Do(site, "ToolbarExport1", "Xlsx");
                ExcelWorksheet ws = Sheet(site);
                // A header row plus the one filtered employee.
                Assert.Equal(2, ws.Dimension.End.Row);
                Assert.Equal("Mã NV", ws.Cells[1, 1].Text);
                Assert.Equal("X" + u, ws.Cells[2, 1].Text);
                int sex = 1;
                while (ws.Cells[1, sex].Text != "Giới tính") sex++;
                // Sex false is exported as "Nữ".
                Assert.Equal("Nữ", ws.Cells[2, sex].Text);
            }
        }

        static byte[] TargetWorkbook(string code, string range, decimal amount)
        {
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("Target");
                // The range header is lower-cased so the import must match ranges regardless of
                // case. Column 4 names no range and row 5 no employee; both must be skipped.
                ws.Cells[3, 1].Value = "Mã NV"; ws.Cells[3, 3].Value = range.ToLower(); ws.Cells[3, 4].Value = "NoSuchRange";
                ws.Cells[4, 1].Value = code; ws.Cells[4, 3].Value = amount; ws.Cells[4, 4].Value = 5;
                ws.Cells[5, 1].Value = "NOBODY"; ws.Cells[5, 3].Value = 9;
                return package.GetAsByteArray();
            }
        }

        [Fact]
        public void ImportIncentiveTargetsNeedsAMonthThenShowsAndExportsThePivot()
        {
            string u = Uid(); int id = NewEmployee("T" + u);
            SqlHelper.Insert("INSERT INTO Products (Product, Model, Range, Deleted, IsNew) VALUES ('TV', @p0, @p1, 0, 0)", "M" + u, "R" + u);
            using (var site = Open("T" + u))
            {
                Action<decimal, string> import = (amount, month) =>
                    site.PostFile("UploadControl", "target.xlsx", TargetWorkbook("T" + u, "R" + u, amount), D("txtmonthtargetDate", month));
                import(1500, "");
                Assert.Equal("Bạn chưa chọn Tháng.", site.Message("CallbackData"));
                import(1500, "2025-03");
                Assert.Equal("Lưu thành công.", site.Message("CallbackData"));
                import(2000, "2025-03");
                Assert.Equal("2025-03|R" + u + "|2000|1", Scalar(@"SELECT ActiveDate || '|' || Range || '|' || targetamount || '|' || COUNT(*)
                    FROM TargetForincentive WHERE EmployeeId = @p0", id));
                site.Post(D("txtmonthtargetDate", "2025-03"), Panel, "filter");
                string pivot = Regex.Match(site.Html, "class=\"dxpgTable\".*?</table>", RegexOptions.Singleline).Value;
                Assert.Contains("T" + u, pivot);
                Assert.Contains(">2000<", pivot);
                Do(site, "ToolbarExport2", "Xlsx");
                ExcelWorksheet ws = Sheet(site);
                Assert.Equal("T" + u, ws.Cells[2, 1].Text);
                Assert.Equal("2000", ws.Cells[2, 3].Text);
            }
        }

        // ---- rules (fresh database) ----

        [Fact]
        public void CheckExistsSkipsTheEmployeeItselfBlanksAndDeleted()
        {
            LogicTierBaseTests.FreshDatabase();
            var bl = new EmployeeBL();
            int id = bl.Insert(new Employee { EmployeeCode = "NV1", EmployeeName = "A", IdNumber = "123" });
            Assert.NotNull(bl.checkExists("EmployeeCode", "nv1", null));
            Assert.NotNull(bl.checkExists("IdNumber", " 123 ", id + 1));
            // An employee's own id is excluded from the duplicate check.
            Assert.Null(bl.checkExists("IdNumber", "123", id));
            Assert.Null(bl.checkExists("IdNumber", "", null));
            bl.Delete(id);
            Assert.Null(bl.checkExists("EmployeeCode", "NV1", null));
            // The next code follows NV1 even though NV1 is deleted.
            Assert.Equal("NV2", bl.getTopCode().EmployeeCode);
        }

        [Fact]
        public void AccountNeedsAPasswordAndBelongsToOneEmployee()
        {
            LogicTierBaseTests.FreshDatabase();
            var bl = new UserBL();
            int a = new EmployeeBL().Insert(new Employee { EmployeeCode = "A" }), b = new EmployeeBL().Insert(new Employee { EmployeeCode = "B" });
            // An account without a password is refused.
            Assert.False(bl.Insert(new User { UserName = "ua", EmployeeId = a }));
            Assert.True(bl.Insert(new User { UserName = "ua", Password = User.HashPassword("x"), EmployeeId = a }));
            // A user name cannot be moved to another employee.
            Assert.False(bl.Update(new User { UserName = "ua", Password = User.HashPassword("y"), EmployeeId = b }));
            Assert.True(bl.Insert(new User { OldUsername = "ua", UserName = "ua2", EmployeeId = a }));
            Assert.Null(bl.Login("ua"));
            // Sign-in matches user names regardless of case.
            Assert.Equal(User.HashPassword("x"), bl.Login("UA2").Password);
            Assert.Equal("ua2", new EmployeeBL().getList(null, "A", null, null, null, null)[0].UserName);
        }

        [Fact]
        public void TargetsMatchTheMonthAndTheFilters()
        {
            LogicTierBaseTests.FreshDatabase();
            int id = new EmployeeBL().Insert(new Employee { EmployeeCode = "P1", Position = "PC", ParentId = 1 });
            SqlHelper.Execute("INSERT INTO TargetForincentive (EmployeeId, ActiveDate, targetamount, Range) VALUES (@p0, '2025-03', 10, 'A'), (@p0, '2025-04', 20, 'A')", id);
            var targets = new TargetForIncentiveBL();
            // A full date selects its month.
            Assert.Equal(20m, targets.getList("2025-04-01", null, null, null, null)[0].targetamount);
            // Without a date both months match; the code and position filters ignore case.
            Assert.Equal(2, targets.getList(null, "p1", "pc", 1, "admin").Count);
            Assert.Empty(targets.getList("2025-03", null, null, 2, null));
        }
    }
}
