/*
 * Shows one shop's sell-out for the month, year, shop id and product taken from the query string,
 * as two grids (amount and quantity) plus comma-joined series written into labels. bind fetches
 * one table, splits it by DataGroup into Amt and Qty tables, builds string display tables with
 * Target, Result, AT%, Lastyear and ALY% rows, binds grdata and grDataQty, fills the header
 * labels, then calls addColumns and chart. chart runs two more queries and writes per-day and
 * per-range series and percentages through Series and Percent. Page_Load binds on the first
 * request and aspCallbackPanel_Callback rebinds with the same query values.
 */
namespace WebApplication.Pages
{
    using DevExpress.Utils;
    using DevExpress.Web;
    using LogicTier;
    using LogicTier.Controllers;
    using System;
    using System.Data;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using WebApplication.Code;

    public partial class CustomerSelloutByShop : Code.Permission
    {
        #region Properties        
        public string Last_Year_Amt = "";
        public string TargetQty = "";
        public string Day = "";
        public string Last_Amt = "";
        public string Last_Year_Qty = "";
        public string Result_Amt = "";
        public string Result_Qty = "";
        public string TargetAmt = "";
        public string LineAmt = "";
        public string ColumnAmt = "";
        public string LineQty = "";
        public string ColumnQty = "";
        public string Range = "";
        public string QtyAT = "";
        public string AmtAT = "";
        public string QtyALY = "";
        public string AmtALY = "";
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding happens only on the first request and only when all four query values are
            // present; Convert.ToInt32 throws FormatException if month, year or shop is not an
            // integer.
            if (!IsPostBack && Request.QueryString["p"] != null && Request.QueryString["sp"] != null && Request.QueryString["cm"] != null && Request.QueryString["cy"] != null)
            {
                var product = Convert.ToString(Request.QueryString["p"]);
                var shop = Convert.ToString(Request.QueryString["sp"]);
                var month = Convert.ToString(Request.QueryString["cm"]);
                var year = Convert.ToString(Request.QueryString["cy"]);
                bind(Convert.ToInt32(month), Convert.ToInt32(year), Convert.ToInt32(shop), product);
            }
        }
        /// <summary>
        /// Columns 0 to 3 of the fetched table are descriptive, column 4 is the row label
        /// (overwritten with AT% or ALY% in the ratio rows) and columns from 5 on are the numbers
        /// per period. The display rows are added in the order Target, Result, AT%, Lastyear, ALY%,
        /// so a missing source row only drops its own rows and the ratios that need it.
        /// </summary>
        private void bind(int? Month, int? Year, int? ShopId, string Product)
        {
                // One fixed user name is mapped to another account name before querying; chart
                // applies the same mapping, so both queries see the same data.
                string userSellout = userInfo.UserName == "QUARIZA" ? "Hitachi" : userInfo.UserName;
                DataTable listSellout = new SaleOutBL().customer_getSellout_ByShop(userSellout, Year, Month, null, null, null, null, Product, null, ShopId);
                if (listSellout != null && listSellout.Rows.Count > 0)
                {
                    // The same DataView is filtered twice. Each ToTable snapshots the current
                    // filter, so dt holds only Amt rows and dt2 only Qty rows, both with the full
                    // column set of listSellout.
                    DataView dview = new DataView(listSellout) { RowFilter = "DataGroup='Amt'" };
                    DataTable dt = dview.ToTable();
                    dview.RowFilter = "DataGroup='Qty'";
                    DataTable dt2 = dview.ToTable();
                    // add rows   
                    DataTable tempDt = new DataTable();
                    // Every display column is typed string so that formatted numbers, percentage
                    // text and "-" can be stored in the same cells.
                    for (int k = 0; k < dt.Columns.Count; k++)
                    {
                        tempDt.Columns.Add(dt.Columns[k].ColumnName, typeof(string));
                    }
                    // add rows from dt(data) to tempdt
                    DataRow[] target = dt.Select("DataGroup='Amt' and Range='Target'");
                    // Only the first matching row is used if the query returns several.
                    if (target.Count() > 0)
                    {
                        DataRow dr1 = tempDt.NewRow();
                        for (int k = 0; k < dt.Columns.Count; k++)
                        {
                            if (k >= 5)
                            {
                                // The number is rounded to an int and given thousand separators. A
                                // culture that groups with dots is normalised by the Replace, so
                                // 1234567 becomes "1,234,567" either way. The "#,##" format turns
                                // 0 into an empty string, and an empty source stays empty.
                                dr1[k] = Util.ToString(target[0][k]) != "" ? Convert.ToInt32(target[0][k]).ToString("#,##").Replace(".", ",") : "";
                            }
                            else
                            {
                                dr1[k] = target[0][k];
                            }
                        }
                        tempDt.Rows.Add(dr1);
                    }

                    DataRow[] result = dt.Select("DataGroup='Amt' and Range='Result'");
                    if (result.Count() > 0)
                    {
                        DataRow dr2 = tempDt.NewRow();
                        for (int k = 0; k < dt.Columns.Count; k++)
                        {
                            if (k >= 5)
                            {
                                dr2[k] = Util.ToString(result[0][k]) != "" ? Convert.ToInt32(result[0][k]).ToString("#,##").Replace(".", ",") : "";
                            }
                            else
                            {
                                dr2[k] = result[0][k];
                            }
                        }
                        tempDt.Rows.Add(dr2);

                        // AT
                        DataRow drAT = tempDt.NewRow();
                        if (target.Count() > 0)
                        {
                            for (int k = 0; k < dt.Columns.Count; k++)
                            {
                                if (k >= 5)
                                {
                                    try
                                    {
                                        // The ratio uses the unformatted source values: Result 450
                                        // and Target 600 give Math.Round(75.00, 1) = 75.0, shown
                                        // as "75,0%" in a comma-decimal culture and then trimmed
                                        // to "75%". A zero target (DivideByZeroException) or a
                                        // DBNull cell (InvalidCastException) lands in the catch
                                        // and shows "-".
                                        drAT[k] = String.Format("{0}{1}", Math.Round(Convert.ToDecimal(result[0][k]) / Convert.ToDecimal(target[0][k]) * 100, 1), "%").Replace(",0%", "%");
                                    }
                                    catch
                                    {
                                        drAT[k] = "-";
                                    }
                                }
                                else if (k == 4)
                                {
                                    // Column 4 carries the row label, so the ratio rows are named
                                    // here instead of copying the Target label.
                                    drAT[k] = "AT%";
                                }
                                else
                                {
                                    drAT[k] = target[0][k];
                                }
                            }
                        }
                        tempDt.Rows.Add(drAT);
                    }

                    DataRow[] lastyear = dt.Select("DataGroup='Amt' and Range='Lastyear'");
                    // dr3 is built first but added after drALY is filled, so the Lastyear row
                    // still appears before ALY% in the grid.
                    if (lastyear.Count() > 0)
                    {
                        DataRow dr3 = tempDt.NewRow();
                        for (int k = 0; k < dt.Columns.Count; k++)
                        {
                            if (k >= 5)
                            {
                                dr3[k] = Util.ToString(lastyear[0][k]) != "" ? Convert.ToInt32(lastyear[0][k]).ToString("#,##").Replace(".", ",") : "";
                            }
                            else
                            {
                                dr3[k] = lastyear[0][k];
                            }
                        }
                        DataRow drALY = tempDt.NewRow();
                        if (result.Count() > 0)
                        {
                            // The loop bound comes from dt2, but dt and dt2 come from the same
                            // DataView, so their column counts match.
                            for (int k = 0; k < dt2.Columns.Count; k++)
                            {
                                if (k >= 5)
                                {
                                    try
                                    {
                                        // Same ratio as AT%, with last year as the divisor: Result
                                        // 300 and Lastyear 250 give 120.0, shown as "120%" in a
                                        // comma-decimal culture. A zero last-year value gives "-".
                                        drALY[k] = String.Format("{0}{1}", Math.Round(Convert.ToDecimal(result[0][k]) / Convert.ToDecimal(lastyear[0][k]) * 100, 1), "%").Replace(",0%", "%");
                                    }
                                    catch
                                    {
                                        drALY[k] = "-";
                                    }
                                }
                                else if (k == 4)
                                {
                                    drALY[k] = "ALY%";
                                }
                                else
                                {
                                    // The descriptive columns of the ALY% row are copied from the
                                    // Result row, unlike the AT% row, which copies them from
                                    // Target.
                                    drALY[k] = result[0][k];
                                }
                            }
                        }
                        tempDt.Rows.Add(dr3);
                        tempDt.Rows.Add(drALY);
                    }
                    //
                    grData.DataSource = tempDt;
                    grData.DataBind();

                    // add rows   
                    DataTable tempDt2 = new DataTable();
                    for (int k = 0; k < dt2.Columns.Count; k++)
                    {
                        tempDt2.Columns.Add(dt2.Columns[k].ColumnName, typeof(string));
                    }
                    // add rows from dt(data) to tempdt
                    DataRow[] target2 = dt2.Select("DataGroup='Qty' and Range='Target'");
                    // Quantity rows are copied as they are, without the "#,##" text formatting
                    // that the amount rows get.
                    if (target2.Count() > 0)
                    {
                        DataRow dr1 = tempDt2.NewRow();
                        for (int k = 0; k < dt2.Columns.Count; k++)
                        {
                            dr1[k] = target2[0][k];
                        }
                        tempDt2.Rows.Add(dr1);
                    }

                    DataRow[] result2 = dt2.Select("DataGroup='Qty' and Range='Result'");
                    if (result2.Count() > 0)
                    {
                        DataRow dr2 = tempDt2.NewRow();
                        for (int k = 0; k < dt2.Columns.Count; k++)
                        {
                            dr2[k] = result2[0][k];
                        }
                        tempDt2.Rows.Add(dr2);

                        // AT
                        DataRow drAT = tempDt2.NewRow();
                        if (target2.Count() > 0)
                        {
                            for (int k = 0; k < dt2.Columns.Count; k++)
                            {
                                if (k >= 5)
                                {
                                    try
                                    {
                                        drAT[k] = String.Format("{0}{1}", Math.Round(Convert.ToDecimal(result2[0][k]) / Convert.ToDecimal(target2[0][k]) * 100, 1), "%").Replace(",0%", "%");
                                    }
                                    catch
                                    {
                                        drAT[k] = "-";
                                    }
                                }
                                else if (k == 4)
                                {
                                    drAT[k] = "AT%";
                                }
                                else
                                {
                                    drAT[k] = target2[0][k];
                                }
                            }
                        }
                        tempDt2.Rows.Add(drAT);
                    }

                    DataRow[] lastyear2 = dt2.Select("DataGroup='Qty' and Range='Lastyear'");
                    if (lastyear2.Count() > 0)
                    {
                        DataRow dr3 = tempDt2.NewRow();
                        for (int k = 0; k < dt2.Columns.Count; k++)
                        {
                            dr3[k] = lastyear2[0][k];
                        }
                        DataRow drALY = tempDt2.NewRow();
                        // Here the ALY% row depends on a Qty Target row rather than a Result row.
                        // If result2 is empty, each numeric cell hits the catch and shows "-",
                        // while columns 0 to 3 come from target2.
                        if (target2.Count() > 0)
                        {
                            for (int k = 0; k < dt2.Columns.Count; k++)
                            {
                                if (k >= 5)
                                {
                                    try
                                    {
                                        drALY[k] = String.Format("{0}{1}", Math.Round(Convert.ToDecimal(result2[0][k]) / Convert.ToDecimal(lastyear2[0][k]) * 100, 1), "%").Replace(",0%", "%");
                                    }
                                    catch
                                    {
                                        drALY[k] = "-";
                                    }
                                }
                                else if (k == 4)
                                {
                                    drALY[k] = "ALY%";
                                }
                                else
                                {
                                    drALY[k] = target2[0][k];
                                }
                            }
                        }
                        tempDt2.Rows.Add(dr3);
                        tempDt2.Rows.Add(drALY);
                    }
                    //
                    grDataQty.DataSource = tempDt2;
                    grDataQty.DataBind();

                    // The shop header labels read columns 1 to 3 of the first Amt row,
                    // HTML-encoded. If there are no Amt rows, Rows[0] throws, the empty catch
                    // swallows it, and the labels keep their previous text.
                    try
                    {
                        lbqdealer.Text = Server.HtmlEncode(Convert.ToString(dt.Rows[0][2]));
                        lbqprovince.Text = Server.HtmlEncode(Convert.ToString(dt.Rows[0][1]));
                        lbqshopname.Text = Server.HtmlEncode(Convert.ToString(dt.Rows[0][3]));
                    }
                    catch
                    {
                    }
                    // The same three header values from the first Qty row, for the second tab; a
                    // missing Qty row is ignored the same way.
                    try
                    {
                        lbadealer.Text = Server.HtmlEncode(Convert.ToString(dt2.Rows[0][2]));
                        lbaprovince.Text = Server.HtmlEncode(Convert.ToString(dt2.Rows[0][1]));
                        lbashopname.Text = Server.HtmlEncode(Convert.ToString(dt2.Rows[0][3]));
                    }
                    catch
                    {
                    }
                    // Columns are added on every bind, including each callback, after both grids
                    // are bound.
                    addColumns(grData, grDataQty, dt, dt2);
                    // Chart labels are refreshed only when the grid query returned rows; in the
                    // else branch they keep whatever they last held.
                    chart(Year, Month, ShopId, Product);
                }
                else
                {
                    grData.DataSource = null;
                    grData.DataBind();

                    grDataQty.DataSource = null;
                    grDataQty.DataBind();
                }
        }
        /// <summary>
        /// Writes two sets of series into labels, each as comma-joined text: per day, from a
        /// summary DataSet, and per range, from a separate table. In both tables the series points
        /// start at column 4, whose column names become the axis labels.
        /// </summary>
        private void chart(int? Year, int? Month, int? ShopId, string Product)
        {
            string userSellout = userInfo.UserName == "QUARIZA" ? "Hitachi" : userInfo.UserName;
            // Table 0 holds one pivot row per series and table 1 holds the targets in row 0,
            // quantity at index 2 and amount at index 3.
            DataSet ds = new SaleOutBL().customer_getSellout_Summary_Chart(userSellout, Year, Month, null, null, null, null, Product, ShopId);
            DataTable dtData = ds.Tables[0];
            DataRow target = ds.Tables[1].Rows[0];
            string[] day = new string[dtData.Columns.Count - 4];
            for (int i = 4; i < dtData.Columns.Count; i++)
            {
                day[i - 4] = dtData.Columns[i].ColumnName;
            }
            // With carry on, a day without a value repeats the previous day's value, so a sequence
            // 10, empty, 25 becomes 10,10,25.
            string[] resultAmt = Series(dtData, "columnPivot='Result_Amt'", true), resultQty = Series(dtData, "columnPivot='Result_Qty'", true);
            string[] lastAmt = Series(dtData, "columnPivot='Last_Year_Amt'", true), lastQty = Series(dtData, "columnPivot='Last_Year_Qty'", true);
            // The target is a single value repeated for every day, so for example a target of 500
            // over 31 days gives 31 copies of "500".
            string[] targetQty = Enumerable.Repeat(Util.ToString(target[2]), day.Length).ToArray(), targetAmt = Enumerable.Repeat(Util.ToString(target[3]), day.Length).ToArray();
            LbDay.Text = string.Join(",", day);
            LbResult_Amt.Text = string.Join(",", resultAmt);
            LbResult_Qty.Text = string.Join(",", resultQty);
            LbLast_Year_Amt.Text = string.Join(",", lastAmt);
            LbLast_Year_Qty.Text = string.Join(",", lastQty);
            LbTargetQty.Text = string.Join(",", targetQty);
            LbTargetAmt.Text = string.Join(",", targetAmt);
            // AT and ALY percentages are computed per day from the same string arrays, so every
            // pair has the same length as day.
            LbQtyAT.Text = Percent(resultQty, targetQty);
            LbAmtAT.Text = Percent(resultAmt, targetAmt);
            LbQtyALY.Text = Percent(resultQty, lastQty);
            LbAmtALY.Text = Percent(resultAmt, lastAmt);

            // The range query is split by DataGroup as well as by series name. Carry is off here,
            // so a missing range value becomes "0" instead of repeating the previous one.
            DataTable dt = new SaleOutBL().customer_getSellout_ByShop_Chart_Range(userSellout, Year, Month, null, null, null, null, Product, null, ShopId);
            string[] range = new string[dt.Columns.Count - 4];
            for (int i = 4; i < dt.Columns.Count; i++)
            {
                range[i - 4] = dt.Columns[i].ColumnName;
            }
            string[] rTargetQty = Series(dt, "DataGroup='Qty' and columnPivot='Target_Qty'", false), rResultQty = Series(dt, "DataGroup='Qty' and columnPivot='Result_Qty'", false);
            string[] rLastQty = Series(dt, "DataGroup='Qty' and columnPivot='Last_Qty'", false), rTargetAmt = Series(dt, "DataGroup='Amt' and columnPivot='Target_Amt'", false);
            string[] rResultAmt = Series(dt, "DataGroup='Amt' and columnPivot='Result_Amt'", false), rLastAmt = Series(dt, "DataGroup='Amt' and columnPivot='Last_Amt'", false);
            RLbRange.Text = string.Join(",", range);
            RTarget_Qty.Text = string.Join(",", rTargetQty);
            RResult_Qty.Text = string.Join(",", rResultQty);
            RLast_Qty.Text = string.Join(",", rLastQty);
            RTarget_Amt.Text = string.Join(",", rTargetAmt);
            RResult_Amt.Text = string.Join(",", rResultAmt);
            RLast_Amt.Text = string.Join(",", rLastAmt);
            RAT_Qty.Text = Percent(rResultQty, rTargetQty);
            RALY_Qty.Text = Percent(rResultQty, rLastQty);
            RAT_Amt.Text = Percent(rResultAmt, rTargetAmt);
            RALY_Amt.Text = Percent(rResultAmt, rLastAmt);
        }
        /// <summary>The values of the row matching filter from column 4 on; an empty value is the previous one (carry) or 0.</summary>
        private static string[] Series(DataTable dt, string filter, bool carry)
        {
            // Only rows[0] is read. If nothing matches the filter, every point is empty and the
            // result is all "0".
            DataRow[] rows = dt.Select(filter);
            string[] values = new string[dt.Columns.Count - 4];
            // last starts at "0", so a gap at the first point gives "0" even with carry on: "",
            // "5", "" becomes 0,5,5.
            string last = "0";
            for (int i = 4; i < dt.Columns.Count; i++)
            {
                string value = rows.Length > 0 ? Util.ToString(rows[0][i]) : "";
                values[i - 4] = value != "" ? value : (carry ? last : "0");
                last = values[i - 4];
            }
            return values;
        }
        /// <summary>Each value of a as a percentage of b's (2 decimals, '.'), 0 where either is 0.</summary>
        private static string Percent(string[] a, string[] b)
        {
            // The result has a's length and b is indexed in step with it, so b must be at least as
            // long as a.
            string[] values = new string[a.Length];
            for (int i = 0; i < a.Length; i++)
            {
                // Parsing uses the invariant culture, so the series text must use '.' as the
                // decimal point; text that does not parse throws FormatException, which is not
                // caught here.
                decimal x = Convert.ToDecimal(a[i], System.Globalization.CultureInfo.InvariantCulture), y = Convert.ToDecimal(b[i], System.Globalization.CultureInfo.InvariantCulture);
                // A value of 0 or below on either side gives "0" instead of dividing. For example
                // 1 against 3 gives 33.33, and 45 against 60 gives 75.
                values[i] = x > 0 && y > 0 ? Math.Round(x / y * 100, 2).ToString(System.Globalization.CultureInfo.InvariantCulture) : "0";
            }
            return string.Join(",", values);
        }
        /// <summary>
        /// Adds text columns to each grid for every source column from index 4 on, that is the row
        /// label and the per-period values. Columns 0 to 3 get no generated column.
        /// </summary>
        public static void addColumns(ASPxGridView gr, ASPxGridView gr2, DataTable dt, DataTable dt2)
        {
            try
            {
                gr.Settings.ShowFooter = true;
                for (int i = 4; i < dt.Columns.Count; i++)
                {
                    GridViewDataTextColumn col = new GridViewDataTextColumn();
                    col.Caption = dt.Columns[i].ColumnName;
                    // Because the loop starts at 4, only the label column (index 4) is pinned to
                    // the left while the period columns scroll.
                    if (i <= 4)
                    {
                        col.FixedStyle = GridViewColumnFixedStyle.Left;
                    }
                    col.FieldName = dt.Columns[i].ColumnName;
                    col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                    col.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                    col.CellStyle.VerticalAlign = VerticalAlign.Middle;
                    col.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                    col.CellStyle.Wrap = DefaultBoolean.True;
                    col.PropertiesEdit.DisplayFormatString = "{0:#,##}";
                    // With EncodeHtml off, the cell text is rendered into the page as it is, not
                    // HTML-encoded.
                    col.PropertiesEdit.EncodeHtml = false;
                    col.Settings.AllowHeaderFilter = DefaultBoolean.True;
                    // VisibleIndex follows the source column index, so the grid keeps the table's
                    // column order.
                    col.VisibleIndex = i;
                    gr.Columns.Add(col);
                }
                // 2
                gr2.Settings.ShowFooter = true;
                // The quantity grid gets columns only when dt2 has rows, while the amount grid
                // gets them regardless of dt's row count.
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    for (int i = 4; i < dt2.Columns.Count; i++)
                    {
                        GridViewDataTextColumn col = new GridViewDataTextColumn();
                        col.Caption = dt2.Columns[i].ColumnName;
                        if (i <= 4)
                        {
                            col.FixedStyle = GridViewColumnFixedStyle.Left;
                        }
                        col.FieldName = dt2.Columns[i].ColumnName;
                        col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                        col.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                        col.CellStyle.VerticalAlign = VerticalAlign.Middle;
                        col.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        col.CellStyle.Wrap = DefaultBoolean.True;
                        col.PropertiesEdit.DisplayFormatString = "{0:#,##}";
                        col.PropertiesEdit.EncodeHtml = false;
                        col.Settings.AllowHeaderFilter = DefaultBoolean.True;
                        col.VisibleIndex = i;
                        gr2.Columns.Add(col);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        protected void aspCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // cpAlert is reset to an empty string on every callback, so the client-side property
            // starts out empty each round trip.
            aspCallbackPanel.JSProperties["cpAlert"] = "";
            var funcs = e.Parameter.Split('|');
            // The callback rebinds from the page's query string. A missing value makes
            // Convert.ToInt32 return 0 and Convert.ToString return null.
            bind(Convert.ToInt32(Request.QueryString["cm"]), Convert.ToInt32(Request.QueryString["cy"]), Convert.ToInt32(Request.QueryString["sp"]), Convert.ToString(Request.QueryString["p"]));
        }
    }
}
