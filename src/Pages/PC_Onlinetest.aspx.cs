/*
 * Reports online test results for a chosen month in a grid, and can export the same data to an
 * Excel workbook. First load stores the user name and empty "gfk" and "account" keys in the hidden
 * field, picks the first term and a month near today. Each grid load, and each callback other than
 * "month", then runs bind, which maps the month combo index to a month and year and queries
 * SaleOutBL with the optional area, gfk and account filters. A "month" callback instead fills the
 * incentive text for the selected month. The export callback runs the same query and writes the
 * result into a template workbook behind a download link.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using DevExpress.Web;
using DevExpress.Web.Data;
using OfficeOpenXml;
using LogicTier.Models;
using LogicTier.Controllers;
using WebApplication.Code;


namespace WebApplication.Pages
{
    public partial class PC_Onlinetest : Permission
    {
        protected ASPxComboBox cbMonth;
        protected ObjectDataSource odsMonth;
        protected ASPxDropDownEdit checkRegion;
        protected ObjectDataSource odsregion;
        protected ASPxDropDownEdit checkComboBoxAccount;
        protected ObjectDataSource odsAccount;
        protected ASPxComboBox cbTerm;
        protected ObjectDataSource odsTerm;
        protected ASPxComboBox cbArea;
        protected ObjectDataSource odsArea;
        protected ASPxButton FilterButton;
        protected ASPxButton ASPxButton1;
        protected ASPxCallbackPanel ImageExcelCallbackPanel;
        protected PanelContent PanelContent3;
        protected HyperLink hplexcel;
        protected Literal ltrsum2;
        protected ASPxGridView grsum1;
        protected Literal ltrsum1;
        protected ASPxCallbackPanel aspCallbackPanel;
        protected ASPxGridView grData;
        /// <summary>
        /// Hidden field carrying "userName", "gfk" and "account"; gfk and account start empty, and
        /// empty means no filter.
        /// </summary>
        protected ASPxHiddenField hdfKey;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                hdfKey.Set("userName", userInfo.UserName);
                hdfKey.Set("gfk", "");
                hdfKey.Set("account", "");

                odsTerm.DataBind();
                cbTerm.DataBind();
                var termList = odsTerm.Select().Cast<TermInfo>().ToList();
                if (termList != null && termList.Count > 0)
                {
                    cbTerm.Value = termList[0].IdSelected;

                }
                var monthList = odsMonth.Select().Cast<TermInfo>().ToList();
                if (monthList != null && monthList.Count > 0)
                {
                    // Selects the entry just before the one matching the current month, e.g. a
                    // match at index 2 selects index 1; a match at index 0 sets -1, which reads as
                    // no month.
                    for (int i = 0; i < monthList.Count; i++)
                    {
                        if (monthList[i].Month == DateTime.Now.Month)
                            cbMonth.SelectedIndex = i - 1;

                    }
                }
            }
        }
        /// <summary>
        /// Runs on every grid load; the page loads before its child controls, so the month chosen
        /// in Page_Load is set on the first request.
        /// </summary>
        protected void grData_Load(object sender, EventArgs e)
        {
            bind();
        }

        void bind()
        {
            if (cbMonth.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }

            int month = 0, year = 0;
            // SelectedIndex indexes the data source's list directly, so the combo and the list
            // must be in the same order; an empty list leaves month and year at 0.
            var monthList = odsMonth.Select().Cast<TermInfo>().ToList();
            if (monthList != null && monthList.Count > 0)
            {
                month = monthList[cbMonth.SelectedIndex].Month.Value;
                year = monthList[cbMonth.SelectedIndex].Year.Value;
            }

            string gfk = hdfKey.Get("gfk").ToString();
            string account = hdfKey.Get("account").ToString();

            // Each optional filter becomes null when unset: area when its combo has no selection,
            // gfk and account when empty.
            DataTable dt = new SaleOutBL().customer_exportOnlinetest(userInfo.UserName, year, month, cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null, gfk != "" ? gfk : null, account != "" ? account : null);

            if (dt != null && dt.Rows.Count > 0)
            {
                grData.Columns.Clear();
                grData.TotalSummary.Clear();
                grData.DataSource = dt;
                grData.DataBind();

                addColumns(grData, dt);
            }
            else
            {
                grData.DataSource = null;
                grData.DataBind();
            }
        }
        /// <summary>
        /// Adds a text column for each result column starting at index 0; the first column is 150
        /// wide and the rest 198. Values are HTML-encoded and header filtering is enabled.
        /// </summary>
        public static void addColumns(ASPxGridView gr, DataTable dt)
        {
            try
            {

                gr.Settings.ShowFooter = true;

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    GridViewDataTextColumn colText = new GridViewDataTextColumn();
                    colText.Caption = dt.Columns[i].ColumnName;
                    colText.FieldName = dt.Columns[i].ColumnName;

                    colText.HeaderStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                    colText.HeaderStyle.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
                    colText.CellStyle.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
                    colText.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;
                    colText.PropertiesEdit.EncodeHtml = true;

                    colText.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;

                    colText.VisibleIndex = i;

                    if (i == 0)
                    {
                        colText.Width = 150;
                    }
                    else
                    {
                        colText.Width = 198;
                    }

                    gr.Columns.Add(colText);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        protected void aspCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            aspCallbackPanel.JSProperties["cpAlert"] = "";
            // The parameter is split on '|'; "month" refreshes only the incentive text, and any
            // other first part rebinds the grid.
            var inputs = e.Parameter.Split('|');
            if (inputs[0] == "month")
            {
                loadTextIncentip();
            }
            else
            {
                bind();
            }
        }

        /// <summary>
        /// Writes the incentive rules for the selected month into ltrsum1; does nothing when no
        /// month is selected.
        /// </summary>
        private void loadTextIncentip()
        {
            if (cbMonth.SelectedIndex > -1)
            {
                int month = 0, year = 0;
                int indexValuecbMonth = cbMonth.SelectedItem.Index;
                if (indexValuecbMonth > -1)
                {
                    var monthList = odsMonth.Select().Cast<TermInfo>().ToList();
                    if (monthList != null && monthList.Count > 0)
                    {
                        month = monthList[indexValuecbMonth].Month.Value;
                        year = monthList[indexValuecbMonth].Year.Value;

                    }
                }
                // Needs a non-empty month list, since otherwise month and year stay 0, which the
                // DateTime constructor rejects.
                var selectedDate = new DateTime(year, month, 1);
                // The template is a format string with placeholders {0} month text, {1} last day
                // and {2} year; any literal brace added to it must be doubled, or String.Format
                // throws.
                string incent = @"
                        <p style='display:none'>From 01st {0} through {1}th {0} {2} </p>
                        <p>1. Target set up for each shop</p>
                        <p>2. Target for each kind of products (base on normally categories application)</p>
                        <p>3. Incentive: on conditions that</p>
                        <table class='table table-bordered'>
                            <thead> 
                                <tr> <th>Achievement</th> <th>Basic incentive/PC</th> <th>Extra Incentive</th> <th>Remarks</th>  </tr>
                            </thead>
                            <tbody>
                                <tr>  <td>&lt;80%   </td> <td>No  </td>  <td>No  </td>  <td  rowspan='5'>Extra Incentive decide base on Season </td> </tr>
                                <tr> <td>80%~89.9%  </td> <td>950,000 </td>   <td>No  </td>   </tr>
                                <tr><td>90%~99.9%  </td> <td>950,000  </td> <td>Yes </td> </tr>
                                <tr><td>100%~109.9% </td> <td>1,100,000 </td>  <td>Yes    </td> </tr>
                                <tr> <td>&gt;=110% </td><td>1,400,000 </td><td>Yes   </td> </tr>
                            </tbody>
                        </table>
                        <p>4. 3 months continouslly if PC cannot catch target --&gt; We'll change new PC </p>
                ";

                // monthArray is indexed by the month number, 1 to 12.
                var monthFromText = monthArray[selectedDate.Month];
                // The first of the next month minus one day gives the last day, e.g. month 4 gives
                // 30, and month 12 gives 31 by way of the next year's January.
                var endDateMonth = selectedDate.AddMonths(1).AddDays(-1);


                incent = String.Format(incent, monthFromText, endDateMonth.Day, selectedDate.Year);
                ltrsum1.Text = incent;

            }
        }


        protected void ImageExcelCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // The link is hidden first so that a previous export's link does not show when this
            // run stops early or finds no data.
            hplexcel.Visible = false;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "";

            if (cbMonth.SelectedIndex <= -1)
            {
                ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }


            int month = 0, year = 0;
            int indexValuecbMonth = cbMonth.SelectedIndex;

            if (indexValuecbMonth > -1)
            {
                var monthList = odsMonth.Select().Cast<TermInfo>().ToList();
                if (monthList != null && monthList.Count > 0)
                {
                    month = monthList[indexValuecbMonth].Month.Value;
                    year = monthList[indexValuecbMonth].Year.Value;

                }
            }

            string gfk = hdfKey.Get("gfk").ToString();
            string account = hdfKey.Get("account").ToString();

            // Same query and filters as bind, so the export matches the grid.
            DataTable dt = new SaleOutBL().customer_exportOnlinetest (userInfo.UserName, year, month, cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null, gfk != "" ? gfk : null, account != "" ? account : null);



            if (dt != null && dt.Rows.Count > 0)
            {
                FileInfo template = GetFileExcel("template_testing_report.xlsx");
                using (ExcelPackage pck = new ExcelPackage(template))
                {
                    // The worksheet at index 1 of the template receives the data; the header row
                    // goes to row 7 and data starts on row 8.
                    ExcelWorksheet ws = pck.Workbook.Worksheets[1];
                    ws.Cells[7, 1].LoadFromDataTable(dt, true);
                    // The border spans row 7 to row 7 plus the row count across all result
                    // columns, e.g. 3 data rows give rows 7 to 10.
                    Border(ws, 7, 1, dt.Rows.Count + 7, dt.Columns.Count);
                    // Save writes the filled workbook back to the path of the template's FileInfo.
                    pck.Save();
                    pck.Dispose();
                    // The download path is built from the employee id and the workbook's file
                    // name.
                    hplexcel.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, template.Name);
                    hplexcel.Text = "Download";
                    hplexcel.Visible = true;
                    ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Export succsess!.";
                }

            }
            else {
                ImageExcelCallbackPanel.JSProperties["cpAlert"] = "No data!.";
            }



        }
    }
}
