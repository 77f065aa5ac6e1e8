/*
 * Builds a weekly shop-display report page. On the first request it fills the term, product and
 * week pickers. Then `bind` fetches the chosen week's data and rebuilds two grids whose columns
 * are generated from the DataTable column names. Each query reads the user name stored once in
 * `hdfKey`, and the week and product are read back from `cbWeek` and `rdProduct` whenever they are
 * needed. A separate callback fills an Excel template with one report sheet and one RAW sheet per
 * product in a fixed list, plus a gap sheet, saves it and shows a download link. Column names of
 * the form "part|part" drive captions, header bands and merged header cells throughout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DevExpress.Data;
using System.Linq;
using System.IO;
using DevExpress.Export;
using System.Drawing;
using DevExpress.Web.Internal;
using System.Web.UI.WebControls;
using DevExpress.Web;
using LogicTier.Models;
using LogicTier.Controllers;
using WebApplication.Code;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Drawing;

namespace WebApplication.Pages
{
    public partial class CustomerDisplay : Permission
    {
        /// <summary>
        /// Initial setup runs only on the first request; later requests rebuild the grids through
        /// the callback panel or `grData_Load` instead.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // One fixed user name is swapped for another fixed name before it is stored; every
                // later query reads the user name from `hdfKey`, not from `userInfo`.
                string username = userInfo.UserName == "QUARIZA" ? "Draviria" : userInfo.UserName;
                hdfKey.Set("userName", username);
                hdfKey.Set("gfk", "");
                odsTerm.DataBind();
                cbTerm.DataBind();
                // The term list is read again as `TermInfo` objects; when it is not empty, the
                // first entry's `IdSelected` becomes the combo's value.
                List<TermInfo> term = odsTerm.Select().Cast<TermInfo>().ToList();
                if (term != null && term.Count > 0)
                {
                    cbTerm.Value = term[0].IdSelected;

                }

                odsProduct.DataBind();
                rdProduct.DataBind();
                // Preselects each item whose text is exactly "REF"; if none matches, nothing is
                // selected here and `selectedProduct` falls back to "REF".
                for (int i = 0; i < rdProduct.Items.Count; i++)
                {
                    if (rdProduct.Items[i].Text == "REF")
                    {
                        rdProduct.Items[i].Selected = true;
                    }
                }

                odsWeek.DataBind();
                cbWeek.DataBind();
                List<TermInfo> week = odsWeek.Select().Cast<TermInfo>().ToList();
                if (week != null && week.Count > 0)
                {
                    cbWeek.Value = week[0].IdSelected;

                    // After the combo is set to the first entry's `IdSelected`, the selection
                    // moves one item back, staying at 0 when already first; e.g. if that value
                    // matches the item at index 5, index 4 ends up selected.
                    cbWeek.SelectedIndex = cbWeek.SelectedIndex != 0 ? cbWeek.SelectedIndex - 1 : 0;
                }


                // `bind` runs last because it reads the week and product selections made above.
                bind();
            }
        }

        /// <summary>
        /// A callback from the panel rebuilds both grids from the current week, product and area
        /// selections.
        /// </summary>
        protected void aspCallbackPanel_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            bind();
        }

        /// <summary>
        /// Rebuilds both grids whenever `grData` loads, so the columns generated in code are
        /// present again on postbacks and callbacks; `bind` clears the old columns first, so
        /// repeated calls do not stack them.
        /// </summary>
        protected void grData_Load(object sender, EventArgs e)
        {
            bind();
        }

        /// <summary>
        /// Builds a grid's columns from the table's column names. The first three become left-fixed
        /// columns with checked-list header filters. Later names are split on '|' and the part
        /// after it becomes the caption. Ordinary later columns go under one band captioned with
        /// the product, while "Total" and the two GAP columns become standalone shaded columns.
        /// Every later column gets a Sum footer and the third column a row count.
        /// </summary>
        public static void addColumns(ASPxGridView gr, DataTable dt, string product)
        {
            try
            {
                GridViewBandColumn band = new GridViewBandColumn();
                band = new GridViewBandColumn();
                band.Caption = product;
                band.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                band.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                band.HeaderStyle.Wrap = DevExpress.Utils.DefaultBoolean.False;
                // The band sits at visible index 3, right after the three fixed columns.
                band.VisibleIndex = 3;
                gr.Columns.Add(band);
                gr.Settings.ShowFooter = true;

                // Only the first three widths are read; every later column gets a width of 73.
                int[] width = new int[] { 100, 100, 180, 105, 105, 105, 105, 105, 105, 105, 80, 105, 105, 105 };
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // Generation stops at the first column named "t1" or containing "last update";
                    // that column and all columns after it get no grid column, though they stay in
                    // the data source.
                    if (dt.Columns[i].ColumnName == "t1" || dt.Columns[i].ColumnName.ToLower().Contains("last update"))
                    {
                        return;
                    }

                    if (i <= 2)
                    {
                        GridViewDataTextColumn column = new GridViewDataTextColumn();
                        column.Width = width[i];
                        column.Caption = dt.Columns[i].ColumnName;
                        if (i <= 2)
                        {
                            column.FixedStyle = GridViewColumnFixedStyle.Left;
                            column.CellStyle.HorizontalAlign = HorizontalAlign.Left;
                        }
                        else
                        {
                            column.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                        }
                        column.FieldName = dt.Columns[i].ColumnName;

                        column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                        column.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                        column.CellStyle.VerticalAlign = VerticalAlign.Middle;
                        column.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;

                        column.PropertiesEdit.EncodeHtml = false;
                        column.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;
                        column.SettingsHeaderFilter.Mode = GridHeaderFilterMode.CheckedList;
                        column.VisibleIndex = i;

                        // The third column's footer counts rows, e.g. 42 rows shows "Total: 42".
                        if (i == 2)
                        {
                            ASPxSummaryItem sumdetail = new ASPxSummaryItem();
                            sumdetail.FieldName = dt.Columns[i].ColumnName;
                            sumdetail.ShowInColumn = dt.Columns[i].ColumnName;
                            sumdetail.SummaryType = DevExpress.Data.SummaryItemType.Count;
                            sumdetail.DisplayFormat = "Total: {0:N0}";
                            gr.TotalSummary.Add(sumdetail);
                        }
                        gr.Columns.Add(column);
                    }
                    else
                    {
                        // Precondition: column names from index 3 on contain '|'. The part after
                        // the first '|' is the caption, e.g. "14|Total" gives caption "Total" and
                        // takes the standalone branch below.
                        var cc = dt.Columns[i].ColumnName.Split('|');
                        if (cc[1] != "Total" && cc[1] != "GAP vs last week" && cc[1] != "GAP vs last month")
                        {
                            GridViewDataTextColumn column = new GridViewDataTextColumn();
                            column.Width = 73;
                            column.Caption = cc[1];
                            column.FieldName = dt.Columns[i].ColumnName;

                            column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                            column.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                            column.CellStyle.VerticalAlign = VerticalAlign.Middle;
                            column.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                            column.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.False;

                            column.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;

                            // Added to the band rather than to `gr.Columns`, so these columns
                            // appear under the product caption.
                            band.Columns.Add(column);

                            ASPxSummaryItem sum = new ASPxSummaryItem();
                            sum.FieldName = dt.Columns[i].ColumnName;
                            sum.ShowInColumn = dt.Columns[i].ColumnName;
                            sum.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                            sum.DisplayFormat = "N0";
                            gr.TotalSummary.Add(sum);
                        }
                        else
                        {
                            // "Total" and GAP columns sit outside the band at visible index i,
                            // with a shaded background and sorting by value.
                            GridViewDataTextColumn column = new GridViewDataTextColumn();
                            column.Width = 73;
                            column.Caption = cc[1];
                            column.FieldName = dt.Columns[i].ColumnName;

                            column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                            column.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                            column.CellStyle.VerticalAlign = VerticalAlign.Middle;
                            column.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.False;

                            column.Settings.AllowSort = DevExpress.Utils.DefaultBoolean.True;
                            column.Settings.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;

                            column.PropertiesEdit.EncodeHtml = false;
                            column.CellStyle.BackColor = ColorTranslator.FromHtml("#f3eded");
                            column.VisibleIndex = i;
                            gr.Columns.Add(column);

                            ASPxSummaryItem sum = new ASPxSummaryItem();
                            sum.FieldName = dt.Columns[i].ColumnName;
                            sum.ShowInColumn = dt.Columns[i].ColumnName;
                            sum.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                            sum.DisplayFormat = "N0";
                            gr.TotalSummary.Add(sum);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the dealer summary grid's columns, leaving table column 0 out. Columns after
        /// index 3 are captioned with a "W" prefix, e.g. column "14" shows "W14". Every column from
        /// index 2 gets a Sum footer. Widths are taken from the array by column index, so the table
        /// can have at most nine columns.
        /// </summary>
        public static void addColumns5week(ASPxGridView gr, DataTable dt)
        {
            try
            {
                GridViewBandColumn band = new GridViewBandColumn();

                gr.Settings.ShowFooter = true;

                int[] width = new int[] { 100, 100, 100, 70, 70, 70, 70, 70, 70 };
                for (int i = 1; i < dt.Columns.Count; i++)
                {
                    GridViewDataTextColumn column = new GridViewDataTextColumn();
                    column.Width = width[i];
                    if (i > 3)
                    {
                        column.Caption = "W" + dt.Columns[i].ColumnName;
                    }
                    else
                    {
                        column.Caption = dt.Columns[i].ColumnName;
                    }
                    if (i < 1)
                    {
                        column.FixedStyle = GridViewColumnFixedStyle.Left;
                        column.CellStyle.HorizontalAlign = HorizontalAlign.Left;
                    }
                    else
                    {
                        column.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                    }
                    column.FieldName = dt.Columns[i].ColumnName;

                    column.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                    column.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                    column.CellStyle.VerticalAlign = VerticalAlign.Middle;
                    column.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;

                    column.PropertiesEdit.EncodeHtml = false;
                    column.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.True;

                    column.VisibleIndex = i;

                    if (i > 1)
                    {
                        ASPxSummaryItem sumdetail = new ASPxSummaryItem();
                        sumdetail.FieldName = dt.Columns[i].ColumnName;
                        sumdetail.ShowInColumn = dt.Columns[i].ColumnName;
                        sumdetail.SummaryType = DevExpress.Data.SummaryItemType.Sum;
                        sumdetail.DisplayFormat = "N0";
                        gr.TotalSummary.Add(sumdetail);
                    }
                    gr.Columns.Add(column);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Per-dealer weekly summary for one product: `bind` shows it in `grDisplayWeek`, and the
        /// export writes it for the chosen week and for four weeks earlier.
        /// </summary>
        private DataTable getSummaryDisplayReport(string product, int Week, int year, string username)
        {
            DataTable dt = new StockDisplayBL().DisplaySummaryWeekreport(year, Week, product, username);
            return dt;
        }

        private DataTable getDisplayWeekreport(string product, int Week, int year, string username)
        {
            // The area filter is sent only when an item is selected in `cbArea`; otherwise null is
            // passed.
            string area = cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null;
            DataTable dt = new StockDisplayBL().DisplayWeekreport(year, Week, product, username, area, null, null);
            return dt;
        }

        /// <summary>
        /// Per-shop raw figures for one product, used only for the export's RAW sheets.
        /// </summary>
        private DataTable DisplayRawWeekreport(string product, int Week, int year, string username)
        {
            DataTable dt = new StockDisplayBL().DisplayRawWeekreport(year, Week, product, username, null, null);
            return dt;
        }

        /// <summary>
        /// All-product summary used only for the export's gap sheet.
        /// </summary>
        private DataTable DisplaySummaryAll(int Week, int year, string username)
        {
            DataTable dt = new StockDisplayBL().DisplaySummaryAll(year, Week, username, null, null);
            return dt;
        }

        /// <summary>
        /// Fills one product sheet with three blocks: this week's dealer summary starting at column
        /// 3, the four-weeks-earlier summary starting at column 11, and below both the per-shop
        /// week report. The first two blocks get a bold Total row of SUM formulas. The shop table
        /// gets two header rows whose week cells are merged across each week's columns, and its
        /// first column is merged over runs of rows with the same City.
        /// </summary>
        private void WriteExcel(ExcelWorksheet ws, int Week, DataTable _month, DataTable _lastmonth, DataTable _week)
        {

            // Data starts at row 3 below a header row 2. Dealer goes to column 3, shop count to
            // column 4, and table column j from 2 up to column j+3. E.g. 5 dealers and 6 columns
            // fill rows 3–7 and columns 3–8, with headers such as "W14" in row 2.
            int row = 3;
            Border(ws, row - 1, 3, _month.Rows.Count + 3, _month.Columns.Count + 2);
            for (int i = 0; i < _month.Rows.Count; i++)
            {
                ws.Cells[row, 3].Value = _month.Rows[i]["Dealer"];
                ws.Cells[row, 4].Value = _month.Rows[i]["No. of shop"];
                for (int j = 2; j < _month.Columns.Count; j++)
                {
                    ws.Cells[row, j + 3].Value = _month.Rows[i][j];
                    if (i == 0)
                    {
                        ws.Cells[row - 1, j + 3].Value = "W" + _month.Columns[j].ColumnName;
                    }
                }
                row++;
            }
            // `row` is now one past the last dealer; e.g. with 5 dealers the Total row is 8 and
            // each week column gets a formula like SUM(E3:E7).
            ws.Cells[row, 3].Value = "Total";
            ws.Cells[row, 3, row, 4].Merge = true;
            ws.Cells[row, 3, row, _month.Columns.Count + 2].Style.Font.Bold = true;
            for (int i = 2; i < _month.Columns.Count; i++)
            {
                ws.Cells[row, i + 3].Formula = "SUM(" + ws.Cells[3, i + 3].Address + ":" + ws.Cells[row - 1, i + 3].Address + ")";
            }

            // Same layout shifted to start at column 11, so table column j lands in column j+11;
            // the rows restart at 3.
            row = 3;
            Border(ws, row - 1, 11, _lastmonth.Rows.Count + 3, _lastmonth.Columns.Count + 10);
            for (int i = 0; i < _lastmonth.Rows.Count; i++)
            {
                ws.Cells[row, 11].Value = _lastmonth.Rows[i]["Dealer"];
                ws.Cells[row, 12].Value = _lastmonth.Rows[i]["No. of shop"];
                for (int j = 2; j < _lastmonth.Columns.Count; j++)
                {
                    ws.Cells[row, j + 11].Value = _lastmonth.Rows[i][j];
                    if (i == 0)
                    {
                        ws.Cells[row - 1, j + 11].Value = "W" + _lastmonth.Columns[j].ColumnName;
                    }
                }
                row++;
            }
            ws.Cells[row, 11].Value = "Total";
            ws.Cells[row, 11, row, 12].Merge = true;
            ws.Cells[row, 11, row, _lastmonth.Columns.Count + 10].Style.Font.Bold = true;
            for (int i = 2; i < _lastmonth.Columns.Count; i++)
            {
                ws.Cells[row, i + 11].Formula = "SUM(" + ws.Cells[3, i + 11].Address + ":" + ws.Cells[row - 1, i + 11].Address + ")";
            }

            // `row` now holds the second block's Total row, so this takes the lower Total row of
            // the two blocks and leaves a two-row gap. E.g. Totals at rows 8 and 10 start the shop
            // table at row 13.
            row = Math.Max(row, _month.Rows.Count + 3) + 3;
            ws.Cells[row, 1].Value = "Provinces";
            ws.Cells[row, 2].Value = "Dealer";
            ws.Cells[row, 3].Value = "Shop name";
            ws.Cells[row, 1, row + 1, 1].Merge = true;
            ws.Cells[row, 2, row + 1, 2].Merge = true;
            ws.Cells[row, 3, row + 1, 3].Merge = true;
            // `formerWeek` and `formerCity` hold the previous column's week and previous row's
            // city. `colseq` and `rowseq` mark where the current merge run started. `colt1` and
            // `colt2` record the 1-based sheet columns of the "t1" and "t2" marker columns.
            string formerWeek = "";
            string formerCity = "";
            int colt1 = 0;
            int colt2 = 0;
            int rowBorder = row;
            int colseq = 4;
            int rowseq = row + 2;

            for (int i = 0; i < _week.Rows.Count; i++)
            {
                for (int j = 0; j < _week.Columns.Count; j++)
                {
                    // Headers are written while the first data row is processed. Names from column
                    // 3 on are split on '|' into a week part and a sub-caption.
                    if (i == 0 && j >= 3)
                    {
                        string[] col = _week.Columns[j].ColumnName.Split('|');
                        // "t1" and "t2" mark separator columns. Their header cells stay empty, and
                        // each one closes the preceding week's merge run.
                        if (col[0] == "t1")
                        {
                            colt1 = j + 1;
                            if (col[0] != formerWeek)
                            {
                                ws.Cells[row, colseq, row, j].Merge = true;
                                colseq = j + 1;
                            }
                            if (j == _week.Columns.Count - 1)
                            {
                                ws.Cells[row, colseq, row, j + 1].Merge = true;
                                colseq = j + 1;
                            }
                            formerWeek = col[0];
                            // `continue` skips the header text and, for this first row only, the
                            // cell value of the marker column.
                            continue;
                        }
                        else if (col[0] == "t2")
                        {
                            if (col[0] != formerWeek)
                            {
                                ws.Cells[row, colseq, row, j].Merge = true;
                                colseq = j + 1;
                            }
                            if (j == _week.Columns.Count - 1)
                            {
                                ws.Cells[row, colseq, row, j + 1].Merge = true;
                                colseq = j + 1;
                            }
                            colt2 = j + 1;
                            formerWeek = col[0];
                            continue;
                        }
                        else
                        {
                            // Week row gets e.g. "W14" and the row below gets the sub-caption, at
                            // sheet column j+1.
                            ws.Cells[row, j + 1].Value = "W" + col[0];
                            ws.Cells[row + 1, j + 1].Value = col[1];
                            if (j > 3)
                            {
                                // When the week changes, cells from `colseq` to j, which are the
                                // previous week's sheet columns, are merged. E.g. weeks 14,14,15
                                // at j=3,4,5 merge columns 4–5 at j=5, and `colseq` becomes 6. The
                                // last column closes the final run through j+1.
                                if (col[0] != formerWeek)
                                {
                                    ws.Cells[row, colseq, row, j].Merge = true;
                                    colseq = j + 1;
                                }
                                if (j == _week.Columns.Count - 1)
                                {
                                    ws.Cells[row, colseq, row, j + 1].Merge = true;
                                    colseq = j + 1;
                                }
                            }
                            formerWeek = col[0];
                        }
                    }

                    // Data row i goes two rows below its header position, since `row` advances
                    // once per data row.
                    ws.Cells[row + 2, j + 1].Value = _week.Rows[i][j];
                }
                // Column 1 is merged over each run of equal City values, so the table needs a
                // "City" column. E.g. cities A,A,B with the header at row 13 write rows 15–17. At
                // i=2 rows 15–16 are merged, then the last row merges 17 alone.
                if (i > 0)
                {
                    if (Convert.ToString(_week.Rows[i]["City"]) != formerCity)
                    {
                        ws.Cells[rowseq, 1, row + 1, 1].Merge = true;
                        rowseq = row + 2;
                    }
                    if (i == _week.Rows.Count - 1)
                    {
                        ws.Cells[rowseq, 1, row + 2, 1].Merge = true;
                        rowseq = row + 2;
                    }
                }
                formerCity = Convert.ToString(_week.Rows[i]["City"]);
                row++;
            }

            //Border
            Border(ws, rowBorder, 1, rowBorder + _week.Rows.Count + 1, colt1 - 1);
            // With the call above, splits the table into three bordered boxes at the t1 and t2
            // columns, which stay unbordered as gaps. The boxes span from the first header row to
            // the last data row.
            Border(ws, rowBorder, colt1 + 1, rowBorder + _week.Rows.Count + 1, colt2 - 1);
            Border(ws, rowBorder, colt2 + 1, rowBorder + _week.Rows.Count + 1, _week.Columns.Count);

            //Format
            ws.Row(rowBorder + 1).Height = 45;
            // Both header rows are bolded, wrapped and centred across all table columns.
            ws.Cells[rowBorder, 1, rowBorder + 1, _week.Columns.Count].Style.Font.Bold = true;
            ws.Cells[rowBorder, 1, rowBorder + 1, _week.Columns.Count].Style.WrapText = true;
            ws.Cells[rowBorder, 1, rowBorder + 1, _week.Columns.Count].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
        }

        /// <summary>
        /// Fills a RAW sheet with one product's per-shop figures from row 4. The two header rows
        /// are built only from model columns found in the product list: row 2 gets the group name
        /// and row 3 the model. Group cells are merged across runs of the same group, and column 1
        /// is merged over runs of the same City.
        /// </summary>
        private void WriteExcelRaw(ExcelWorksheet ws, DataTable raw)
        {
            // The full product list is loaded once per sheet and searched for each model column.
            List<LogicTier.Models.Products> prod = new ProductsBL().getList(null, null, null, null, null, null, false);
            int rowseq = 4;
            int colseq = 4;
            string formerCity = "";
            string formerGroup = "";
            for (int i = 0; i < raw.Rows.Count; i++)
            {
                for (int j = 0; j < raw.Columns.Count; j++)
                {
                    ws.Cells[i + 4, j + 1].Value = raw.Rows[i][j];
                    if (j >= 3 && i == 0)
                    {
                        // Matches the column name to a model case-insensitively; unmatched columns
                        // get no header text and leave `formerGroup` unchanged.
                        LogicTier.Models.Products p = prod.AsEnumerable().Where(x => x.Model.ToLower() == raw.Columns[j].ColumnName.ToLower()).FirstOrDefault();
                        if (p != null)
                        {
                            ws.Cells[2, j + 1].Value = p.GroupName;
                            ws.Cells[3, j + 1].Value = p.Model;

                            // Same run-merge scheme as the week headers: a group change merges row
                            // 2 from `colseq` through the previous column, e.g. groups X,X,Y at
                            // j=3,4,5 merge columns 4–5.
                            if (j > 3)
                            {
                                if (p.GroupName != formerGroup)
                                {
                                    ws.Cells[2, colseq, 2, j].Merge = true;
                                    colseq = j + 1;

                                }
                                if (j == raw.Columns.Count - 1)
                                {
                                    ws.Cells[2, colseq, 2, j + 1].Merge = true;
                                    colseq = j + 1;
                                }
                            }

                            formerGroup = p.GroupName;
                        }
                    }
                }
                // Data row i sits at sheet row i+4. A city change merges column 1 from `rowseq`
                // through the previous row i+3, and the last row closes the final run through i+4.
                if (i > 0)
                {
                    if (Convert.ToString(raw.Rows[i]["City"]) != formerCity)
                    {
                        ws.Cells[rowseq, 1, i + 3, 1].Merge = true;
                        rowseq = i + 4;
                    }
                    if (i == raw.Rows.Count - 1)
                    {
                        ws.Cells[rowseq, 1, i + 4, 1].Merge = true;
                        rowseq = i + 4;
                    }
                }
                formerCity = Convert.ToString(raw.Rows[i]["City"]);
            }

            // Border covers the header rows 2–3 and every data row.
            Border(ws, 2, 1, raw.Rows.Count + 3, raw.Columns.Count);

            FormatCell(ws.Cells[2, 1, 3, raw.Columns.Count], "#dce6f1", true, ExcelHorizontalAlignment.Center);
            ws.Cells[2, 1, 3, raw.Columns.Count].Style.WrapText = true;
        }

        /// <summary>The week of cbWeek (else the first of the list).</summary>
        private TermInfo selectedWeek()
        {
            // Maps `cbWeek`'s selected index into a fresh week list, so the combo items must be in
            // the same order as this list. An out-of-range index falls back to the first week; an
            // empty list yields null.
            List<TermInfo> weeks = odsWeek.Select().Cast<TermInfo>().ToList();
            if (weeks.Count == 0) return null;
            return cbWeek.SelectedIndex > -1 && cbWeek.SelectedIndex < weeks.Count ? weeks[cbWeek.SelectedIndex] : weeks[0];
        }

        private string selectedProduct()
        {
            // Returns the selected radio item's text, or "REF" when nothing is selected.
            return rdProduct.SelectedIndex > -1 ? rdProduct.Items[rdProduct.SelectedIndex].Text : "REF";
        }

        /// <summary>The grids of the chosen week and product: the shops' displays (grData) and the dealers' last weeks (grDisplayWeek).</summary>
        private void bind()
        {
            // With no weeks nothing is bound. `WeekByYear` and `Year` must have values, since
            // `.Value` throws on an empty nullable.
            TermInfo week = selectedWeek();
            if (week == null) return;
            string product = selectedProduct();
            string username = Convert.ToString(hdfKey.Get("userName"));

            DataTable dt = getDisplayWeekreport(product, week.WeekByYear.Value, week.Year.Value, username);
            // Columns and summaries are cleared before being regenerated, since `addColumns` only
            // appends and would otherwise duplicate them on each bind.
            grData.Columns.Clear();
            grData.TotalSummary.Clear();
            grData.DataSource = dt;
            addColumns(grData, dt, product);
            grData.DataBind();

            DataTable summary = getSummaryDisplayReport(product, week.WeekByYear.Value, week.Year.Value, username);
            grDisplayWeek.Columns.Clear();
            grDisplayWeek.TotalSummary.Clear();
            grDisplayWeek.DataSource = summary;
            addColumns5week(grDisplayWeek, summary);
            grDisplayWeek.DataBind();
        }

        /// <summary>The weekly display workbook of the chosen week: a sheet and a RAW sheet per product, and the gap per dealer.</summary>
        protected void ImageExcelCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // The link is hidden and the alert cleared first, so an early return or a failure
            // leaves no link from an earlier export.
            hplexcel.Visible = false;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "";
            TermInfo week = selectedWeek();
            if (week == null) return;
            int Week = week.WeekByYear.Value;
            int year = week.Year.Value;
            string username = Convert.ToString(hdfKey.Get("userName"));
            // Opening the package on this file makes `ep.Save` write the filled workbook back to
            // the same file.
            FileInfo templateExcelFile = GetFileExcel("template_weeklydisplay.xlsx");
            using (ExcelPackage ep = new ExcelPackage(templateExcelFile))
            {
                ExcelWorksheet tmp = ep.Workbook.Worksheets["tmp"];
                ExcelWorksheet tmpraw = ep.Workbook.Worksheets["tmpraw"];
                ExcelWorksheet gap = ep.Workbook.Worksheets["Gap vs last Month"];
                // Every sheet is generated for this fixed product list, independent of the product
                // picked on the page.
                string[] products = { "REF", "WM", "VC", "RC", "RAC", "AP" };
                if (tmp != null)
                {
                    foreach (string product in products)
                    {
                        // Each product sheet is a copy of the "tmp" template sheet and is named
                        // after the product.
                        ep.Workbook.Worksheets.Add(product, tmp);
                        // The second table is the summary for Week - 4 in the same year, e.g. week
                        // 10 compares with week 6.
                        WriteExcel(ep.Workbook.Worksheets[product], Week, getSummaryDisplayReport(product, Week, year, username),
                            getSummaryDisplayReport(product, Week - 4, year, username), getDisplayWeekreport(product, Week, year, username));
                    }
                }
                if (tmpraw != null)
                {
                    foreach (string product in products)
                    {
                        ep.Workbook.Worksheets.Add(product + " RAW", tmpraw);
                        WriteExcelRaw(ep.Workbook.Worksheets[product + " RAW"], DisplayRawWeekreport(product, Week, year, username));
                    }
                }
                if (gap != null)
                {
                    DataTable summaryAll = DisplaySummaryAll(Week, year, username);
                    if (summaryAll != null && summaryAll.Rows.Count > 0)
                    {
                        // Data rows go from row 5 without headers; rows 3 and 4 are filled below
                        // as a two-row header.
                        gap.Cells[5, 1].LoadFromDataTable(summaryAll, false);
                        List<ObjectData> accounts = new ObjectDataBL().getlist(null, "Account") ?? new List<ObjectData>();
                        int startAccount = 3;
                        string tmpAccount = "";
                        for (int j = 2; j < summaryAll.Columns.Count; j++)
                        {
                            // Column names from index 2 are "label|accountId". The id must parse
                            // as an integer, and columns with an unknown account are skipped
                            // without ending the current run.
                            string[] colArray = summaryAll.Columns[j].ColumnName.Split('|');
                            ObjectData account = accounts.Where(p => p.ObjectId == Convert.ToInt32(colArray[1])).FirstOrDefault();
                            if (account == null) continue;
                            gap.Cells[3, j + 1].Value = account.ObjectName;
                            gap.Cells[4, j + 1].Value = colArray[0];
                            // Row 3 is merged across each run of the same account, starting at
                            // sheet column 3. E.g. account ids 7,7,9 at j=2,3,4 merge columns 3–4
                            // at j=4, and the last column closes the final run.
                            if (j > 2 && colArray[1] != tmpAccount)
                            {
                                gap.Cells[3, startAccount, 3, j].Merge = true;
                                startAccount = j + 1;
                            }
                            if (j > 2 && j == summaryAll.Columns.Count - 1)
                                gap.Cells[3, startAccount, 3, j + 1].Merge = true;
                            tmpAccount = colArray[1];
                        }
                        // The header rows get coloured borders first, then the whole table from
                        // row 3 to its last data row is bordered.
                        Border(gap, 3, 1, 4, summaryAll.Columns.Count, "#3390be");
                        Border(gap, 3, 1, summaryAll.Rows.Count + 4, summaryAll.Columns.Count);
                    }
                }
                // Template sheets are deleted only after all copies are made, so the saved
                // workbook keeps only the generated sheets and the gap sheet.
                if (tmp != null) ep.Workbook.Worksheets.Delete(tmp);
                if (tmpraw != null) ep.Workbook.Worksheets.Delete(tmpraw);
                ep.Save();
            }
            // The link is built from the employee id and the file's name, not from
            // `templateExcelFile`'s full path.
            hplexcel.NavigateUrl = string.Format("~/Uploads/{0}/{1}", userInfo.EmployeeId, templateExcelFile.Name);
            hplexcel.Text = "Download";
            hplexcel.Visible = true;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Export success!.";
        }
    }
}
