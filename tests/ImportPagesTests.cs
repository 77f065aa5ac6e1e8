using System;
using System.IO;
using System.Linq;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>WebForm1 (sell-out import), ImportFile (dealer quantities) and ImageAnswerUploaded on the started site.</summary>
    public class ImportPagesTests
    {
        /// <summary>A sell-out row from column A: C shop, D employee, G date, L model, N quantity, O price, P February-on price.</summary>
        static object[] Sale(string shop, string employee, string date, string model, int quantity)
        {
            // Index is column number minus one, so index 13 is N, the quantity.
            return new object[] { null, null, shop, employee, null, null, date, "Khách", "Địa chỉ", "0909", null, model, "Đen", quantity, 100, 90 };
        }

        [Fact]
        public void SellOutImportSavesTheGoodRowsAndReturnsTheWorkbookWithTheBadOnesMarked()
        {
            string u = Site.Uid();
            // The code is stored upper-case. The second row gives it lower-case and is still
            // imported.
            string employee = SignInTests.CreateUser("PC", "secret1").ToUpper(), shop = "WS" + u, model = "WM" + u;
            new OutletBL().Insert(new Outlet { ShopCode = shop, ShopName = "Shop " + u, AccountId = 1 });
            new ProductsBL().Insert(new Products { Product = "REF", Model = model });
            var blank = Sale(shop, employee, "2019-03-16", model, 0);
            blank[13] = null;
            byte[] book;
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("Sale");
                // Data starts at row 3, leaving rows 1 and 2 as headers.
                ws.Cells[3, 1].LoadFromArrays(new[] {
                    Sale(shop, employee, "2019-03-15", model, 2), Sale(shop, employee.ToLower(), "2019-01-10", model, 1),
                    Sale(shop, employee, "2020-05-01", model, 3), Sale(shop, "NOBODY" + u, "2019-03-15", model, 1),
                    Sale("NOSHOP" + u, employee, "2019-03-15", model, 1), Sale(shop, employee, "2019-03-15", "NOMODEL" + u, 1),
                    Sale(shop, employee, "abc", model, 1), blank });
                book = package.GetAsByteArray();
            }
            using (var site = Site.Open("/Pages/WebForm1.aspx"))
            {
                site.PostFile("upFile", "sale.xlsx", book);
                string link = site.Message("CallbackData");
                Assert.StartsWith("/File/tmp/", link);
                // Only the first three rows are saved. The prices show the column used: the
                // January 2019 and May 2020 rows take O (100), the March 2019 row takes P (90).
                Assert.Equal("2019-01-10:1:100,2019-03-15:2:90,2020-05-01:3:100", Site.Scalar(@"SELECT group_concat(d, ',') FROM (SELECT substr(s.SaleDate, 1, 10)
                    || ':' || s.Quantity || ':' || s.Price AS d FROM SaleOut s JOIN Employee e ON e.EmployeeId = s.EmployeeId
                    WHERE e.EmployeeCode = @p0 ORDER BY s.SaleDate)", employee));
                Assert.Equal(3L, Site.Scalar("SELECT COUNT(DISTINCT SaleId) FROM SaleOut s JOIN Products p ON p.ProductId = s.ProductId WHERE p.Model = @p0", model));

                site.Get(link);
                var marked = site.Excel().Workbook.Worksheets[1];
                // Rows 3 to 10 are the eight sales. Marks: unknown employee red, unknown shop
                // yellow, unknown model green, bad date and missing quantity cyan.
                var colors = Enumerable.Range(3, 8).Select(r => marked.Cells[r, 1].Style.Fill.BackgroundColor.Rgb ?? "").ToArray();
                Assert.Equal(new[] { "", "", "", "FFFF0000", "FFFFFF00", "FF008000", "FF00FFFF", "FF00FFFF" }, colors);
                // On the unknown-employee row the red mark also covers column P.
                Assert.Equal("FFFF0000", marked.Cells[6, 16].Style.Fill.BackgroundColor.Rgb);
            }
        }

        static byte[] Quantities(int month, int year, params object[][] dealers)
        {
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("Import");
                // Month in C1, year in E1, regions in C2 and D2. Dealer id in column A from row 3,
                // with each quantity under its region.
                ws.Cells[1, 1].Value = "Tháng"; ws.Cells[1, 3].Value = month; ws.Cells[1, 5].Value = year;
                ws.Cells[2, 3].Value = "North"; ws.Cells[2, 4].Value = "South";
                if (dealers.Length > 0) ws.Cells[3, 1].LoadFromArrays(dealers);
                return package.GetAsByteArray();
            }
        }

        [Fact]
        public void DealerQuantitiesOfAMonthAreImportedAndASecondImportReplacesThem()
        {
            // Random dealer ids and the year 2090 keep this month apart from other data on the
            // shared database.
            int d1 = new Random().Next(100000, 900000), d2 = d1 + 1, month = 7, year = 2090;
            Func<string> stored = () => Convert.ToString(Site.Scalar(@"SELECT group_concat(r, ',') FROM (SELECT ObjectId || ' ' || Region || ' ' || qty AS r
                FROM OutletSumTemp WHERE ActiveDate LIKE '2090-07-01%' ORDER BY ObjectId, Region)"));
            using (var site = Site.Open("/Pages/ImportFile.aspx"))
            {
                // Zero and empty quantities are not stored, so only d1 North 5 and d2 South 7
                // remain.
                site.PostFile("upFile", "q.xlsx", Quantities(month, year, new object[] { d1, null, 5, 0 }, new object[] { d2, null, null, 7 }));
                Assert.Equal("Lưu thành công.", site.Message("CallbackData"));
                Assert.Equal(d1 + " North 5," + d2 + " South 7", stored());
                // A second import of the same month replaces all of it, d2's row included.
                site.PostFile("upFile", "q.xlsx", Quantities(month, year, new object[] { d1, null, 3 }));
                Assert.Equal("Lưu thành công.", site.Message("CallbackData"));
                Assert.Equal(d1 + " North 3", stored());
                // A file whose quantities are all zero or empty is refused as having no valid
                // data.
                site.PostFile("upFile", "q.xlsx", Quantities(month, year, new object[] { d1, null, null, 0 }));
                Assert.Equal("Không tìm thấy dữ liệu hợp lệ trong file!", site.Message("CallbackData"));
            }
        }

        [Fact]
        public void DeletingAMonthOfQuantitiesKeepsTheOtherMonths()
        {
            LogicTierBaseTests.FreshDatabase();
            OutletBL.ImportTemp(new[] { 1, 2, 3 }.Select(m => new OutletSumTemp { Region = "R", ObjectId = 5, ActiveDate = new DateTime(2024, m, 1), qty = m }).ToList());
            // Only the given month of that year is removed, one row here.
            Assert.Equal(1, OutletBL.DeleteOuletSumTemp(2, 2024));
            Assert.Equal("1,3", Convert.ToString(SqlHelper.Scalar("SELECT group_concat(qty, ',') FROM (SELECT qty FROM OutletSumTemp ORDER BY qty)")));
        }

        /// <summary>The width in a JPEG's frame header.</summary>
        static int JpegWidth(byte[] jpeg)
        {
            // Scans past the start marker for a baseline or progressive frame header. After the
            // marker come length (2 bytes), precision (1), height (2), then the big-endian width
            // at offsets 7 and 8.
            for (int i = 2; i + 8 < jpeg.Length; i++)
                if (jpeg[i] == 0xFF && (jpeg[i + 1] == 0xC0 || jpeg[i + 1] == 0xC2)) return jpeg[i + 7] << 8 | jpeg[i + 8];
            return -1;
        }

        [Fact]
        public void UploadedAnswerImageComesBackAsAJpegOfTheAskedWidthAtMost()
        {
            string u = Site.Uid();
            using (var site = new Site())
            {
                site.Get("/Pages/ShowAccountShowSalesImg.aspx");
                // Uploaded as .png but fetched below under a .jpg name in
                // UploadFiles/Answer/Images.
                site.PostFile("upFile", "a" + u + ".png", LessonsPageTests.Png, Site.D("btnAdd", "Tải lên"));
                site.Get("/Pages/ImageAnswerUploaded.aspx?width=20&fileName=a" + u + ".jpg");
                Assert.Equal("image/jpg", site.Response.Content.Headers.ContentType.MediaType);
                Assert.Equal(20, JpegWidth(site.Response.Content.ReadAsByteArrayAsync().Result));
                string saved = Path.Combine(Site.Root, "src", "UploadFiles", "Answer", "Images", "a" + u + ".jpg");
                // The resized image is also written back to disk.
                Assert.Equal(20, JpegWidth(File.ReadAllBytes(saved)));
                site.Get("/Pages/ImageAnswerUploaded.aspx?width=250&fileName=a" + u + ".jpg");
                // A width of 250 comes back at 40, never enlarged to the width asked.
                Assert.Equal(40, JpegWidth(site.Response.Content.ReadAsByteArrayAsync().Result));
                // The folder part of fileName is dropped and the file is written beside the others
                // under its bare name.
                site.Get("/Pages/ImageAnswerUploaded.aspx?width=20&fileName=x/b" + u + ".jpg");
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(saved), "b" + u + ".jpg")));
            }
        }
    }
}
