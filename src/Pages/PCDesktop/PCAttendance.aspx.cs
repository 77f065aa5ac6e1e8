/*
 * Shows the employee's attendance between two dates in gvAttendance and exports the same rows into
 * an Excel template. On the first request the range is set to the current month and load binds the
 * grid. The filter callback re-runs load with the posted dates. The export callback needs both
 * dates, writes the rows from sheet row 4 into the file returned by GetFileExcel, saves it, and
 * shows a download link to it.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;
namespace WebApplication.Pages.PCDesktop
{
    public partial class PCAttendance : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The month's first day plus one month minus one day is always its last day, so a
                // 31-day month gives days 1 to 31.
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

            // Only the employee ID and the two formatted dates are given; the two middle arguments
            // are null.
            var lstAttendance = new LogicTier.Controllers.AttendanceBL().getPCAttendance(userInfo.EmployeeId, null, null, frDate, toDate);

            gvAttendance.DataSource = lstAttendance;
            gvAttendance.DataBind();
        }

        protected void ASPxCallbackPanel1_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            load();
        }

        protected void ImageExcelCallbackPanel_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            // The link is hidden and the alert cleared first, so a rejected or empty export does
            // not show an earlier link or message.
            hplexcel.Visible = false;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "";

            string frDate = null;
            string toDate = null;

            if (txFrom.Date != null)
                frDate = txFrom.Date.ToString(m_Dateformat);

            if (txTo.Date != null)
                toDate = txTo.Date.ToString(m_Dateformat);

            // A missing end or start date gives the same alert and stops before any query.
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

            var lstAttendance = new LogicTier.Controllers.AttendanceBL().getPCAttendance(userInfo.EmployeeId, null, null, frDate, toDate);

            // With a null or empty result no file is written, the link stays hidden and the alert
            // stays empty.
            if (lstAttendance != null && lstAttendance.Count > 0)
            {
                // The package is opened on the template's FileInfo, and Save writes the filled
                // workbook back to that same file.
                FileInfo oldTemplate = GetFileExcel("PCAttendance_template.xlsx");
                using (OfficeOpenXml.ExcelPackage package = new OfficeOpenXml.ExcelPackage(oldTemplate))
                {
                    OfficeOpenXml.ExcelWorksheet workSheet = package.Workbook.Worksheets[1];

                    for (int i = 0; i < lstAttendance.Count; i++)
                    {
                        // Data begins at sheet row 4, so record i goes to row i + 4; ten records
                        // fill rows 4 to 13, with column 1 numbered 1 to 10.
                        workSheet.Cells[i + 4, 1].Value = i + 1;
                        workSheet.Cells[i + 4, 2].Value = lstAttendance[i].WorkingDate;
                        workSheet.Cells[i + 4, 3].Value = lstAttendance[i].ShopName;

                        workSheet.Cells[i + 4, 4].Value = lstAttendance[i].ShiftType;
                        workSheet.Cells[i + 4, 5].Value = lstAttendance[i].FromTime;
                        workSheet.Cells[i + 4, 6].Value = lstAttendance[i].ToTime;                        
                        // Check-in and check-out cells each join the status and the time with a
                        // space.
                        workSheet.Cells[i + 4, 7].Value = lstAttendance[i].StatusIn + " " + lstAttendance[i].CheckInTime;
                        workSheet.Cells[i + 4, 8].Value = lstAttendance[i].StatusOut + " " + lstAttendance[i].CheckOutTime;
                    }
                    // The border spans row 4 to Count + 3 across columns 1 to 8, matching exactly
                    // the rows written above.
                    Permission.Border(workSheet, 4, 1, lstAttendance.Count+3, 8);
                    package.Save(); //Save the workbook.
                    package.Dispose();
                }
                // The link uses only the written file's name under Uploads and the employee ID,
                // joined with backslashes.
                hplexcel.NavigateUrl = String.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, oldTemplate.Name);
                hplexcel.Text = "Download";
                hplexcel.Visible = true;
                // The success alert is set only when a file was written.
                ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Export succsess!.";

            }

        }

    }
}
