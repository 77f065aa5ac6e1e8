/*
 * Report tool page. A callback carrying "Export;<report>;<month>;<year>" runs the matching export
 * and shows a download link when a file was written. The login report export fills an Excel
 * template with summary and detail login tables for that month and year. Only "LoginReport" is
 * handled; any other report name does nothing.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using System;
using System.Data;
using System.IO;
using OfficeOpenXml;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class ReportTool : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Defaults are the current month number minus one (5 in June), the current year
                // and the login report.
                cbMonth.Value = DateTime.Now.Month - 1;
                cbYear.Value = DateTime.Now.Year;
                cbReport.Value = "LoginReport";
            }
        }

        #region SystemLogin

        protected void ExportSystemLogin(int Month, int Year)
        {
            DataTable dtSumary = new AttendanceBL().GetSummaryLoginSystem(Month, Year);
            DataTable dtDetail = new AttendanceBL().GetDetailLoginSystem(Month, Year);

            // Nothing is written and the link is left unchanged unless both the summary and detail
            // tables have rows.
            if (dtSumary != null && dtSumary.Rows.Count > 0 && dtDetail != null && dtDetail.Rows.Count > 0)
            {
                FileInfo _FileInfo = GetFileExcel("templateSystemLogin.xlsx");

                using (ExcelPackage ep = new ExcelPackage(_FileInfo))
                {

                    #region Detail
                    ExcelWorksheet ws = ep.Workbook.Worksheets["Report"];
                    // Detail rows load without headers at B9, filling rows 9 to Rows.Count + 8 and
                    // columns 2 to Columns.Count + 1, the range given to Border.
                    ws.Cells[9, 2].LoadFromDataTable(dtDetail, false);
                    Border(ws, 9, 2, dtDetail.Rows.Count + 8, dtDetail.Columns.Count + 1);
                    #endregion

                    #region Sumary

                    // Summary rows load without headers from B4. The formula in C6 therefore adds
                    // the second table column of the first two summary rows, C4 and C5. The month
                    // itself goes to C3.
                    ws.Cells[4, 2].LoadFromDataTable(dtSumary, false);
                    ws.Cells[3, 3].Value = Month;
                    ws.Cells[6, 3].Formula = string.Format("=SUM({0},{1})", ws.Cells[4, 3].Address, ws.Cells[5, 3].Address);


                    #endregion


                    ep.Save();
                    ep.Dispose();

                    // The download link is relative, under the employee id folder and named after
                    // the template file.
                    hpl.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, _FileInfo.Name);
                    hpl.Text = "Download";
                    hpl.Visible = true;
                }

            }
        }
        #endregion

        protected void aspxExport_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            // Month and year arrive as the third and fourth parts and are converted with
            // Convert.ToInt32.
            string[] par = e.Parameter.Split(new[] { ';' });

            if (par[0] == "Export")
            {
                string report = par[1];
                switch (report)
                {
                    case "LoginReport":
                        ExportSystemLogin(Convert.ToInt32(par[2]), Convert.ToInt32(par[3]));
                        break;
                    default:
                        break;
                }
            }

        }
    }
}
