using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using Xunit;

namespace Tests
{
    /// <summary>A shop of an account with a Sup, a PC and a customer (password Admin@123), display photos of this month (REF R1 and
    /// R2 chosen for the export, WM W1 not) and of last month (REF R1 chosen, R2 not), each a file under /UploadFiles/Display and its
    /// bytes, and display counts: REF R1 3 last month, 5 this month (today), REF R2 1 yesterday, WM W1 2 this month (a new display).</summary>
    internal class PhotoData
    {
        /// <summary>
        /// Every code, name, model and file carries U, so instances sharing the site database never
        /// see each other's rows.
        /// </summary>
        public readonly string U = Site.Uid();
        /// <summary>
        /// Both months are fixed when the object is built. AddMonths clamps to the month's end, so
        /// 31 March gives 28 or 29 February.
        /// </summary>
        public readonly DateTime Today = DateTime.Today, LastMonth = DateTime.Today.AddMonths(-1);
        public int Account, Dealer, Shop, Sup, Pc, Customer;
        public long Ref1, Ref2, Wm1, Last1, Last2;
        public string Cus, PcUser;

        static int Id(string sql, params object[] args) { return (int)SqlHelper.Insert(sql, args); }

        public static string Day(DateTime d) { return d.ToString("yyyy-MM-dd"); }

        int Employee(string code, string position, int? parent)
        {
            // Uses Account, so Account must be set before any employee is made.
            int id = Id("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId) VALUES (@p0, @p0, @p1, @p2, @p0, @p3)",
                code, position, parent, Account);
            // The new user gets a copy of the admin's password hash, so every employee signs in
            // with the admin's password.
            SqlHelper.Execute("INSERT INTO User (UserName, Password, EmployeeId) SELECT @p0, Password, @p1 FROM User WHERE UserName = 'admin'", code, id);
            return id;
        }

        /// <summary>A photo: its file and its row; the bytes are the file's.</summary>
        long Photo(DateTime day, string product, string model, bool export)
        {
            // The file name is unique per instance, product, model and day. With U "x1", REF R1 on
            // 2025-03-05 gives "/UploadFiles/Display/x1_REFR120250305.jpg".
            string url = "/UploadFiles/Display/" + U + "_" + product + model + day.ToString("yyyyMMdd") + ".jpg";
            byte[] bytes = Bytes(url);
            Directory.CreateDirectory(Path.Combine(Site.Root, "src", "UploadFiles", "Display"));
            // url starts with "/", so it is appended to the path rather than passed to
            // Path.Combine, which would return the rooted url by itself.
            File.WriteAllBytes(Path.Combine(Site.Root, "src") + url, bytes);
            // Model is stored with U appended, so each instance's models are distinct; tests
            // compare against "R1" + U.
            return SqlHelper.Insert(@"INSERT INTO ImageDisplay (EmployeeId, ShopId, ReportDate, Product, Model, PhotoUrl, BinaryImg, isExport)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", Pc, Shop, Day(day), product, model + U, url, bytes, export);
        }

        /// <summary>
        /// The bytes are derived from the url, so a test can rebuild a photo's expected data URI
        /// from its PhotoUrl alone.
        /// </summary>
        public static byte[] Bytes(string url) { return System.Text.Encoding.UTF8.GetBytes("photo " + url); }

        /// <summary>The data in the admin's account (own = false) or in an account of its own.</summary>
        public PhotoData(bool own = false)
        {
            Site.UseSiteDatabase();
            // With own false the rows go into account 1. With own true they go into a fresh
            // account, so per-account queries see only this data.
            Account = own ? Id("INSERT INTO Account (AccountName) VALUES (@p0)", "Brand " + U) : 1;
            Dealer = Id("INSERT INTO ObjectData (ObjectName, AccountId) VALUES (@p0, @p1)", "Dealer " + U, Account);
            // Products are shared by all instances; OR IGNORE skips a repeat insert.
            SqlHelper.Execute("INSERT OR IGNORE INTO ProductMaster (Product) VALUES ('REF'), ('WM')");
            Shop = Id("INSERT INTO Outlet (ShopCode, ShopName, AccountId, ObjectId, Area, Region, City) VALUES (@p0, @p1, @p2, @p3, 'A" + U + "', 'R" + U + "', 'Huế')",
                "S" + U, "Shop " + U, Account, Dealer);
            Sup = Employee("SUP" + U, "Sup", own ? (int?)null : 1);
            PcUser = "PC" + U;
            Pc = Employee(PcUser, "PC", Sup);
            Cus = "CUS" + U;
            Customer = Employee(Cus, "CUSTOMER", null);
            // Pc and Shop must exist first, because every photo row uses them.
            Ref1 = Photo(Today, "REF", "R1", true);
            Ref2 = Photo(Today, "REF", "R2", true);
            Wm1 = Photo(Today, "WM", "W1", false);
            Last1 = Photo(LastMonth, "REF", "R1", true);
            Last2 = Photo(LastMonth, "REF", "R2", false);
            string display = "INSERT INTO StockDisplay (EmployeeId, ShopId, ReportDate, Product, Model, Display) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)";
            // R1 has 3 last month and 5 this month, so its GAP is 5 - 3 = 2.
            SqlHelper.Execute(display, Pc, Shop, Day(LastMonth), "REF", "R1" + U, 3);
            SqlHelper.Execute(display, Pc, Shop, Day(Today), "REF", "R1" + U, 5);
            // If today is the 1st, yesterday is in last month, so tests that look at this month
            // leave out R2's rows.
            SqlHelper.Execute(display, Pc, Shop, Day(Today.AddDays(-1)), "REF", "R2" + U, 1);
            // W1 has no count last month, so it is a new display and its last-month cell is empty.
            SqlHelper.Execute(display, Pc, Shop, Day(Today), "WM", "W1" + U, 2);
        }

        /// <summary>The slides' texts (in the presentation's order) of the .pptx a link names.</summary>
        public static List<string> Slides(Site site, string link)
        {
            var response = new System.Net.Http.HttpClient().GetAsync(Site.Base + link).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            using (var zip = new ZipArchive(new MemoryStream(response.Content.ReadAsByteArrayAsync().Result)))
            {
                string Read(string name) { using (var r = new StreamReader(zip.GetEntry(name).Open())) return r.ReadToEnd(); }
                string rels = Read("ppt/_rels/presentation.xml.rels");
                // Slide order comes from the sldId list in presentation.xml, not from the order of
                // the entries in the zip.
                return Regex.Matches(Read("ppt/presentation.xml"), "<p:sldId [^>]*r:id=\"([^\"]+)\"").Cast<Match>().Select(m =>
                {
                    // A Relationship element may list Target before or after Id, so the pattern
                    // matches either order and keeps whichever group matched; if the id is not
                    // found, First throws and the test fails.
                    string target = Regex.Match(rels, "Id=\"" + m.Groups[1].Value + "\"[^>]*Target=\"([^\"]+)\"|Target=\"([^\"]+)\"[^>]*Id=\"" + m.Groups[1].Value + "\"").Groups.Cast<Group>().Skip(1).First(g => g.Success).Value;
                    // Target is relative to ppt/ ("slides/slide1.xml") or rooted
                    // ("/ppt/slides/slide1.xml"); both become "ppt/slides/slide1.xml".
                    string xml = Read("ppt/" + target.TrimStart('/').Replace("ppt/", ""));
                    // Text runs are joined with "|", and an empty <a:t/> adds an empty string, so
                    // a blank table cell shows as "||", as in "|WM||2|".
                    return string.Join("|", Regex.Matches(xml, "<a:t>([^<]*)</a:t>|<a:t\\s*/>").Cast<Match>().Select(t => t.Groups[1].Value));
                }).ToList();
            }
        }

        public static string Link(Site site, string id)
        {
            // The href is HTML-encoded in the page. An anchor that is not found gives an empty
            // string.
            return WebUtility.HtmlDecode(Regex.Match(site.Html, "<a id=\"" + id + "\"[^>]*href=\"([^\"]*)\"").Groups[1].Value);
        }

        /// <summary>A photo of the shop on that day, chosen for the export, without bytes.</summary>
        public void EmptyPhoto(DateTime day)
        {
            // No PhotoUrl or BinaryImg, but it is chosen for the export; an export must cope with
            // it.
            SqlHelper.Insert("INSERT INTO ImageDisplay (EmployeeId, ShopId, ReportDate, Product, Model, isExport) VALUES (@p0, @p1, @p2, 'REF', @p3, 1)", Pc, Shop, Day(day), "R3" + U);
        }

        /// <summary>The pictures of the .pptx a link names whose relationship names no part of their slide.</summary>
        public static List<string> Unlinked(string link)
        {
            using (var zip = new ZipArchive(new MemoryStream(new System.Net.Http.HttpClient().GetByteArrayAsync(Site.Base + link).Result)))
            {
                // A missing rels file reads as empty, so every embed on that slide is counted as
                // unlinked.
                string Read(string name) { var e = zip.GetEntry(name); if (e == null) return ""; using (var r = new StreamReader(e.Open())) return r.ReadToEnd(); }
                // Each result reads "slideN.xml rIdK", so an empty list means every picture
                // reference resolves.
                return zip.Entries.Where(e => Regex.IsMatch(e.FullName, "^ppt/slides/[^/]+\\.xml$")).ToList().SelectMany(e =>
                    Regex.Matches(Read(e.FullName), "r:embed=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value)
                        .Where(id => !Read("ppt/slides/_rels/" + e.Name + ".rels").Contains("Id=\"" + id + "\"")).Select(id => e.Name + " " + id)).ToList();
            }
        }
    }

    /// <summary>DisplayImage.aspx (the admin's display photos) on the started site, then the photo rules.</summary>
    public class DisplayImagePageTests
    {
        const string Page = "/Pages/DisplayImage.aspx", Panel = "ASPxCallbackPanel1";

        /// <summary>Admin filters the shop from the first day of last month to today.</summary>
        static Site Filter(PhotoData d)
        {
            var site = Site.Open(Page, "admin");
            // The from-date is the first day of last month; 2025-02-17 gives 1 - 17 = -16 days, so
            // 2025-02-01.
            site.Post(Site.D("fFromDate", PhotoData.Day(d.LastMonth.AddDays(1 - d.LastMonth.Day)), "fToDate", PhotoData.Day(d.Today), "cbOutlet", d.Shop.ToString()), Panel, "filter");
            return site;
        }

        /// <summary>Opens the detail row of this month's date.</summary>
        static void Detail(Site site, PhotoData d)
        {
            // Keys look like "shop|yyyy-MM-dd 00:00:00|name", hence StartsWith. A missing row
            // gives -1.
            int row = site.GridRows("gvSale").FindIndex(r => r.Key.StartsWith(d.Shop + "|" + PhotoData.Day(d.Today)));
            site.PostBack("gvSale", "DETAILROW|" + row);
        }

        /// <summary>The name of the check box of a photo in the detail.</summary>
        static string Box(Site site, long photo)
        {
            // The box's name ends in "$ckchoose" and is followed by a span holding the photo id.
            // The assert fails here, before the post, if the box is missing.
            string name = Regex.Match(site.Html, "name=\"([^\"]+\\$ckchoose)\"[^>]*/>\\s*<span id=\"[^\"]+\">" + photo + "</span>").Groups[1].Value;
            Assert.NotEqual("", name);
            return name;
        }

        /// <summary>The option values of a combo.</summary>
        static string[] Options(Site site, string name)
        {
            string select = Regex.Match(site.Html, "<select name=\"" + name + "\".*?</select>", RegexOptions.Singleline).Value;
            return Regex.Matches(select, "<option value=\"([^\"]*)\"").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();
        }

        static string Inline(string url) { return "data:image/jpeg;base64," + Convert.ToBase64String(PhotoData.Bytes(url)); }

        /// <summary>
        /// SQLite integers come back as long, hence the 0L and 1L comparisons.
        /// </summary>
        static object Photo(long id, string field) { return Site.Scalar("SELECT " + field + " FROM ImageDisplay WHERE Id = @p0", id); }

        [Fact]
        public void FilterListsEachDateOfTheShopAndTheDetailShowsItsPhotosAndTheSlidePairs()
        {
            var d = new PhotoData();
            var site = Site.Open(Page, "admin");
            site.PostBack("cbCity", "R" + d.U);
            Assert.Equal(new[] { "", "Huế" }, Options(site, "cbCity"));
            // The outlet combo is keyed "region;city;dealer". Each combo's first option is the
            // empty choice.
            site.PostBack("cbOutlet", "R" + d.U + ";Huế;" + d.Dealer);
            Assert.Equal(new[] { "", d.Shop.ToString() }, Options(site, "cbOutlet"));
            site.PostBack("cbEmployee", d.Sup.ToString());
            Assert.Equal(new[] { "", d.Pc.ToString() }, Options(site, "cbEmployee"));
            site = Filter(d);
            // Newest date first.
            Assert.Equal(new[] { d.Shop + "|" + PhotoData.Day(d.Today) + " 00:00:00|Shop " + d.U, d.Shop + "|" + PhotoData.Day(d.LastMonth) + " 00:00:00|Shop " + d.U },
                site.GridRows("gvSale").Select(r => r.Key));
            Assert.Equal(new[] { "S" + d.U, "Shop " + d.U, "Dealer " + d.U, PhotoData.Day(d.Today), "PC" + d.U }, site.GridRows("gvSale")[0].Cells.Skip(1));
            Detail(site, d);
            // The REF section is the text between "REF:" and "WM:"; the WM section runs up to
            // "RAC:".
            string refs = Regex.Match(site.Html, "REF:(.*?)WM:", RegexOptions.Singleline).Value;
            Assert.Contains(">" + d.Ref1 + "</span>", refs);
            Assert.Contains(">" + d.Ref2 + "</span>", refs);
            Assert.DoesNotContain(">" + d.Wm1 + "</span>", refs);
            Assert.Contains(">" + d.Wm1 + "</span>", Regex.Match(site.Html, "WM:(.*?)RAC:", RegexOptions.Singleline).Value);
            string url = (string)Photo(d.Ref1, "PhotoUrl");
            Assert.Contains("src=\"" + url + "\"", refs);
            // the slide: last month's R1 beside this month's R1, then no last-month photo beside R2 (R2 of last month is not chosen)
            var slide = Regex.Match(site.Html, "<div class=\"slide\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value;
            // img1 and img2 pair R1 of last month with R1 of this month. Slide images are inline
            // data URIs, not urls.
            Assert.Contains("img1\" width=\"160\" src=\"" + Inline((string)Photo(d.Last1, "PhotoUrl")) + "\"", slide);
            Assert.Contains("img2\" width=\"160\" src=\"" + Inline(url) + "\"", slide);
            string notAvailable = "data:image/jpeg;base64," + Convert.ToBase64String(File.ReadAllBytes(Path.Combine(Site.Root, "src", "Content", "Images", "image_not_available.jpg")));
            // Last month's R2 is not chosen, so its place shows the site's not-available image.
            Assert.Contains("img3\" width=\"160\" src=\"" + notAvailable + "\"", slide);
            Assert.Contains("img4\" width=\"160\" src=\"" + Inline((string)Photo(d.Ref2, "PhotoUrl")) + "\"", slide);
        }

        [Fact]
        public void TickedPhotosAreChosenForTheExportOrDeleted()
        {
            var d = new PhotoData();
            var site = Filter(d);
            Detail(site, d);
            // Only the ticked boxes stay chosen for that shop and day, so Ref1 and Ref2 drop to 0.
            // Last1 is on another day and keeps 1.
            site.PostBack("gvSale$dr$DisplayImageDetail$aspxCallbackLoadImage", "IsExport", Box(site, d.Wm1), "on");
            Assert.Equal(new object[] { 0L, 0L, 1L }, new[] { d.Ref1, d.Ref2, d.Wm1 }.Select(p => Photo(p, "isExport")));
            Assert.Equal(1L, Photo(d.Last1, "isExport"));
            site.PostBack("gvSale$dr$DisplayImageDetail$aspxCallbackLoadImage", "Delete", Box(site, d.Ref1), "on", Box(site, d.Wm1), "");
            Assert.Equal(1L, Photo(d.Ref1, "Deleted"));
            Assert.DoesNotContain(">" + d.Ref1 + "</span>", site.Html);
            Assert.Contains(">" + d.Ref2 + "</span>", site.Html);
            // The delImg list ends with a comma.
            site.PostBack(Panel, "delImg;" + d.Ref2 + ",");
            Assert.Equal(new object[] { 1L, 0L }, new[] { d.Ref2, d.Wm1 }.Select(p => Photo(p, "Deleted")));
        }

        [Fact]
        public void DownloadMakesADeckWithASlidePerShopAndItsPhotoSlides()
        {
            var d = new PhotoData();
            using (var fresh = Site.Open(Page, "admin"))
            {
                fresh.PostBack("btnDownload", "");
                Assert.Equal("Bạn phải [TÌm kiếm] trước khi Download file!", fresh.Message("cpAlert"));
            }
            var site = Site.Open(Page, "admin");
            site.Post(Site.D("cbOutlet", d.Shop.ToString()), Panel, "filter");
            site.PostBack("btnDownload", "", "cbOutlet", d.Shop.ToString());
            string link = PhotoData.Link(site, "hpExport");
            Assert.Matches("^\\.\\./Pages/Uploads/1_\\d{8}_\\d+\\.pptx$", link);
            // The link is relative to /Pages/.
            var slides = PhotoData.Slides(site, "/Pages/" + link);
            // A title slide, the shop's table, and one photo slide for REF; no WM photo is chosen
            // this month.
            Assert.Equal(3, slides.Count);
            Assert.StartsWith("SHOP CHECKING REPORT - |Date Report: ", slides[0]);
            // Month abbreviations use English regardless of the machine's culture.
            string cur = d.Today.ToString("MMM", new System.Globalization.CultureInfo("en")), last = d.LastMonth.ToString("MMM", new System.Globalization.CultureInfo("en"));
            Assert.StartsWith("Shop " + d.U + "|Product|" + last + "|" + cur + "|", slides[1]);
            // WM W1 has no last-month count, so its cell is empty; R1 reads 3, 5 and GAP 2.
            Assert.Contains("|WM||2|Product|Range|" + last + "|" + cur + "|GAP|REF|R1" + d.U + "|3|5|2|", slides[1]);
            Assert.Equal("Shop " + d.U + " - Product: REF|" + last + "|" + cur, slides[2]);
            // No placeholder text from the template may remain.
            Assert.DoesNotContain(slides, s => s.Contains("ShopTitle") || s.Contains("Month1") || s == "Title|Date");

            // no from-date: last month is the one before today's
            site.PostBack("btnDownload", "", "cbOutlet", d.Shop.ToString(), "fFromDate", "");
            Assert.Matches("^\\.\\./Pages/Uploads/1_\\d{8}_\\d+\\.pptx$", PhotoData.Link(site, "hpExport"));
            // each user's export keeps the other users' decks
            var customer = Site.Open("/Pages/DisplayImageControlNew.aspx", new PhotoData(true).Cus);
            customer.PostBack("btnDownload", "");
            string theirs = PhotoData.Link(customer, "hpExport");
            site.PostBack("btnDownload", "", "cbOutlet", d.Shop.ToString());
            string mine = PhotoData.Link(site, "hpExport");
            Assert.NotEmpty(PhotoData.Slides(site, "/Pages/" + theirs));
            customer.PostBack("btnDownload", "");
            Assert.NotEmpty(PhotoData.Slides(site, "/Pages/" + mine));
        }

        [Fact]
        public void ShopCheckingExportLinksItsPresentation()
        {
            var d = new PhotoData();
            // A chosen photo with no bytes must not break the export or leave a picture unlinked.
            d.EmptyPhoto(d.Today);
            var site = Site.Open(Page, "admin");
            site.PostBack("ExportASPxCallbackPanel", "export");
            Assert.Equal("../Uploads/1/ShopChecking.pptx", PhotoData.Link(site, "hpExport"));
            var slides = PhotoData.Slides(site, "/Uploads/1/ShopChecking.pptx");
            Assert.StartsWith("SHOP CHECKING REPORT|" + d.Today.ToString("yyyy-MM"), slides[0]);
            Assert.Contains(slides, s => s.Contains("|Shop " + d.U + "|" + d.Today.ToString("dd/MM/yyyy")));
            Assert.Contains(slides, s => s.Contains(".Shop " + d.U + "|") && s.Contains("|REF|R1" + d.U + "|3|5|2|"));
            Assert.DoesNotContain(slides, s => s.Contains("lblShopName") || s.Contains("currentmonth"));
            Assert.Empty(PhotoData.Unlinked("/Uploads/1/ShopChecking.pptx"));
        }

        [Fact]
        public void ExportLinksShowAfterAFilter()
        {
            // In a fresh account the admin's filter finds none of these rows; the link must show
            // anyway.
            var d = new PhotoData(true);
            var site = Site.Open(Page, "admin");
            site.PostBack(Panel, "filter");
            site.PostBack("ExportASPxCallbackPanel", "export");
            Assert.DoesNotContain("display:none", Regex.Match(site.Html, "<a id=\"hpExport\"[^>]*>").Value);
            site = Site.Open("/Pages/DisplayImageControlNew.aspx", d.Cus);
            site.PostBack(Panel, "filter");
            site.PostBack("btnDownload", "");
            Assert.DoesNotContain("display:none", Regex.Match(site.Html, "<a id=\"hpExport\"[^>]*>").Value);
        }

        // ---- rules ----

        [Fact]
        public void EachViewerSeesThePhotosOfWhatTheySee()
        {
            var d = new PhotoData(true);
            var other = new PhotoData(true);
            var bl = new ImageDisplayBL();
            int year = d.Today.Year, month = d.Today.Month;
            Assert.Equal(new[] { d.Shop }, bl.getMasterMonth(d.Cus, year, month, null, null, null, null, null, null, null).Select(r => r.ShopId.Value));
            // The PC's user sees this month's three photos.
            Assert.Equal(3, bl.dataRawNew(null, null, null, year, month, null, null, d.PcUser).Count);
            Assert.Empty(bl.dataRawNew(null, null, null, year, month, null, null, other.PcUser).Where(p => p.ShopId == d.Shop));
            // The customer sees all five of the shop's photos, from both months.
            Assert.Equal(5, bl.dataRaw(null, null, null, d.Shop, null, null, null, null, null, null, null, null, null, null, d.Cus).Count);
            Assert.Empty(bl.dataRaw(null, null, null, d.Shop, null, null, null, null, null, null, null, null, null, null, other.Cus));
            // The product filter "ref" matches REF, so case does not matter.
            Assert.Equal(new[] { "REF" }, bl.dataRaw(null, null, null, d.Shop, null, null, null, null, null, null, null, null, "ref", null, d.Cus, true)
                .Select(p => p.Product).Distinct());
        }

        [Fact]
        public void ExportChoiceMarksExactlyTheListedPhotosOfThatShopAndDay()
        {
            var d = new PhotoData(true);
            var bl = new ImageDisplayBL();
            bl.isExportUpdate(d.Wm1 + "," + d.Last2, d.Shop, PhotoData.Day(d.Today) + " 00:00:00");
            Assert.Equal(new[] { d.Wm1 }, bl.getGetImagepptx(d.Shop, PhotoData.Day(d.Today)).Select(p => p.Id.Value));
            Assert.Equal(new object[] { 1L, 0L }, new[] { d.Last1, d.Last2 }.Select(p => Photo(p, "isExport")));
            // An empty list clears every choice for that shop and day.
            bl.isExportUpdate("", d.Shop, PhotoData.Day(d.Today));
            Assert.Empty(bl.getGetImagepptx(d.Shop, PhotoData.Day(d.Today)));
            // Last1 is still chosen last month, so the shop is listed.
            Assert.Equal(new[] { d.Shop }, bl.getImageExport(null, null, null, null, null, null, d.LastMonth.Year, d.LastMonth.Month, null, null, null, null, 1, d.Cus)
                .Select(r => r.ShopId.Value));
        }

        [Fact]
        public void DeleteMultiIdTakesACommaListWithOrWithoutItsTrailingComma()
        {
            var d = new PhotoData(true);
            var bl = new ImageDisplayBL();
            Assert.Equal(0, bl.DeleteMultiId(""));
            Assert.Equal(0, bl.DeleteMultiId(","));
            Assert.Equal(2, bl.DeleteMultiId(d.Ref1 + "," + d.Ref2 + ","));
            Assert.Equal(1, bl.DeleteMultiId(" " + d.Wm1));
            // Five photos minus three deleted leaves Last1 and Last2.
            Assert.Equal(2, bl.dataRaw(null, null, null, d.Shop, null, null, null, null, null, null, null, null, null, null, d.Cus).Count);
        }

        [Fact]
        public void MonthSummaryCountsThePhotosOfEachDealerAndProduct()
        {
            var d = new PhotoData(true);
            var t = new ImageDisplayBL().getSummary(d.Cus, d.Today.Year, d.Today.Month, null);
            Assert.Equal(new[] { "Dealer", "No. of shop", "REF", "WM", "RAC", "VC", "RC", "AP", "Total" }, t.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            // This month: REF 2 and WM 1, giving a total of 3 from one shop.
            Assert.Equal(new object[] { "Dealer " + d.U, 1L, 2L, 1L, 0L, 0L, 0L, 0L, 3L }, t.Rows.Cast<System.Data.DataRow>().Single().ItemArray);
            Assert.Empty(new ImageDisplayBL().getSummary(d.Cus, d.Today.Year, d.Today.Month, "elsewhere").Rows);
        }

        [Fact]
        public void DisplayReportSetsAMonthAgainstTheMonthBefore()
        {
            var d = new PhotoData(true);
            var bl = new StockDisplayReportBL();
            var rows = bl.getByShopId(d.Shop, d.Today.Year, d.Today.Month);
            // W1 has no last-month count, hence the double space.
            Assert.Equal(new[] { "REF R1" + d.U + " 3 5", "WM W1" + d.U + "  2" },
                rows.Where(r => r.Range != "R2" + d.U).Select(r => r.Product + " " + r.Range + " " + r.LastDisplay + " " + r.CurrentDisplay));
            Assert.Equal(new[] { "W1" + d.U }, bl.getNewDisplayByShopId(d.Shop, d.Today.Year, d.Today.Month).Where(r => r.Range != "R2" + d.U).Select(r => r.Range));
            // The filter is the outlet region "R" + U.
            var t = bl.StockDisplaySummaryNew("R" + d.U, d.Today.Year, d.Today.Month, null, null);
            Assert.Equal(typeof(int), t.Columns["ShopId"].DataType);
            Assert.Equal(2L, t.Select("Range = 'R1" + d.U + "'").Single()["GAP"]);
        }
    }
}
