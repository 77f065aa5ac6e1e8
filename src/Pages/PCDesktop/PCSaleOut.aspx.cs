/*
 * Lists the employee's sales between two dates in gvSale, fetched through SaleOutBL.PCReport, and
 * exports them to an Excel template. On the first request the range is set to the current month
 * and the grid is bound. The filter callback rebinds with the posted dates. The export callback
 * checks both dates, fills the template from sheet row 4, saves it, and shows a download link.
 */
using LogicTier.Controllers;
using LogicTier.Models;
using DevExpress.Web;
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages.PCDesktop
{
    public partial class PCSaleOut : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Start is the first of this month and end is that date plus one month minus one
                // day, which is the month's last day.
                txFrom.Date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                txTo.Date = txFrom.Date.AddMonths(1).AddDays(-1);
                load();
            }
        }

        private void load()
        {
            string frDate = null;
            string toDate = null;

            if (txFrom.Date != null)
                frDate = txFrom.Date.ToString(m_Dateformat);

            if (txTo.Date != null)
                toDate = txTo.Date.ToString(m_Dateformat);

            // Only the employee ID and the two formatted dates are supplied; the two middle
            // arguments are null.
            var lstSale = new SaleOutBL().PCReport(userInfo.EmployeeId, null, null, frDate, toDate);

            gvSale.DataSource = lstSale;
            gvSale.DataBind();
        }

        protected void ASPxCallbackPanel1_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            load();
        }
        protected void ImageExcelCallbackPanel_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            // Hiding the link and clearing the alert first keeps a failed or empty export from
            // showing stale results.
            hplexcel.Visible = false;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "";

            string frDate = null;
            string toDate = null;

            if (txFrom.Date != null)
                frDate = txFrom.Date.ToString(m_Dateformat);

            if (txTo.Date != null)
                toDate = txTo.Date.ToString(m_Dateformat);

            // Either missing date stops the export with the same alert, before the report is
            // queried.
            if (toDate == null)
            {
                ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Chọn thời gian";
                return;
            }
            if (frDate == null)
            {
                ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Chọn thời gian";
                return;
            }

            var lstSale = new SaleOutBL().PCReport(userInfo.EmployeeId, null, null, frDate, toDate);

            // A null or empty report leaves the file untouched, the link hidden and the alert
            // empty.
            if (lstSale != null && lstSale.Count > 0)
            {
                FileInfo oldTemplate = GetFileExcel("PCSaleOut_template.xlsx");
                // Save writes back to the same template file the package was opened on, which is
                // the file the link names.
                using (OfficeOpenXml.ExcelPackage package = new OfficeOpenXml.ExcelPackage(oldTemplate))
                {
                    OfficeOpenXml.ExcelWorksheet workSheet = package.Workbook.Worksheets[1];

                    for (int i = 0; i < lstSale.Count; i++)
                    {
                        // Column 1 takes the report's own RowNum instead of a counter, and rows
                        // start at sheet row 4, so record i lands on row i + 4.
                        workSheet.Cells[i + 4, 1].Value = lstSale[i].RowNum;
                        workSheet.Cells[i + 4, 2].Value = lstSale[i].ShopName;
                        workSheet.Cells[i + 4, 3].Value = lstSale[i].SaleDate;
                        workSheet.Cells[i + 4, 4].Value = lstSale[i].Model;
                        workSheet.Cells[i + 4, 5].Value = lstSale[i].Quantity;
                        workSheet.Cells[i + 4, 6].Value = lstSale[i].Price;
                        workSheet.Cells[i + 4, 7].Value = lstSale[i].TotalValue;
                    }
                    // The border covers rows 4 to Count + 3 and columns 1 to 7; five records give
                    // rows 4 to 8.
                    Permission.Border(workSheet, 4, 1, lstSale.Count + 3, 7);
                    package.Save(); //Save the workbook.
                    package.Dispose();
                }
                // The link is built from Uploads, the employee ID and the saved file's name,
                // separated by backslashes.
                hplexcel.NavigateUrl = String.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, oldTemplate.Name);
                hplexcel.Text = "Download";
                hplexcel.Visible = true;
                // The success alert appears only when rows were written.
                ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Export succsess!.";

            }

        }
    }
}
