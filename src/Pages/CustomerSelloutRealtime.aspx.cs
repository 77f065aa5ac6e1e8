/*
 * Builds a sell-out report page from SaleOutBL queries. On first load it fills the filter controls
 * with defaults. bind then queries rows for the selected date, area, region and product, feeds one
 * DataTable to a quantity grid and an amount grid, and calls chart to write comma-separated series
 * into labels. chart runs two more queries, a daily month-to-date breakdown and a range breakdown,
 * and derives percentage series from them. The hidden field hdfKey carries the user name and the
 * region key gfk across requests, and callbacks and grid loads both rerun bind.
 */
using DevExpress.Web;
using DevExpress.XtraPivotGrid;
using LogicTier.Controllers;
using LogicTier.Manager;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class CustomerSelloutRealtime : WebApplication.Code.Permission
    {
        /// <summary>
        /// Initial defaults are set only on the first request; later postbacks and callbacks keep
        /// whatever the user picked and rely on bind being called from the callback and grid load
        /// handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string userName = QueryUserName();
                // The resolved user name is kept client-side in the hidden field so it survives
                // later callbacks.
                hdfKey.Set("userName", userName);

                // An empty gfk means no region filter: bind turns "" into null before querying.
                hdfKey.Set("gfk", "");
                // Both the data source and the combo box are bound before odsTerm.Select is read,
                // so the first term can be set as the combo's value.
                odsTerm.DataBind();
                cbTerm.DataBind();
                List<TermInfo> resultTerm = odsTerm.Select().Cast<TermInfo>().ToList();
                // With no terms returned, cbTerm keeps no selection and loading goes on.
                if (resultTerm != null && resultTerm.Count > 0)
                {
                    cbTerm.Value = resultTerm[0].IdSelected;
                }
                // The report date defaults to yesterday, so the first query covers the month of
                // yesterday's date from its first day to that day.
                txtDate.Date = DateTime.Now.AddDays(-1);

                odsProduct.DataBind();
                rdProduct.DataBind();
                // Marks every item whose text is exactly "REF" as selected; if none matches,
                // rdProduct has no selection and bind passes a null product.
                for (int i = 0; i < rdProduct.Items.Count; i++)
                {
                    if (rdProduct.Items[i].Text == "REF")
                    {
                        rdProduct.Items[i].Selected = true;
                    }
                }
                // bind runs after all defaults are set because it reads txtDate, cbArea, rdProduct
                // and hdfKey.
                bind();
            }
        }
        /// <summary>
        /// Every query on the page uses this name rather than userInfo.UserName directly, so one
        /// fixed account name is replaced by another fixed name before querying.
        /// </summary>
        private string QueryUserName()
        {
            return userInfo.UserName == "QUARIZA" ? "Draviria" : userInfo.UserName;
        }
        /// <summary>
        /// Runs when the date editor initialises and sets the culture of the whole request thread,
        /// not only the editor.
        /// </summary>
        protected void txtDate_Init(object sender, EventArgs e)
        {
            //Same as English Language
            CultureInfo ci = new CultureInfo("th-TH").Clone() as CultureInfo;
            // Only the date format is swapped, so dates are parsed and shown with en-US patterns
            // and the Gregorian calendar instead of the Thai default calendar, while the other
            // th-TH settings stay.
            ci.DateTimeFormat = new CultureInfo("en-US").DateTimeFormat;

            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
        /// <summary>
        /// Fills the daily chart labels (Lb*) and the range chart labels (R*) as comma-separated
        /// strings. Product and Region come from bind, where either may be null. Any exception is
        /// swallowed by the outer catch, which leaves the remaining labels as they were.
        /// </summary>
        private void chart(string Product, string Region)
        {
            try
            {
                SaleOutBL saleOutBL = new SaleOutBL();

                // The daily query covers the first day of the selected month up to the selected
                // date. A region of "" is sent as null, and the area is sent only when one is
                // selected.
                DataSet ds = saleOutBL.customer_getSellout_Summary_Chart(QueryUserName(), txtDate.Date.Year, txtDate.Date.Month, new DateTime(txtDate.Date.Year, txtDate.Date.Month, 1), txtDate.Date, cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null, Region != "" ? Region : null, Product, null);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Each series is built as comma-separated text, one entry per day column, and
                    // the trailing comma is trimmed when the text is written to a label.
                    string _day = "";
                    string _Last_year_amt = "";
                    string _Last_year_qty = "";
                    string _result_amt = "";
                    string _result_qty = "";
                    string _Target_amt = "";
                    string _Target_qty = "";
                    string _AtAmt = "";//%AT
                    string _AtQty = "";//%AT
                    DataTable dt = ds.Tables[0];
                    // Table 1 supplies a target row; its columns 2 and 3 hold the quantity and
                    // amount target.
                    DataTable dtAT = ds.Tables[1];

                    // The running values below carry the last non-empty daily value forward over
                    // days that have no data.
                    int _resultQtymtd = 0;

                    int _resultAmtMtd = 0;
                    int _LastYearAmt = 0;
                    int _LastYearQty = 0;

                    int _GroupQty = 0;
                    int _GroupQTYMTD = 0;



                    // Each series comes from the first row whose columnPivot matches. An absent
                    // row makes the array empty, and the series then falls back to carried values.
                    DataRow[] ResultsAmt = dt.Select("columnPivot='Result_Amt'");
                    DataRow[] ResultsQty = dt.Select("columnPivot='Result_Qty'");
                    DataRow[] LastYearAmt = dt.Select("columnPivot='Last_Year_Amt'");
                    DataRow[] LastYearQty = dt.Select("columnPivot='Last_Year_Qty'");

                    // Columns from index 4 onward are day columns whose names are day numbers; the
                    // first four columns are not part of the series.
                    for (int k = 4; k < dt.Columns.Count; k++)
                    {
                        _day += dt.Columns[k].ColumnName + ",";

                        // The same target row is repeated for every day, so the target series is a
                        // flat line; with no target row it is all zeros.
                        if (dtAT != null && dtAT.Rows.Count > 0)
                        {
                            _Target_qty += (dtAT.Rows[0][2]?.ToString()) + ",";
                            _Target_amt += (dtAT.Rows[0][3]?.ToString()) + ",";
                        }
                        else
                        {
                            _Target_qty += "0,";
                            _Target_amt += "0,";
                        }

                        if (ResultsAmt.Count() > 0 && !string.IsNullOrEmpty(Convert.ToString(ResultsAmt[0][k])))
                        {
                            _resultAmtMtd = Convert.ToInt32(ResultsAmt[0][k]);
                            _result_amt += (ResultsAmt[0][k]?.ToString()) + ",";
                        }
                        else
                        {
                            // An empty result cell repeats the last seen value, but only up to the
                            // selected day. With a selected date of the 15th and day columns 1 to
                            // 31, the result series stops after 15 entries while the day series
                            // has 31.
                            if (Convert.ToInt32(dt.Columns[k].ColumnName) <= txtDate.Date.Day)
                                _result_amt += _resultAmtMtd.ToString() + ",";
                        }

                        if (LastYearAmt.Count() > 0 && !string.IsNullOrEmpty(Convert.ToString(LastYearAmt[0][k])))
                        {
                            _LastYearAmt = Convert.ToInt32(LastYearAmt[0][k]);
                            _Last_year_amt += (LastYearAmt[0][k]?.ToString()) + ",";
                        }
                        else
                        {
                            // Unlike the result series, last year's series carries its value
                            // forward for every day column, so it always has as many entries as
                            // the day series.
                            _Last_year_amt += _LastYearAmt.ToString() + ",";

                        }

                        // Quantity results follow the same rule as amounts: carry forward only up
                        // to the selected day.
                        if (ResultsQty.Count() > 0 && !string.IsNullOrEmpty(Convert.ToString(ResultsQty[0][k])))
                        {
                            _resultQtymtd = Convert.ToInt32(ResultsQty[0][k]);
                            _result_qty += (ResultsQty[0][k]?.ToString()) + ",";
                        }
                        else
                        {
                            if (Convert.ToInt32(dt.Columns[k].ColumnName) <= txtDate.Date.Day)
                                _result_qty += _resultQtymtd.ToString() + ",";
                        }

                        if (LastYearQty.Count() > 0 && !string.IsNullOrEmpty(Convert.ToString(LastYearQty[0][k])))
                        {
                            _LastYearQty = Convert.ToInt32(LastYearQty[0][k]);
                            _Last_year_qty += (LastYearQty[0][k]?.ToString()) + ",";
                        }
                        else
                        {
                            _Last_year_qty += _LastYearQty.ToString() + ",";
                        }


                        // Any failed percentage, such as a zero divisor, is recorded as "0"
                        // through the catch.
                        try
                        {
                            // The decimal comma, if the culture produces one, becomes a dot so it
                            // cannot be taken for the list separator.
                            _AtQty += Convert.ToString(Math.Round(Convert.ToDecimal(_resultQtymtd) / Convert.ToDecimal(_GroupQty) * 100, 2)).Replace(",", ".") + ",";

                        }
                        catch
                        {
                            _AtQty += "0,";
                        }
                        try
                        {
                            _AtAmt += Convert.ToString(Math.Round(Convert.ToDecimal(_resultAmtMtd) / Convert.ToDecimal(_GroupQTYMTD) * 100, 2)).Replace(",", ".") + ",";

                        }
                        catch
                        {
                            _AtAmt += "0,";
                        }

                    }
                    // The label texts stay comma-separated lists. For example, days 1 and 2 with
                    // results 10 and 15 give "1,2" and "10,15".
                    this.LbDay.Text = _day.TrimEnd(',');
                    LbLast_Year_Amt.Text = _Last_year_amt.TrimEnd(',');
                    LbLast_Year_Qty.Text = _Last_year_qty.TrimEnd(',');
                    LbResult_Amt.Text = _result_amt.TrimEnd(',');
                    LbResult_Qty.Text = _result_qty.TrimEnd(',');
                    LbTargetAmt.Text = _Target_amt.TrimEnd(',');
                    LbTargetQty.Text = _Target_qty.TrimEnd(',');
                }

                //Range Chart
                string _range = "";
                // The range query is not limited to dates within the month, and its area and
                // several other filters are passed as null.
                DataTable dt1 = new SaleOutBL().customer_getSellout_ByShop_Chart_Range(QueryUserName(), txtDate.Date.Year, txtDate.Date.Month, null, null, null, Region, Product, null, null);
                if (dt1 != null && dt1.Rows.Count > 0)
                {
                    string _target_qty = "";
                    string _result_qty = "";
                    string _Last_qty = "";
                    string _target_amt = "";
                    string _result_amt = "";
                    string _Last_amt = "";

                    string AT_Qty = "";
                    string ALY_qty = "";

                    string AT_amt = "";
                    string ALY_amt = "";
                    // Columns from index 4 onward are the range buckets; their names become the
                    // range axis text.
                    for (int k = 4; k < dt1.Columns.Count; k++)
                    {
                        _range = _range + dt1.Columns[k].ColumnName + ",";
                    }

                    // Rows are chosen by both DataGroup and columnPivot. If a target or result row
                    // is missing, its series stays empty.
                    DataRow[] dTargetQty = dt1.Select("DataGroup='Qty' and columnPivot='Target_Qty'");
                    if (dTargetQty.Count() > 0)
                    {
                        for (int k = 4; k < dt1.Columns.Count; k++)
                        {
                            try
                            {
                                // An empty cell gives "0"; any conversion error also gives "0", so
                                // each present series has one entry per range column.
                                _target_qty += Util.ToString(dTargetQty[0][k]) == "" ? "0," : Util.ToString(dTargetQty[0][k]) + ",";
                            }
                            catch
                            {
                                _target_qty += "0,";
                            }
                        }
                    }

                    DataRow[] dResultQty = dt1.Select("DataGroup='Qty' and columnPivot='Result_Qty'");
                    if (dResultQty.Count() > 0)
                    {
                        for (int k = 4; k < dt1.Columns.Count; k++)
                        {
                            try
                            {
                                _result_qty += Util.ToString(dResultQty[0][k]) == "" ? "0," : Util.ToString(dResultQty[0][k]) + ",";
                            }
                            catch
                            {
                                _result_qty += "0,";
                            }
                        }
                    }
                    DataRow[] dLastQty = dt1.Select("DataGroup='Qty' and columnPivot='Last_Qty'");
                    if (dLastQty.Count() > 0)
                    {
                        for (int k = 4; k < dt1.Columns.Count; k++)
                        {
                            try
                            {
                                _Last_qty += Util.ToString(dLastQty[0][k]) == "" ? "0," : Util.ToString(dLastQty[0][k]) + ",";
                            }
                            catch
                            {
                                _Last_qty += "0,";
                            }
                        }
                    }
                    else
                    {
                        for (int k = 4; k < dt1.Columns.Count; k++)
                        {
                            _Last_qty += "0,";
                        }
                    }


                    DataRow[] dTargetAmt = dt1.Select("DataGroup='Amt' and columnPivot='Target_Amt'");
                    if (dTargetAmt.Count() > 0)
                    {
                        for (int k = 4; k < dt1.Columns.Count; k++)
                        {
                            try
                            {
                                _target_amt += Util.ToString(dTargetAmt[0][k]) == "" ? "0," : Util.ToString(dTargetAmt[0][k]) + ",";
                            }
                            catch
                            {
                                _target_amt += "0,";
                            }
                        }
                    }

                    DataRow[] dResultAmt = dt1.Select("DataGroup='Amt' and columnPivot='Result_Amt'");
                    if (dResultAmt.Count() > 0)
                    {
                        for (int k = 4; k < dt1.Columns.Count; k++)
                        {
                            try
                            {
                                _result_amt += Util.ToString(dResultAmt[0][k]) == "" ? "0," : Util.ToString(dResultAmt[0][k]) + ",";
                            }
                            catch
                            {
                                _result_amt += "0,";
                            }
                        }
                    }
                    DataRow[] dLastAmt = dt1.Select("DataGroup='Amt' and columnPivot='Last_Amt'");
                    if (dLastAmt.Count() > 0)
                    {
                        for (int k = 4; k < dt1.Columns.Count; k++)
                        {
                            try
                            {
                                _Last_amt += Util.ToString(dLastAmt[0][k]) == "" ? "0," : Util.ToString(dLastAmt[0][k]) + ",";
                            }
                            catch
                            {
                                _Last_amt += "0,";
                            }
                        }
                    }
                    else
                    {
                        for (int k = 4; k < dt1.Columns.Count; k++)
                        {
                            _Last_amt += "0,";
                        }
                    }

                    this.RLbRange.Text = _range.TrimEnd(',');
                    this.RTarget_Qty.Text = _target_qty.TrimEnd(',');
                    this.RResult_Qty.Text = _result_qty.TrimEnd(',');
                    this.RLast_Qty.Text = _Last_qty.TrimEnd(',');
                    this.RTarget_Amt.Text = _target_amt.TrimEnd(',');
                    this.RResult_Amt.Text = _result_amt.TrimEnd(',');
                    this.RLast_Amt.Text = _Last_amt.TrimEnd(',');

                    // The series are split back into arrays so the percentages can be worked out
                    // bucket by bucket.
                    string[] Resulttarget_Qty = _target_qty.TrimEnd(',').Split(',');
                    string[] Resultresult_Qty = _result_qty.TrimEnd(',').Split(',');
                    string[] ResultLast_Qty = _Last_qty.TrimEnd(',').Split(',');

                    // AT is result/target*100 rounded to 2 places; with a result of 45 and a
                    // target of 60 it gives "75". Non-positive values, unparseable text and zero
                    // targets all give "0".
                    for (int k = 0; k < Resulttarget_Qty.Length; k++)
                    {
                        try
                        {
                            if (Convert.ToInt32(Resultresult_Qty[k]) > 0 && Convert.ToInt32(Resultresult_Qty[k]) > 0)
                                AT_Qty += (Math.Round(Convert.ToDecimal(Resultresult_Qty[k]) / Convert.ToDecimal(Resulttarget_Qty[k]) * 100, 2)).ToString().Replace(",", ".") + ",";
                            else
                                AT_Qty += "0,";
                        }
                        catch
                        {
                            AT_Qty += "0,";
                        }

                        try
                        {
                            // ALY compares the result with last period's figure; a result of 120
                            // against 100 gives "120". A missing last row was padded with zeros,
                            // so that case yields "0".
                            if (Convert.ToInt32(ResultLast_Qty[k]) > 0 && Convert.ToInt32(ResultLast_Qty[k]) > 0)
                                ALY_qty += (Math.Round(Convert.ToDecimal(Resultresult_Qty[k]) / Convert.ToDecimal(ResultLast_Qty[k]) * 100, 2)).ToString().Replace(",", ".") + ",";
                            else
                                ALY_qty += "0,";
                        }
                        catch
                        {
                            ALY_qty += "0,";
                        }
                    }

                    this.RAT_Qty.Text = AT_Qty.TrimEnd(',');
                    this.RALY_Qty.Text = ALY_qty.TrimEnd(',');


                    string[] Resulttarget_Amt = _target_amt.TrimEnd(',').Split(',');
                    string[] Resultresult_Amt = _result_amt.TrimEnd(',').Split(',');
                    string[] ResultLast_Amt = _Last_amt.TrimEnd(',').Split(',');
                    // Amount percentages use the same rules as quantities: positive result and
                    // positive divisor, otherwise "0".
                    for (int k = 0; k < Resulttarget_Qty.Length; k++)
                    {
                        try
                        {
                            if (Convert.ToInt32(Resultresult_Amt[k]) > 0 && Convert.ToInt32(Resulttarget_Amt[k]) > 0)
                                AT_amt += (Math.Round(Convert.ToDecimal(Resultresult_Amt[k]) / Convert.ToDecimal(Resulttarget_Amt[k]) * 100, 2)).ToString().Replace(",", ".") + ",";
                            else
                                AT_amt += "0,";
                        }
                        catch
                        {
                            AT_amt += "0,";
                        }

                        try
                        {
                            if (Convert.ToInt32(Resultresult_Amt[k]) > 0 && Convert.ToInt32(ResultLast_Amt[k]) > 0)
                                ALY_amt += (Math.Round(Convert.ToDecimal(Resultresult_Amt[k]) / Convert.ToDecimal(ResultLast_Amt[k]) * 100, 2)).ToString().Replace(",", ".") + ",";
                            else
                                ALY_amt += "0,";
                        }
                        catch
                        {
                            ALY_amt += "0,";
                        }
                    }

                    this.RAT_Amt.Text = AT_amt.TrimEnd(',');
                    this.RALY_Amt.Text = ALY_amt.TrimEnd(',');


                }
            }
            catch { }

        }
        /// <summary>
        /// Adds the quantity-side columns to a grid that bind has already cleared and bound to dt.
        /// Only the listed column names become visible columns, and the Shop count and the quantity
        /// sums go into the footer. The empty catch stops adding on any error and keeps the columns
        /// added so far.
        /// </summary>
        public static void addColumnsQty(ASPxGridView gr, DataTable dt, int? Year, int? Month)
        {
            try
            {
                gr.Settings.ShowFooter = true;
                // Widths are taken by column index, so there are widths for indexes 0 to 29;
                // indexes 4 and 5 get the wider values.
                int[] _cWidth = new int[30] { 100, 100, 110, 110, 200, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 };
                // The loop starts at index 2, so the first two columns of dt never get a grid
                // column, whatever their names.
                for (int i = 2; i < dt.Columns.Count; i++)
                {
                    if (dt.Columns[i].ColumnName == "Dealer" ||
                        dt.Columns[i].ColumnName == "AT_Qty" ||
                         dt.Columns[i].ColumnName == "ALY_Qty" ||
                        dt.Columns[i].ColumnName == "Target_Qty" ||
                        dt.Columns[i].ColumnName == "Result_Qty" ||
                        dt.Columns[i].ColumnName == "Last_Year_Qty" ||
                        dt.Columns[i].ColumnName == "Shop" ||
                         dt.Columns[i].ColumnName == "Province"
                         || dt.Columns[i].ColumnName == "vDetail"
                         || dt.Columns[i].ColumnName == "Last_update"
                        )
                    {
                        GridViewDataTextColumn gData = new GridViewDataTextColumn();
                        // A column index of 30 or more has no width entry and throws here, and the
                        // outer catch then ends the method.
                        gData.Width = _cWidth[i];
                        // Every added column is fixed to the left, so fixed columns follow the
                        // VisibleIndex order.
                        gData.FixedStyle = GridViewColumnFixedStyle.Left;
                        gData.FieldName = dt.Columns[i].ColumnName;
                        gData.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                        gData.HeaderStyle.VerticalAlign = VerticalAlign.Middle;


                        gData.CellStyle.VerticalAlign = VerticalAlign.Middle;
                        gData.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;
                        // Only vDetail is rendered without HTML encoding, so its cell text is
                        // output as markup; every other column is shown as plain text.
                        gData.PropertiesEdit.EncodeHtml = dt.Columns[i].ColumnName != "vDetail";


                        gData.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;
                        gData.Settings.AllowSort = DevExpress.Utils.DefaultBoolean.True;
                        // Sorting is by the raw cell value rather than the displayed text.
                        gData.Settings.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;

                        gData.SettingsHeaderFilter.Mode = GridHeaderFilterMode.CheckedList;

                        // Columns start in table order. The AT column is then moved to visible
                        // position 8, which shifts the others.
                        gData.VisibleIndex = i;
                        gData.Caption = dt.Columns[i].ColumnName;

                        if (dt.Columns[i].ColumnName == "vDetail")
                        {
                            gData.Caption = "Detail";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                        }
                        if (dt.Columns[i].ColumnName == "Target_Qty")
                        {
                            gData.Caption = "Target";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        if (dt.Columns[i].ColumnName == "Result_Qty")
                        {
                            gData.Caption = "Result";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                        }
                        if (dt.Columns[i].ColumnName == "Last_Year_Qty")
                        {
                            gData.Caption = "Last year";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                        }

                        if (dt.Columns[i].ColumnName == "AT_Qty")
                        {
                            gData.Caption = "AT";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            gData.VisibleIndex = 8;

                        }
                        if (dt.Columns[i].ColumnName == "ALY_Qty")
                        {
                            gData.Caption = "ALY";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                        }


                        if (dt.Columns[i].ColumnName == "Last_update")
                        {
                            gData.Caption = "Last update";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                        }

                        // The Shop footer counts rows rather than summing; with 12 rows it shows
                        // "Total: 12".
                        if (dt.Columns[i].ColumnName == "Shop")
                        {
                            ASPxSummaryItem item = new ASPxSummaryItem();
                            item.FieldName = dt.Columns[i].ColumnName;
                            item.ShowInColumn = dt.Columns[i].ColumnName;
                            item.SummaryType = DevExpress.Data.SummaryItemType.Count;
                            item.DisplayFormat = "Total: {0:N0}";
                            gr.TotalSummary.Add(item);
                        }
                        // Target, result and last-year quantities are summed into the footer with
                        // thousand separators and no decimals.
                        if (dt.Columns[i].ColumnName == "Target_Qty" || dt.Columns[i].ColumnName == "Result_Qty" || dt.Columns[i].ColumnName == "Last_Year_Qty")
                        {
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            ASPxSummaryItem item = new ASPxSummaryItem();
                            item.FieldName = dt.Columns[i].ColumnName;
                            item.ShowInColumn = dt.Columns[i].ColumnName;
                            item.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                            item.DisplayFormat = "N0";
                            gr.TotalSummary.Add(item);
                        }
                        gr.Columns.Add(gData);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Amount version of addColumnsQty. It picks the *_Amt columns, and it also formats the
        /// amount cells themselves with N0, not only their footer sums.
        /// </summary>
        public static void addColumnsAmt(ASPxGridView gr, DataTable dt, int? Year, int? Month)
        {
            try
            {
                gr.Settings.ShowFooter = true;
                // Same index-based width table as the quantity grid, so the same 30-column range
                // holds.
                int[] _cWidth = new int[30] { 100, 100, 110, 110, 200, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 };
                for (int i = 2; i < dt.Columns.Count; i++)
                {
                    if (dt.Columns[i].ColumnName == "Dealer" ||
                        dt.Columns[i].ColumnName == "AT_Amt" ||
                         dt.Columns[i].ColumnName == "ALY_Amt" ||
                        dt.Columns[i].ColumnName == "Target_Amt" ||
                        dt.Columns[i].ColumnName == "Result_Amt" ||
                        dt.Columns[i].ColumnName == "Last_Year_Amt" ||
                        dt.Columns[i].ColumnName == "Shop" ||
                         dt.Columns[i].ColumnName == "Province"
                         || dt.Columns[i].ColumnName == "vDetail"
                         || dt.Columns[i].ColumnName == "Last_update"
                        )
                    {
                        GridViewDataTextColumn gData = new GridViewDataTextColumn();
                        gData.Width = _cWidth[i];
                        gData.FixedStyle = GridViewColumnFixedStyle.Left;
                        gData.FieldName = dt.Columns[i].ColumnName;
                        gData.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                        gData.HeaderStyle.VerticalAlign = VerticalAlign.Middle;


                        gData.CellStyle.VerticalAlign = VerticalAlign.Middle;
                        gData.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;
                        // As in the quantity grid, only vDetail is left unencoded.
                        gData.PropertiesEdit.EncodeHtml = dt.Columns[i].ColumnName != "vDetail";


                        gData.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;
                        gData.Settings.AllowSort = DevExpress.Utils.DefaultBoolean.True;
                        gData.Settings.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;

                        gData.SettingsHeaderFilter.Mode = GridHeaderFilterMode.CheckedList;

                        gData.VisibleIndex = i;
                        gData.Caption = dt.Columns[i].ColumnName;

                        if (dt.Columns[i].ColumnName == "vDetail")
                        {
                            gData.Caption = "Detail";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                        }

                        if (dt.Columns[i].ColumnName == "Target_Amt")
                        {
                            gData.Caption = "Target";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            // Amount cells show grouped whole numbers; 1234567.4 displays as
                            // 1,234,567.
                            gData.PropertiesEdit.DisplayFormatString = "N0";
                        }
                        if (dt.Columns[i].ColumnName == "Result_Amt")
                        {
                            gData.Caption = "Result";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            gData.PropertiesEdit.DisplayFormatString = "N0";

                        }
                        if (dt.Columns[i].ColumnName == "Last_Year_Amt")
                        {
                            gData.Caption = "Last year";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            gData.PropertiesEdit.DisplayFormatString = "N0";

                        }
                        if (dt.Columns[i].ColumnName == "AT_Amt")
                        {
                            gData.Caption = "AT";
                            // AT is moved to visible position 8, the same as in the quantity grid.
                            gData.VisibleIndex = 8;
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                        }
                        if (dt.Columns[i].ColumnName == "ALY_Amt")
                        {
                            gData.Caption = "ALY";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                        }

                        if (dt.Columns[i].ColumnName == "Last_update")
                        {
                            gData.Caption = "Last update";
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;

                        }

                        if (dt.Columns[i].ColumnName == "Shop")
                        {
                            ASPxSummaryItem item = new ASPxSummaryItem();
                            item.FieldName = dt.Columns[i].ColumnName;
                            item.ShowInColumn = dt.Columns[i].ColumnName;
                            item.SummaryType = DevExpress.Data.SummaryItemType.Count;
                            item.DisplayFormat = "Total: {0:N0}";
                            gr.TotalSummary.Add(item);
                        }
                        // Amount totals are added to the footer the same way as in the quantity
                        // grid.
                        if (dt.Columns[i].ColumnName == "Target_Amt" || dt.Columns[i].ColumnName == "Result_Amt" || dt.Columns[i].ColumnName == "Last_Year_Amt")
                        {
                            ASPxSummaryItem item = new ASPxSummaryItem();
                            item.FieldName = dt.Columns[i].ColumnName;
                            item.ShowInColumn = dt.Columns[i].ColumnName;
                            item.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                            item.DisplayFormat = "N0";
                            gr.TotalSummary.Add(item);
                            gData.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        gr.Columns.Add(gData);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Central refresh used by the first load, callbacks and each grid load. It reads every
        /// filter from the controls and hdfKey, queries once, rebuilds both grids from that table,
        /// then redraws the charts.
        /// </summary>
        private void bind()
        {
            // With no date there is nothing to query; the message goes to the client through the
            // callback panel's cpAlert property, and the grids and charts keep their previous
            // state.
            if (string.IsNullOrEmpty(txtDate.Text.Trim()))
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Date!.";
                return;
            }
            // A non-empty gfk becomes the region filter; "" becomes null, which the queries treat
            // as no region filter.
            string Region = Util.ToString(hdfKey.Get("gfk")) != "" ? Util.ToString(hdfKey.Get("gfk")) : null;
            string Product = rdProduct.SelectedIndex > -1 ? Util.ToString(rdProduct.SelectedItem.Value) : null;
            DataTable dt = new SaleOutBL().customer_getSellout(QueryUserName(), txtDate.Date.Year, txtDate.Date.Month, new DateTime(txtDate.Date.Year, txtDate.Date.Month, 1), txtDate.Date,
                cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null, Region, Product);
            // Both grids share one DataTable. Old columns and summaries are cleared first because
            // the add methods append, and repeated binds would otherwise duplicate them.
            foreach (ASPxGridView gr in new[] { grDataQty, grData })
            {
                gr.Columns.Clear();
                gr.TotalSummary.Clear();
                gr.DataSource = dt;
                gr.DataBind();
            }
            // The columns are created after DataBind, and each grid picks its own subset: quantity
            // columns for grDataQty and amount columns for grData.
            addColumnsQty(grDataQty, dt, txtDate.Date.Year, txtDate.Date.Month);
            addColumnsAmt(grData, dt, txtDate.Date.Year, txtDate.Date.Month);
            // The chart queries reuse the product and region resolved here, so they match the
            // grids.
            chart(Product, Region);
        }
        /// <summary>
        /// Clearing cpAlert first means a warning from an earlier callback is not shown again
        /// unless bind sets it anew.
        /// </summary>
        protected void aspCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            aspCallbackPanel.JSProperties["cpAlert"] = "";
            string Param = e.Parameter;
            string[] ResultParam = Param.Split('|');

            // bind reads its filters from the controls, not from the callback parameter.
            bind();
        }
        /// <summary>
        /// Rebinding on every load of grData keeps its dynamically added columns in place across
        /// postbacks, since those columns are not kept between requests by this code.
        /// </summary>
        protected void grData_OnLoad(object sender, EventArgs e)
        {
            bind();
        }
    }
}
