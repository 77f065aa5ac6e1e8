/*
 * Builds a customer sell-out report page. On the first request it stores the user name and an
 * empty region filter in the hidden field hdfKey and preselects the term, month and product. After
 * that, every callback and every load of grData runs bind, which fetches one sell-out DataTable,
 * binds it to a quantity grid and an amount grid, and then adds their columns. bind ends by
 * calling chart, which runs two more summary queries and writes each chart series into a label as
 * a comma-separated list of numbers. Achievement ratios against target and against last year are
 * worked out along the way as percentages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebApplication.Code;
using LogicTier.Models;
using DevExpress.Web;
using DevExpress.Web.Data;
using LogicTier.Utils;
using LogicTier.Controllers;
using DevExpress.Data;
using System.Web.UI.WebControls.WebParts;

namespace WebApplication.Pages
{
    public partial class CustomerSellout : Permission
    {
        /// <summary>
        /// Sets up the filter controls only on the first request; postbacks keep whatever the user
        /// has chosen since.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // One specific login name is swapped for another before it is stored; every other
                // user name is stored unchanged. Later queries read this stored value, not
                // userInfo.
                string UserName = userInfo.UserName == "QUARIZA" ? "Draviria" : userInfo.UserName;
                hdfKey.Set("userName", UserName);
                // "gfk" holds the region filter. An empty value here makes bind pass a null
                // region, so no region filter is applied.
                hdfKey.Set("gfk", "");
                odsTerm.DataBind();
                cbTerm.DataBind();
                // The term list is read again from the data source, so its first item's IdSelected
                // becomes the default term.
                List<TermInfo> list = odsTerm.Select().Cast<TermInfo>().ToList();
                if (list != null && list.Count > 0)
                {
                    cbTerm.Value = list[0].IdSelected;
                }
                // The month list from odsMonth is walked in the same order that bind later uses to
                // turn cbMonth.SelectedIndex back into a year and month.
                List<TermInfo> listM = odsMonth.Select().Cast<TermInfo>().ToList();
                if (listM != null && listM.Count > 0)
                {
                   for(int i=0;i< listM.Count;i++)
                   {
                      if(listM[i].Month == DateTime.Now.Month)
                        {
                            // Selects the entry just before the one whose Month equals the current
                            // month, and a later match overwrites an earlier one. For example, if
                            // the current month is found at index 3, index 2 is selected. If the
                            // match is at index 0, the index becomes -1, which bind treats as no
                            // month selected.
                            cbMonth.SelectedIndex = i - 1;
                        }
                    }
                }              
                odsProduct.DataBind();
                rdProduct.DataBind();
                // Every radio item whose text is exactly "REF" is marked selected, so "REF" is the
                // default product.
                for (int index = 0; index < rdProduct.Items.Count; index++)
                {
                    if (rdProduct.Items[index].Text == "REF")
                    {
                        rdProduct.Items[index].Selected = true;
                    }
                }
            }         
        }
        /// <summary>
        /// Fills two sets of labels. The first set is per day from the summary query, the second is
        /// per range from the by-shop query. Every label value is a comma-separated list with one
        /// number per day or range column, and the trailing comma is trimmed at the end.
        /// </summary>
        private void chart(int? Year, int? Month, string Region, string Product)
        {
            try
            {
                // Tables[0] holds pivoted rows keyed by columnPivot, with one column per day from
                // index 4 on. Tables[1] holds the target, whose row 0 gives quantity in column 2
                // and amount in column 3.
                DataSet DsTable = new SaleOutBL().customer_getSellout_Summary_Chart(hdfKey.Get("userName").ToString(),
                  Year, Month, null, null, null, Region, Product, null);
                string day = ""; string Last_Year_Amt = ""; string Last_Year_Qty = ""; string Result_Amt = ""; string Result_Qty = ""; string Target_Amt = ""; string Target_Qty = "";
                string QtyAT = ""; string AmtAT = ""; string QtyALY = ""; string AmtALY = "";
                if (DsTable != null && DsTable.Tables.Count > 0)
                {
                    // These carry the last non-empty value of each series across days, so a blank
                    // day repeats the previous value instead of dropping to zero. The last-year
                    // series behave the same way.
                    int _Result_Qty = 0; int _Result_Amt = 0; int _Last_Qty = 0; int _Last_Amt = 0; int _AmtAT = 0; int _QtyAT = 0;
                    DataTable dtData = DsTable.Tables[0];
                    DataTable dtDataTarget = DsTable.Tables[1];

                    DataRow[] dArrAmt = dtData.Select("columnPivot='Result_Amt'");
                    DataRow[] dArrQty = dtData.Select("columnPivot='Result_Qty'");
                    DataRow[] dLyArrAmt = dtData.Select("columnPivot='Last_Year_Amt'");
                    DataRow[] dLyArrQty = dtData.Select("columnPivot='Last_Year_Qty'");           

                    // Columns 0 to 3 are skipped; each later column is treated as one day, and its
                    // name becomes the x-axis label.
                    for (int i = 4; i < dtData.Columns.Count; i++)
                    {
                        day = day + dtData.Columns[i].ColumnName + ",";
                        // The single target row is repeated for every day, so the target series is
                        // a flat line. Without a target row the series is all zeros, and the
                        // ratios below then fall to 0.
                        if (dtDataTarget != null && dtDataTarget.Rows.Count > 0)
                        {
                            Target_Qty = Target_Qty + dtDataTarget.Rows[0][2] + ",";
                            Target_Amt = Target_Amt + dtDataTarget.Rows[0][3] + ",";
                            _QtyAT = Convert.ToInt32(dtDataTarget.Rows[0][2]);
                            _AmtAT = Convert.ToInt32(dtDataTarget.Rows[0][3]); 
                        }
                        else
                        {
                            Target_Qty += "0,";
                            Target_Amt += "0,";
                            _QtyAT = 0;
                            _AmtAT = 0;
                        }
                        // If the cell is blank or no Result_Amt row exists, the carried value
                        // _Result_Amt is appended instead.
                        if (dArrAmt.Count() > 0 && !string.IsNullOrEmpty(Convert.ToString(dArrAmt[0][i])))
                        {
                            _Result_Amt = Convert.ToInt32(dArrAmt[0][i]);
                            Result_Amt = Result_Amt + dArrAmt[0][i] + ",";
                        }
                        else
                        {
                            Result_Amt = Result_Amt + _Result_Amt + ",";
                        }
                        if (dLyArrAmt.Count() > 0 && !string.IsNullOrEmpty(Convert.ToString(dLyArrAmt[0][i])))
                        {
                            _Last_Amt = Convert.ToInt32(dLyArrAmt[0][i]);
                            Last_Year_Amt = Last_Year_Amt + dLyArrAmt[0][i] + ",";
                        }
                        else
                        {
                            Last_Year_Amt = Last_Year_Amt + _Last_Amt + ",";
                        }
                        if (dArrQty.Count() > 0 && !string.IsNullOrEmpty(Convert.ToString(dArrQty[0][i])))
                        {
                            _Result_Qty = Convert.ToInt32(dArrQty[0][i]);
                            Result_Qty = Result_Qty + dArrQty[0][i] + ",";
                        }
                        else
                        {
                            Result_Qty = Result_Qty + _Result_Qty + ",";
                        }
                        if (dLyArrQty.Count() > 0 && !string.IsNullOrEmpty(Convert.ToString(dLyArrQty[0][i])))
                        {
                            _Last_Qty = Convert.ToInt32(dLyArrQty[0][i]);
                            Last_Year_Qty = Last_Year_Qty + dLyArrQty[0][i] + ",";
                        }
                        else
                        {
                            Last_Year_Qty = Last_Year_Qty + _Last_Qty + ",";
                        }
                        try
                        {
                            // Percentage of target reached, rounded to 2 decimals. For example, 45
                            // against a target of 60 gives 75.00. A comma decimal separator is
                            // turned into a dot so the value cannot break the comma-separated
                            // list. A zero target throws DivideByZeroException, which is caught
                            // and written as 0.
                            QtyAT = QtyAT + Convert.ToString(Math.Round((Convert.ToDecimal(_Result_Qty) / Convert.ToDecimal(_QtyAT)) * 100, 2)).Replace(",", ".") + ",";
                        }
                        catch
                        {
                            QtyAT += "0,";
                        }
                        try
                        {
                            AmtAT = AmtAT + Convert.ToString(Math.Round((Convert.ToDecimal(_Result_Amt) / Convert.ToDecimal(_AmtAT)) * 100, 2)).Replace(",", ".") + ",";
                        }
                        catch
                        {
                            AmtAT += "0,";
                        }
                        try
                        {
                            // Compares against last year's carried quantity in the same way. If
                            // last year is 0, the division throws and 0 is written for that day.
                            QtyALY = QtyALY + Convert.ToString(Math.Round((Convert.ToDecimal(_Result_Qty) / Convert.ToDecimal(_Last_Qty)) * 100, 2)).Replace(",", ".") + ",";
                        }
                        catch
                        {
                            QtyALY += "0,";
                        }
                        try
                        {
                            AmtALY = AmtALY + Convert.ToString(Math.Round((Convert.ToDecimal(_Result_Amt) / Convert.ToDecimal(_Last_Amt)) * 100, 2)).Replace(",", ".") + ",";
                        }
                        catch
                        {
                            AmtALY += "0,";
                        }
                    }
                }
                // The labels are set even when no data came back, and they then hold empty
                // strings.
                LbDay.Text = day.TrimEnd(',');
                LbLast_Year_Amt.Text = Last_Year_Amt.TrimEnd(',');
                LbLast_Year_Qty.Text = Last_Year_Qty.TrimEnd(',');
                LbResult_Amt.Text = Result_Amt.TrimEnd(',');
                LbResult_Qty.Text = Result_Qty.TrimEnd(',');
                LbTargetAmt.Text = Target_Amt.TrimEnd(',');
                LbTargetQty.Text = Target_Qty.TrimEnd(',');
                LbQtyAT.Text = QtyAT.TrimEnd(',');
                LbAmtAT.Text = AmtAT.TrimEnd(',');
                LbQtyALY.Text = QtyALY.TrimEnd(',');
                LbAmtALY.Text = AmtALY.TrimEnd(',');

                // The second query returns one table of rows tagged by DataGroup (Qty or Amt) and
                // columnPivot, with one column per range from index 4 on.
                DataTable dt = new SaleOutBL().customer_getSellout_ByShop_Chart_Range(hdfKey.Get("userName").ToString(),
                  Year, Month, null, null, null, Region, Product, null, null);

                if (dt != null && dt.Rows.Count > 0)
                {
                    string sTarget_Qty = ""; string sTarget_Amt = ""; string sResult_Qty = ""; string sResult_Amt = ""; string sLast_Qty = ""; string sLast_Amt = "";
                    string sAT_Qty = ""; string sALY_Qty = ""; string sAT_Amt = ""; string sALY_Amt = ""; string sRange = "";
                    // Range names come from the column headers and are not taken from any row.
                    for (int i = 4; i < dt.Columns.Count; i++)
                    {
                        sRange = sRange + dt.Columns[i].ColumnName + ",";
                    }
                    // Only the first matching row is read. A blank cell becomes "0". If no
                    // Target_Qty row exists, the string stays empty, unlike Last_Qty below, which
                    // is padded with zeros.
                    DataRow[] dTargetQty = dt.Select("DataGroup='Qty' and columnPivot='Target_Qty'");
                    if (dTargetQty.Count() > 0)
                    {
                        for (int i = 4; i < dt.Columns.Count; i++)
                        {
                            try
                            {
                                sTarget_Qty += Util.ToString(dTargetQty[0][i]) != "" ? Util.ToString(dTargetQty[0][i]) + "," : "0,";
                            }
                            catch
                            {
                                sTarget_Qty += "0,";
                            }
                        }
                    }
                    DataRow[] dResultQty = dt.Select("DataGroup='Qty' and columnPivot='Result_Qty'");
                    if (dResultQty.Count() > 0)
                    {
                        for (int i = 4; i < dt.Columns.Count; i++)
                        {
                            try
                            {
                                sResult_Qty += Util.ToString(dResultQty[0][i]) != "" ? Util.ToString(dResultQty[0][i]) + "," : "0,";
                            }
                            catch
                            {
                                sResult_Qty += "0,";
                            }
                        }
                    }                   
                    DataRow[] dLastQty = dt.Select("DataGroup='Qty' and columnPivot='Last_Qty'");
                    if (dLastQty.Count() > 0)
                    {
                        for (int i = 4; i < dt.Columns.Count; i++)
                        {
                            try
                            {
                                sLast_Qty += Util.ToString(dLastQty[0][i]) != "" ? Util.ToString(dLastQty[0][i]) + "," : "0,";
                            }
                            catch
                            {
                                sLast_Qty += "0,";
                            }
                        }
                    }
                    else
                    {
                        // When there is no Last_Qty row, zeros are written for every range so the
                        // last-year list keeps the same length as the range list.
                        for (int i = 4; i < dt.Columns.Count; i++)
                        {
                            sLast_Qty += "0,";
                        }
                    }
                    DataRow[] dTargetAmt = dt.Select("DataGroup='Amt' and columnPivot='Target_Amt'");

                    if (dTargetAmt.Count() > 0)
                    {
                        for (int i = 4; i < dt.Columns.Count; i++)
                        {
                            try
                            {
                                sTarget_Amt += Util.ToString(dTargetAmt[0][i]) != "" ? Util.ToString(dTargetAmt[0][i]) + "," : "0,";
                            }
                            catch
                            {
                                sTarget_Amt += "0,";
                            }
                        }

                    }
                    DataRow[] dResultAmt = dt.Select("DataGroup='Amt' and columnPivot='Result_Amt'");
                    if (dResultAmt.Count() > 0)
                    {
                        for (int i = 4; i < dt.Columns.Count; i++)
                        {
                            try
                            {
                                sResult_Amt += Util.ToString(dResultAmt[0][i]) != "" ? Util.ToString(dResultAmt[0][i]) + "," : "0,";
                            }
                            catch
                            {
                                sResult_Amt += "0,";
                            }
                        }
                    }
                    DataRow[] dLastAmt = dt.Select("DataGroup='Amt' and columnPivot='Last_Amt'");
                    if (dLastAmt.Count() > 0)
                    {
                        for (int i = 4; i < dt.Columns.Count; i++)
                        {
                            try
                            {
                                sLast_Amt += Util.ToString(dLastAmt[0][i]) != "" ? Util.ToString(dLastAmt[0][i]) + "," : "0,";
                            }
                            catch
                            {
                                sLast_Amt += "0,";
                            }
                        }
                    }
                    else
                    {
                        for (int i = 4; i < dt.Columns.Count; i++)
                        {
                            sLast_Amt += "0,";
                        }
                    }
                    RLbRange.Text = sRange.TrimEnd(',');
                    RTarget_Qty.Text = sTarget_Qty.TrimEnd(',');
                    RResult_Qty.Text = sResult_Qty.TrimEnd(',');
                    RLast_Qty.Text = sLast_Qty.TrimEnd(',');
                    RTarget_Amt.Text = sTarget_Amt.TrimEnd(',');
                    RResult_Amt.Text = sResult_Amt.TrimEnd(',');
                    RLast_Amt.Text = sLast_Amt.TrimEnd(',');

                    // The lists are split back into arrays so ratios can be computed per range.
                    // Indexes are taken from TargetQty, so ResultQty and LastQty are read by the
                    // same position.
                    string[] TargetQty = sTarget_Qty.TrimEnd(',').Split(',');
                    string[] ResultQty = sResult_Qty.TrimEnd(',').Split(',');
                    string[] LastQty = sLast_Qty.TrimEnd(',').Split(',');
                    for (int i = 0; i < TargetQty.Length; i++)
                    {
                        try
                        {
                            // A ratio is computed only when both values are positive; otherwise 0
                            // is written. Convert.ToInt32 throws on a non-integer string such as
                            // "12.5", and the catch also writes 0. For example, result 30 against
                            // target 40 gives 75.00.
                            if (Convert.ToInt32(TargetQty[i])>0 && Convert.ToInt32(ResultQty[i]) > 0)
                            {
                                sAT_Qty +=Math.Round(Convert.ToDecimal(ResultQty[i]) / Convert.ToDecimal(TargetQty[i]) * 100, 2).ToString().Replace(",", ".") + ",";
                            }
                            else
                            {
                                sAT_Qty += "0,";
                            }
                        }
                        catch
                        {
                            sAT_Qty += "0,";
                        }
                        try
                        {
                            // This is the ratio against last year. A last-year value of 0 gives 0,
                            // not a division error.
                            if (Convert.ToInt32(ResultQty[i]) > 0 && Convert.ToInt32(LastQty[i]) > 0)
                            {
                                sALY_Qty +=Math.Round(Convert.ToDecimal(ResultQty[i]) / Convert.ToDecimal(LastQty[i]) * 100, 2).ToString().Replace(",", ".") + ",";
                            }
                            else
                            {
                                sALY_Qty += "0,";
                            }
                        }
                        catch
                        {
                            sALY_Qty += "0,";
                        }
                    }
                    RAT_Qty.Text = sAT_Qty.TrimEnd(',');
                    RALY_Qty.Text = sALY_Qty.TrimEnd(',');

                    string[] AmtTarget = sTarget_Amt.TrimEnd(',').Split(',');
                    string[] AmtResult = sResult_Amt.TrimEnd(',').Split(',');
                    string[] AmtLast = sLast_Amt.TrimEnd(',').Split(',');
                    // The amount ratios follow the same rules as the quantity ratios, with the
                    // loop driven by the length of the target list.
                    for (int i = 0; i < AmtTarget.Length; i++)
                    {
                        try
                        {
                            if (Convert.ToInt32(AmtResult[i]) > 0 && Convert.ToInt32(AmtTarget[i])>0)
                            {
                                sAT_Amt +=Math.Round(Convert.ToDecimal(AmtResult[i]) / Convert.ToDecimal(AmtTarget[i]) * 100, 2).ToString().Replace(",", ".") + ",";
                            }
                            else
                            {
                                sAT_Amt += "0,";
                            }
                        }
                        catch
                        {
                            sAT_Amt += "0,";
                        }
                        try
                        {
                            if (Convert.ToInt32(AmtResult[i]) > 0 && Convert.ToInt32(AmtLast[i])>0)
                            {
                                sALY_Amt +=Math.Round(Convert.ToDecimal(AmtResult[i]) / Convert.ToDecimal(AmtLast[i]) * 100, 2).ToString().Replace(",", ".") + ",";
                            }
                            else
                            {
                                sALY_Amt += "0,";
                            }
                        }
                        catch
                        {
                            sALY_Amt += "0,";
                        }
                    }
                    RAT_Amt.Text = sAT_Amt.TrimEnd(',');
                    RALY_Amt.Text = sALY_Amt.TrimEnd(',');
                }
            }
            catch (Exception)
            {
                // Any exception is rethrown unchanged, so a failing query or cast ends the
                // callback.
                throw;
            }
        }
        /// <summary>
        /// Adds quantity columns to gr for a fixed set of column names only, starting at dt column
        /// index 2, so columns 0 and 1 never get a grid column. Any exception is caught silently
        /// and leaves the columns added up to that point.
        /// </summary>
        public static void addColumnsQty(ASPxGridView gr, DataTable dt, int? Year, int? Month)
        {
            try
            {
                gr.Settings.ShowFooter = true; 
                // The width is looked up by the column's position in dt, not by its name. The
                // array has 27 entries, so a matching column at index 27 or later would throw and
                // stop the loop.
                int[] wColum = new int[] { 100, 100, 110, 110, 200, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 };

                for (int i = 2; i < dt.Columns.Count; i++)
                {
                    if (dt.Columns[i].ColumnName == "Dealer" || dt.Columns[i].ColumnName == "AT_Qty" || dt.Columns[i].ColumnName == "ALY_Qty" || dt.Columns[i].ColumnName == "Target_Qty"
                        || dt.Columns[i].ColumnName == "Result_Qty" || dt.Columns[i].ColumnName == "Last_Year_Qty" || dt.Columns[i].ColumnName == "Shop" || dt.Columns[i].ColumnName == "Province" || dt.Columns[i].ColumnName == "vDetail")
                    {
                        GridViewDataTextColumn columnDetail = new GridViewDataTextColumn();
                        columnDetail.Width = wColum[i];
                        // Every column created here is pinned to the left.
                        columnDetail.FixedStyle = GridViewColumnFixedStyle.Left;
                        columnDetail.FieldName = dt.Columns[i].ColumnName;
                        columnDetail.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                        columnDetail.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                        columnDetail.CellStyle.VerticalAlign = VerticalAlign.Middle;
                        columnDetail.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;
                        // Cell text is written without HTML encoding, so markup inside a value
                        // (for example in vDetail) is rendered as markup.
                        columnDetail.PropertiesEdit.EncodeHtml = false;

                        columnDetail.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;
                        columnDetail.Settings.AllowSort = DevExpress.Utils.DefaultBoolean.True;
                        columnDetail.Settings.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
                        // Checked-list mode means FilterItems, which adds Show All only in List
                        // mode, leaves these header filter lists with no values.
                        columnDetail.SettingsHeaderFilter.Mode = GridHeaderFilterMode.CheckedList;
                        // The position in dt becomes the display order, and AT_Qty alone is then
                        // forced to position 8.
                        columnDetail.VisibleIndex = i;
                        columnDetail.Caption = dt.Columns[i].ColumnName;

                        if (dt.Columns[i].ColumnName == "vDetail")
                        {
                            columnDetail.Caption = "Detail"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        if (dt.Columns[i].ColumnName == "Target_Qty")
                        {
                            columnDetail.Caption = "Target"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        if (dt.Columns[i].ColumnName == "Result_Qty")
                        {
                            columnDetail.Caption = "Result"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        if (dt.Columns[i].ColumnName == "Last_Year_Qty")
                        {
                            columnDetail.Caption = "Last year"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        if (dt.Columns[i].ColumnName == "AT_Qty")
                        {
                            columnDetail.Caption = "AT"; columnDetail.VisibleIndex = 8; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;                           
                        }
                        if (dt.Columns[i].ColumnName == "ALY_Qty")
                        {
                            columnDetail.Caption = "ALY"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        if (dt.Columns[i].ColumnName == "Shop")
                        {
                            // The Shop footer shows a row count, formatted for example as "Total:
                            // 120".
                            ASPxSummaryItem Item = new ASPxSummaryItem();
                            Item.FieldName = dt.Columns[i].ColumnName;
                            Item.ShowInColumn = dt.Columns[i].ColumnName;
                            Item.SummaryType = DevExpress.Data.SummaryItemType.Count;
                            Item.DisplayFormat = "Total: {0:N0}";
                            gr.TotalSummary.Add(Item); 
                        }
                        if (dt.Columns[i].ColumnName == "Target_Qty" || dt.Columns[i].ColumnName == "Result_Qty" || dt.Columns[i].ColumnName == "Last_Year_Qty")
                        {
                            // The target, result and last-year quantities get footer sums
                            // formatted as whole numbers.
                            ASPxSummaryItem Item = new ASPxSummaryItem();
                            Item.FieldName = dt.Columns[i].ColumnName;
                            Item.ShowInColumn = dt.Columns[i].ColumnName;
                            Item.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                            Item.DisplayFormat = "N0";
                            gr.TotalSummary.Add(Item);
                            columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }              
                        gr.Columns.Add(columnDetail);
                    }
                }
            }
            catch { }

        }
        /// <summary>
        /// Mirrors addColumnsQty for the amount columns. The one difference is that the target,
        /// result and last-year amount cells also use the N0 format, so they show thousands
        /// separators and no decimals.
        /// </summary>
        public static void addColumnsAmt(ASPxGridView gr, DataTable dt, int? Year, int? Month)
        {
            try
            {
                gr.Settings.ShowFooter = true;
                int[] wColum = new int[] { 100, 100, 110, 110, 200, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 };

                for (int i = 2; i < dt.Columns.Count; i++)
                {
                    if (dt.Columns[i].ColumnName == "Dealer" || dt.Columns[i].ColumnName == "AT_Amt" || dt.Columns[i].ColumnName == "ALY_Amt" || dt.Columns[i].ColumnName == "Target_Amt"
                        || dt.Columns[i].ColumnName == "Result_Amt" || dt.Columns[i].ColumnName == "Last_Year_Amt" || dt.Columns[i].ColumnName == "Shop" || dt.Columns[i].ColumnName == "Province" || dt.Columns[i].ColumnName == "vDetail")
                    {
                        GridViewDataTextColumn columnDetail = new GridViewDataTextColumn();
                        columnDetail.Width = wColum[i];
                        columnDetail.FixedStyle = GridViewColumnFixedStyle.Left;
                        columnDetail.FieldName = dt.Columns[i].ColumnName;
                        columnDetail.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                        columnDetail.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                        columnDetail.CellStyle.VerticalAlign = VerticalAlign.Middle;
                        columnDetail.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;
                        columnDetail.PropertiesEdit.EncodeHtml = false;

                        columnDetail.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;
                        columnDetail.Settings.AllowSort = DevExpress.Utils.DefaultBoolean.True;
                        columnDetail.Settings.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
                        columnDetail.SettingsHeaderFilter.Mode = GridHeaderFilterMode.CheckedList;
                        columnDetail.VisibleIndex = i;
                        columnDetail.Caption = dt.Columns[i].ColumnName;

                        if (dt.Columns[i].ColumnName == "vDetail")
                        {
                            columnDetail.Caption = "Detail"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        if (dt.Columns[i].ColumnName == "Target_Amt")
                        {
                            columnDetail.Caption = "Target"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            columnDetail.PropertiesEdit.DisplayFormatString = "N0";
                        }
                        if (dt.Columns[i].ColumnName == "Result_Amt")
                        {
                            columnDetail.Caption = "Result"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            columnDetail.PropertiesEdit.DisplayFormatString = "N0";
                        }
                        if (dt.Columns[i].ColumnName == "Last_Year_Amt")
                        {
                            columnDetail.Caption = "Last year"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            columnDetail.PropertiesEdit.DisplayFormatString = "N0";
                        }
                        if (dt.Columns[i].ColumnName == "AT_Amt")
                        {
                            columnDetail.Caption = "AT"; columnDetail.VisibleIndex = 8; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        if (dt.Columns[i].ColumnName == "ALY_Amt")
                        {
                            columnDetail.Caption = "ALY"; columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        if (dt.Columns[i].ColumnName == "Shop")
                        {
                            ASPxSummaryItem Item = new ASPxSummaryItem();
                            Item.FieldName = dt.Columns[i].ColumnName;
                            Item.ShowInColumn = dt.Columns[i].ColumnName;
                            Item.SummaryType = DevExpress.Data.SummaryItemType.Count;
                            Item.DisplayFormat = "Total: {0:N0}";
                            gr.TotalSummary.Add(Item);
                        }
                        if (dt.Columns[i].ColumnName == "Target_Amt" || dt.Columns[i].ColumnName == "Result_Amt" || dt.Columns[i].ColumnName == "Last_Year_Amt")
                        {
                            ASPxSummaryItem Item = new ASPxSummaryItem();
                            Item.FieldName = dt.Columns[i].ColumnName;
                            Item.ShowInColumn = dt.Columns[i].ColumnName;
                            Item.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                            Item.DisplayFormat = "N0";
                            gr.TotalSummary.Add(Item);
                            columnDetail.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        gr.Columns.Add(columnDetail);
                    }
                }
            }
            catch { }

        }
        /// <summary>
        /// Reads the filters, fetches the data and rebuilds both grids and the chart labels. A
        /// month must be selected first; otherwise only the cpAlert message is set for the client
        /// and nothing is bound.
        /// </summary>
        private void bind()
        {
            if (cbMonth.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }
            // The month list is fetched again and indexed by SelectedIndex, which relies on it
            // coming back in the same order as when cbMonth was filled.
            List<TermInfo> listM = odsMonth.Select().Cast<TermInfo>().ToList();
            int? Year = listM[cbMonth.SelectedIndex].Year;
            int? Month = listM[cbMonth.SelectedIndex].Month;
            // An empty or missing region filter in hdfKey becomes null. The product is null when
            // no radio item is selected.
            string Region = Util.ToString(hdfKey.Get("gfk")) != "" ? Util.ToString(hdfKey.Get("gfk")) : null;
            string Product = rdProduct.SelectedIndex > -1 ? Util.ToString(rdProduct.SelectedItem.Value) : null;
            DataTable dt = new SaleOutBL().customer_getSellout(hdfKey.Get("userName").ToString(), Year, Month, null, null, null, Region, Product);
            // Both grids share the same DataTable. Existing columns and summaries are cleared
            // before binding so that the addColumns calls below do not add duplicates.
            foreach (ASPxGridView gr in new[] { grDataQty, grData })
            {
                gr.Columns.Clear();
                gr.TotalSummary.Clear();
                gr.DataSource = dt;
                gr.DataBind();
            }
            // Columns are added after DataBind, and only for the quantity or amount fields that
            // each method picks out.
            addColumnsQty(grDataQty, dt, Year, Month);
            addColumnsAmt(grData, dt, Year, Month);
            chart(Year, Month, Region, Product);
        }
        /// <summary>
        /// Clears any earlier alert before rebinding, so the client sees a message only when bind
        /// sets one.
        /// </summary>
        protected void aspCallbackPanel_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            aspCallbackPanel.JSProperties["cpAlert"] = "";
            string[] param = e.Parameter.Split('|');
            bind();
        }
        /// <summary>
        /// Rebinds each time grData loads, which happens on every request, so the dynamically
        /// created columns are rebuilt before the grid handles the request.
        /// </summary>
        protected void grData_OnLoad(object sender, EventArgs e)
        {
            bind();
        }
        protected void grDataQty_HeaderFilterFillItems(object sender, DevExpress.Web.ASPxGridViewHeaderFilterEventArgs e)
        {
            FilterItems(e);
        }
        protected void grData_HeaderFilterFillItems(object sender, ASPxGridViewHeaderFilterEventArgs e)
        {
            FilterItems(e);
        }
        /// <summary>
        /// Clears the values offered in a column's header filter. Show All is added only for
        /// columns in List mode, and the columns built on this page use CheckedList mode.
        /// </summary>
        protected virtual void FilterItems(ASPxGridViewHeaderFilterEventArgs e)
        {
            e.Values.Clear();
            if (e.Column.SettingsHeaderFilter.Mode == GridHeaderFilterMode.List)
            {
                e.AddShowAll();
            }
        }
    }
}
