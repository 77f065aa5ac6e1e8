/*
 * Shows a PC list for the chosen term, week, area and group key in a grid whose columns are built
 * at run time, and a working-plan pivot grid fed by odsData, and can export both to an Excel
 * workbook. Page_Load picks the default term and week once. After that, each grid's Load event and
 * each non-export callback rebinds from the combo selections. An "Export" callback fetches
 * month-based data and fills two worksheets of the file returned by GetFileExcel. The group key
 * travels in hdfKey under "gfk", and messages go back to the client through the callback panel's
 * cpAlert property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DevExpress.XtraPrinting;
using DevExpress.Web;
using System.Data;
using LogicTier.Controllers;
using LogicTier.Models;
using System.Globalization;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Drawing;
using DevExpress.Data;
using DevExpress.Web.ASPxTreeList;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxPivotGrid;


namespace WebApplication.Pages
{
    public partial class PC_PCList : WebApplication.Code.Permission
    {
        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Stores the user name for client script and seeds "gfk" with an empty string, so
                // bind and the export have a value to read. Both of them turn that empty string
                // into a null filter.
                hdfKey.Set("userName", userInfo.UserName);
                hdfKey.Set("gfk", "");

                odsTerm.DataBind();
                cbTerm.DataBind();
                // The term combo takes the IdSelected value of the first row odsTerm returns, so
                // that row decides the default term; with no rows the combo keeps no selection.
                List<TermInfo> lstT = odsTerm.Select().Cast<TermInfo>().ToList();
                if (lstT != null && lstT.Count > 0)
                    cbTerm.Value = lstT[0].IdSelected;


                odsWeek.DataBind();
                cbWeek.DataBind();
                List<TermInfo> lstW = odsWeek.Select().Cast<TermInfo>().ToList();
                if (lstW != null && lstW.Count > 0)
                {
                    cbWeek.Value = lstW[0].IdSelected;
                    // After the item whose value matches IdSelected is selected, the selection
                    // moves back one item: a match at index 5 ends at index 4, while a match at
                    // index 0 stays at 0.
                    cbWeek.SelectedIndex = cbWeek.SelectedIndex != 0 ? cbWeek.SelectedIndex - 1 : 0;
                }
            }
        }

        private void bind()
        {
            // Both checks only set cpAlert and leave the grid as it was, so the client sees the
            // message without a rebind.
            if (cbTerm.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Term!.";
                return;
            }
            
            if (cbWeek.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Week!.";
                return;
            }

            int week = 0;
            int year = 0;
            // The week combo's item index is reused as an index into the list odsWeek returns,
            // which relies on both holding the same rows in the same order. WeekByYear and Year
            // must have values or .Value throws.
            int weekIndex = cbWeek.SelectedItem.Index;
            if (weekIndex > -1)
            {
                List<TermInfo> lstW = odsWeek.Select().Cast<TermInfo>().ToList();
                if (lstW != null && lstW.Count > 0)
                {
                    week = lstW[weekIndex].WeekByYear.Value;
                    year = lstW[weekIndex].Year.Value;
                }
            }

            // An empty group key and an unselected area are both passed to customer_getPclist as
            // null.
            string gk = hdfKey.Get("gfk").ToString();
            DataTable dt = new SaleOutBL().customer_getPclist(userInfo.UserName, year, week,
                                                cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null, gk != "" ? gk : null);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Columns and totals are cleared first because the returned table's columns can
                // differ between calls. addColumns then rebuilds them after DataBind from the
                // table's own column names.
                grData.Columns.Clear();
                grData.TotalSummary.Clear();

                grData.DataSource = dt;
                grData.DataBind();
                addColumns(grData, dt);
            }
            else
            {
                // With no rows the grid is emptied, but the columns from the previous result are
                // not cleared.
                grData.DataSource = null;
                grData.DataBind();
            }
        }

        private void bindWorkPlan()
        {
            if (cbTerm.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Term!.";
                return;
            }

            if (cbWeek.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Week!.";
                return;
            }

            int week = 0;
            int year = 0;
            int weekIndex = cbWeek.SelectedItem.Index;


            if (weekIndex > -1)
            {
                List<TermInfo> lstW = odsWeek.Select().Cast<TermInfo>().ToList();
                if (lstW != null && lstW.Count > 0)
                {
                    week = lstW[weekIndex].WeekByYear.Value;
                    year = lstW[weekIndex].Year.Value;
                }
            }

            // The plan data source receives only user, week and year, as strings, through its
            // select parameter defaults before the pivot grid rebinds.
            odsData.SelectParameters["UserName"].DefaultValue = userInfo.UserName;
            odsData.SelectParameters["Week"].DefaultValue = week.ToString();
            odsData.SelectParameters["Year"].DefaultValue = year.ToString();

            odsData.DataBind();
            gvWorkPlan.DataBind();
        }

        /// <summary>
        /// Runs bind on every load of the grid, including postbacks and callbacks.
        /// </summary>
        protected void grData_Load(object sender, EventArgs e)
        {
            bind();
        }

        /// <summary>
        /// Builds one text column and one Sum total per table column, in table order. Widths depend
        /// on position: for a 10-column table, index 0 is 120 px and pinned left, index 7 (third
        /// from last) is 70 px, index 8 (second from last) is 60 px, and indexes 1–6 and 9 are 50
        /// px. The first column is left aligned with 10 px padding; all others are centred.
        /// </summary>
        public static void addColumns(ASPxGridView gr, DataTable dt)
        {
            try
            {
                GridViewBandColumn bd = new GridViewBandColumn();
                gr.Settings.ShowFooter = true;
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    GridViewDataTextColumn col = new GridViewDataTextColumn();
                    col.Caption = dt.Columns[i].ColumnName;
                    col.FieldName = dt.Columns[i].ColumnName;

                    // header
                    col.HeaderStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                    col.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                    col.HeaderStyle.Font.Bold = false;
                    col.HeaderStyle.Wrap = DevExpress.Utils.DefaultBoolean.False;

                    // celldata
                    col.CellStyle.VerticalAlign = VerticalAlign.Middle;
                    // HTML encoding is turned off, so cell text from the table is rendered as
                    // markup rather than shown literally.
                    col.PropertiesEdit.EncodeHtml = false;

                    col.VisibleIndex = i;

                    if (i == 0)
                    {
                        col.Width = 120;
                        col.FixedStyle = GridViewColumnFixedStyle.Left;
                        col.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
                        col.CellStyle.Paddings.PaddingLeft = System.Web.UI.WebControls.Unit.Pixel(10);
                    }
                    else if (i == (dt.Columns.Count - 2))
                    {
                        col.Width = 60;
                        col.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                    }
                    else if (i == (dt.Columns.Count - 3))
                    {
                        col.Width = 70;
                        col.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                    }
                    else
                    {
                        col.Width = 50;
                        col.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                    }

                    if (i < dt.Columns.Count)
                    {
                        ASPxSummaryItem item = new ASPxSummaryItem();
                        item.FieldName = dt.Columns[i].ColumnName;
                        item.ShowInColumn = dt.Columns[i].ColumnName;
                        item.SummaryType = SummaryItemType.Sum;
                        // The custom format groups thousands and drops decimals: a total of
                        // 1234567.4 shows as 1,234,567 under an English culture, and a total of
                        // zero shows as an empty string.
                        item.DisplayFormat = "{0:#,##}";

                        gr.TotalSummary.Add(item);
                    }

                    gr.Columns.Add(col);

                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void aspCallbackPanel_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            // cpAlert is cleared on every callback so a message from an earlier callback is not
            // shown again. The parameter's first '|'-separated token selects the export; any other
            // value rebinds both grids.
            aspCallbackPanel.JSProperties["cpAlert"] = "";
            if (e.Parameter.Split('|')[0] == "Export")
            {
                if (cbTerm.SelectedIndex <= -1)
                {
                    aspCallbackPanel.JSProperties["cpAlert"] = "Please select Term!.";
                    return;
                }
                if (cbWeek.SelectedIndex <= -1)
                {
                    aspCallbackPanel.JSProperties["cpAlert"] = "Please select Week!.";
                    return;
                }
                int week = 0;
                int year = 0;
                int month = 0;
                int weekIndex = cbWeek.SelectedItem.Index;
                if (weekIndex > -1)
                {
                    List<TermInfo> lstW = odsWeek.Select().Cast<TermInfo>().ToList();
                    if (lstW != null && lstW.Count > 0)
                    {
                        week = lstW[weekIndex].WeekByYear.Value;
                        year = lstW[weekIndex].Year.Value;
                        // Unlike bind, the export also reads Month, and both sheet queries are
                        // filtered by year and month rather than by week.
                        month = lstW[weekIndex].Month.Value;
                    }
                }

                string gk = hdfKey.Get("gfk").ToString();
                DataTable dt = new SaleOutBL().customer_Pclist_Sheet1(userInfo.UserName, year, month,
                                                  cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null, gk != "" ? gk : null);

                DataTable dt2 = new SaleOutBL().customer_Pclist_Sheet2(userInfo.UserName, year, month,
                                                  cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null, gk != "" ? gk : null);
                // Only the first table's row count decides whether a file is produced; the second
                // table is written whatever its row count.
                if (dt != null && dt.Rows.Count > 0)
                {
                    FileInfo fileName = GetFileExcel("Pc_list.xlsx");
                    using (ExcelPackage package = new ExcelPackage(fileName))
                    {
                        ExcelWorksheet worksheet = package.Workbook.Worksheets[1];

                        // Row 8 is the first data row: table row r goes to sheet row r + 8, and
                        // table column c goes to sheet column c + 1.
                        worksheet.Cells["A5"].Value = "PC LIST " + month + "/" + year;

                        for (int row = 0; row < dt.Rows.Count; row++)
                        {
                            for (int column = 0; column < dt.Columns.Count; column++)
                            {
                                // Columns 7 and 8 of each row are used as the two coordinates of a
                                // Google Maps query. Commas become dots so decimal-comma values
                                // still form a valid query string. The resulting HYPERLINK
                                // formula, labelled "View Map", goes into sheet column 10.
                                if (string.IsNullOrEmpty(Convert.ToString(dt.Rows[row][7])) == false)
                                {
                                    worksheet.Cells[row + 8, 10].Formula = "HYPERLINK(\"" + string.Format("{0}{1}",
                                        "http://maps.google.com/?q=", Convert.ToString(dt.Rows[row][7]).Replace(",", ".")
                                        + "," + Convert.ToString(dt.Rows[row][8]).Replace(",", ".")) + "\",\"View Map\")";
                                }
                                worksheet.Cells[row + 8, column + 1].Value = dt.Rows[row][column];
                            }
                        }

                        // Passes the filled block to Border: sheet rows 8 to row count + 7, and
                        // columns 1 to column count + 1.
                        Border(worksheet, 8, 1, dt.Rows.Count + 7, dt.Columns.Count + 1);

                        ExcelWorksheet worksheet1 = package.Workbook.Worksheets[2];

                        // Row 9 of the second sheet gets one abbreviated English day name per day
                        // of the month, starting at column 10; a 30-day month fills columns 10 to
                        // 39.
                        DateTime day = new DateTime(year, month, 1);
                        DateTime endDate = new DateTime(year, month, DateTime.DaysInMonth(year, month));

                        int j = 10;
                        while (endDate >= day)
                        {
                            worksheet1.Cells[9, j].Value = day.ToString("ddd", System.Globalization.CultureInfo.InvariantCulture);
                            day = day.AddDays(1);
                            j++;
                        }
                      
                        worksheet1.Cells["A5"].Value = "WORKING PLAN " + month + "/" + year;
                        // The plan table is loaded without a header row starting at row 10, column
                        // 1, so its tenth column lands under the first day header.
                        worksheet1.Cells[10, 1].LoadFromDataTable(dt2, false);
                        Border(worksheet1, 10, 1, dt2.Rows.Count+9, dt2.Columns.Count);

                        package.Save();
                        package.Dispose();

                        // The download link is a path under Uploads built from the employee id and
                        // the saved file's name.
                        hplexcel.NavigateUrl = string.Format(@"\Uploads\{0}\{1}", userInfo.EmployeeId, fileName.Name);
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
            else
            {
                // Any non-export callback, including an empty parameter, rebinds both the PC list
                // and the work plan.
                bind();
                bindWorkPlan();
            }
        }

        /// <summary>
        /// Like grData_Load, this rebinds the plan on every load of the pivot grid.
        /// </summary>
        protected void gvWorkPlan_Load(object sender, EventArgs e)
        {
            bindWorkPlan();
        }
        #endregion

        /// <summary>
        /// Cells whose text is exactly "off", compared case-sensitively, are painted red with white
        /// text.
        /// </summary>
        protected void gvWorkPlan_CustomCellStyle(object sender, PivotCustomCellStyleEventArgs e)
        {
            if (Convert.ToString(e.Value) == "off")
            {
                e.CellStyle.BackColor = System.Drawing.Color.Red;
                e.CellStyle.ForeColor = System.Drawing.Color.White;
            }
        }
    }
}
