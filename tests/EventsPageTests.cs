using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Models;
using Xunit;

namespace Tests
{
    /// <summary>EventsCreate, EventsSlide, Events and FunctionArticleService on the started site; the ArticlesBL rules.</summary>
    public class EventsPageTests
    {
        /// <summary>A 1x1 PNG image.</summary>
        internal static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
        /// <summary>
        /// Shared empty field set for posts that carry only an event target and argument. Every
        /// test reads it, so nothing may add to it.
        /// </summary>
        static readonly Dictionary<string, string> None = new Dictionary<string, string>();

        /// <summary>
        /// Eight hex digits of a new Guid keep names apart on the shared site database (for example
        /// "Ev3f9a01c2"). That lets Contains and Single match only this test's rows.
        /// </summary>
        internal static string NewName(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

        /// <summary>An article written straight into the site's database.</summary>
        internal static int NewArticle(string type, string name, DateTime datePost, string imagePath = null, int status = 1)
        {
            // Points the business layer at the site's database rather than the fresh one the rule
            // tests build. Otherwise the page would not see the article.
            Site.UseSiteDatabase();
            return ArticlesBL.Save(new Articles { ArticleName = name, ArticleType = type, ArticleContent = "<p>" + name + "</p>", DatePost = datePost, ImagePath = imagePath, StatusId = status }).Value;
        }

        /// <summary>
        /// Reads the row again on every call, so each assert sees the state after the last post.
        /// </summary>
        static Articles Saved(int id) { Site.UseSiteDatabase(); return ArticlesBL.GetList(id, null).Single(); }

        /// <summary>
        /// The order of the data-id attributes in the page is the slide order the page shows.
        /// </summary>
        static List<int> SlideIds(Site site) { return Regex.Matches(site.Html, "data-id='(\\d+)'").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList(); }

        [Fact]
        public void EventsCreateSavesTheEventAndItsCoverThenItsAttachmentAndEditsIt()
        {
            string title = NewName("Ev");
            using (var site = Site.Open("/Pages/EventsCreate.aspx"))
            {
                // An empty title is refused before anything is written.
                site.Post(Site.D("txtEventsName", ""), "FormCallback", "save;");
                Assert.Equal("Nhập tiêu đề sự kiện", site.Message("cpAlert"));
                // The cover travels in the same post as the save callback. A new event answers
                // with id 0, so its id can only be read from the attachment upload's reply below.
                site.PostFile("ImageControl", "cover.png", Png,
                    Site.D("txtEventsName", title, "editorContent", "<p>Hội chợ</p>", "rdStatus", "1", "__EVENTARGUMENT", "save;"), "FormCallback");
                Assert.Equal("UploadFile_0", site.Message("cpAlert"));
                site.PostFile("UploadControl", "plan.pdf", Encoding.ASCII.GetBytes("%PDF-1.4"));
                // The reply must be exactly that prefix followed by digits. Any other text fails
                // the parse.
                int id = int.Parse(Regex.Match(site.Message("CallbackData"), "^Sucess_(\\d+)$").Groups[1].Value);
                var saved = Saved(id);
                Assert.True(saved.ArticleName == title && saved.ArticleType == "Events" && saved.ArticleContent == "<p>Hội chợ</p>" && saved.StatusId == 1);
                Assert.Equal("/UploadFiles/Events/Images/cover.png", saved.ImagePath);
                Assert.Equal("/UploadFiles/Events/Files/plan.pdf", saved.FilePath);
                // The cover is served back byte for byte from the stored path.
                site.Get(saved.ImagePath);
                Assert.Equal(Png, site.Response.Content.ReadAsByteArrayAsync().Result);

                site.Get("/Pages/EventsCreate.aspx?Id=" + id);
                Assert.Contains("value=\"" + title + "\"", site.Html);
                // Content comes back HTML-encoded inside the editor's textarea.
                Assert.Contains("&lt;p&gt;Hội chợ&lt;/p&gt;</textarea>", site.Html);
                Assert.Contains("data:image/png;base64," + Convert.ToBase64String(Png), site.Html);
                Assert.Contains("href=\"/UploadFiles/Events/Files/plan.pdf\"", site.Html);
                Assert.Contains("NavigateSlide(" + id + ")", site.Html);
                Assert.Contains("window.location = 'EventsSlide.aspx?Id=' + id", site.Html);
                // Saving with the id and no files renames the event and keeps both paths. The
                // answer carries the event's own id.
                site.Post(Site.D("txtEventsName", title + "!"), "FormCallback", "save;" + id);
                Assert.Equal("UploadFile_" + id, site.Message("cpAlert"));
                Assert.True(Saved(id).ArticleName == title + "!" && Saved(id).ImagePath == saved.ImagePath && Saved(id).FilePath == saved.FilePath);
                // ckDelete clears only the attachment and keeps the cover. The answer then is
                // LoadData_ instead of UploadFile_.
                site.Post(Site.D("ckDelete", "on"), "FormCallback", "save;" + id);
                Assert.Equal("LoadData_" + id, site.Message("cpAlert"));
                Assert.True(Saved(id).FilePath == null && Saved(id).ImagePath == saved.ImagePath);
                // Any extension is taken as an attachment. Bytes 77 and 90 are ASCII "MZ", which
                // the download must return unchanged.
                site.PostFile("UploadControl", "lich.exe", new byte[] { 77, 90 });
                Assert.Equal("Sucess_" + id, site.Message("CallbackData"));
                Assert.Equal("/UploadFiles/Events/Files/lich.exe", Saved(id).FilePath);
                site.Get(Saved(id).FilePath);
                Assert.Equal("MZ", site.Html);
            }
        }

        /// <summary>
        /// The page is opened on article a, then b is loaded in the same session. Posting a's form
        /// with "save;a" must change a and leave b alone, so the id in the argument picks the row.
        /// </summary>
        [Theory]
        [InlineData("EventsCreate", "txtEventsName", "Events")]
        [InlineData("NewsCreate", "txtNewsName", "News")]
        public void SaveWritesTheArticleOfItsOwnPageWhenAnotherIsOpen(string page, string title, string type)
        {
            string first = NewName("First"), second = NewName("Second");
            int a = NewArticle(type, first, DateTime.Today), b = NewArticle(type, second, DateTime.Today);
            using (var site = Site.Open("/Pages/" + page + ".aspx?Id=" + a))
            {
                var form = site.Fields();
                site.Get("/Pages/" + page + ".aspx?Id=" + b);
                form[title] = first + "!";
                form["__EVENTTARGET"] = "FormCallback";
                form["__EVENTARGUMENT"] = "save;" + a;
                site.Post(form);
                Assert.True(Saved(a).ArticleName == first + "!" && Saved(b).ArticleName == second);
            }
        }

        [Fact]
        public void EventsSlideUploadsSeveralImagesSortsAndDeletesThem()
        {
            int id = NewArticle("Events", NewName("Slide"), DateTime.Today);
            using (var site = Site.Open("/Pages/EventsSlide.aspx?Id=" + id))
            {
                // A non-image file is not stored and gives no callback data.
                site.PostFile("pageControl$upImages", "notes.txt", Encoding.ASCII.GetBytes("text"));
                Assert.Null(site.Message("CallbackData"));
                // Two files in one post are stored in the order given under
                // /UploadFiles/Events/Slide/<id>/.
                site.PostFiles("pageControl$upImages", new Dictionary<string, byte[]> { { "a.png", Png }, { "b.png", Png } });
                Assert.Equal("Lưu thành công!", site.Message("CallbackData"));
                var slides = ArticlesBL.GetGalleries(null, id);
                Assert.Equal(new[] { "a.png", "b.png" }.Select(n => "/UploadFiles/Events/Slide/" + id + "/" + n), slides.Select(g => g.ImagePath));
                // Plain concatenation because ImagePath starts with "/". Path.Combine would take a
                // rooted second part as the whole path.
                Assert.All(slides, g => Assert.True(File.Exists(Path.Combine(Site.Root, "src") + g.ImagePath)));
                Assert.Contains("<img class=\"img-slide\" style=\"float: none\" src='/UploadFiles/Events/Slide/" + id + "/b.png'", site.Html);
                int a = slides[0].Id, b = slides[1].Id;
                Assert.Equal(new[] { a, b }, SlideIds(site));

                // "sort_b_a" puts b first.
                site.Post(None, "TabPage", "sort_" + b + "_" + a);
                Assert.Equal(new[] { b, a }, SlideIds(site));
                site.Post(None, "TabPage", "x_" + b);
                Assert.Equal("Xóa thành công!", site.Message("cpAlert"));
                Assert.Equal(new[] { a }, SlideIds(site));
                // Deleting the same slide twice reports failure the second time.
                site.Post(None, "TabPage", "x_" + b);
                Assert.Equal("Xóa KHÔNG thành công!", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void EventsListsTheEventsBetweenTheDatesAndDeletesOne()
        {
            string recent = NewName("Now"), old = NewName("Old");
            int id = NewArticle("Events", recent, DateTime.Today);
            // An event 40 days old falls outside the default range, and News never appears here.
            // Moving the from-date 41 days back brings the old event in.
            NewArticle("Events", old, DateTime.Today.AddDays(-40));
            NewArticle("News", recent + "News", DateTime.Today);
            using (var site = Site.Open("/Pages/Events.aspx"))
            {
                var row = Assert.Single(site.GridRows(), r => r.Contains(recent));
                Assert.Contains("href='EventsCreate.aspx?Id=" + id + "'", row);
                Assert.DoesNotContain(site.GridRows(), r => r.Contains(old) || r.Contains(recent + "News"));
                site.Post(Site.D("fFromDate", DateTime.Today.AddDays(-41).ToString("yyyy-MM-dd")), "DataCallback", "filter");
                Assert.Contains(site.GridRows(), r => r.Contains(old));

                site.Post(None, "DataCallback", "delete;" + id);
                Assert.Equal("Thành công", site.Message("cpAlert"));
                Assert.DoesNotContain(site.GridRows(), r => r.Contains(recent));
                // A second delete of the same id reports failure.
                site.Post(None, "DataCallback", "delete;" + id);
                Assert.Equal("KHÔNG thành công", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void ArticleServiceSavesASlideName()
        {
            int id = NewArticle("Events", NewName("Named"), DateTime.Today);
            int slide = ArticlesBL.SaveGallery(new ArticlesGallery { ArticleId = id, ImagePath = "/x.png" });
            using (var http = new HttpClient())
            {
                Func<string, string> post = json => http.PostAsync(Site.Base + "/Pages/FunctionArticleService.asmx/SaveImageName",
                    new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
                // The ASMX JSON endpoint wraps its result in "d". Id 0 gives "Fail".
                Assert.Equal("{\"d\":\"Ok\"}", post("{\"Id\":" + slide + ",\"value\":\"Ảnh đẹp\"}"));
                Assert.Equal("Ảnh đẹp", ArticlesBL.GetGalleries(slide, null).Single().ImageName);
                Assert.Equal("{\"d\":\"Fail\"}", post("{\"Id\":0,\"value\":\"x\"}"));
            }
        }

        [Fact]
        public void SaveInsertsThenUpdatesOnlyTheFieldsGiven()
        {
            // These rule tests start from an empty database, so counts such as the Single below
            // hold.
            LogicTierBaseTests.FreshDatabase();
            int id = ArticlesBL.Save(new Articles { ArticleName = "A", ArticleType = "News", ArticleContent = "c", DatePost = new DateTime(2030, 1, 2),
                Position = "ALL", Region = "ALL", StatusId = 1, StatusName = "On", ImagePath = "/i.png" }).Value;
            Assert.True(id > 0);
            // Saving with an Id updates only the fields given and returns that id. Null fields
            // keep their stored values.
            Assert.Equal(id, ArticlesBL.Save(new Articles { Id = id, FilePath = "/f.pdf" }));
            var a = ArticlesBL.GetList(id, null).Single();
            Assert.True(a.ArticleName == "A" && a.ArticleContent == "c" && a.DatePost == new DateTime(2030, 1, 2) && a.StatusId == 1
                && a.ImagePath == "/i.png" && a.FilePath == "/f.pdf" && a.Position == "ALL");
            // An empty ImagePath clears it to null, where a null ImagePath keeps it.
            Assert.Equal(id, ArticlesBL.Save(new Articles { Id = id, ArticleName = "B", ImagePath = "" }));
            a = ArticlesBL.GetList(id, null).Single();
            Assert.True(a.ArticleName == "B" && a.ImagePath == null && a.FilePath == "/f.pdf" && a.StatusName == "On");
            // An unknown id returns 0 and inserts nothing.
            Assert.Equal(0, ArticlesBL.Save(new Articles { Id = id + 1, ArticleName = "C" }));
            Assert.Single(ArticlesBL.GetList(null, null));
        }

        [Fact]
        public void ArticlesAreListedByTypeAndDateNewestFirst()
        {
            LogicTierBaseTests.FreshDatabase();
            int older = ArticlesBL.Save(new Articles { ArticleName = "old", ArticleType = "Events", DatePost = new DateTime(2030, 1, 1), StatusId = 1 }).Value;
            // The newer article is at 08:00 on the 5th, yet a to-date of "2030-01-05" still lists
            // it. The to-date therefore covers the whole day.
            int newer = ArticlesBL.Save(new Articles { ArticleName = "new", ArticleType = "Events", DatePost = new DateTime(2030, 1, 5, 8, 0, 0), StatusId = 1 }).Value;
            ArticlesBL.Save(new Articles { ArticleName = "news", ArticleType = "News", DatePost = new DateTime(2030, 1, 9) });
            Assert.Equal(new[] { newer, older }, ArticlesBL.GetArticles(null, "Events").Select(a => a.Id));
            // Given an id, only that article is returned, and only if its type matches.
            Assert.Equal(new[] { older }, ArticlesBL.GetArticles(older, "Events").Select(a => a.Id));
            Assert.Empty(ArticlesBL.GetArticles(older, "News"));
            Assert.Equal(new[] { newer }, ArticlesBL.GetList(null, "Events", "2030-01-02", "2030-01-05").Select(a => a.Id));
            // A null from-date sets no lower bound.
            Assert.Equal(new[] { older }, ArticlesBL.GetList(null, "Events", null, "2030-01-04").Select(a => a.Id));
            // Id 0 is taken as an id, not as "all", so nothing matches.
            Assert.Empty(ArticlesBL.GetList(0, null));
        }

        [Fact]
        public void GallerySortsNamesAndDeletesSlides()
        {
            LogicTierBaseTests.FreshDatabase();
            int article = ArticlesBL.Save(new Articles { ArticleName = "g", ArticleType = "Events" }).Value;
            // Slides come back in the order they were saved until sorted.
            int[] ids = Enumerable.Range(0, 3).Select(i => ArticlesBL.SaveGallery(new ArticlesGallery { ArticleId = article, ImagePath = "/s" + i + ".png" })).ToArray();
            Assert.Equal(ids, ArticlesBL.GetGalleries(null, article).Select(g => g.Id));
            // SortImages reads Id and Sort columns and returns the rows it changed, here 3. Index
            // then equals the given Sort.
            var sort = new DataTable();
            sort.Columns.Add("Id", typeof(int));
            sort.Columns.Add("Sort", typeof(int));
            sort.Rows.Add(ids[2], 1);
            sort.Rows.Add(ids[0], 2);
            sort.Rows.Add(ids[1], 3);
            Assert.Equal(3, ArticlesBL.SortImages(sort));
            Assert.Equal(new[] { ids[2], ids[0], ids[1] }, ArticlesBL.GetGalleries(ArticlesGalleryId: null, ArticleId: article).Select(g => g.Id));
            Assert.Equal(new[] { 1, 2, 3 }, ArticlesBL.GetGalleries(null, article).Select(g => g.Index));

            Assert.Equal(1, ArticlesBL.SaveImageName(ids[0], "first"));
            Assert.Equal("first", ArticlesBL.GetGalleries(ids[0], null).Single().ImageName);
            // An unknown slide id changes nothing and returns 0.
            Assert.Equal(0, ArticlesBL.SaveImageName(ids[2] + 1, "none"));
            Assert.Equal(1, ArticlesBL.DeleteGallery(ids[1]));
            Assert.Equal(0, ArticlesBL.DeleteGallery(ids[1]));
            // Deleting the article also removes its slides.
            Assert.Equal(1, ArticlesBL.Delete(article));
            Assert.Empty(ArticlesBL.GetGalleries(null, null));
        }
    }
}
