/*
 * Shows the signed-in user's attendance records for a chosen date range in a card view. On the
 * first request Page_Load fills both date editors. A "filter" callback on the panel validates the
 * range, queries AttendanceBL and binds the cards, and sets a session flag so CardView_Load
 * repeats that query on later requests. Validation failures and exceptions are reported through
 * the panel's cpAlert client property and are not thrown.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using WebApplication.Code;

namespace WebApplication.Pages.Employee
{
    public partial class EmployeeTimeSheet : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // Cleared so the client shows no alert until a filter callback sets one.
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                var date = DateTime.Now;
                var firstDayOfMonth = new DateTime(date.Year, date.Month, 1);
                this.fFromDate.Text = DateTime.Now.ToString(m_Dateformat);
                // Adding one month to the first of this month and stepping back a day gives the
                // month's last day: on the 15th of a 30-day month, From is the 15th and To is the
                // 30th.
                this.fToDate.Text = firstDayOfMonth.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            }
        }

        private void filtering()
        {
            try
            {
                string fFromDateS = null;
                string fToDateS = null;
                DateTime fFromDateD = DateTime.MinValue;
                DateTime fToDateD = DateTime.MinValue;
                if (!string.IsNullOrEmpty(fFromDate.Text))
                {
                    fFromDateS = fFromDate.Text;
                    // TryParse uses the server's current culture, not m_Dateformat. The query gets
                    // the raw text, not the parsed value.
                    if (!DateTime.TryParse(fFromDateS, out fFromDateD))
                    {
                        this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                        return;
                    }
                }
                else
                {
                    this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Bạn chưa chọn Ngày.";
                    return;
                }
                if (!string.IsNullOrEmpty(fToDate.Text))
                {
                    fToDateS = fToDate.Text;
                    if (!DateTime.TryParse(fToDateS, out fToDateD))
                    {
                        this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                        return;
                    }
                }
                else
                {
                    this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Bạn chưa chọn Ngày.";
                    return;
                }
                // Equal dates pass, so a single-day range is allowed.
                if (fToDateD < fFromDateD)
                {
                    this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "[Từ ngày] phải nhỏ hơn [Đến ngày].";
                    return;
                }
                // Only the user name and the two date strings are supplied. The other filters are
                // null.
                var listAttendance = new AttendanceBL().getList(userInfo.UserName, null, null, fFromDateS, fToDateS, null, null);
                if (listAttendance != null && listAttendance.Count > 0)
                {
                    // binding table
                    CardView.DataSource = listAttendance;
                    CardView.DataBind();
                }
                else
                {
                    CardView.DataSource = listAttendance;
                    CardView.DataBind();
                }
            }
            catch (Exception ex)
            {
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter == "filter")
            {
                // Once set, the flag makes every later CardView load in this session re-run
                // filtering, so the view keeps its data across requests such as paging.
                Session["needBind"] = true;
                filtering();
                // The new result set starts on the first page rather than at the previous page
                // index.
                this.CardView.PageIndex = 0;
            }
        }

        protected void CardView_Load(object sender, EventArgs e)
        {
            // The null check is needed because the key is absent until the first filter callback.
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                filtering();
            }
        }
    }
}
