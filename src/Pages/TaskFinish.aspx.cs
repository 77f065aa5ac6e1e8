/*
 * Shows a grid of completion records for the task in the Id query value and the current account,
 * filtered by a status radio list, and exports the report to an Excel file. bind pushes the query
 * id, the account and the selected status into the ObjectDataSource parameters before binding the
 * grid. A 'filter' callback sets a session flag, so the grid's own later loads, such as paging
 * callbacks, rebind with the same parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace WebApplication.Pages
{
    public partial class TaskFinish : WebApplication.Code.Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ASPxCallbackPanel3.JSProperties["cpAlert"] = "";
                bind();
            }
        }
        private void bind()
        {
            // An unselected radio list gives an empty string here.
            string loadFinish = Convert.ToString(rbStatusF.Value);
            odsTask.SelectParameters["TaskId"].DefaultValue = Convert.ToString(Request.QueryString["Id"]);
            odsTask.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsTask.SelectParameters["Finish"].DefaultValue = loadFinish.ToString();
            odsTask.DataBind();
            gvTaskFinish.DataBind();
        }

        protected void ASPxCallbackPanel3_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter == "filter")
            {
                // While this flag holds, gvTaskFinish_Load rebinds on each later grid load.
                Session["needBind"] = true;
                bind();
                gvTaskFinish.PageIndex = 0;
            }
        }
        protected void gvTaskFinish_Load(object sender, EventArgs e)
        {
            gvTaskFinish.JSProperties["cptaskAlert"] = "";
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                bind();
            }
        }

        protected void ImageExcelCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            hplexcel.Visible = false;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "";
            // Finish stays -1 when the first radio item or none is selected; otherwise the
            // selected item's value is sent.
            int? Finish = -1;
            if (rbStatusF.SelectedIndex > 0) { Finish = Convert.ToInt32(rbStatusF.Value); }
            List<TaskInfo> list = TaskBL.ReportFinish(Convert.ToInt32(Request.QueryString["Id"]), userInfo.AccountId, Finish);
            if (list != null)
            {
                FileInfo newFileName = GetFileExcel("template_export_survey.xlsx");
                using (ExcelPackage package = new ExcelPackage(newFileName))
                {
                    ExcelWorksheet ws = package.Workbook.Worksheets[1];
                    // Cell A1 gets the first record's task name and date range, formatted with
                    // m_Dateformat.
                    ws.Cells["A1"].Value = list[0].TaskName + ". Từ " + Convert.ToDateTime(list[0].FromDate).ToString(m_Dateformat) + " đến " + Convert.ToDateTime(list[0].ToDate).ToString(m_Dateformat);

                    // Data starts at row 6, one row per record with a running number in column A;
                    // e.g. three records fill rows 6 to 8, and the border covers rows 6 to
                    // list.Count + 5 = 8, columns 1 to 7.
                    for (int i = 0; i < list.Count; i++)
                    {
                        ws.Cells[i + 6, 1].Value = i + 1;
                        ws.Cells[i + 6, 2].Value = list[i].Region;
                        ws.Cells[i + 6, 3].Value = list[i].ShopName;
                        ws.Cells[i + 6, 4].Value = list[i].SupName;
                        ws.Cells[i + 6, 5].Value = list[i].EmployeeCode;
                        ws.Cells[i + 6, 6].Value = list[i].EmployeeName;
                        ws.Cells[i + 6, 7].Value = list[i].SurveyDate;
                    }
                    Border(ws, 6, 1, list.Count + 5, 7);
                    package.Save();
                    package.Dispose();
                    // The link is built from the employee id and the name of the file from
                    // GetFileExcel, and is shown only after the workbook is saved.
                    hplexcel.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, newFileName.Name);
                    hplexcel.Text = "Download";
                    hplexcel.Visible = true;
                    ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Export succsess!.";

                }
            }
            else { ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Export empty!."; }
        }

    }
}
