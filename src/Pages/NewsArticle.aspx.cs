/*
 * Runs the news article list: the first load clears the hidden region and position keys and
 * presets the date filter and ArticleId, and each panel callback either deletes the article in
 * "delete;<id>" or rebinds the grid.
 */
using DevExpress.Data;
using DevExpress.Security;
using System;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LogicTier.Controllers;
using WebApplication.Code;
using DevExpress.Web;

namespace WebApplication.Pages
{
    public partial class NewsArticle : Code.Permission
    {
    
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DataCallback.JSProperties["cpAlert"] = "";
                hdfKey.Set("region", "");
                hdfKey.Set("position", "");
                DateTime datenow = DateTime.Now;
                var datefirst = new DateTime(datenow.Year, datenow.Month, 1);

                // The range runs from yesterday to the last day of the current month, found as the
                // first of next month minus one day.
                fFromDate.Text = datenow.AddDays(-1).ToString(m_Dateformat);
                fToDate.Text = datefirst.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
                hdfKey.Set("ArticleId", 0);
            }
        }

        protected void DataCallback_Callback(object sender, CallbackEventArgsBase e)
        {
            var p = e.Parameter.Split(';');
            if (p[0] == "delete")
            {
               int? delete = ArticlesBL.Delete(Convert.ToInt32(p[1]));
               // A null result fails the > 0 test, so it is reported as a failure.
               if (delete > 0)
                   DataCallback.JSProperties["cpAlert"] ="Thành công";
               else
                   DataCallback.JSProperties["cpAlert"] = "KHÔNG thành công";
            }
            else
                gvNews.DataBind();
          
        }
    }
}
