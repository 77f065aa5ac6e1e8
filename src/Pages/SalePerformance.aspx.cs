/*
 * Shows a sale performance grid filtered by report month and year, account, outlet, leader and
 * employee, and exports it in several formats. The combo boxes cascade: leaders load on init, the
 * employee list reloads by callback for the selected leader, and the outlet list reloads by
 * callback with an employee id. The "filter" callback sets Session["needBind"]; after that, every
 * grid load calls filtering, which copies the selections into the data source parameters. This
 * page uses the same session key as the sales import page.
 */
using DevExpress.Export;
using DevExpress.Web;
using DevExpress.XtraPrinting;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebApplication.Code;
using DevExpress.Data;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using DevExpress.SpreadsheetSource.Xlsx.Schema;
using LogicTier;
using LogicTier.Controllers;
using LogicTier.Models;
using Newtonsoft.Json;

namespace WebApplication.Pages
{
    public partial class SalePerformance : Permission
    {
        #region [ Init parameters ]

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Starts the client alert empty on first render.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ""; 
            }
        }
        

        #endregion

        #region [Filtering]
        private void filtering()
        {
            String reportDate = null;
            String month = null;
            String year = null;
            String accountNo = null;
            String leader = null;
            String employee = null;
            String shopCode = null;
            DateTime temp = DateTime.MinValue;
            if (!String.IsNullOrEmpty(txReportDate.Text))
            {
                reportDate = txReportDate.Text;
            }
            else
            {
                // With no date entered, today's date, formatted with m_Dateformat, is used.
                reportDate = DateTime.Now.ToString(m_Dateformat);
            }
            // An unparseable date stops the method with a Vietnamese format warning, and the grid
            // is not rebound.
            if (!DateTime.TryParse(reportDate, out temp))
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01]."; return;
            }
            else
            {
                // Only the month and year of the date reach the query; for example, any day in
                // March gives month "3".
                month = Convert.ToDateTime(reportDate).Month.ToString();
                year = Convert.ToDateTime(reportDate).Year.ToString();
            }
            // Combo boxes with no selection leave their parameter null, so that filter is not
            // given a value.
            if (cbAccount.Value != null) accountNo = cbAccount.Value.ToString();
            if (cbOutlet.Value != null) shopCode = cbOutlet.Value.ToString();
            if (cbLearder.Value != null) leader = cbLearder.Value.ToString();
            if (cbEmployee.Value != null) employee = cbEmployee.Value.ToString();

            #region select parameters Sale                
            odsSale.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsSale.SelectParameters["empId"].DefaultValue = employee;
            odsSale.SelectParameters["ParentId"].DefaultValue = leader;
            odsSale.SelectParameters["ShopId"].DefaultValue = shopCode;
            odsSale.SelectParameters["account"].DefaultValue = accountNo;
            odsSale.SelectParameters["month"].DefaultValue = month;
            odsSale.SelectParameters["year"].DefaultValue = year;
            #endregion
            odsSale.DataBind();
            gvSale.DataBind();
        }

        #endregion

        protected void gvSale_Load(object sender, EventArgs e)
        {
            gvSale.JSProperties["cpSale"] = "";
            if (Session["needBind"] != null && (bool)Session["needBind"] == true)
            {
                filtering();
            }
        }
       
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                if (e.Parameter == "filter")
                {
                    Session["needBind"] = true;
                    filtering();
                    // Resets to the first page so the new filter result starts at the top.
                    gvSale.PageIndex = 0;
                }
            }
            catch (Exception ex)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        #region [ Export Function ] 
        protected void ToolbarExport1_ItemClick(object source, ExportToolbar.ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {
                case ExportToolbar.DemoExportFormat.Pdf:
                    // The file name is "PCPerform_", a space, then the current millisecond (0 to
                    // 999), for example "PCPerform_ 345".
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "PCPerform_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WritePdfToResponse();
                    // After the export has been written to the response, the grid is taken out of
                    // the page's control tree.
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Xls:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "PCPerform_", DateTime.Now.Millisecond);
                    // The Xls, Xlsx and Csv exports use WYSIWYG mode, so the file follows the
                    // grid's on-screen layout.
                    ASPxGridViewExporter1.WriteXlsToResponse(new XlsExportOptionsEx { ExportType = ExportType.WYSIWYG });
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Xlsx:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "PCPerform_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsxToResponse(new XlsxExportOptionsEx { ExportType = ExportType.WYSIWYG });
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Rtf:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "PCPerform_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteRtfToResponse();
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Csv:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "PCPerform_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteCsvToResponse(new CsvExportOptionsEx { ExportType = ExportType.WYSIWYG });
                    this.Controls.Remove(gvSale);
                    break;
                // Any other format does nothing.
                default:
                    break;
            }
        }
        #endregion

        #region [ DropDownlist Function ] 
        protected void cbLearder_Init(object sender, EventArgs e)
        {
            // Loads the leader list for the current user when the combo box is created, so it is
            // filled before any cascade callback.
            odsLeader.SelectParameters["pos"].DefaultValue = "Leader";
            odsLeader.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsLeader.DataBind();
        }

        protected void cbEmployee_Callback(object sender, CallbackEventArgsBase e)
        {            
            // With no leader selected, the parent filter is null, and PC-position employees are
            // listed without a leader restriction.
            String leaderid = null;
            if (cbLearder.Value != null) leaderid = cbLearder.Value.ToString();
            
            odsEmployee.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
            odsEmployee.SelectParameters["parentId"].DefaultValue = leaderid;
            odsEmployee.DataBind();

            cbEmployee.DataBind();
        }

        protected void cbOutlet_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                // The callback parameter is split on ';' and only single-part values are handled;
                // anything longer leaves the outlet list unchanged.
                string[] param = e.Parameter.Split(';');                
                
                if (param.Length == 1)
                {
                    string empid = null;
                    // An empty value or the literal text "null" from the client means no employee
                    // filter.
                    if (!string.IsNullOrEmpty(param[0]) && param[0] != "null") empid = param[0];                   

                    obsgetOutlet.SelectParameters["objectId"].DefaultValue = empid;
                    obsgetOutlet.SelectParameters["userName"].DefaultValue = userInfo.UserName;
                    obsgetOutlet.DataBind();
                    cbOutlet.DataBind();
                }
            }
        }
        #endregion


        protected void txReportDate_Init(object sender, EventArgs e)
        {
            // Defaults the report date to today, matching the fallback used in filtering.
            txReportDate.Date = System.DateTime.Today;
        }

        protected void gvSale_CustomSummaryCalculate(object sender, CustomSummaryEventArgs e)
        {            
        }
    }
}
