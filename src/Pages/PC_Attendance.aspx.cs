/*
 * Shows a day's PC attendance grid with a status summary for the signed-in user and exports a
 * month to an Excel template. Filter keys gfk, account and shopid live in the hidden field hdfKey
 * and are blank after the first load. bind() combines them with the date, area and status combos,
 * binds table 0 to the grid and renders table 1 as summary rows with a total. A callback whose
 * first '|' part is "export" fills two worksheets from Customer_export_Attendance; any other
 * callback rebinds.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Web;
using LogicTier;
using LogicTier.Controllers;
using LogicTier.Models;
using OfficeOpenXml;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using WebApplication.Code;


namespace WebApplication.Pages
{
    public partial class PC_Attendance : Permission
    {
        /// <summary>
        /// Being static, this field is shared by all requests in the application, and each first
        /// load overwrites it.
        /// </summary>
        public static string userName;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The keys are set to "" so the later Get(...).ToString() calls in bind and export
                // find a value.
                hdfKey.Set("userName", userInfo.UserName);
                hdfKey.Set("gfk", "");
                hdfKey.Set("account", "");
                hdfKey.Set("shopid", "");

                userName = userInfo.UserName;

                odsTerm.DataBind();
                cbTerm.DataBind();

                // The first term returned by odsTerm becomes the selected term.
                var dts = odsTerm.Select().Cast<TermInfo>().ToList();
                if (dts != null && dts.Count > 0)
                {
                    cbTerm.Value = dts[0].IdSelected;
                }

                // The date defaults to today before the first bind.
                txtDate.Date = DateTime.Now;
                bind();
            }    
        }

        protected void aspCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            aspCallbackPanel.JSProperties["cpAlert"] = "";
            if (e.Parameter.Split('|')[0] == "export")
            {
                try
                {
                    var pgfk = hdfKey.Get("gfk").ToString();
                    // The export covers the whole month of txtDate. An empty gfk and an unselected
                    // area become null. Export treats SelectedIndex 0 as a real area, while bind
                    // treats it as no filter.
                    var ds = new AttendanceBL().Customer_export_Attendance(
                                    userInfo.UserName, Convert.ToDateTime(txtDate.Value.ToString()).Year,
                                    Convert.ToDateTime(txtDate.Value.ToString()).Month,
                                     cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null,
                                     pgfk != "" ? pgfk : null,
                                    null
                                    );
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        var file1 = GetFileExcel("Pc_attendence.xlsx");
                        using (ExcelPackage p = new ExcelPackage(file1))
                        {
                            //Lets deal with first worksheet.
                            ExcelWorksheet ws = p.Workbook.Worksheets[1];//Note worksheets have a 1-based collection
                            // The title uses month/year, so March gives "PC ATTENDENCE 3/"
                            // followed by the year.
                            ws.Cells["A5"].Value = "PC ATTENDENCE " + Convert.ToDateTime(txtDate.Value.ToString()).Month.ToString() + "/" + Convert.ToDateTime(txtDate.Value.ToString()).Year.ToString();
                            // Data rows start at row 8 without a header row. The border spans rows
                            // 8 to Rows.Count+7, so 10 rows fill rows 8 to 17.
                            ws.Cells[8, 1].LoadFromDataTable(ds.Tables[0], false);
                            Permission.Border(ws, 8, 1, ds.Tables[0].Rows.Count + 7, ds.Tables[0].Columns.Count);


                            var ws2 = p.Workbook.Worksheets[2];//Note worksheets have a 1-based collection
                            ws2.Cells["A5"].Value = "PC ATTENDENCE " + Convert.ToDateTime(txtDate.Value.ToString()).Month.ToString() + "/" + Convert.ToDateTime(txtDate.Value.ToString()).Year.ToString();
                            ws2.Cells[8, 1].LoadFromDataTable(ds.Tables[1], false);
                            Permission.Border(ws2, 8, 1, ds.Tables[1].Rows.Count + 7, ds.Tables[1].Columns.Count);

                            p.Save();
                            p.Dispose();

                            // The download link points to the saved file under the user's
                            // EmployeeId folder in Uploads.
                            hplexcel.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, file1.Name);
                            hplexcel.Text = "Download";
                            hplexcel.Visible = true;
                            aspCallbackPanel.JSProperties["cpAlert"] = "Export succsess!.";
                        }

                    }
                    else
                    {
                        aspCallbackPanel.JSProperties["cpAlert"] = "Data not found!.";
                        return;
                    }

                }
                catch
                {
                    // Any failure during export leaves only this message; the link state is not
                    // changed.
                    aspCallbackPanel.JSProperties["cpAlert"] = "Export false!.";
                }

            }
            else
            {
                // Any parameter other than "export" refreshes the grid and summary.
                bind();
            }
        }

      

        protected void txtDate_Init(object sender, EventArgs e)
        {
            // The thread keeps the th-TH culture but takes the en-US date format, so dates are
            // formatted and parsed with the Gregorian en-US pattern instead of the Thai Buddhist
            // calendar.
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("th-TH").Clone() as System.Globalization.CultureInfo;
            ci.DateTimeFormat = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
        }

        private void bind()
        {
            string region = null;
            string Distributor = null;

            region = hdfKey.Get("gfk").ToString();
            var shopid = hdfKey.Get("shopid").ToString();

            // The shop data source follows the selected year, month and gfk region.
            odsShop.SelectParameters["Year"].DefaultValue = txtDate.Date.Year.ToString();
            odsShop.SelectParameters["Month"].DefaultValue = txtDate.Date.Month.ToString();
            odsShop.SelectParameters["Region"].DefaultValue = region;

            var gfk = hdfKey.Get("gfk").ToString();
            var account = hdfKey.Get("account").ToString();

            // The same day serves as both the start and end date. Area and status at index 0 mean
            // no filter.
            var ds = new AttendanceBL().Customer_DsAttendance(
                userInfo.UserName,ToDateTime(Convert.ToDateTime(txtDate.Value.ToString()).ToString(m_Dateformat)),ToDateTime(Convert.ToDateTime(txtDate.Value.ToString()).ToString(m_Dateformat)), 
                gfk != "" ? gfk : null,
                 cbArea.SelectedIndex > 0 ? cbArea.Value.ToString() : null,
                 null,Distributor,
                  cbStatus.SelectedIndex > 0 ? cbStatus.Value.ToString() : null)
                ;
            if (ds != null && ds.Tables.Count > 0)
            {
                grData.DataSource = ds.Tables[0];
                grData.DataBind();

                var dt = ds.Tables[1];

                var tbl = "";
                var sum = 0;
                // Each row of table 1 becomes a label/count row. Counts that fail to convert are
                // left out of the total, so counts 5, 3 and "x" give Total 8.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    tbl += "<tr><td>" + dt.Rows[i][0] + "</td><td>" + dt.Rows[i][1] + "</td></tr>";
                    try
                    {
                        sum += Convert.ToInt32(dt.Rows[i][1]);
                    }
                    catch { }
                }
                tbl += "<tr><td>Total</td><td>" + sum.ToString() + "</td></tr>";

                ltrsum.Text = tbl;
            }
            else
            {
                // With no data the grid is cleared, while ltrsum keeps its earlier text.
                grData.DataSource = null;
                grData.DataBind();
            }
        }
    }
}
