/*
 * Shows a per-product weekly report of shop displays in two DevExpress grids and exports the same
 * data for six products to an Excel workbook built from a template. On the first request Page_Load
 * sets the defaults, and bind fills both grids. grData_Load calls bind again on every load of that
 * grid. Grid columns are created at run time from the DataTable's column names; a name of the form
 * "a|b" supplies the group and the caption. The export callback copies the template's "tmp" and
 * "tmpraw" sheets once per product, fills them, fills the "Gap vs last Month" sheet, deletes the
 * two template sheets and saves the workbook for a download link. The controls hdfKey (user name),
 * txtDate, rdProduct and cbArea are state shared by bind and the export, and so is the thread
 * culture set in txtDate_Init and changed in FistDateOfWeekIsMonday.
 */
using DevExpress.Data;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using OfficeOpenXml;
using OfficeOpenXml.ConditionalFormatting;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using WebApplication.Code;


namespace WebApplication.Pages
{
    public partial class CustomerDisplayRealtime : Permission
    {
        /// <summary>
        /// Runs its setup only on the first request; postbacks and callbacks keep the control state
        /// and rely on grData_Load to rebuild the grid.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) { return; }
            string user = userInfo.UserName;
            // Every data call in this class reads the user from hdfKey "userName", not from
            // userInfo, so this one-name substitution applies to the grids and the export alike.
            user = user == "QUARIZA" ? "Draviria" : userInfo.UserName;
            hdfKey.Set("userName", user);
            hdfKey.Set("gfk", "");
            odsTerm.DataBind(); cbTerm.DataBind();
            // Runs the term data source's select again to preselect the first term; when the list
            // is empty, cbTerm is left without a value.
            List<TermInfo> list = odsTerm.Select().Cast<TermInfo>().ToList();
            if (list != null && list.Count > 0) { cbTerm.Value = list[0].IdSelected; }
            // The default report date is yesterday.
            txtDate.Date = DateTime.Now.AddDays(-1);
            odsProduct.DataBind(); rdProduct.DataBind();
            // Selects the product whose text is exactly "REF"; if no item matches, nothing is
            // selected and bind falls back to "REF" anyway.
            for (int i = 0; i < rdProduct.Items.Count; i++)
            {
                if (rdProduct.Items[i].Text == "REF")
                {
                    rdProduct.Items[i].Selected = true;
                }
            }
            bind();
        }

        /// <summary>
        /// Sets the culture of the request thread to a copy of Thai culture that carries en-US date
        /// formats, so dates are formatted and parsed with en-US patterns. Control Init runs before
        /// Page_Load and the callbacks, so bind and the export both work under this culture.
        /// </summary>
        protected void txtDate_Init(object sender, EventArgs e)
        {
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("th-TH").Clone() as System.Globalization.CultureInfo;
            ci.DateTimeFormat = new System.Globalization.CultureInfo("en-US").DateTimeFormat;
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
        }

        /// <summary>
        /// bind clears and recreates the grid's columns and summaries each time, so the grid is
        /// rebuilt for every request, including callbacks.
        /// </summary>
        protected void grData_Load(object sender, EventArgs e)
        {
            bind();
        }

        /// <summary>
        /// Builds grData's columns from the DataTable. Columns 0–2 are fixed on the left. Later
        /// columns go under a band captioned with the product, except Total, the two GAP columns
        /// and Last update, which sit at the top level with a shaded background. Columns stop at
        /// the first column named "t1".
        /// </summary>
        public static void addColumns(ASPxGridView gr, DataTable dt, string product)
        {
            try
            {
                GridViewBandColumn columns = new GridViewBandColumn();
                columns = new GridViewBandColumn();
                columns.Caption = product;
                columns.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                columns.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                columns.HeaderStyle.Wrap = DevExpress.Utils.DefaultBoolean.False;
                // Puts the band at top-level position 3, right after the three fixed columns at
                // indexes 0–2.
                columns.VisibleIndex = 3;
                gr.Columns.Add(columns);
                gr.Settings.ShowFooter = true;
                // Only entries 0–2 of this array are read, because width[i] is used only in the i
                // ≤ 2 branch.
                int[] width = new int[] { 100, 100, 120, 150, 150, 100, 70, 70, 100, 100, 80, 100, 100, 100 };
                for(int i = 0; i < dt.Columns.Count; i++)
                {
                    // The "t1" column and every column after it are left out of the grid, although
                    // the columns already added stay.
                    if(dt.Columns[i].ColumnName == "t1") { return; }
                    if (i <= 2)
                    {
                        GridViewDataTextColumn col = new GridViewDataTextColumn();
                        col.Width = width[i];
                        col.Caption = dt.Columns[i].ColumnName;
                        col.FixedStyle = GridViewColumnFixedStyle.Left;
                        col.FieldName = dt.Columns[i].ColumnName;
                        col.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                        col.CellStyle.VerticalAlign = VerticalAlign.Middle;
                        col.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;
                        col.PropertiesEdit.EncodeHtml = false;
                        col.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;
                        col.VisibleIndex = i;
                        col.SettingsHeaderFilter.Mode = GridHeaderFilterMode.List;
                        // The third column gets a row count in the footer, for example "Total:
                        // 1,234".
                        if (i == 2) {
                            ASPxSummaryItem item = new ASPxSummaryItem();
                            item.FieldName = dt.Columns[i].ColumnName;
                            item.ShowInColumn = dt.Columns[i].ColumnName;
                            item.SummaryType = DevExpress.Data.SummaryItemType.Count;
                            item.DisplayFormat = "Total: {0:N0}";
                            gr.TotalSummary.Add(item);
                        }
                        gr.Columns.Add(col);
                    }
                    else
                    {
                        // Every column after index 2 and before "t1" must contain a '|'; a name
                        // without one makes arr[1] throw. The caption is the part after the first
                        // '|', so "x|Total" shows "Total".
                        string[] arr = dt.Columns[i].ColumnName.Split('|');
                        // Columns not named with one of these four captions go inside the product
                        // band and get a summed footer.
                        if (arr[1] != "Total" && arr[1] != "GAP vs last week" && arr[1] != "GAP vs last month" && arr[1] != "Last update")
                        {
                            GridViewDataTextColumn col = new GridViewDataTextColumn();
                            col.Width = 70;
                            col.Caption = arr[1];
                            col.FieldName = dt.Columns[i].ColumnName;
                            col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                            col.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                            col.CellStyle.VerticalAlign = VerticalAlign.Middle;
                            col.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            col.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.False;
                            col.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;
                            col.SettingsHeaderFilter.Mode = GridHeaderFilterMode.List;
                            // Columns in the band get no VisibleIndex, so they appear in the order
                            // they are added.
                            columns.Columns.Add(col);
                            ASPxSummaryItem item = new ASPxSummaryItem();
                            item.FieldName = dt.Columns[i].ColumnName;
                            item.ShowInColumn = dt.Columns[i].ColumnName;
                            item.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                            item.DisplayFormat = "N0";
                            gr.TotalSummary.Add(item);
                        }
                        else
                        {
                            GridViewDataTextColumn col = new GridViewDataTextColumn();
                            // Total and Last update are widened to 90; the two GAP columns keep
                            // 70.
                            if(arr[1] == "Total" || arr[1] == "Last update")
                            {
                                col.Width = 90;
                            } else
                            {
                                col.Width = 70;
                            }
                            col.Caption = arr[1];
                            col.FieldName = dt.Columns[i].ColumnName;
                            col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                            col.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                            col.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            col.CellStyle.VerticalAlign = VerticalAlign.Middle;
                            col.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.False;
                            col.Settings.AllowSort = DevExpress.Utils.DefaultBoolean.True;
                            col.SettingsHeaderFilter.Mode = GridHeaderFilterMode.List;
                            col.PropertiesEdit.EncodeHtml = false;
                            col.CellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#f3eded");
                            // Unlike the band's children, these columns are placed among the
                            // top-level columns by their DataTable index.
                            col.VisibleIndex = i;
                            gr.Columns.Add(col);
                            ASPxSummaryItem item = new ASPxSummaryItem();
                            item.FieldName = dt.Columns[i].ColumnName;
                            item.ShowInColumn = dt.Columns[i].ColumnName;
                            item.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                            item.DisplayFormat = "N0";
                            gr.TotalSummary.Add(item);
                            
                        }
                    }
                }
            }
            catch (Exception)
            {
                // `throw;` rethrows the same exception with its stack trace, so the caller sees
                // the failure unchanged.
                throw;
            }
        }

        /// <summary>
        /// Builds grDisplayWeek's columns from the weekly summary table and skips column 0. The
        /// columns at indexes 1–3 keep their DataTable names as captions. Every column after index
        /// 3 is captioned with the Week text, for example "W12".
        /// </summary>
        public static void addColumnsWeek(ASPxGridView gr, DataTable dt , string Week)
        {
            try
            {
                GridViewBandColumn columns = new GridViewBandColumn();
                gr.Settings.ShowFooter = true;
                // width[i] is read for every column, so the table may have at most 9 columns; a
                // tenth column throws an index error.
                int[] width = new int[] { 120, 120, 120, 100, 70,70,70,70,70 };
                for (int i = 1; i < dt.Columns.Count; i++)
                {
                    GridViewDataTextColumn col = new GridViewDataTextColumn();
                    col.Width = width[i];
                    if (i > 3)
                    {
                        col.Caption = Week;
                    }
                    else
                    {
                        col.Caption = dt.Columns[i].ColumnName;
                    }
                    if(i < 1)
                    {
                        col.FixedStyle = GridViewColumnFixedStyle.Left;
                        col.CellStyle.HorizontalAlign = HorizontalAlign.Left;
                    }
                    else
                    {
                        col.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                    }
                    col.FieldName = dt.Columns[i].ColumnName;
                    col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                    col.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                    col.CellStyle.VerticalAlign = VerticalAlign.Middle;
                    col.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;
                    col.PropertiesEdit.EncodeHtml = false;
                    col.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;
                    col.VisibleIndex = i;
                    // Footer sums start at column index 2; column 1 gets no summary.
                    if(i > 1) {
                        ASPxSummaryItem item = new ASPxSummaryItem();
                        item.FieldName = dt.Columns[i].ColumnName;
                        item.ShowInColumn = dt.Columns[i].ColumnName;
                        item.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                        item.DisplayFormat = "N0";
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

        protected void aspCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            
        }
        /// <summary>
        /// Returns the week of the year for the date returned by CodeHelper.WeekThursday. Weeks
        /// start on Monday, and week 1 is the first week with at least four days in the new year.
        /// </summary>
        public int GetWeekNumber(DateTime DateInput)
        {
            return System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(
                LogicTier.Helper.CodeHelper.WeekThursday(DateInput), System.Globalization.CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday);
        }
        /// <summary>
        /// Returns the Monday of the given week number, counting week 1 as the week that contains 4
        /// January. As a side effect, it replaces the thread's culture and UI culture with copies
        /// whose first day of the week is Monday, and that change lasts for the rest of the
        /// request.
        /// </summary>
        public DateTime FistDateOfWeekIsMonday(int year, int weekOfyear)
        {
            DateTime jan1;
            // The text is parsed with the current culture; if parsing fails, jan1 keeps
            // DateTime.MinValue.
            DateTime.TryParse(year.ToString() + "/01/01", out jan1);
            System.Globalization.CultureInfo ciCurr = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
            System.Globalization.CultureInfo ciCurrUICurrent = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentUICulture.Clone();
            ciCurr.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
            ciCurrUICurrent.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
            System.Threading.Thread.CurrentThread.CurrentCulture = ciCurr;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ciCurrUICurrent;

            // Each week after week 1 adds 7 days; for week 10 that is 63 days.
            double d = (weekOfyear - 1) * 7;
            
            jan1 = jan1.AddDays(3 - ((int)jan1.AddDays(3).DayOfWeek + 6) % 7); // the Monday of week 1, the week of 4 January
            // For example, when 4 January is a Thursday, ((4 + 6) % 7) = 3 and 3 − 3 = 0, so 1
            // January is the Monday of week 1 and week 10 starts 63 days later, also a Monday.
            DateTime dt = jan1.AddDays(d);
            // dt is already a Monday here (DayOfWeek 1), so this step adds 1 − 1 = 0 days.
            dt = dt.AddDays(1 - (int)dt.DayOfWeek);
            return dt;
        }

        /// <summary>
        /// Builds the export workbook. It validates the inputs, opens the template, fills one
        /// summary sheet and one raw sheet per product plus the gap sheet, removes the template
        /// sheets, saves the workbook and shows the download link. The chosen product is only
        /// validated; the workbook always covers all six products.
        /// </summary>
        protected void ImageExcelCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            hplexcel.Visible = false;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "";
            if (string.IsNullOrEmpty(txtDate.Text.Trim()))
            {
                // Validation messages are written to aspCallbackPanel's cpAlert, not to this
                // panel's, and the callback returns before any file is touched.
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Date!.";
                return;
            }
            if (rdProduct.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Product!.";
                return;
            }
            // The package is saved back to this file at the end, and the download link is built
            // from this file's name.
            FileInfo templateExcelFile = GetFileExcel("template_weeklydisplay.xlsx");
            using (ExcelPackage ep = new ExcelPackage(templateExcelFile))
            {
                int Week = GetWeekNumber(txtDate.Date);
                int year = LogicTier.Helper.CodeHelper.WeekThursday(txtDate.Date).Year;
                // from is the Monday of the week before the selected date's week, so the detail
                // range spans 8 to 14 days and ends on the selected date, the same range bind
                // uses.
                DateTime? from = FistDateOfWeekIsMonday(year, Week).AddDays(-7);
                DateTime? to = txtDate.Date;
                ExcelWorksheet tmp = ep.Workbook.Worksheets["tmp"];
                ExcelWorksheet tmpraw = ep.Workbook.Worksheets["tmpraw"];
                ExcelWorksheet Gap_vs_LastMonth = ep.Workbook.Worksheets["Gap vs last Month"];
                // Every product sheet is a copy of "tmp" named after the product code. Sheets are
                // added in the order REF, WM, VC, RC, RAC, AP, which sets the tab order.
                if (tmp != null)
                {                    
                    ep.Workbook.Worksheets.Add("REF", tmp);
                    ExcelWorksheet refws = ep.Workbook.Worksheets["REF"];
                    DataTable refdt = getSummaryDisplayReport("REF", Week, year, hdfKey.Get("userName").ToString());
                    // The comparison table uses the week four weeks earlier in the same year; for
                    // weeks 1 to 4 the value is zero or negative and is passed on unchanged.
                    DataTable reflast = getSummaryDisplayReport("REF", Week - 4, year, hdfKey.Get("userName").ToString());
                    DataTable refweek = getDisplayWeekreport("REF", from, to, hdfKey.Get("userName").ToString());
                    WriteExcel(refws, Week, refdt, reflast, refweek);

                    ep.Workbook.Worksheets.Add("WM", tmp);
                    ExcelWorksheet wmws = ep.Workbook.Worksheets["WM"];
                    DataTable wmdt = getSummaryDisplayReport("WM", Week, year, hdfKey.Get("userName").ToString());
                    DataTable wmlast = getSummaryDisplayReport("WM", Week - 4, year, hdfKey.Get("userName").ToString());
                    DataTable wmweek = getDisplayWeekreport("WM", from, to, hdfKey.Get("userName").ToString());
                    WriteExcel(wmws, Week, wmdt, wmlast, wmweek);

                    ep.Workbook.Worksheets.Add("VC", tmp);
                    ExcelWorksheet vcws = ep.Workbook.Worksheets["VC"];
                    DataTable vcdt = getSummaryDisplayReport("VC", Week, year, hdfKey.Get("userName").ToString());
                    DataTable vclast = getSummaryDisplayReport("VC", Week - 4, year, hdfKey.Get("userName").ToString());
                    DataTable vcweek = getDisplayWeekreport("VC", from, to, hdfKey.Get("userName").ToString());
                    WriteExcel(vcws, Week, vcdt, vclast, vcweek);

                    ep.Workbook.Worksheets.Add("RC", tmp);
                    ExcelWorksheet rcws = ep.Workbook.Worksheets["RC"];
                    DataTable rcdt = getSummaryDisplayReport("RC", Week, year, hdfKey.Get("userName").ToString());
                    DataTable rclast = getSummaryDisplayReport("RC", Week - 4, year, hdfKey.Get("userName").ToString());
                    DataTable rcweek = getDisplayWeekreport("RC", from, to, hdfKey.Get("userName").ToString());
                    WriteExcel(rcws, Week, rcdt, rclast, rcweek);

                    ep.Workbook.Worksheets.Add("RAC", tmp);
                    ExcelWorksheet racws = ep.Workbook.Worksheets["RAC"];
                    DataTable racdt = getSummaryDisplayReport("RAC", Week, year, hdfKey.Get("userName").ToString());
                    DataTable raclast = getSummaryDisplayReport("RAC", Week - 4, year, hdfKey.Get("userName").ToString());
                    DataTable racweek = getDisplayWeekreport("RAC", from, to, hdfKey.Get("userName").ToString());
                    WriteExcel(racws, Week, racdt, raclast, racweek);

                    ep.Workbook.Worksheets.Add("AP", tmp);
                    ExcelWorksheet apws = ep.Workbook.Worksheets["AP"];
                    DataTable apdt = getSummaryDisplayReport("AP", Week, year, hdfKey.Get("userName").ToString());
                    DataTable aplast = getSummaryDisplayReport("AP", Week - 4, year, hdfKey.Get("userName").ToString());
                    DataTable apweek = getDisplayWeekreport("AP", from, to, hdfKey.Get("userName").ToString());
                    WriteExcel(apws, Week, apdt, aplast, apweek);
                }
                // The raw sheets are copies of "tmpraw" and are added in a different order from
                // the summary sheets: REF, WM, RAC, VC, RC, AP.
                if (tmpraw != null)
                {
                    ep.Workbook.Worksheets.Add("REF RAW", tmpraw);
                    ExcelWorksheet refraw = ep.Workbook.Worksheets["REF RAW"];
                    DataTable refdtraw = DisplayRawWeekreport("REF", from, to, hdfKey.Get("userName").ToString());
                    WriteExcelRaw(refraw, refdtraw);

                    ep.Workbook.Worksheets.Add("WM RAW", tmpraw);
                    ExcelWorksheet wmraw = ep.Workbook.Worksheets["WM RAW"];
                    DataTable wmdtraw = DisplayRawWeekreport("WM", from, to, hdfKey.Get("userName").ToString());
                    WriteExcelRaw(wmraw, wmdtraw);

                    ep.Workbook.Worksheets.Add("RAC RAW", tmpraw);
                    ExcelWorksheet racraw = ep.Workbook.Worksheets["RAC RAW"];
                    DataTable racdtraw = DisplayRawWeekreport("RAC", from, to, hdfKey.Get("userName").ToString());
                    WriteExcelRaw(racraw, racdtraw);

                    ep.Workbook.Worksheets.Add("VC RAW", tmpraw);
                    ExcelWorksheet vcraw = ep.Workbook.Worksheets["VC RAW"];
                    DataTable vcdtraw = DisplayRawWeekreport("VC", from, to, hdfKey.Get("userName").ToString());
                    WriteExcelRaw(vcraw, vcdtraw);

                    ep.Workbook.Worksheets.Add("RC RAW", tmpraw);
                    ExcelWorksheet rcraw = ep.Workbook.Worksheets["RC RAW"];
                    DataTable rcdtraw = DisplayRawWeekreport("RC", from, to, hdfKey.Get("userName").ToString());
                    WriteExcelRaw(rcraw, rcdtraw);

                    ep.Workbook.Worksheets.Add("AP RAW", tmpraw);
                    ExcelWorksheet apraw = ep.Workbook.Worksheets["AP RAW"];
                    DataTable apdtraw = DisplayRawWeekreport("AP", from, to, hdfKey.Get("userName").ToString());
                    WriteExcelRaw(apraw, apdtraw);
                }
                if (Gap_vs_LastMonth != null)
                {
                    // The gap sheet takes one table for all products and accounts over the same
                    // from–to range; if the table is null or empty, the sheet is left as it is in
                    // the template.
                    DataTable summaryAll = DisplaySummaryAll(from, to, hdfKey.Get("userName").ToString());
                    if (summaryAll != null && summaryAll.Rows.Count > 0)
                    {
                        // Data starts at row 5 without a header row, so rows 3 and 4 are left for
                        // the account and sub-column headers written below.
                        Gap_vs_LastMonth.Cells[5, 1].LoadFromDataTable(summaryAll, false);
                        // If the lookup returns null, an empty list is used, so the header loop is
                        // skipped instead of failing.
                        List<ObjectData> accounts = new ObjectDataBL().getlist(null, "Account") ?? new List<ObjectData>();
                        int startAccount = 3;
                        int startProduct = 5;
                        string tmpAccount = "";
                        string tmpProduct = "";
                        // lastRow is the sheet row of the last data row: data row i lands on row i
                        // + 5.
                        int lastRow = summaryAll.Rows.Count + 4;
                        if (accounts != null && accounts.Count > 0)
                        {
                            // Columns from index 2 must be named "x|id" with a numeric id;
                            // Convert.ToInt32 throws on any other id. A column whose id matches no
                            // account gets no header and does not change tmpAccount.
                            for (int j = 2; j < summaryAll.Columns.Count; j++)
                            {
                                string[] colArray = summaryAll.Columns[j].ColumnName.Split('|');
                                var account = accounts.Where(p => p.ObjectId == Convert.ToInt32(colArray[1])).FirstOrDefault();
                                if (account != null)
                                {
                                    Gap_vs_LastMonth.Cells[3, j + 1].Value = account.ObjectName;
                                    Gap_vs_LastMonth.Cells[4, j + 1].Value = colArray[0];
                                    // Account headers in row 3 are merged over each run of columns
                                    // that share an account. For example, with columns
                                    // "a|7","b|7","c|9","d|9" at indexes 2–5, index 4 merges row 3
                                    // over columns 3–4, and the last index merges columns 5–6.
                                    if (j > 2)
                                    {
                                        if (colArray[1] != tmpAccount)
                                        {
                                            Gap_vs_LastMonth.Cells[3, startAccount, 3, j].Merge = true;
                                            startAccount = j + 1;
                                            // Column j is the last sheet column of the account
                                            // group that just ended, so the gap colours compare
                                            // that column with the column to its left.
                                            AddGapFormatting(Gap_vs_LastMonth, j, lastRow);
                                        }
                                        if (j == summaryAll.Columns.Count - 1)
                                        {
                                            Gap_vs_LastMonth.Cells[3, startAccount, 3, j + 1].Merge = true;
                                            startAccount = j + 1;
                                            // At the last column, the final account group is
                                            // closed and its last column, j + 1, gets the same gap
                                            // colours.
                                            AddGapFormatting(Gap_vs_LastMonth, j + 1, lastRow);
                                        }
                                    }
                                    tmpAccount = colArray[1];
                                }
                            }
                        }
                        // Merges column 1 over each run of adjacent rows with the same Product,
                        // using the same pattern: i + 4 is the row before the current data row.
                        // Rows of one product must be adjacent to merge into one cell.
                        for (int i = 0; i < summaryAll.Rows.Count; i++)
                        {
                            if (i > 0)
                            {
                                if (Convert.ToString(summaryAll.Rows[i]["Product"]) != tmpProduct)
                                {
                                    Gap_vs_LastMonth.Cells[startProduct, 1, i + 4, 1].Merge = true;
                                    startProduct = i + 5;
                                }
                                if (i == summaryAll.Rows.Count - 1)
                                {
                                    Gap_vs_LastMonth.Cells[startProduct, 1, i + 5, 1].Merge = true;
                                    startProduct = i + 5;
                                }
                            }
                            tmpProduct = Convert.ToString(summaryAll.Rows[i]["Product"]);
                        }
                        // The first call borders the two header rows in the given colour; the
                        // second borders the whole block from row 3 to the last data row.
                        Permission.Border(Gap_vs_LastMonth, 3, 1, 4, summaryAll.Columns.Count, "#3390be");
                        Permission.Border(Gap_vs_LastMonth, 3, 1, summaryAll.Rows.Count + 4, summaryAll.Columns.Count);
                    }
                }

                // The template sheets are removed before saving, so the downloaded file holds only
                // the filled sheets.
                ep.Workbook.Worksheets.Delete(tmp);
                ep.Workbook.Worksheets.Delete(tmpraw);
                ep.Save();
                ep.Dispose();
                // The link points to the employee's folder under Uploads, with the template file's
                // name.
                hplexcel.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, templateExcelFile.Name);
                hplexcel.Text = "Download";
                hplexcel.Visible = true;
                ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Export succsess!.";
            }
        }
        /// <summary>
        /// Adds three colour rules to one column, from row 5 to lastRow, each comparing a cell with
        /// the cell on its left. The addresses have no '$', so Excel shifts them for every row of
        /// the range.
        /// </summary>
        private static void AddGapFormatting(ExcelWorksheet ws, int column, int lastRow)
        {
            ExcelAddress address = new ExcelAddress(ws.Cells[5, column, lastRow, column].Address);
            string current = ws.Cells[5, column].Address;
            string previous = ws.Cells[5, column - 1].Address;

            var up = ws.ConditionalFormatting.AddExpression(address);
            up.Style.Fill.PatternType = ExcelFillStyle.Solid;
            up.Style.Fill.BackgroundColor.Color = Color.Green;
            // Green when the cell is not blank and has risen by 2 or more. For example, previous 5
            // and current 8 gives +3, which is green.
            up.Formula = string.Format("AND({0}<>\"\",{0}-{1}>=2)", current, previous);

            var down = ws.ConditionalFormatting.AddExpression(address);
            down.Style.Fill.PatternType = ExcelFillStyle.Solid;
            down.Style.Fill.BackgroundColor.Color = Color.Yellow;
            // Yellow for a drop of up to 2, meaning a difference below 0 and at least −2. For
            // example, 5 to 4 gives −1; a difference of 0 or +1 gets no fill.
            down.Formula = string.Format("AND({0}<>\"\",{0}-{1}<0, {0}-{1}>=-2)", current, previous);

            var drop = ws.ConditionalFormatting.AddExpression(address);
            drop.Style.Fill.PatternType = ExcelFillStyle.Solid;
            drop.Style.Fill.BackgroundColor.Color = Color.Red;
            // Red for a drop of 3 or more, for example 5 to 1, which is −4. Non-integer
            // differences between −3 and −2 match no rule.
            drop.Formula = string.Format("AND({0}<>\"\",{0}-{1}<=-3)", current, previous);
        }
        /// <summary>
        /// Weekly summary for one product, one week number and one year, for the given user.
        /// </summary>
        private DataTable getSummaryDisplayReport(string product, int Week, int year, string username)
        {
            StockDisplayBL _data = new StockDisplayBL();
            return _data.DisplaySummaryWeekreport(year, Week, product, username);
        }
        private DataTable getDisplayWeekreport(string product, DateTime? from, DateTime? to, string username)
        {
            StockDisplayBL _data = new StockDisplayBL();
            // Uses the area from cbArea when one is selected and otherwise passes null; the raw
            // and all-product queries take no area.
            return _data.DisplayWeekreport(null, null, product, username, (cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null), from, to);
        }
        private DataTable DisplayRawWeekreport(string product, DateTime? from, DateTime? to, string username)
        {
            StockDisplayBL _data = new StockDisplayBL();
            return _data.DisplayRawWeekreport(null, null, product, username, from, to);
        }
        private DataTable DisplaySummaryAll(DateTime? from, DateTime? to, string username)
        {
            StockDisplayBL _data = new StockDisplayBL();
            return _data.DisplaySummaryAll(null, null, username, from, to);
        }
        /// <summary>
        /// Fills one product sheet. The selected week's table goes at column 3 and the comparison
        /// week's table at column 11, both starting at row 2 and each closed by a total row. The
        /// week detail table is written below whichever of the two tables is taller.
        /// </summary>
        private void WriteExcel(ExcelWorksheet ws, int Week, DataTable _month, DataTable _lastmonth, DataTable _week)
        {
            int start = 3;
            // The border runs from header row 2 to the total row (3 + Rows.Count), and from column
            // 3 to column Columns.Count + 2, the sheet column of the last data column.
            Permission.Border(ws, start - 1, 3, _month.Rows.Count + 3, _month.Columns.Count + 2);
            for (int i = 0; i < _month.Rows.Count; i++)
            {
                ws.Cells[start, 3].Value = _month.Rows[i]["Dealer"];
                ws.Cells[start, 4].Value = _month.Rows[i]["No. of shop"];
                for (int j = 2; j < _month.Columns.Count; j++)
                {
                    // DataTable column j ≥ 2 goes to sheet column j + 3, so column 2 lands in
                    // column 5, after Dealer (3) and No. of shop (4).
                    ws.Cells[start, j + 3].Value = _month.Rows[i][j];
                    if(i == 0)
                    {
                        // Week headers are written only while the first row is written, so an
                        // empty table leaves row 2 without headers.
                        ws.Cells[start - 1, j + 3].Value = "W" + _month.Columns[j].ColumnName;
                    }
                }
                start++;
            }
            // The total row merges the Dealer and shop-count cells and makes the whole row bold.
            ws.Cells[start, 3].Value = "Total";  ws.Cells[start, 3, start, 4].Merge = true; ws.Cells[start, 3, start,_month.Columns.Count + 2].Style.Font.Bold = true;
            for (int j = 2; j < _month.Columns.Count; j++)
            {
                // With 10 data rows, the total row is 13 and column 5 gets SUM(E3:E12).
                ws.Cells[start, j + 3].Formula = "SUM(" + ws.Cells[3, j + 3].Address + ":" + ws.Cells[start - 1, j + 3].Address + ")";
            }
            start = 3;
            // Same layout shifted to start at column 11: Dealer in 11, shop count in 12, and data
            // column j in j + 11.
            Permission.Border(ws, start - 1, 11, _lastmonth.Rows.Count + 3, _lastmonth.Columns.Count + 10);
            for (int i = 0; i < _lastmonth.Rows.Count; i++)
            {
                ws.Cells[start, 11].Value = _lastmonth.Rows[i]["Dealer"];
                ws.Cells[start, 12].Value = _lastmonth.Rows[i]["No. of shop"];
                for (int j = 2; j < _lastmonth.Columns.Count; j++)
                {
                    ws.Cells[start, j + 11].Value = _lastmonth.Rows[i][j];
                    if (i == 0)
                    {
                        ws.Cells[start - 1, j + 11].Value = "W" + _lastmonth.Columns[j].ColumnName;
                    }
                }
                start++;
            }
            ws.Cells[start, 11].Value = "Total"; ws.Cells[start, 11, start, 12].Merge = true; ws.Cells[start, 11, start, _lastmonth.Columns.Count + 10].Style.Font.Bold = true;
            for (int j = 2; j < _lastmonth.Columns.Count; j++)
            {
                ws.Cells[start, j + 11].Formula = "SUM(" + ws.Cells[3, j + 11].Address + ":" + ws.Cells[start - 1, j + 11].Address + ")";
            }

            // The start row goes past both total rows and leaves two blank rows. For example, with
            // totals on rows 13 and 15, the detail header starts at row 18.
            start = Math.Max(start, _month.Rows.Count + 3) + 3;
            ws.Cells[start, 1].Value = "Provinces";
            ws.Cells[start, 2].Value = "Dealer";
            ws.Cells[start, 3].Value = "Shop name";
            ws.Cells[start, 1, start + 1, 1].Merge = true;
            ws.Cells[start, 2, start + 1, 2].Merge = true;
            ws.Cells[start, 3, start + 1, 3].Merge = true;
            string tmpGroup = ""; string tmpCity = "";
            int strColumnGroup = 0; int endColumnGroup = 0;
            // headerRow keeps the first header row; startRef is the first sheet column of the
            // current header group, column 4 for data index 3; cityStartRow is the first data row
            // of the current city run.
            int headerRow = start; int startRef = 4;int cityStartRow = start + 2;
            for (int i = 0; i < _week.Rows.Count; i++)
            {
                for (int j = 0; j < _week.Columns.Count; j++)
                {
                    // The two header rows are built only while the first data row is written, from
                    // the column names split on '|'.
                    if (i == 0 && j >=3) {
                        string[] arr = _week.Columns[j].ColumnName.Split('|');
                        // strColumnGroup ends as the sheet column of the last "t1" column; the
                        // borders below leave that column out.
                        if(arr[0] == "t1") { strColumnGroup = j + 1;
                            if (arr[0] != tmpGroup)
                            {
                                ws.Cells[start, startRef, start, j].Merge = true;
                                startRef = j + 1;
                            }
                            if(j == _week.Columns.Count - 1) { ws.Cells[start, startRef, start, j + 1].Merge = true;
                                startRef = j + 1;
                            }
                            tmpGroup = arr[0]; 
                            continue;
                        }
                        else if (arr[0] == "t2")
                        {
                            if (arr[0] != tmpGroup)
                            {
                                ws.Cells[start, startRef, start, j].Merge = true;
                                startRef = j + 1;
                            }
                            if (j == _week.Columns.Count - 1)
                            {
                                ws.Cells[start, startRef, start, j + 1].Merge = true;
                                startRef = j + 1;
                            }
                            endColumnGroup = j + 1;
                            tmpGroup = arr[0]; 
                            continue;
                        }
                        else
                        {
                            // The top header row shows "W" plus the part before '|', and the row
                            // under it shows the part after.
                            ws.Cells[start, j + 1].Value = "W" + arr[0]; ws.Cells[start + 1, j + 1].Value = arr[1]; 
                            // Adjacent columns with the same part before '|' have their top header
                            // cells merged into one.
                            if(j > 3)
                            {
                                if (arr[0] != tmpGroup)
                                {
                                    ws.Cells[start, startRef, start, j].Merge = true;
                                    startRef = j + 1;
                                }
                                if (j == _week.Columns.Count - 1)
                                {
                                    ws.Cells[start, startRef, start, j + 1].Merge = true;
                                    startRef = j + 1;
                                }
                            }
                            tmpGroup = arr[0];
                        }
                    }                   
                    // Data row i goes to sheet row headerRow + 2 + i, because start moves down by
                    // one for each row.
                    ws.Cells[start + 2, j + 1].Value = _week.Rows[i][j];
                }

                // Merges column 1 over each run of adjacent rows with the same City. start + 1 is
                // the row before the current one, so rows must be grouped by city for each city to
                // get a single cell.
                if (i > 0)
                {
                    if(Convert.ToString(_week.Rows[i]["City"]) != tmpCity)
                    {
                        ws.Cells[cityStartRow, 1, start + 1, 1].Merge = true;
                        cityStartRow = start + 2;
                    }
                    if(i == _week.Rows.Count - 1)
                    {
                        ws.Cells[cityStartRow, 1, start + 2, 1].Merge = true;
                        cityStartRow = start + 2;
                    }
                }
                tmpCity = Convert.ToString(_week.Rows[i]["City"]);
                start = start + 1;
            }
            // Three bordered blocks: the columns before the "t1" column, those between "t1" and
            // "t2", and those after "t2".
            Permission.Border(ws, headerRow, 1, headerRow + _week.Rows.Count + 1, strColumnGroup - 1);
            Permission.Border(ws, headerRow, strColumnGroup + 1, headerRow + _week.Rows.Count + 1, endColumnGroup - 1);
            Permission.Border(ws, headerRow, endColumnGroup + 1, headerRow + _week.Rows.Count + 1, _week.Columns.Count);

            // The second header row is made taller so that wrapped captions fit.
            ws.Row(headerRow + 1).Height = 45;
            ws.Cells[headerRow, 1, headerRow + 1, _week.Columns.Count].Style.Font.Bold = true;
            ws.Cells[headerRow, 1, headerRow + 1, _week.Columns.Count].Style.WrapText = true;
            ws.Cells[headerRow, 1, headerRow + 1, _week.Columns.Count].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            
        }
        /// <summary>
        /// Fills one raw sheet. Data starts at row 4 with each DataTable column in its own sheet
        /// column. Row 3 gets the product model and row 2 gets its group, merged over adjacent
        /// columns of the same group, and column 1 is merged over runs of the same City.
        /// </summary>
        private void WriteExcelRaw(ExcelWorksheet ws, DataTable raw)
        {
            // The product list is read once per sheet and used to look up the header of each
            // column from index 3.
            List<LogicTier.Models.Products> _product = new ProductsBL().getList(null, null, null, null, null, null, false);
            int start = 4;
            int startModel = 4;
            string tmpCity = "";
            string tmpGroup = "";
            for(int i = 0; i < raw.Rows.Count; i++)
            {
                for(int j=0; j < raw.Columns.Count; j++)
                {
                    ws.Cells[i + 4, j + 1].Value = raw.Rows[i][j];
                    if(j >= 3 && i==0)
                    {
                        // A column header matches a product when the names are equal ignoring
                        // case. A column with no match gets no header and does not reset the group
                        // run.
                        var _select = _product.Where(p => p.Model.ToLower() == raw.Columns[j].ColumnName.ToLower()).FirstOrDefault();
                        if (_select != null) {
                            ws.Cells[2, j + 1].Value = _select.GroupName;
                            ws.Cells[3, j + 1].Value = _select.Model;
                            // The group merge starts at sheet column 4 (data index 3) and works
                            // like the city merge: a new group closes the previous run at column
                            // j.
                            if(j > 3)
                            {
                                if(_select.GroupName != tmpGroup)
                                {
                                    ws.Cells[2, startModel, 2, j].Merge = true;
                                    startModel = j + 1;
                                }
                                if (j == raw.Columns.Count-1)
                                {
                                    ws.Cells[2, startModel, 2, j + 1].Merge = true;
                                    startModel = j + 1;
                                }
                            }
                            tmpGroup = _select.GroupName;
                        }
                    }
                }
                if (i > 0)
                {
                    if (Convert.ToString(raw.Rows[i]["City"]) != tmpCity)
                    {
                        // i + 3 is the sheet row of the previous data row, because row i is
                        // written to i + 4.
                        ws.Cells[start, 1, i + 3, 1].Merge = true;
                        start = i + 4;
                    }
                    if (i == raw.Rows.Count - 1)
                    {
                        ws.Cells[start, 1, i + 4, 1].Merge = true;
                        start = i + 4;
                    }
                }
                tmpCity = Convert.ToString(raw.Rows[i]["City"]);
            }
            // Borders cover rows 2 to the last data row, and Permission.FormatCell styles the two
            // header rows.
            Permission.Border(ws, 2, 1, raw.Rows.Count + 3, raw.Columns.Count);
            Permission.FormatCell(ws.Cells[2, 1, 3, raw.Columns.Count], "#dce6f1", true, ExcelHorizontalAlignment.Center);
            ws.Cells[2, 1, 3, raw.Columns.Count].Style.WrapText = true;
        }
        

        /// <summary>The grids of txtDate's week and the chosen product: the shops' displays from the Monday of the week before to
        /// the date (grData, as the export) and the dealers' last weeks (grDisplayWeek).</summary>
        private void bind()
        {
            // Without a parseable date, both grids keep whatever they showed before.
            if (string.IsNullOrEmpty(txtDate.Text.Trim()) || txtDate.Date == DateTime.MinValue) return;
            DateTime date = txtDate.Date;
            // Falls back to "REF" when no product is selected, matching Page_Load's default.
            string product = rdProduct.SelectedIndex > -1 ? rdProduct.Items[rdProduct.SelectedIndex].Text : "REF";
            string username = Convert.ToString(hdfKey.Get("userName"));
            // the week of the weekly reports (Monday first, as the week list counts it)
            TermInfo term = new TermInfoBL().getWeek().FirstOrDefault(w => w.FromDate <= date.Date && date.Date <= w.ToDate);
            // WeekByYear.Value throws if the matching term has no week number; if no term covers
            // the date, the week comes from GetWeekNumber.
            int Week = term != null ? term.WeekByYear.Value : GetWeekNumber(date);
            // ((int)DayOfWeek + 6) % 7 counts the days since Monday. For a Wednesday that is 2, so
            // the range starts 2 + 7 = 9 days back, on the Monday of the previous week; for a
            // Sunday it is 6 + 7 = 13 days back.
            DateTime? from = date.Date.AddDays(-(((int)date.DayOfWeek + 6) % 7) - 7);
            DateTime? to = date.Date;

            DataTable dt = getDisplayWeekreport(product, from, to, username);
            // addColumns and addColumnsWeek only add columns and summaries, so both grids are
            // cleared first; otherwise each rebind would stack a new copy on top of the old one.
            grData.Columns.Clear();
            grData.TotalSummary.Clear();
            grData.DataSource = dt;
            addColumns(grData, dt, product);
            grData.DataBind();

            // The year passed with the week comes from CodeHelper.WeekThursday(date), in the same
            // way as in the export.
            DataTable summary = getSummaryDisplayReport(product, Week, LogicTier.Helper.CodeHelper.WeekThursday(date).Year, username);
            grDisplayWeek.Columns.Clear();
            grDisplayWeek.TotalSummary.Clear();
            grDisplayWeek.DataSource = summary;
            addColumnsWeek(grDisplayWeek, summary, "W" + Week);
            grDisplayWeek.DataBind();
        }
    }
}
