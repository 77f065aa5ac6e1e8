using System;
using System.Data;
using System.Linq;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using Xunit;

namespace Tests
{
    /// <summary>The rules the sell-out pages rest on, on a fresh database: a Sup (2) with PCs 3 and 4, outlets 1 (account 1)
    /// and 2 (account 2), models 1 and 2.</summary>
    public class SaleOutControlTests
    {
        static readonly SaleOutBL bl = new SaleOutBL();

        static void Fresh()
        {
            LogicTierBaseTests.FreshDatabase();
            // Employee 3 is assigned to outlet 1 from 2020-01-10 and employee 4 to outlet 2 from
            // 2020-01-01. The date boundary is tested further down.
            SqlHelper.Execute(@"INSERT INTO Account (AccountId, AccountName) VALUES (2, 'B');
                INSERT INTO Employee (EmployeeId, EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId) VALUES
                    (2, 'S1', 'Sup', 'Sup', 1, 'sup', 1), (3, 'P1', 'Pc one', 'PC', 2, 'pc1', 1), (4, 'P2', 'Pc two', 'PC', 2, 'pc2', 1);
                INSERT INTO ObjectData (ObjectId, ObjectName, AccountId) VALUES (7, 'Dealer', 1);
                INSERT INTO Outlet (ShopId, ShopCode, ShopName, AccountId, ObjectId, Region, City) VALUES
                    (1, 'SH1', 'One', 1, 7, 'Miền Bắc', 'Hà Nội'), (2, 'SH2', 'Two', 2, NULL, 'Miền Nam', 'Cần Thơ');
                INSERT INTO EmployeeByShop (EmployeeId, ShopId, ActiveDate) VALUES (3, 1, '2020-01-10'), (4, 2, '2020-01-01');
                INSERT INTO Products (ProductId, Product, Model, Range) VALUES (1, 'TV', 'A1', 'R1'), (2, 'TV', 'B2', 'R2');");
        }

        static long Add(int pc, int shop, int model, string date, int qty = 1, decimal price = 10, string phone = null, int block = 0)
        {
            return bl.Insert(new SaleOut { EmployeeId = pc, ShopId = shop, ProductId = model, SaleDate = date, Quantity = qty, Price = price,
                CusPhone = phone, BlockStatus = block });
        }

        /// <summary>
        /// A level of 3 lists every level, and a duplicate flag of -1 applies no duplicate filter.
        /// </summary>
        static SaleOut[] List(int? block = 3, int? duplicate = -1, bool month = false, string userName = null)
        {
            return bl.getSaleOut(null, null, null, null, null, null, null, null, null, null, null, null, null, block, userName, duplicate, month).ToArray();
        }

        [Fact]
        public void ConfirmRaisesASaleToTheLevelAndEachLevelListsTheRowsUpToIt()
        {
            Fresh();
            long pc = Add(3, 1, 1, "2030-01-10", block: -1), sup = Add(3, 1, 1, "2030-01-10", block: 0);
            // Level 0 lists rows at -1 and 0, newest first.
            Assert.Equal(new[] { sup, pc }, List(0).Select(s => s.SaleId.Value));
            // Confirm only raises a sale's level. Repeating the same level, going lower, or
            // passing null all return false.
            Assert.True(bl.Confirm(sup, 1));
            Assert.False(bl.Confirm(sup, 1));
            Assert.False(bl.Confirm(sup, 0));
            Assert.False(bl.Confirm(pc, null));
            Assert.Equal(new[] { pc }, List(0).Select(s => s.SaleId.Value));
            Assert.Equal(new[] { sup, pc }, List(1).Select(s => s.SaleId.Value));
            // A sale can jump from -1 straight to 3.
            Assert.True(bl.Confirm(pc, 3));
            Assert.Equal(3, bl.getById(pc).BlockStatus);
            bl.Delete(sup);
            // A deleted sale cannot be confirmed and drops out of the lists.
            Assert.False(bl.Confirm(sup, 3));
            Assert.Equal(new[] { pc }, List().Select(s => s.SaleId.Value));
            // The sup sees the sale of its PC 3. PC 4 and an unknown user see none.
            Assert.Equal(new[] { 1, 0, 0 }, new[] { "sup", "pc2", "nobody" }.Select(u => List(userName: u).Length));
        }

        [Fact]
        public void DuplicateIsTheSameModelAndPhoneOnTheDayOrInTheMonth()
        {
            Fresh();
            // a and b share model, phone and day across different PCs and outlets. c repeats them
            // on another January day. d has another model, e an empty phone, and f falls in
            // another month.
            long a = Add(3, 1, 1, "2030-01-10", phone: "09"), b = Add(4, 2, 1, "2030-01-10", phone: "09"), c = Add(3, 1, 1, "2030-01-20", phone: "09"),
                d = Add(3, 1, 2, "2030-01-10", phone: "09"), e = Add(3, 1, 1, "2030-01-10", phone: ""), f = Add(3, 1, 1, "2030-02-10", phone: "09");
            Func<bool, int?, long[]> ids = (month, dup) => List(duplicate: dup, month: month).Select(s => s.SaleId.Value).OrderBy(i => i).ToArray();
            Assert.Equal(new[] { a, b }, ids(false, 1));
            // An empty phone never makes a duplicate, even with the same model and day as a.
            Assert.Equal(new[] { c, d, e, f }, ids(false, 0));
            Assert.Equal(new[] { a, b, c }, ids(true, 1));
            // A duplicate flag of -1 or null returns all six rows.
            Assert.Equal(6, ids(true, -1).Length);
            Assert.Equal(6, ids(false, null).Length);
            bl.Delete(b);
            // Once b is deleted, a has no partner left, so deleted rows do not count toward
            // duplicates.
            Assert.Empty(ids(false, 1));
        }

        [Fact]
        public void FiltersOfTheControlListAndTheDeleteOfAnAccountsMonth()
        {
            Fresh();
            // Sale two carries a time but still falls inside a range ending 2030-01-31.
            long one = Add(3, 1, 1, "2030-01-10"), two = Add(4, 2, 2, "2030-01-31 08:00:00"), other = Add(3, 1, 1, "2030-02-01");
            Func<SaleOut[], long[]> ids = l => l.Select(s => s.SaleId.Value).OrderBy(i => i).ToArray();
            Assert.Equal(new[] { one, two }, ids(bl.getSaleOut(null, null, null, null, "2030-01-01", "2030-01-31", 2, null, null, "TV", null, null, null, 3, "sup", -1, false).ToArray()));
            Assert.Equal(new[] { one }, ids(bl.getSaleOut("Miền Bắc", 7, 1, "Hà Nội", "2030-01-01", "2030-01-31", null, 3, 1, null, "R1", null, null, 3, null, null, null).ToArray()));
            Assert.Empty(bl.getSaleOut(null, null, null, null, null, null, null, null, null, null, "R9", null, null, 3, null, null, null));
            var sale = bl.getById(two);
            // The date comes back without its time, and TotalValue is 1 × 10.
            Assert.Equal("2030-01-31|Two|P2|Pc one|B2|10", string.Join("|", sale.SaleDate, sale.ShopName, sale.EmployeeCode,
                bl.getById(one).EmployeeName, sale.Model, sale.TotalValue));
            // This deletes January of account 1, which only covers sale one at outlet 1. The
            // result is the number of rows deleted.
            Assert.Equal(1, bl.DeleteMonthly(1, 1, 2030));
            Assert.Equal(new[] { two, other }, ids(List()));
            // A null account deletes the remaining January rows of every account.
            Assert.Equal(1, bl.DeleteMonthly(null, 1, 2030));
            Assert.Equal(new[] { other }, ids(List()));
        }

        /// <summary>Imported rows of user 2 (Model, ShopCode, EmployeeCode, SaleDate, Color, Quantity, Price), written by the Sup (BlockStatus 0).</summary>
        static void Staging(params object[][] rows)
        {
            foreach (var r in rows)
                SqlHelper.Execute(@"INSERT INTO SaleOutTemp (Model, ShopCode, EmployeeCode, SaleDate, Color, Quantity, Price, CusName, CusPhone, CussAdd,
                    BlockStatus, Deleted, UserId) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 'An', '09', 'HN', 0, 0, 2)", r);
        }

        [Fact]
        public void ImportedRowsGetAStatusAndOnlyTheGoodOnesAreConfirmed()
        {
            Fresh();
            // The first row passes even though the model and outlet codes differ in case and
            // spacing. A dd/MM/yyyy date is rejected.
            Staging(new object[] { " a1 ", "sh1", "P1", "2030-01-10", "Đen", 2, 7.5 },
                new object[] { "ZZ", "SH1", "P1", "2030-01-10", "", 1, 1 },
                new object[] { "A1", "SH9", "P1", "2030-01-10", "", 1, 1 },
                new object[] { "A1", "SH1", "P9", "2030-01-10", "", 1, 1 },
                new object[] { "A1", "SH1", "P1", "10/01/2030", "", 1, 1 });
            var rows = bl.getTemList(2);
            Assert.Equal(new[] { "OK", "Error: Model không tồn tại", "Error: Shop Code không tồn tại", "Error: Mã nhân viên không tồn tại",
                "Error: Ngày không đúng định dạng" }, rows.Select(r => r.SaleStatus));
            // Staged rows belong to the user who wrote them.
            Assert.Empty(bl.getTemList(3));
            // Confirm fails when the chosen rows are all errors, or when the list is empty.
            Assert.False(bl.temSaleOutConfirm(string.Join(",", rows.Skip(1).Select(r => r.SaleId))));
            Assert.False(bl.temSaleOutConfirm(""));
            // Mixing good and bad rows succeeds, but only the OK row becomes a sale.
            Assert.True(bl.temSaleOutConfirm(string.Join(",", rows.Select(r => r.SaleId))));
            var sale = List().Single();
            // TotalValue is 2 × 7.5 = 15. The staged BlockStatus of 0 is kept.
            Assert.Equal("1|1|3|2030-01-10|Đen|2|7.5|15|0", string.Join("|", sale.ProductId, sale.ShopId, sale.EmployeeId, sale.SaleDate, sale.Color,
                sale.Quantity, sale.Price, sale.TotalValue, sale.BlockStatus));
            // The confirmed row leaves the staging list, so 5 becomes 4.
            Assert.Equal(4, bl.getTemList(2).Count);
            bl.temSaleoutDelete(rows[1].SaleId.Value);
            Assert.Equal(3, bl.getTemList(2).Count);
        }

        [Fact]
        public void ReportsOfAPcByRangeDayAndMonthAgainstTarget()
        {
            Fresh();
            Add(3, 1, 1, "2030-01-02", 2, 10);
            Add(3, 1, 2, "2030-01-01", 1, 5);
            Add(3, 1, 1, "2030-01-02", 1, 20);
            Add(3, 1, 1, "2030-02-01", 9, 9);
            Add(4, 2, 1, "2030-01-05", 1, 100);
            bl.Delete(Add(3, 1, 1, "2030-01-03", 1, 1000));
            var report = bl.PCReport(3, null, null, "2030-01-01", "2030-01-31");
            // Only employee 3's live January sales appear, ordered by date. The deleted sale of
            // 1000, the February sale and PC 4's sale are all left out.
            Assert.Equal(new[] { "1|One|2030-01-01|B2|1|5|5", "2|One|2030-01-02|A1|2|10|20", "3|One|2030-01-02|A1|1|20|20" },
                report.Select(r => string.Join("|", r.RowNum, r.ShopName, r.SaleDate, r.Model, r.Quantity, r.Price, r.TotalValue)));
            Assert.Single(bl.PCReport(3, null, 2, null, "2030-01-31"));
            Assert.Empty(bl.PCReport(3, 2, null, null, null));
            // Per day: Jan 1 is 1 unit worth 5; Jan 2 is 2 + 1 units worth 2 × 10 + 20 = 40.
            Assert.Equal(new[] { "2030-01-01|1|5", "2030-01-02|3|40" },
                bl.getDailySale("pc1", 3, 1, 2030).Select(r => string.Join("|", r.SaleDate, r.Quantity, r.TotalValue)));
            // The user name must belong to the employee, and a null month gives nothing.
            Assert.Empty(bl.getDailySale("pc2", 3, 1, 2030));
            Assert.Empty(bl.getDailySale(null, 3, null, 2030));

            SqlHelper.Execute(@"INSERT INTO TargetForincentive (EmployeeId, ActiveDate, targetamount, Range) VALUES
                (3, '2030-01-01', 100, 'R1'), (3, '2030-01-01', 60, 'R2'), (4, '2030-02-01', 50, 'R1'), (2, '2030-01-01', 10, 'R1')");
            Func<DataTable, string[]> rows = t => t.Rows.Cast<DataRow>().Select(r => string.Join("|", r["EmployeeCode"], r["Outlets"], r["Quantity"],
                r["SellOut"], r["Target"], r["Rate"])).ToArray();
            // P1 in January has 4 units and 20 + 5 + 20 = 45 sell-out against targets 100 + 60 =
            // 160, so the rate is 45 / 160 = 28.125, shown as 28.13. P2 has no January target, so
            // target and rate stay empty. The sup's own target row yields no line.
            Assert.Equal(new[] { "P1|One|4|45|160|28.13", "P2|Two|1|100||" }, rows(bl.getPerformance("sup", null, null, null, null, 1, 2030)));
            // In February, P1 has only the 9 × 9 = 81 sale and no target. P2 has the 50 target, no
            // sales and a rate of 0.
            Assert.Equal(new[] { "P1|One|9|81||", "P2||0|0|50|0" }, rows(bl.getPerformance("admin", null, 2, null, null, 2, 2030)));
            Assert.Equal(new[] { "P1|One|9|81||" }, rows(bl.getPerformance("admin", null, null, 1, null, 2, 2030)));
            Assert.Equal(new[] { "P1|One|4|45|160|28.13" }, rows(bl.getPerformance(null, 3, null, null, 7, 1, 2030)));
            Assert.Empty(rows(bl.getPerformance("pc2", 3, null, null, null, 1, 2030)));
        }

        [Fact]
        public void ListsOfTheFormsAndFilters()
        {
            Fresh();
            var outlets = new OutletBL();
            Assert.Equal(new[] { "One" }, outlets.getByEmployee(3, "2020-01-10").Select(o => o.ShopName));
            // The assignment starts 2020-01-10, so an earlier date finds no outlet.
            Assert.Empty(outlets.getByEmployee(3, "2020-01-09"));
            Assert.Equal(new[] { "One" }, outlets.getByEmployee(new Employee { EmployeeId = 3 }).Select(o => o.ShopName));
            Assert.Equal(new[] { "One", "Two" }, outlets.getOutletByAccount(null, null, null, null, "sup").Select(o => o.ShopName));
            Assert.Equal(new[] { "One" }, outlets.getOutletByAccount(1, null, null, null, "admin").Select(o => o.ShopName));
            Assert.Equal(new[] { "Two" }, outlets.getOutletByAccount(null, "Miền Nam", "Cần Thơ", null, "pc2").Select(o => o.ShopName));
            // Object 7 belongs to outlet One, which PC 4 is not assigned to.
            Assert.Empty(outlets.getOutletByAccount(null, null, null, 7, "pc2"));
            Assert.Equal(new[] { "Cần Thơ", "Hồ Chí Minh" }, new LocationBL().getField("Region", "Miền Nam", "City").Select(l => l.City));
            // A field name that is not a plain column is rejected before any query runs.
            Assert.Throws<ArgumentException>(() => new LocationBL().getField("Region", "x", "City FROM Outlet --"));
            SqlHelper.Execute("INSERT INTO Color (ColorName, ObjType) VALUES ('Xanh', 'TV'), ('Đỏ', 'Phone')");
            // The type matches regardless of case. The expected names follow ordinal order, which
            // puts "Đ" after "X".
            Assert.Equal(new[] { "Bạc", "Trắng", "Xanh", "Đen" }, new ColorBL().getList("tv").Select(c => c.ColorName));
            Assert.Equal(5, new ColorBL().getList(null).Count);
            Assert.Equal(new[] { "P1", "P2", "S1" }, new EmployeeBL().getListAdmin(null, null, null, null, "sup", null).Select(e => e.EmployeeCode));
            Assert.Equal(new[] { "P2" }, new EmployeeBL().getListAdmin(null, null, "PC", null, "pc2", null).Select(e => e.EmployeeCode));
            LogBL.Save(new Log { IPAddress = "1.2.3.4", CreatedOn = new DateTime(2030, 1, 1), LogTypeID = 3, Message = "m", user_name = "u" });
            // CreatedOn is stored as "yyyy-MM-dd HH:mm:ss" text.
            Assert.Equal("1.2.3.4|2030-01-01 00:00:00|3|m|u", SqlHelper.Scalar("SELECT IPAddress || '|' || CreatedOn || '|' || LogTypeID || '|' || Message || '|' || user_name FROM Log"));
        }
    }
}
