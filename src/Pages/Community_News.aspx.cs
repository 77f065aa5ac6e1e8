/*
 * Shows one community news article, using the same flow as the events page but for the "News"
 * category. Page_Load reads an optional Id on the first request. LoadData renders the chosen
 * article, or the first one returned, into ltrContent. LoadMoreData then lists up to ten other
 * news items as links back to this page in ltrMoreEvents.
 */
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication.Pages
{
    public partial class Community_News : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["Id"] != null)
                {
                    int Id = Convert.ToInt32(Request.QueryString["Id"]);
                    LoadData(Id);
                }
                else
                {
                    LoadData(null);
                }
            }
        }

        protected void LoadData(int? Id)
        {
            // articles[0] is used as the article to display, whether or not an Id was given.
            List<Articles> articles = ArticlesBL.GetArticles(Id, "News");
            // An empty result leaves both literals unassigned.
            if (articles.Count == 0)
                return;
            string str = "";
            str += "<div class='row'>\r\n                                 <div class='col-md-12'>";
            str += "<h5 class='cate-title'>" + articles[0].ArticleName + "</h5>";
            str += " <i style='color: #828282; margin-right: 10px; padding-bottom: 5px; display: block'>Ngày đăng: " + Convert.ToDateTime(articles[0].DatePost).ToString("dd/MM/yyyy") + "</i>";
            str += " </div>\r\n                    </div>\r\n                    <div class='row'>\r\n                    <div class='col-md-12'>";
            // Article content is inserted as raw HTML.
            str += articles[0].ArticleContent;
            str += " </div>\r\n                    </div>";
            ltrContent.Text = str;
            if (Id == null)
            {
                // Without an Id, the displayed article is the first entry, so dropping it keeps it
                // out of the list below.
                articles.RemoveAt(0);
                LoadMoreData(articles);
            }
            else
            {
                // With an Id, a separate null-Id fetch is filtered so the displayed article is
                // excluded.
                List<Articles> lst = ArticlesBL.GetArticles(null, "News").Where(a => a.Id != Id).ToList();

                LoadMoreData(lst);
            }
        }

        protected void LoadMoreData(List<Articles> lst)
        {
            // The heading and list are written even when lst is empty, leaving an empty list under
            // the heading.
            string str = "<div class='row'>\r\n                    <div class='col-md-12'>\r\n                     <h5 class='category-title-main'>Tin tức khác</h5>\r\n                <hr class='bl-header'>\r\n                <ul class='news-list-other'>";

            int i = 0;
            foreach (Articles l in lst)
            {
                // Caps output at ten items, e.g. twelve articles give ten links.
                if (i < 10)
                {
                    str += "<li><div style=\"width: 200px; height: 125px; position:relative\" >";
                    str += "<img src=\"" + l.ImagePath + "\" alt=\"\" style=\"position: absolute; margin: auto; top: 0; right: 0; left: 0; bottom: 0; max-height: 125px;width: 100%; \" height=\"125\"/>";
                    // The link's Id is read back by Page_Load to load that article.
                    str += "</div><a href=\"/Pages/Community_News.aspx?Id=" + l.Id.ToString()
                     + "\">" + l.ArticleName + "</a>";
                    str += " </li>";
                }
                i++;
            }
            str += "</ul>\r\n            </div>\r\n            </div>";
            ltrMoreEvents.Text = str;
        }
    }
}
