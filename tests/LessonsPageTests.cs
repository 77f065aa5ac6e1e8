using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>Lessons, LessonDetail, LessonList / LessonOnline and PC_OnlineTraining on the started site; the lesson rules.</summary>
    public class LessonsPageTests
    {
        /// <summary>
        /// Callback panel that most posts on the lesson pages target.
        /// </summary>
        const string Cp = "ASPxCallbackPanel1";
        /// <summary>
        /// A small image shared by the upload tests; internal so other test classes in the assembly
        /// can use it too.
        /// </summary>
        internal static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAACgAAAAeCAYAAABe3VzdAAAABGdBTUEAALGPC/xhBQAAAAFzUkdCAK7OHOkAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAAAEBJREFUWIXtzjEBgCAAAEEkHMHMZD+JwHCDDn8J7lr3844fm18HTgqqgqqgKqgKqoKqoCqoCqqCqqAqqAqqgmoDEQkCt851BzoAAAAASUVORK5CYII=");

        /// <summary>The id of a product category (added with one model when missing).</summary>
        static int Category(string name)
        {
            Site.UseSiteDatabase();
            // The model carries a fresh Uid, so calls repeated with one name still differ by
            // model.
            new ProductsBL().Insert(new Products { Product = name, Model = "M" + Site.Uid() });
            // Looked up by name, so repeated calls with the same name (such as "REF") return the
            // row this query finds first.
            return Convert.ToInt32(SqlHelper.Scalar("SELECT Id FROM ProductMaster WHERE Product = @p0", name));
        }

        /// <summary>A lesson of the admin's account with its slides (image addresses; ".mp4" ones are videos).</summary>
        static int Lesson(string name, int? category, params string[] slides)
        {
            Site.UseSiteDatabase();
            // Id -1 means add. Account 1 is the one the Lessons page edits, so these lessons are
            // its own.
            Assert.True(new LessonsBL().Save(new Lessons { Id = -1, CourseType = "Other", AccountId = 1, AccountName = "TALRAVO", CourseName = name, ProductId = category }));
            // MAX(Id) picks the row just added even if the name already exists.
            int id = Convert.ToInt32(SqlHelper.Scalar("SELECT MAX(Id) FROM Lessons WHERE CourseName = @p0", name));
            foreach (string s in slides)
                new Lesson_bankBL().save(new Lesson_bank { LessonId = id, SlideContent = s, IsVideo = s.EndsWith(".mp4") });
            return id;
        }

        /// <summary>
        /// Ids come back in slide order, so index 0 is the first slide shown.
        /// </summary>
        static List<int> SlideIds(int lesson) { return new Lesson_bankBL().GetDynamic(lesson).Select(s => s.Id.Value).ToList(); }

        [Fact]
        public void NewLessonIsListedEditLoadsItAndSaveUpdatesIt()
        {
            string u = Site.Uid(); int cat = Category("C" + u);
            using (var site = Site.Open("/Pages/Lessons.aspx"))
            {
                // "new;-1" opens an empty form whose save button posts "save;-1".
                site.Post(Site.D(), Cp, "new;-1");
                Assert.Contains("cp.PerformCallback('save;-1')", site.Html);
                // An empty name is refused with a message and nothing is saved.
                site.Post(Site.D("txtnameedit", "", "cbCategoriesedit", cat.ToString()), Cp, "save;-1");
                Assert.Equal("Nhập tên bài học", site.Message("cpAlert"));
                site.Post(Site.D("txtnameedit", "Bai " + u, "cbCategoriesedit", cat.ToString()), Cp, "save;-1");
                Assert.Equal("Thành công", site.Message("cpAlert"));
                // Asks for a page past the end. New lessons sort last, so the row is expected on
                // the page the grid then shows.
                site.Post(Site.D(), "gvLessions", "PAGE|999");
                Assert.Contains("C" + u, Assert.Single(site.GridRows(), r => r.Contains("Bai " + u)));
                int id = Convert.ToInt32(Site.Scalar("SELECT Id FROM Lessons WHERE CourseName = @p0 AND AccountId = 1 AND CourseType = 'Other'", "Bai " + u));

                // The posted name is blank; the assertion below shows edit fills the field from
                // the database, not from the post.
                site.Post(Site.D("txtnameedit", ""), Cp, "edit;" + id);
                Assert.Equal("Bai " + u, site.Fields()["txtnameedit"]);
                // The lesson's category must come back preselected.
                Assert.Contains("<option value=\"" + cat + "\" selected=\"selected\">C" + u + "</option>", site.Html);
                site.Post(Site.D("txtnameedit", "Sua " + u, "cbCategoriesedit", cat.ToString()), Cp, "save;" + id);
                Assert.Equal("Thành công", site.Message("cpAlert"));
                Assert.Equal("Sua " + u, Site.Scalar("SELECT CourseName FROM Lessons WHERE Id = @p0", id));
            }
        }

        [Fact]
        public void DraviriaLessonGoesToAccount3AndDeleteRemovesALesson()
        {
            string u = Site.Uid(); int cat = Category("C" + u);
            int id = Lesson("Xoa " + u, cat, "/x.jpg");
            using (var site = Site.Open("/Pages/Lessons.aspx"))
            {
                // Checking Draviria stores the lesson under account 3 with that name. The grid
                // lists only account 1, so the row stays hidden.
                site.Post(Site.D("ckDraviria", "on", "txtnameedit", "D" + u, "cbCategoriesedit", cat.ToString()), Cp, "save;-1");
                Assert.Equal("Thành công", site.Message("cpAlert"));
                Assert.Equal("3|Draviria", Site.Scalar("SELECT AccountId || '|' || AccountName FROM Lessons WHERE CourseName = @p0", "D" + u));
                Assert.DoesNotContain(site.GridRows(), r => r.Contains("D" + u));

                site.Post(Site.D(), Cp, "delete;" + id);
                Assert.Equal("Thành công", site.Message("cpAlert"));
                Assert.Equal(0L, Site.Scalar("SELECT COUNT(*) FROM Lessons WHERE Id = @p0", id));
                // Deleting a lesson also removes its slides.
                Assert.Equal(0L, Site.Scalar("SELECT COUNT(*) FROM Lesson_bank WHERE LessonId = @p0", id));
                // After a delete, the reply tells the client to refresh panel 3. The two posts
                // below stand in for that before the grid is read.
                Assert.Contains("if (done) cp3.PerformCallback('');", site.Html);
                site.Post(Site.D(), "ASPxCallbackPanel3", "");
                site.Post(Site.D(), "gvLessions", "PAGE|999");
                Assert.DoesNotContain(site.GridRows(), r => r.Contains("Xoa " + u));
                // A second delete of the same id fails.
                site.Post(Site.D(), Cp, "delete;" + id);
                Assert.Equal("KHÔNG thành công", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void ALessonOfAnotherAccountIsNeitherSavedNorDeleted()
        {
            string u = Site.Uid(); int cat = Category("C" + u);
            // Saved through the business layer under account 3, which the page does not own.
            Assert.True(new LessonsBL().Save(new Lessons { Id = -1, CourseType = "Other", AccountId = 3, AccountName = "Draviria", CourseName = "D" + u, ProductId = cat }));
            int id = Convert.ToInt32(Site.Scalar("SELECT Id FROM Lessons WHERE CourseName = @p0", "D" + u));
            using (var site = Site.Open("/Pages/Lessons.aspx"))
            {
                site.Post(Site.D("txtnameedit", "X" + u, "cbCategoriesedit", cat.ToString()), Cp, "save;" + id);
                Assert.Equal("KHÔNG thành công", site.Message("cpAlert"));
                site.Post(Site.D(), Cp, "delete;" + id);
                Assert.Equal("KHÔNG thành công", site.Message("cpAlert"));
                // Neither the name nor the account changed.
                Assert.Equal("D" + u + "|3", Site.Scalar("SELECT CourseName || '|' || AccountId FROM Lessons WHERE Id = @p0", id));
            }
        }

        [Fact]
        public void SortPopupPutsTheLessonsInTheOrderGiven()
        {
            string u = Site.Uid();
            // A null category is allowed.
            int a = Lesson("A" + u, null), b = Lesson("B" + u, null);
            using (var site = Site.Open("/Pages/Lessons.aspx"))
            {
                // The sort popup lists each lesson as an item carrying its id.
                Assert.Contains("<li data-id=\"" + a + "\">", site.Html);
                // The new order is "sort_" followed by ids joined with "_", first to last. "1"
                // reports success.
                site.Post(Site.D(), "ASPxCallbackPanel2", "sort_" + b + "_" + a);
                Assert.Equal("1", site.Message("cpAlert"));
                site.Post(Site.D(), "ASPxCallbackPanel3", "filter");
                var rows = site.GridRows();
                Assert.True(rows.FindIndex(r => r.Contains("B" + u)) < rows.FindIndex(r => r.Contains("A" + u)));
            }
        }

        [Fact]
        public void UploadedImagesAndVideoAreShownThenReorderedAndDeleted()
        {
            string u = Site.Uid(); int id = Lesson("Slides " + u, null);
            using (var site = Site.Open("/Pages/LessonDetail.aspx?id=" + id))
            {
                Assert.Contains("Slides " + u, site.Html);
                // Several files in one post give the same message as one file.
                site.PostFiles("upImages", new Dictionary<string, byte[]> { { "a.png", Png }, { "b.png", Png } });
                Assert.Equal("Lưu thành công!", site.Message("CallbackData"));
                site.PostFile("upImages", "clip.mp4", new byte[] { 0, 0, 0, 24, 102, 116, 121, 112 });
                Assert.Equal("Lưu thành công!", site.Message("CallbackData"));
                site.Post(Site.D(), Cp, "filter");
                // The slides shown sit between the slidesDel block and the next heading. Their
                // sources are read in page order.
                string shown = Regex.Match(site.Html, "id=\"slidesDel\">.*?</div>\\s*<h3>", RegexOptions.Singleline).Value;
                var srcs = Regex.Matches(shown, "src='([^']+)'").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                Assert.Equal(3, srcs.Count);
                // The stored name is eight digits, "_", six digits, "_", the uploaded stem, an
                // optional "-word" suffix, then the original extension.
                Assert.Matches("^/UploadFiles/image_contents/\\d{8}_\\d{6}_a(-\\w+)?\\.png$", srcs[0]);
                Assert.EndsWith("b.png", srcs[1]);
                // A video slide shows the video icon, not its own address.
                Assert.Equal("/Content/Images/icon_video.jpg", srcs[2]);
                site.Get(srcs[0]);
                Assert.True(site.Response.IsSuccessStatusCode);
                // Reloads the page so the next callback posts from it rather than from the image
                // just fetched.
                site.Get("/Pages/LessonDetail.aspx?id=" + id);

                var ids = SlideIds(id);
                // Moves the video to the front. The database order must follow.
                site.Post(Site.D(), Cp, "sort_" + ids[2] + "_" + ids[0] + "_" + ids[1]);
                Assert.Null(site.Message("error"));
                Assert.Equal(new[] { ids[2], ids[0], ids[1] }, SlideIds(id));
                // The first slide on the page is now the video.
                Assert.Contains("icon_video.jpg", Regex.Match(site.Html, "class=\"slide\".*?</div>", RegexOptions.Singleline).Value);
                site.Post(Site.D(), Cp, "delSlide_" + ids[0]);
                Assert.Equal("1", site.Message("cpAlert"));
                // The deleted slide is gone and the others keep their order.
                Assert.Equal(new[] { ids[2], ids[1] }, SlideIds(id));
            }
        }

        /// <summary>A question workbook: sheet 1 from row 5, B question, C right answer, D-I answers A-F.</summary>
        static byte[] Questions(string u)
        {
            using (var package = new ExcelPackage())
            {
                // The sheet name is not checked; only the first sheet and its fixed columns are
                // read.
                var ws = package.Workbook.Worksheets.Add("Q");
                ws.Cells[4, 2].Value = "Câu hỏi";
                ws.Cells[5, 2, 5, 5].LoadFromArrays(new[] { new object[] { "Q1" + u, "A", "a1", "b1" } });
                // Row 6 lacks the right answer, row 7 lacks the question, and row 8 has only one
                // answer. The test expects all three to be skipped.
                ws.Cells[6, 2, 6, 5].LoadFromArrays(new[] { new object[] { "Q2" + u, null, "a2", "b2" } });
                ws.Cells[7, 3, 7, 5].LoadFromArrays(new[] { new object[] { "A", "a3", "b3" } });
                ws.Cells[8, 2, 8, 4].LoadFromArrays(new[] { new object[] { "Q4" + u, "A", "a4" } });
                // Row 9 fills every answer, A to F.
                ws.Cells[9, 2, 9, 9].LoadFromArrays(new[] { new object[] { "Q5" + u, "F", "a", "b", "c", "d", "e", "f" } });
                return package.GetAsByteArray();
            }
        }

        [Fact]
        public void QuestionWorkbookAddsTheCompleteRowsOnlyAndAQuestionIsDeleted()
        {
            string u = Site.Uid(); int id = Lesson("Q" + u, null);
            using (var site = Site.Open("/Pages/LessonDetail.aspx?id=" + id))
            {
                // Refused by the ".xls" extension even though the content is a valid workbook.
                site.PostFile("upQuestion", "q.xls", Questions(u));
                Assert.Equal("Định dạng file phải là .xlsx", site.Message("CallbackData"));
                site.PostFile("upQuestion", "q.xlsx", Questions(u));
                Assert.Equal("Lưu thành công!", site.Message("CallbackData"));
                // A second upload adds its rows again, so 2 complete rows × 2 uploads = 4.
                site.PostFile("upQuestion", "q.xlsx", Questions(u));
                site.Post(Site.D(), Cp, "filter");
                var rows = site.GridRows();
                Assert.Equal(4, rows.Count);
                // Rows keep insertion order: Q1, Q5, Q1, Q5.
                Assert.Contains("<td>Q5" + u + "</td><td>F</td><td>a</td><td>b</td><td>c</td><td>d</td><td>e</td><td>f</td>", rows[1]);
                Assert.All(rows, r => Assert.Matches("Q[15]" + u, r));
                // each row got its own QuestionId (the 0 of the workbook's rows is left to the database)
                Assert.Equal(4L, Site.Scalar("SELECT COUNT(DISTINCT QuestionId) FROM TrainingQuestions WHERE CourseId = @p0", id));

                object first = Site.Scalar("SELECT MIN(QuestionId) FROM TrainingQuestions WHERE CourseId = @p0", id);
                // Deleting by QuestionId removes exactly one row.
                site.Post(Site.D(), Cp, "delQuestion_" + first);
                Assert.Equal("1", site.Message("cpAlert"));
                Assert.Equal(3L, Site.Scalar("SELECT COUNT(*) FROM TrainingQuestions WHERE CourseId = @p0", id));
            }
        }

        [Fact]
        public void PCOpensALessonOfItsListAndPagesThroughItsSlides()
        {
            string u = Site.Uid();
            int id = Lesson("PC " + u, null, "/s1" + u + ".jpg", "/s2" + u + ".jpg", "/s3" + u + ".mp4");
            // Signs in as a PC user, not as the admin.
            string pc = SignInTests.CreateUser("PC", "secret1");
            using (var site = new Site())
            {
                site.SignIn(pc, "secret1");
                site.Get("/Pages/Employee/LessonList.aspx");
                Assert.Contains("<a href=\"LessonOnline.aspx?Id=" + id + "\">PC " + u + "</a>", site.Html);
                site.Get("/Pages/Employee/LessonOnline.aspx?Id=" + id);
                Assert.Contains("src=\"/s1" + u + ".jpg\"", site.Html);
                // One slide per page; the pager counts all three.
                Assert.Contains("Trang: 1 / 3 trang", site.Html);
                site.Post(Site.D(), Cp, "Next");
                site.Post(Site.D(), Cp, "Next");
                // An ".mp4" slide is rendered as a video element.
                Assert.Contains("<video controls width=\"1140\" src=\"/s3" + u + ".mp4\">", site.Html);
                Assert.Contains("Trang: 3 / 3 trang", site.Html);
                site.Post(Site.D(), Cp, "Prev");
                Assert.Contains("src=\"/s2" + u + ".jpg\"", site.Html);
                Assert.Contains("Trang: 2 / 3 trang", site.Html);
                // An unknown id renders no slide and does not fail the page.
                site.Get("/Pages/Employee/LessonOnline.aspx?Id=-5");
                Assert.DoesNotContain("class=\"slide\"", site.Html);
                int quoted = Lesson("Q " + u, null, "/q\"" + u + ".jpg"), doc = Lesson("Doc " + u, null);
                new Lesson_bankBL().save(new Lesson_bank { LessonId = doc, SlideContent = "/d\"" + u + ".pdf", IsDocument = true });
                site.Get("/Pages/Employee/LessonOnline.aspx?Id=" + quoted);
                // A quote in a slide address is HTML-encoded in the attribute.
                Assert.Contains("src=\"/q&quot;" + u + ".jpg\"", site.Html);
                site.Get("/Pages/Employee/LessonOnline.aspx?Id=" + doc);
                // A document slide is shown in an iframe.
                Assert.Contains("<iframe src=\"/d&quot;" + u + ".pdf\"", site.Html);
            }
        }

        [Fact]
        public void CustomerBrowsesTheLessonsOfACategoryAndOpensASlideByItsLink()
        {
            string u = Site.Uid();
            // The page preselects the "REF" category, so the lesson is filed there.
            int refCat = Category("REF"), other = Category("C" + u);
            int id = Lesson("REF " + u, refCat, "/r1" + u + ".jpg", "/r2" + u + ".mp4");
            var slides = SlideIds(id);
            string customer = SignInTests.CreateUser("CUSTOMER", "secret1");
            using (var site = new Site())
            {
                site.SignIn(customer, "secret1");
                site.Get("/Pages/PC_OnlineTraining.aspx");
                Assert.Contains("value=\"" + refCat + "\" checked=\"checked\"", site.Html);
                int index = site.GridRows().FindIndex(r => r.Contains("REF " + u));
                Assert.True(index >= 0);
                // Filtering by a category with no lessons empties the grid.
                site.Post(Site.D("rdProduct", other.ToString()), Cp, "filter;");
                Assert.Empty(site.GridRows());
                site.Post(Site.D("rdProduct", refCat.ToString()), Cp, "filter;");
                // Opens the detail row of the lesson at the index found above.
                site.Post(Site.D(), "gvLessions", "DETAILROW|" + index);
                // Each slide links to /online-training/view/{lesson}/{slide}. Videos show the
                // icon.
                Assert.Contains("href='/online-training/view/" + id + "/" + slides[0] + "'><img class=\"img-responsive\" src='/r1" + u + ".jpg'", site.Html);
                Assert.Contains("href='/online-training/view/" + id + "/" + slides[1] + "'><img class=\"img-responsive\" src='../Content/Images/icon_video.jpg'", site.Html);
                // The link opens that slide directly, here page 2 of 2.
                site.Get("/online-training/view/" + id + "/" + slides[1]);
                Assert.Contains("src=\"/r2" + u + ".mp4\"", site.Html);
                Assert.Contains("Trang: 2 / 2 trang", site.Html);
            }
        }

        // ---- rules (fresh database) ----

        [Fact]
        public void SaveAddsForMinusOneUpdatesOtherwiseAndTheFiltersApply()
        {
            // Each rules test gets its own new database file.
            LogicTierBaseTests.FreshDatabase();
            var bl = new LessonsBL();
            Assert.True(bl.Save(new Lessons { Id = -1, CourseType = "Other", AccountId = 1, CourseName = "A", ProductId = 4 }));
            Assert.True(bl.Save(new Lessons { Id = -1, CourseType = "Manner", AccountId = 3, CourseName = "B" }));
            var a = bl.getDynamic(accountid: 1).Single();
            Assert.True(bl.Save(new Lessons { Id = a.Id, CourseType = "Other", AccountId = 1, CourseName = "A2", ProductId = 5 }));
            // An unknown id is not added; Save returns false.
            Assert.False(bl.Save(new Lessons { Id = 999, CourseName = "none" }));
            Assert.Equal("A2", bl.getDynamic(id: a.Id).Single().CourseName);
            Assert.Equal("A2", bl.getByPC(null, 1, "5", "Other").Single().CourseName);
            // After the update the lesson has category 5, so filtering on "4" finds nothing.
            Assert.Empty(bl.getDynamic(null, 1, "4", null));
            Assert.Equal("B", bl.getDynamic(coursetype: "Manner").Single().CourseName);
            Assert.Equal(2, bl.getDynamic().Count);
        }

        [Fact]
        public void NewLessonsAndSlidesComeLastAndSortReordersThem()
        {
            LogicTierBaseTests.FreshDatabase();
            var lessons = new LessonsBL();
            // Lessons come back in the order added.
            foreach (string n in new[] { "x", "y", "z" }) lessons.Save(new Lessons { Id = -1, AccountId = 1, CourseName = n });
            var ids = lessons.getDynamic().Select(l => l.Id).ToList();
            Assert.Equal(new[] { "x", "y", "z" }, lessons.getDynamic().Select(l => l.CourseName));
            var dt = new DataTable();
            dt.Columns.Add("Id", typeof(int)); dt.Columns.Add("Sort", typeof(int));
            dt.Rows.Add(ids[2], 1); dt.Rows.Add(ids[0], 2); dt.Rows.Add(ids[1], 3);
            // Sort returns the number of rows it reordered.
            Assert.Equal(3, lessons.Sort(dt));
            Assert.Equal(new[] { "z", "x", "y" }, lessons.getDynamic().Select(l => l.CourseName));

            var bank = new Lesson_bankBL();
            Assert.Equal(3, bank.savelist(new[] { "1", "2", "3" }.Select(s => new Lesson_bank { Id = -1, LessonId = ids[0], SlideContent = s }).ToList()));
            var slides = bank.GetDynamic(ids[0]);
            dt.Rows.Clear();
            dt.Rows.Add(slides[1].Id, 1); dt.Rows.Add(slides[2].Id, 2); dt.Rows.Add(slides[0].Id, 3);
            bank.SortImages(dt);
            // Id 0 also adds, and the new slide lands after the sorted ones.
            bank.save(new Lesson_bank { Id = 0, LessonId = ids[0], SlideContent = "4" });
            Assert.Equal(new[] { "2", "3", "1", "4" }, bank.GetDynamic(ids[0]).Select(s => s.SlideContent));
            Assert.Empty(bank.GetDynamic(ids[1]));
        }

        [Fact]
        public void SlidePagesHoldOneSlideWithTheCountAndADocumentsLink()
        {
            LogicTierBaseTests.FreshDatabase();
            var bank = new Lesson_bankBL();
            bank.save(new Lesson_bank { LessonId = 7, SlideContent = "/a.jpg" });
            bank.save(new Lesson_bank { LessonId = 7, SlideContent = "/doc.pdf", IsDocument = true });
            bank.save(new Lesson_bank { LessonId = 8, SlideContent = "/other.jpg" });
            // Arguments are lesson, user, page and page size. TotalRows counts the document too,
            // while the image has no link.
            var first = bank.getBylessonIdPageWise(7, "PC1", 1, 1).Single();
            Assert.Equal("/a.jpg|2|", first.SlideContent + "|" + first.TotalRows + "|" + first.link);
            // A document's link is its own address.
            Assert.Equal("/doc.pdf", bank.getBylessonIdPageWise(7, "PC1", 2, 1).Single().link);
            // A page past the end is empty, not an error.
            Assert.Empty(bank.getBylessonIdPageWise(7, "PC1", 3, 1));
            Assert.Equal(2, bank.getBylessonIdPageWise(7, "PC1", 1, 10).Count);
            Assert.Empty(bank.getBylessonIdPageWise(-1, "PC1", 1, 1));
        }

        [Fact]
        public void QuestionsComeWithTheirCourseNameAndDeletingALessonTakesItsSlidesAndQuestions()
        {
            LogicTierBaseTests.FreshDatabase();
            new LessonsBL().Save(new Lessons { Id = -1, AccountId = 1, CourseName = "Course" });
            int course = new LessonsBL().getDynamic().Single().Id;
            SqlHelper.Execute("INSERT INTO TrainingQuestions (CourseId, QuestionName, ansTrue) VALUES (@p0, 'q1', 'A'), (@p0, 'q2', 'B'), (99, 'q3', 'C')", course);
            new Lesson_bankBL().save(new Lesson_bank { LessonId = course, SlideContent = "/s.jpg" });
            var list = new TrainingQuestionBL().getAdmin(null, course);
            Assert.Equal("q1|Course,q2|Course", string.Join(",", list.Select(q => q.QuestionName + "|" + q.CourseName)));
            Assert.Equal("q2", new TrainingQuestionBL().getAdmin(list[1].QuestionId, null).Single().QuestionName);
            Assert.Equal(1, new TrainingQuestionBL().Delete(list[0].QuestionId.Value));
            // Returns 1 for the one lesson, even though its questions and slide also go.
            Assert.Equal(1, new LessonsBL().delete(course));
            Assert.Empty(new TrainingQuestionBL().getAdmin(null, course));
            Assert.Empty(new Lesson_bankBL().GetDynamic(course));
            // Questions of other courses are untouched.
            Assert.Single(new TrainingQuestionBL().getAdmin(null, 99));
        }
    }
}
