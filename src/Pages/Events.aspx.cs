/*
 * Code-behind for the events page. On first load it fills the default date filters. Its callback
 * either deletes one record by id and returns an alert text to the client, or rebinds the events
 * grid.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebApplication.Code;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;

namespace WebApplication.Pages
{
    public partial class Events : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Clearing cpAlert on first render means the client reads an empty alert until a
                // delete callback sets one.
                DataCallback.JSProperties["cpAlert"] = "";

                DateTime DateNow = DateTime.Now;
                DateTime firstDayOfMonth = new DateTime(DateNow.Year, DateNow.Month, 1);

                fFromDate.Text = DateNow.AddDays(-1).ToString(m_Dateformat);
                // The from-date is yesterday. The to-date is the last day of the current month,
                // found as the first of next month minus one day: on 15 March that gives 14 March
                // to 31 March. Both are written with m_Dateformat.
                fToDate.Text = firstDayOfMonth.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            }
        }

        protected void DataCallback_Callback(object sender, CallbackEventArgsBase e)
        {
            // A parameter of the form "delete;<id>" deletes that id; any other value only rebinds
            // gvEvents.
            string[] par = e.Parameter.Split(new[] { ';' });
            if (par[0] == "delete")
            {
                var id = ArticlesBL.Delete(Convert.ToInt32(par[1]));
                // A positive return counts as success; zero or a negative value sets the other
                // alert text.
                if (id > 0)
                {
                    DataCallback.JSProperties["cpAlert"] = "Thành công";
                }
                else
                {
                    DataCallback.JSProperties["cpAlert"] = "KHÔNG thành công";
                }
            }
            else
                gvEvents.DataBind();

        }

    }
}
