/*
 * Shows and exports monthly prices grouped by brand, and imports a price sheet from an uploaded
 * Excel workbook. On first load, Page_Load fills the term, month and product selectors and calls
 * bind. bind queries ReportPriceBL.customer_getPrice_Brand and splits the result by brand into one
 * DevExpress grid per tab, building the columns with addColumns. Later client callbacks reach
 * aspCallbackPanel_Callback, which runs bind again or calls export to fill an EPPlus template with
 * one sheet per brand. An upload goes through UploadControl_FileUploadComplete into PriceBrands,
 * which checks the rows, saves products it does not find, and replaces that month's PriceByBrand
 * rows inside one SQL transaction.
 */
namespace WebApplication.Pages
{
    using DevExpress.Web;
    using LogicTier.Controllers;
    using LogicTier.Models;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using System.Web.UI.WebControls;

    public partial class PriceByBrand : Code.Permission
    {
        #region Events

        /// <summary>
        /// Sets up the selectors and shows the first grid, but only on the initial GET. Later
        /// requests come in as callbacks and keep whatever the client chose.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // On postbacks this block is skipped, so the default month, term and product are
            // picked only once. Running it again would overwrite the user's current choice.
            if (!IsPostBack)
            {
                string strUserName = userInfo.UserName;
                hdfKey.Set("userName", strUserName);
                hdfKey.Set("gfk", "");

                // The hidden field now holds an empty gfk. bind and export turn that empty string
                // into null before calling the report query, so no gfk filter applies at first.
                odsTerm.DataBind();
                cbTerm.DataBind();
                // The term combo defaults to the IdSelected value of the first term the data
                // source returns. If the source returns no terms, the combo is left unset.
                var lstData = odsTerm.Select().Cast<TermInfo>().ToList();
                if (lstData != null && lstData.Count > 0)
                {
                    cbTerm.Value = lstData[0].IdSelected;
                }
                // Picks the default month by the day of the month. From day 16 on, the entry
                // matching the current month is selected. Before day 16, the entry just before it
                // in the list is selected. For example, on day 10 with the current month at index
                // 5, index 4 is chosen. If the current month sits at index 0 before day 16, the
                // index becomes -1, nothing is selected, and bind then shows the month alert.
                var lstMonth = odsMonth.Select().Cast<TermInfo>().ToList();
                if (lstMonth != null && lstMonth.Count > 0)
                {
                    for (int i = 0; i < lstMonth.Count; i++)
                    {
                        if (lstMonth[i].Month == DateTime.Now.Month)
                        {
                            if (DateTime.Now.Day >= 16)
                            {
                                cbMonth.SelectedIndex = i;
                            }
                            else
                            {
                                cbMonth.SelectedIndex = i - 1;
                            }
                        }
                    }
                }
                // Preselects every product radio item whose text is exactly REF, matched
                // case-sensitively. If no such item exists, nothing is selected and bind reports
                // the missing product.
                odsProduct.DataBind();
                rdProduct.DataBind();
                for (int i = 0; i < rdProduct.Items.Count; i++)
                {
                    if (rdProduct.Items[i].Text == "REF")
                    {
                        rdProduct.Items[i].Selected = true;
                    }
                }
                // bind needs the month and product selections made above. If it ran earlier, it
                // would only set an alert and return.
                bind();
                // For one hard-coded user name, the link and the button are hidden. This is only a
                // visibility change on this page.
                if (userInfo.UserName == "Hitachi")
                {
                    linktemp.Visible = false;
                    btnopen.Visible = false;
                }
            }
        }

        /// <summary>
        /// Fills each brand tab's grid with the selected month's prices. If the month or product
        /// selection is missing, it puts a message in the callback panel's cpAlert property and
        /// stops without touching the grids.
        /// </summary>
        private void bind()
        {
            if (cbMonth.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }
            if (rdProduct.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Product!.";
                return;
            }
            int month = 0;
            int year = 0;
            // The month and year come from reading the month data source again and taking the item
            // at the combo's index. This works only if the source returns items in the same order
            // as when the combo was bound.
            int indexmonth = cbMonth.SelectedIndex;
            if (indexmonth > -1)
            {
                var lstMonth = odsMonth.Select().Cast<TermInfo>().ToList();
                if (lstMonth != null && lstMonth.Count > 0)
                {
                    month = lstMonth[indexmonth].Month.Value;
                    year = lstMonth[indexmonth].Year.Value;
                }
            }
            // An empty gfk in the hidden field is passed as null, so the query runs without that
            // filter.
            string GFK = Convert.ToString(hdfKey.Get("gfk"));
            var dtdata = new ReportPriceBL().customer_getPrice_Brand(userInfo.UserName, year, month, GFK != "" ? GFK : null);
            if (dtdata != null)
            {
                DataView dv = new DataView(dtdata);
                // Brands are processed from a fixed list. A brand is shown only if a tab's Text
                // exactly equals its name and that tab holds a grid with ID "gr" plus the brand
                // name. A brand that appears in the data but not in this list is never shown.
                string[] arrStr = "Hitachi,LG,Toshiba,Panasonic,Samsung,Aqua,Electrolux,Sharp,Mitsubishi,Beko".Split(',');
                for (int i = 0; i < arrStr.Length; i++)
                {
                    // The filter uses the brand name inside single quotes. ToTable copies the
                    // matching rows, so each grid gets its own table.
                    dv.RowFilter = "Brand='" + Convert.ToString(arrStr[i]) + "'";
                    DataTable dt = dv.ToTable();
                    for (int k = 0; k < pageControl.TabPages.Count; k++)
                    {
                        if (pageControl.TabPages[k].Text == Convert.ToString(arrStr[i]))
                        {
                            // If a tab with the matching text has no grid with that ID, gr is null
                            // and the next call throws.
                            ASPxGridView gr = pageControl.TabPages[k].FindControl("gr" + Convert.ToString(arrStr[i])) as ASPxGridView;
                            // Columns are cleared before every bind, so columns from a previous
                            // month do not stack up. addColumns runs after DataBind and rebuilds
                            // the columns from the filtered table's schema. When there are no
                            // rows, the grid is bound to null and shows no columns.
                            if (dt.Rows.Count > 0)
                            {
                                gr.Columns.Clear();
                                gr.DataSource = dt;
                                gr.DataBind();
                                addColumns(gr, dt, arrStr[i]);
                            }
                            else
                            {
                                gr.Columns.Clear();
                                gr.DataSource = null;
                                gr.DataBind();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the selected month's prices into a copy of the Excel template and shows a
        /// download link for it. It uses the same month and gfk rules as bind. When the query
        /// returns no rows, nothing is written and no alert is set.
        /// </summary>
        private void export()
        {
            if (cbMonth.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }
            if (rdProduct.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Product!.";
                return;
            }
            int month = 0;
            int year = 0;
            int indexmonth = cbMonth.SelectedIndex;
            if (indexmonth > -1)
            {
                var lstMonth = odsMonth.Select().Cast<TermInfo>().ToList();
                if (lstMonth != null && lstMonth.Count > 0)
                {
                    month = lstMonth[indexmonth].Month.Value;
                    year = lstMonth[indexmonth].Year.Value;
                }
            }
            // The report date string from GetReportDate is written into cell L2 of every brand
            // sheet that gets filled.
            var strdate = new ReportPriceBL().GetReportDate(month, year);
            string GFK = Convert.ToString(hdfKey.Get("gfk"));
            var dtdata = new ReportPriceBL().customer_getPrice_Brand(userInfo.UserName, year, month, GFK != "" ? GFK : null);
            if (dtdata != null && dtdata.Rows.Count > 0)
            {
                // The template file comes from GetFileExcel, and EPPlus writes the data back into
                // that same file.
                var file = GetFileExcel("template_price_by_brand.xlsx");
                using (var excel = new OfficeOpenXml.ExcelPackage(@file))
                {
                    DataView dv = new DataView(dtdata);
                    string[] arrStr = "Hitachi,LG,Toshiba,Panasonic,Samsung,Aqua,Electrolux,Sharp,Mitsubishi".Split(',');
                    for (int i = 0; i < arrStr.Length; i++)
                    {
                        dv.RowFilter = "Brand='" + Convert.ToString(arrStr[i]) + "'";
                        DataTable dt = dv.ToTable();
                        // Each brand's worksheet is looked up by its upper-cased name. A brand
                        // with no sheet of that name is skipped.
                        var ws = excel.Workbook.Worksheets[Convert.ToString(arrStr[i]).ToUpper()];
                        if (ws != null)
                        {
                            // Removing the first column means the remaining columns line up with
                            // the template starting at column B.
                            dt.Columns.RemoveAt(0);
                            // Inserts enough rows under row 6 to hold the data, copying the style
                            // of row 6. For example, with 5 rows, 4 rows are inserted at row 7,
                            // and the load at B6 fills rows 6 to 10. With 0 or 1 row, nothing is
                            // inserted.
                            ws.InsertRow(7, Math.Max(dt.Rows.Count - 1, 0), 6);
                            ws.Cells["B6"].LoadFromDataTable(dt, false);
                            ws.Cells["L2"].Value = strdate;
                        }

                    }
                    // The save writes every filled sheet back into the template file before the
                    // link to it is built.
                    excel.Save();
                    excel.Dispose();
                }
                // The URL is built from the employee id folder and the saved file's name. The
                // client reads cpAlert to show the success message.
                hplexcel.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, file.Name);
                hplexcel.Text = "Download";
                hplexcel.Visible = true;
                aspCallbackPanel.JSProperties["cpAlert"] = "Export Success";
            }
        }
        /// <summary>
        /// Handles every callback of the panel. The parameter is split on '|', and only the first
        /// token is used. "Filter" rebinds the grids, "Export" builds the workbook, and any other
        /// value does nothing.
        /// </summary>
        protected void aspCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // Clearing cpAlert first stops a message from an earlier callback from showing again
            // when this one sets none.
            aspCallbackPanel.JSProperties["cpAlert"] = "";
            var arrPara = e.Parameter.Split('|');
            if (arrPara[0] == "Filter")
            {
                bind();
            }
            else if (arrPara[0] == "Export")
            {
                export();
            }
        }
        #endregion

        #region Function and Process
        /// <summary>
        /// Adds one centered text column to gr for each data column of dt, using the column names
        /// as field names. Column 0 is always skipped.
        /// </summary>
        public static void addColumns(ASPxGridView gr, DataTable dt, string brand)
        {
            try
            {
                gr.Settings.ShowFooter = true;
                // Column widths are taken from this array by column position i. The table must
                // therefore have fewer than 19 columns, or the lookup goes out of range.
                int[] witdh = { 100, 100, 100, 100, 130, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 };
                // For one brand name every column after the first is shown. For all other brands
                // the last column is also left out. For example, a 12-column table gives columns 1
                // to 11 for that brand and columns 1 to 10 for the others.
                int lenght = brand == "Hitachi" ? dt.Columns.Count : dt.Columns.Count - 1;
                for (int i = 1; i < lenght; i++)
                {
                    GridViewDataTextColumn ck = new GridViewDataTextColumn();
                    ck.Width = witdh[i];
                    // Some numeric or short column names get fixed captions. Any other name is
                    // used unchanged as its own caption.
                    if (dt.Columns[i].ColumnName == "10")
                        ck.Caption = "Pico";
                    else if (dt.Columns[i].ColumnName == "6")
                        ck.Caption = "HC";
                    else if (dt.Columns[i].ColumnName == "7")
                        ck.Caption = "Media Mart";
                    else if (dt.Columns[i].ColumnName == "8")
                        ck.Caption = "Nguyen Kim";
                    else if (dt.Columns[i].ColumnName == "5")
                        ck.Caption = "Cho Lon";
                    else if (dt.Columns[i].ColumnName == "152")
                        ck.Caption = "AEON";
                    else if (dt.Columns[i].ColumnName == "12")
                        ck.Caption = "Thien Hoa";
                    else if (dt.Columns[i].ColumnName == "Max")
                        ck.Caption = "Max Price";
                    else if (dt.Columns[i].ColumnName == "Min")
                        ck.Caption = "Min Price";
                    else if (dt.Columns[i].ColumnName == "RefePrice")
                        ck.Caption = "Reference Price";
                    else if (dt.Columns[i].ColumnName == "Price")
                        ck.Caption = "Listed Price";
                    else
                        ck.Caption = dt.Columns[i].ColumnName;
                    // The first four visible columns, positions 1 to 4, stay pinned to the left
                    // while the grid scrolls sideways.
                    if (i <= 4)
                        ck.FixedStyle = GridViewColumnFixedStyle.Left;
                    ck.SettingsHeaderFilter.Mode = GridHeaderFilterMode.CheckedList;
                    ck.FieldName = dt.Columns[i].ColumnName;
                    ck.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                    ck.HeaderStyle.VerticalAlign = VerticalAlign.Middle;
                    ck.CellStyle.VerticalAlign = VerticalAlign.Middle;
                    ck.CellStyle.HorizontalAlign = HorizontalAlign.Center;
                    ck.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.False;
                    // The custom format "#,##" groups thousands. For .NET numbers it renders a
                    // zero as an empty cell.
                    ck.PropertiesEdit.DisplayFormatString = "{0:#,##}";
                    ck.PropertiesEdit.EncodeHtml = false;
                    ck.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.False;
                    ck.Settings.AllowFilterBySearchPanel = DevExpress.Utils.DefaultBoolean.False;
                    ck.VisibleIndex = i;
                    gr.Columns.Add(ck);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns to the client, through CallbackData, the message from PriceBrands, or a prompt
        /// to choose a file when the upload is invalid or missing. Any exception thrown along the
        /// way is turned into its Message text instead of failing the callback.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            try
            {
                // An invalid upload gets the same prompt as a missing file.
                if (e.IsValid)
                {
                    if (e.UploadedFile != null)
                    {
                        e.CallbackData = PriceBrands(e.UploadedFile);
                    }
                    else
                    {
                        e.CallbackData = "Chọn file Import";
                    }
                }
                else
                {
                    e.CallbackData = "Chọn file Import";
                }
            }
            catch (Exception ex)
            {
                e.CallbackData = ex.Message;
            }

        }
        /// <summary>
        /// Imports one workbook. It reads the report date from B1 of the "Import" sheet, product
        /// details from columns 2 to 7 starting at row 5, and one price per dealer from column 8
        /// onward. Dealer ids come from row 3 of each price column. It returns a single message
        /// string. The first invalid row stops the whole import before anything is written to
        /// PriceByBrand.
        /// </summary>
        private string PriceBrands(DevExpress.Web.UploadedFile file)
        {
            try
            {
                // DeleteFileAndFolder runs on the Uploads root before the new file is saved. Any
                // exception it throws is rethrown here.
                DeleteFileAndFolder(Path.Combine(MapPath("~/Uploads/")));
            }
            catch
            {
                throw;
            }
            // Uploads are stored in a subfolder named from the current two-digit month followed by
            // the two-digit year. The folder is created if it does not exist.
            string path = Path.Combine(MapPath("~/Uploads/"), DateTime.Now.ToString("MMyy"));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            if (file.FileContent.Length > 0)
            {
                // When renamefile returns an empty name, nothing is saved and the method reports
                // that no data was stored.
                var filename = renamefile(file.FileName);
                if (filename != "")
                {
                    string fileLocation = Path.Combine(path, filename);
                    file.SaveAs(fileLocation, true);
                    var fi = new FileInfo(fileLocation);
                    using (OfficeOpenXml.ExcelPackage excel = new OfficeOpenXml.ExcelPackage(fi))
                    {
                        OfficeOpenXml.ExcelPackage pck = new OfficeOpenXml.ExcelPackage(fi);
                        OfficeOpenXml.ExcelWorkbook workBook = excel.Workbook;
                        // The sheet must be named "Import". If the sheet exists but is empty, its
                        // Dimension is null and the method reports that no data was stored.
                        var ws = workBook.Worksheets["Import"];
                        if (ws.Dimension != null)
                        {
                            string strdate = "";
                            // The report date in B1 is required. It is reformatted with
                            // m_Dateformat, and that text is stored in every price row. Later it
                            // is parsed again to get the month that gets replaced.
                            var datecell = ws.Cells["B1"].Value;
                            if (string.IsNullOrEmpty(Convert.ToString(datecell)))
                            {
                                return "Nhập ngày báo cáo Cột B1";
                            }
                            strdate = Convert.ToDateTime(datecell).ToString(m_Dateformat);
                            DataTable tbl = dtprice();
                            // Both product lists are fetched once, before the row loop.
                            List<ProductByBrand> lstprobyBrand = new ProductByBrandBL().GetDynamic();
                            List<ProductByBrand> lstprobyBrand1 = new ProductByBrandBL().GetDynamic();
                            // The last row and last column come from the used range. Every row
                            // from 5 to the last row is read, so a blank row inside that range
                            // stops the import with the message about the missing model.
                            int totalRows = ws.Dimension.End.Row;
                            int totalCols = ws.Dimension.End.Column;
                            bool check = false;
                            try
                            {
                                // The same model name in two rows of one sheet is saved again by
                                // the second row. The list was fetched before the loop, so a
                                // product saved by an earlier row is not found when a later row is
                                // checked.
                                for (int rowNumber = 5; rowNumber <= totalRows; rowNumber++)
                                {
                                    int prouctid = 0;
                                    // Existing products are matched only by model in column 6,
                                    // with spaces trimmed and case ignored. The first match wins.
                                    var pro1 = lstprobyBrand1.Where(r => Convert.ToString(ws.Cells[rowNumber, 6].Value).Trim().ToLower() == r.Model.Trim().ToLower()).FirstOrDefault();
                                    if (pro1 == null)
                                    {
                                        // When the model is not known, a new product is built from
                                        // columns 2 to 7. Each of these cells must be non-empty,
                                        // and the brand must map to a known id. The first failing
                                        // cell returns a message with its row and column.
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 6].Value)))
                                        {
                                            var pro2 = lstprobyBrand.Where(r => (ws.Cells[rowNumber, 3].Value).ToString().Trim().ToLower() == r.Product.Trim().ToLower() && (ws.Cells[rowNumber, 5].Value).ToString().Trim().ToLower() == r.Range.Trim().ToLower()).FirstOrDefault();
                                            ProductByBrand present = new ProductByBrand();

                                            // brandid returns 0 for any name outside its list, and
                                            // 0 here means the brand is rejected.
                                            int reg = brandid(Convert.ToString(ws.Cells[rowNumber, 2].Value));
                                            if (reg == 0)
                                                return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + " cột 2. Brand không tồn tại";
                                            present.BrandId = reg;
                                            present.BrandName = Convert.ToString(ws.Cells[rowNumber, 2].Value);
                                            var col3 = (ws.Cells[rowNumber, 3].Value);
                                            if (col3 == null)
                                                return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + " cột 3. Product không bỏ trống";
                                            present.Product = Convert.ToString(col3);
                                            var col4 = (ws.Cells[rowNumber, 4].Value);
                                            if (col4 == null)
                                                return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + " cột 4. Cat không bỏ trống";
                                            present.Cat = col4.ToString();

                                            var col5 = (ws.Cells[rowNumber, 5].Value);
                                            if (col5 == null)
                                                return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + " cột 5. Range không bỏ trống";
                                            present.Range = col5.ToString();

                                            var col6 = (ws.Cells[rowNumber, 6].Value);
                                            if (col6 == null)
                                                return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + " cột 6. Model không bỏ trống";
                                            present.Model = col6.ToString();
                                            var col7 = (ws.Cells[rowNumber, 7].Value);
                                            if (col7 == null)
                                                return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + " cột 7. Cap không bỏ trống";
                                            present.Cap = col7.ToString();

                                            // Save must return a positive id. That id becomes the
                                            // ProductId of every price row taken from this sheet
                                            // row.
                                            var idrows = new ProductByBrandBL().Save(present);

                                            if (idrows > 0)
                                            {
                                                prouctid = Convert.ToInt32(idrows);
                                            }
                                            else
                                            {
                                                return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + ". Giá trị không hợp lệ";
                                            }
                                        }
                                    }
                                    // A row with an empty model in column 6 stops the whole import
                                    // with a message instead of being skipped.
                                    if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 6].Value)))
                                    {
                                        try
                                        {
                                            if (pro1 != null)
                                            {
                                                prouctid = Convert.ToInt32(pro1.Id);
                                            }
                                            // Each price column from 8 to the last column makes
                                            // one price row, as long as the cell is not empty.
                                            // Empty price cells are skipped without an error.
                                            for (int colNumber = 8; colNumber <= totalCols; colNumber++)
                                            {
                                                DataRow drow = tbl.NewRow();
                                                // prouctid stays 0 only if neither a match nor a
                                                // save set it. In that case a generic error is
                                                // returned.
                                                if (prouctid == 0)
                                                {
                                                    return "Có lỗi trong quá trình thực hiện";
                                                }
                                                drow["ProductId"] = prouctid;

                                                // The brand is checked again for every price column,
                                                // so an unknown brand in an existing product's row
                                                // is rejected here.
                                                int reg = brandid(Convert.ToString(ws.Cells[rowNumber, 2].Value));
                                                if (reg == 0)
                                                    return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + " cột 2. Brand không tồn tại";

                                                drow["BrandId"] = reg;
                                                check = true;
                                                // The price is read into vallue. Only a non-null
                                                // value produces a row.
                                                var vallue = ((ws.Cells[rowNumber, colNumber].Value));
                                                check = false;
                                                if (vallue != null)
                                                {
                                                    // Convert.ToInt32 rounds numbers that have a
                                                    // fraction. The result is stored as a string because
                                                    // every column of the table is a string.
                                                    drow["Price"] = Convert.ToInt32(vallue).ToString();
                                                    // Row 3 of each price column must hold the dealer's
                                                    // account id. The id is copied as it stands into
                                                    // AccountId.
                                                    var acc = ((ws.Cells[3, colNumber].Value));
                                                    if (acc == null)
                                                        return "Vui lòng kiểm tra dòng " + (3).ToString() + " cột " + colNumber.ToString() + ". Dealer không tồn tại";
                                                    drow["AccountId"] = acc;
                                                    
                                                    var model = ((ws.Cells[rowNumber, 6].Value));
                                                    if (model == null)
                                                        return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + " cột " + colNumber.ToString() + ". Model không được bỏ trống";
                                                    drow["Model"] = model;
                                                    drow["ReportDate"] = strdate;
                                                    tbl.Rows.Add(drow);
                                                }
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            return check == true ? "Vui long kiểm tra định dạng dữ liệu dòng " + (rowNumber).ToString() : ex.ToString();
                                        }
                                    }
                                    else
                                    {
                                        return "Vui lòng kiểm tra dòng " + (rowNumber).ToString() + " cột 6. Model không được bỏ trống";
                                    }
                                }
                            }
                            catch (Exception ex)
                            {

                                throw ex;
                            }

                            // If no sheet row produced a price row, nothing is written to the
                            // database. The month's old rows stay in place.
                            if (tbl != null && tbl.Rows.Count > 0)
                            {
                                // The connection string is read from configuration under a fixed
                                // name.
                                string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                                // The month and year to replace come from parsing the stored date
                                // string again. This depends on m_Dateformat being parseable by
                                // Convert.ToDateTime under the current culture.
                                int thang = Convert.ToDateTime(strdate).Month;
                                int nam= Convert.ToDateTime(strdate).Year;
                                // The delete and the bulk copy share one transaction, so the
                                // month's rows are replaced all at once. If anything throws before
                                // Commit, disposing the transaction rolls it back and the old rows
                                // stay.
                                using (var con = LogicTier.Helper.SqlHelper.Open(connectionString))
                                using (var tran = con.BeginTransaction())
                                using (SqlBulkCopy sqlBulk = new SqlBulkCopy(con, SqlBulkCopyOptions.FireTriggers, tran))
                                {
                                    // This runs before the bulk insert, so the new rows are not
                                    // deleted along with that month's existing rows.
                                    new ProductByBrandBL().DeletePriceByBrand(thang, nam, tran);
                                    sqlBulk.BatchSize = tbl.Rows.Count;
                                    sqlBulk.DestinationTableName = "PriceByBrand";
                                    sqlBulk.BulkCopyTimeout = 600;
                                    // Columns are mapped by name. The PriceByBrand table therefore
                                    // needs a column with each name from dtprice.
                                    foreach (DataColumn column in tbl.Columns)
                                    {
                                        sqlBulk.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                                    }
                                    // FireTriggers in the options means any insert triggers on
                                    // PriceByBrand run for the bulk rows. BatchSize equals the row
                                    // count, so all rows go in one batch. The timeout is 600
                                    // seconds.
                                    sqlBulk.WriteToServer(tbl);
                                    sqlBulk.Close();
                                    tran.Commit();
                                }
                                tbl.Dispose();
                                return "Lưu thành công";
                            }
                            // No price cell in the sheet held a value, so nothing was written.
                            return "KHÔNG có dữ liệu nào được lưu";
                        }
                        return "KHÔNG có dữ liệu nào được lưu";
                    }
                }
                else
                {
                    return "KHÔNG có dữ liệu nào được lưu";
                }
            }
            else
            {
                return "KHÔNG có dữ liệu nào được lưu";
            }
        }
        /// <summary>
        /// Builds the in-memory shape of a PriceByBrand batch. All six columns are strings, and
        /// SqlBulkCopy converts them to the destination column types on write.
        /// </summary>
        private DataTable dtprice()
        {
            return new DataTable()
            {
                Columns = { { "ReportDate", typeof(String) },
                                    { "BrandId", typeof(String) },
                                    { "AccountId", typeof(String) },
                                    { "Model", typeof(String) },
                                    { "Price", typeof(String) },
                                    { "ProductId", typeof(String) }}
            };
        }
        /// <summary>
        /// Maps one of ten brand names to an id from 1 to 10. The match is an exact, case-sensitive
        /// string comparison, so extra spaces or different capitals give 0.
        /// </summary>
        private int brandid(string brandname)
        {
            int bradid = 0;
            switch (brandname)
            {
                case "Hitachi":
                    bradid = 1;
                    break;
                case "LG":
                    bradid = 2;
                    break;
                case "Toshiba":
                    bradid = 3;
                    break;
                case "Panasonic":
                    bradid = 4;
                    break;
                case "Samsung":
                    bradid = 5;
                    break;
                case "Aqua":
                    bradid = 6;
                    break;
                case "Electrolux":
                    bradid = 7;
                    break;
                case "Sharp":
                    bradid = 8;
                    break;
                case "Mitsubishi":
                    bradid = 9;
                    break;
                case "Beko":
                    bradid = 10;
                    break;
                // 0 means the brand is unknown, and PriceBrands rejects the row when it sees 0.
                default:
                    bradid = 0;
                    break;
            }
            return bradid;
        }
        #endregion
    }
}
