/*
 * Shows the employee's sales in cvSale through odsDailySale, filtered by the month and year of the
 * report date. A "filter" callback sets Session["needBind"] and binds. From then on, every load of
 * the card view re-binds with the same parameters, so page changes keep the filter. Nothing in
 * this page clears the flag.
 */
using LogicTier.Controllers;
using LogicTier.Models;
using DevExpress.Web;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;
namespace WebApplication.Pages.Employee
{
    public partial class DailySale : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {               
                // On the first request cpAlert starts empty so the client reads a defined value.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            }
        }

        protected void cvSale_Load(object sender, EventArgs e)
        {
            //load lai cardview khi khi chuyen page
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                // filtering rebuilds the data source parameters from the current date box, because
                // they are not carried over between requests.
                filtering();
            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter == "filter")
            {
                // The flag is set before binding so later cvSale loads within this session also
                // re-run filtering.
                Session["needBind"] = true;
                filtering();
                // A new filter always starts at the first card page.
                cvSale.PageIndex = 0;
            }            
        }

        private void filtering()
        {
            string reportDate = null;
            string month = null;
            string year = null;

            DateTime date = DateTime.MinValue;

            if (!String.IsNullOrEmpty(txReportDate.Text))
            {
                reportDate = txReportDate.Text;
            }
            else
            {
                // An empty date box falls back to today in m_Dateformat.
                reportDate = DateTime.Now.ToString(m_Dateformat);
            }

            if (!DateTime.TryParse(reportDate, out date))
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                // On a parse failure the alert is set and no rebind happens, so the card view
                // keeps its earlier data.
                return;
            }

            // Only month and year are passed, so any two days of the same month give identical
            // data, e.g. the 1st and 15th of January both yield month "1".
            month = Convert.ToDateTime(reportDate).Month.ToString();
            year = Convert.ToDateTime(reportDate).Year.ToString();


            odsDailySale.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsDailySale.SelectParameters["empId"].DefaultValue = userInfo.EmployeeId.ToString(); 
            odsDailySale.SelectParameters["month"].DefaultValue = month;
            odsDailySale.SelectParameters["year"].DefaultValue = year;
            // The data source is bound first so the card view reads the updated parameters.
            odsDailySale.DataBind();
            cvSale.DataBind();
        }

        protected void txReportDate_Init(object sender, EventArgs e)
        {
            // The date box shows today by default when the control initialises.
            txReportDate.Date = DateTime.Today;
            
        }

    }
}
