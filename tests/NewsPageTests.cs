using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using Xunit;
using static Tests.EventsPageTests;

namespace Tests
{
    /// <summary>NewsCreate, NewsArticle, ForumCreate, Forum, Community_Events and Community_News on the started site.</summary>
    public class NewsPageTests
    {
        /// <summary>
        /// Runs for news and forum. Each page reports a different success value after saving.
        /// </summary>
        [Theory]
        [InlineData("NewsCreate", "txtNewsName", "NewsArticle", "News", "UploadFile_0")]
        [InlineData("ForumCreate", "txtTitle", "Forum", "Forum", "UploadFile")]
        public void AnArticleIsSavedWithItsFilesListedEditedAndDeleted(string create, string title, string list, string type, string saved)
        {
            string name = NewName(type);
            using (var site = Site.Open("/Pages/" + create + ".aspx"))
            {
                // A blank title is refused with a message.
                site.Post(Site.D(title, ""), "FormCallback", "save;");
                Assert.Equal("Nhập tiêu đề tin tức", site.Message("cpAlert"));
                // The cover image and the form fields go in one request.
                site.PostFile("ImageControl", "cover.png", Png, Site.D(title, name, "editorContent", "<p>x</p>", "rdStatus", "0", "__EVENTARGUMENT", "save;"), "FormCallback");
                Assert.Equal(saved, site.Message("cpAlert"));
                site.PostFile("UploadControl", "note.pdf", Encoding.ASCII.GetBytes("%PDF-1.4"));
                // A saved attachment replies "Sucess_" plus the article id, spelled as the page
                // returns it.
                int id = int.Parse(Regex.Match(site.Message("CallbackData"), "^Sucess_(\\d+)$").Groups[1].Value);
                // Points the static connection back at the site database, since the rules tests
                // may have moved it to a temp file.
                Site.UseSiteDatabase();
                var article = ArticlesBL.GetList(id, type).Single();
                Assert.True(article.ArticleName == name && article.StatusId == 0 && article.ImagePath == "/UploadFiles/" + type + "/Images/cover.png");
                site.Get(article.FilePath);
                Assert.Equal("%PDF-1.4", site.Html);

                site.Get("/Pages/" + list + ".aspx");
                Assert.Contains("href='" + create + ".aspx?Id=" + id + "'", Assert.Single(site.GridRows(), r => r.Contains(name)));
                site.Get("/Pages/" + create + ".aspx?Id=" + id);
                Assert.Contains("value=\"" + name + "\"", site.Html);
                Assert.Contains("href=\"/UploadFiles/" + type + "/Files/note.pdf\"", site.Html);
                // Checking delete removes only the attachment; the cover image stays.
                site.Post(Site.D("ckDelete", "on"), "FormCallback", "save;" + id);
                Assert.Equal("LoadData_" + id, site.Message("cpAlert"));
                article = ArticlesBL.GetList(id, type).Single();
                Assert.True(article.FilePath == null && article.ImagePath == "/UploadFiles/" + type + "/Images/cover.png");

                site.Get("/Pages/" + list + ".aspx");
                site.Post(Site.D(), "DataCallback", "delete;" + id);
                Assert.Equal("Thành công", site.Message("cpAlert"));
                Assert.DoesNotContain(site.GridRows(), r => r.Contains(name));
                // Deleting an id that is already gone fails.
                site.Post(Site.D(), "DataCallback", "delete;" + id);
                Assert.Equal("KHÔNG thành công", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void NewsRefusesAnAttachmentOfAnotherKind()
        {
            int id = NewArticle("News", NewName("Doc"), DateTime.Today);
            using (var site = Site.Open("/Pages/NewsCreate.aspx?Id=" + id))
            {
                site.PostFile("UploadControl", "run.sh", Encoding.ASCII.GetBytes("#!"));
                // An attachment of another kind is refused and the article keeps no file.
                Assert.Equal("NoUpload_" + id, site.Message("CallbackData"));
                Assert.Null(ArticlesBL.GetList(id, null).Single().FilePath);
            }
        }

        [Theory]
        [InlineData("/Pages/Community_Events.aspx", "/Community_Events.aspx", "Events")]
        [InlineData("/Pages/Community_News.aspx", "/news.html", "News")]
        public void CommunityPageShowsOneArticleThenTenOthers(string page, string route, string type)
        {
            Site.UseSiteDatabase();
            // Clears the type first so only this test's articles can be shown.
            SqlHelper.Execute("DELETE FROM Articles WHERE ArticleType = @p0", type);
            string lone = NewName("Lone");
            int loneId = NewArticle(type, lone, new DateTime(2030, 5, 6));
            string hidden = NewName("Hidden");
            // Status 0 hides an article even though it is the newest.
            NewArticle(type, hidden, new DateTime(2030, 5, 7), null, 0);
            using (var site = new Site())
            {
                site.Get(route);
                Assert.Contains("<h5 class='cate-title'>" + lone + "</h5>", site.Html);
                Assert.Contains("Ngày đăng: 06/05/2030</i>", site.Html);
                Assert.Contains("<p>" + lone + "</p>", site.Html);
                // With one visible article there is no list of others.
                Assert.DoesNotContain("<li>", site.Html);
                Assert.DoesNotContain(hidden, site.Html);

                // Eleven older articles, Other 1 newest. They are dated 5 May back to 25 April.
                var others = Enumerable.Range(1, 11).Select(i => NewArticle(type, NewName("Other"), new DateTime(2030, 5, 6).AddDays(-i), "/UploadFiles/o" + i + ".png")).ToList();
                site.Get(page);
                Assert.Contains("<h5 class='cate-title'>" + lone + "</h5>", site.Html);
                var links = Regex.Matches(site.Html, "<img src=\"(/UploadFiles/o\\d+\\.png)\".*?<a href=\"" + Regex.Escape(page) + "\\?Id=(\\d+)\">").Cast<Match>().ToList();
                // Only ten are listed, newest first; the oldest is left out.
                Assert.Equal(others.Take(10), links.Select(m => int.Parse(m.Groups[2].Value)));
                Assert.Equal("/UploadFiles/o1.png", links[0].Groups[1].Value);

                site.Get(page + "?Id=" + others[10]);
                // The oldest is 6 May minus 11 days, which gives 25/04/2030.
                Assert.Contains("Ngày đăng: 25/04/2030</i>", site.Html);
                Assert.Contains("?Id=" + loneId + "\">" + lone + "</a>", site.Html);
                // The article being read is not listed among the others.
                Assert.DoesNotContain("?Id=" + others[10] + "\">", site.Html);
                site.Get(page + "?Id=0");
                // Id 0 still loads the page.
                Assert.True(site.Response.IsSuccessStatusCode);
            }
        }
    }
}
