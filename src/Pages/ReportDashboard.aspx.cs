/*
 * Fills dashboard labels on first load from three ReportBL totals for the signed-in user. Sales
 * value, quantity and market share cover the first of the current month to today; plan, actual and
 * edit counts cover today alone. Each label falls back to "0" or "0%" when a report has no rows or
 * the field is empty.
 */
using DevExpress.Web;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebApplication.Pages
{
    public partial class ReportDashboard : WebApplication.Code.Permission
    {
       
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Keeps the user name in hdfKey for client-side use.
                hdfKey["username"] = userInfo.UserName;

                DataTable dt;
                //report sale
                int year = DateTime.Now.Year;
                var firstDate = new DateTime(year, DateTime.Now.Month, 1);
                // Both ends of each date range are formatted with m_Dateformat and passed as
                // strings.
                string fromDate = firstDate.ToString(m_Dateformat);
                dt = LogicTier.Controllers.ReportBL.ChartSale(fromDate, DateTime.Now.ToString(m_Dateformat), userInfo.UserName, "Total");
                if (dt != null && dt.Rows.Count > 0)
                {
                    // {0:C} uses the current culture's currency format, and "{0:#.##}" keeps at
                    // most two decimals, so 12.345 shows as 12.35.
                    lblValue.Text = !string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["Price"])) ? string.Format("{0:C}", dt.Rows[0]["Price"]) : "0";
                    lblNumber.Text = !string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["Quantity"])) ? string.Format("{0:#.##}", dt.Rows[0]["Quantity"]) : "0";
                   
                }
                else {
                    lblValue.Text = "0";
                    lblNumber.Text = "0";
                }
                
                //report Martket
                int year2 = DateTime.Now.Year;
               var firstDate2 = new DateTime(year2, DateTime.Now.Month, 1);
                string fromDate2 = firstDate2.ToString(m_Dateformat);
                dt = LogicTier.Controllers.ReportBL.ChartMartketShare(fromDate2, DateTime.Now.ToString(m_Dateformat), userInfo.UserName, "Total");
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The percent format multiplies by 100, so 0.1234 shows as 12.34%.
                    lblmartket.Text = !string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["Draviria"])) ? string.Format("{0:#.##%}", dt.Rows[0]["Draviria"]) : "0%";
                   
                }
                else
                {
                    lblmartket.Text = "0%";
                }

                //report attend
                string fromDate3 = DateTime.Now.ToString(m_Dateformat);
                dt = LogicTier.Controllers.ReportBL.ChartAttendance(fromDate3, DateTime.Now.ToString(m_Dateformat), userInfo.UserName, "Total");
                if (dt != null && dt.Rows.Count > 0)
                {
                    lblPlan.Text = string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["Plan"])) ? "0" : dt.Rows[0]["Plan"].ToString();
                    lblActual.Text = string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["Actual"])) ? "0" : dt.Rows[0]["Actual"].ToString(); ;
                    lblChange.Text = string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["Edit"])) ? "0" : dt.Rows[0]["Edit"].ToString(); ;
                }
                else
                {
                    lblPlan.Text = "0";
                    lblActual.Text = "0";
                    lblChange.Text = "0";
                }
            }
        }

       
    }
}
