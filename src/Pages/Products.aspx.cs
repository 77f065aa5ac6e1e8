/*
 * Code-behind for a product list page that filters, edits, exports and imports products. The
 * filter panel's callback stores a session flag, and every later grid load re-reads the filter
 * controls into the list data source's select parameters, so paging and sorting keep the filter.
 * Grid inserts, updates and deletes read the edit-form template controls, call ProductsBL directly
 * and then cancel the grid's own data operation. Cascading combo callbacks narrow each list by the
 * value picked in the previous one. An uploaded Excel sheet is parsed into a DataTable and
 * bulk-copied into ListedPrice inside one transaction, after that month's existing prices are
 * deleted.
 */
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using DevExpress.Export;
using DevExpress.Web;
using DevExpress.XtraPrinting;
using ExportToolbar;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class Products : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Clears the client-side alert property on the first request only; postbacks and
                // callbacks keep whatever value the client holds.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                PermissionRole(gvProduct);
            }
        }

        public void Permission()
        {
            // ToLower makes the match case-insensitive, so "Admin" and "PM" also show btnopen and
            // link1; every other position hides both.
            switch (userInfo.Position.ToLower())
            {
                case "admin":
                case "pm":
                    btnopen.Visible = true;
                    link1.Visible = true;
                    break;
                default:
                    btnopen.Visible = false;
                    link1.Visible = false;
                    break;
            }
        }
        
        /// <summary>
        /// Maps each filter control to a select parameter of odsProductList and rebinds the grid.
        /// An empty combo or blank model box becomes null, so that parameter's DefaultValue is
        /// null.
        /// </summary>
        private void filtering()
        {
            string product = null;
            string range = null;
            string model = null;
            string capacity = null;
            string type = null;

            if (cbProduct.Value != null)
            { 
                product = cbProduct.Value.ToString();
            }

            if (cbRange.Value != null)
            { 
                range = cbRange.Value.ToString();
            }

            if (!string.IsNullOrEmpty(txModel.Text))
            { 
                model = txModel.Text;
            }

            if (cbCapacity.Value != null)
            {
                capacity = cbCapacity.Value.ToString();
            }
            
            if (cbType.Value != null)
            {
                type = cbType.Value.ToString();
            }
            // The status parameter receives bool.ToString(), so it is always "True" or "False" and
            // never null.
            var chk = chkfilter.Checked;
          
            odsProductList.SelectParameters["product"].DefaultValue = product;
            odsProductList.SelectParameters["range"].DefaultValue = range;
            odsProductList.SelectParameters["model"].DefaultValue = model;
            odsProductList.SelectParameters["capacity"].DefaultValue = capacity;
            odsProductList.SelectParameters["type"].DefaultValue = type;
            odsProductList.SelectParameters["status"].DefaultValue = chk.ToString();
            
            // The data source must be rebound before the grid so that the grid pulls rows with the
            // new parameters.
            odsProductList.DataBind();
            gvProduct.DataBind();
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter == "filter")
            {
                // Once set, this flag makes gvProduct_Load reapply the filter on every later grid
                // load in the session; nothing in this class clears it.
                Session["needBind"] = true;
                filtering();
                // Resets to the first page so that a narrower result set is not shown at a page
                // index past its end.
                gvProduct.PageIndex = 0;
            }
        }

        /// <summary>
        /// Runs on each load of the grid, including its own callbacks for paging or sorting, which
        /// do not pass through the panel callback.
        /// </summary>
        protected void gvProduct_Load(object sender, EventArgs e)
        {            
            gvProduct.JSProperties["cpempAlert"] = "";
            // The flag is a boxed bool, so the null check must come before the cast.
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                filtering();
            }
        }
        /// <summary>
        /// Each export writes the file straight to the response. The file name is the prefix, a
        /// space and the current millisecond (0 to 999), so a request at millisecond 437 yields
        /// "Product_ 437".
        /// </summary>
        protected void ToolbarExport1_ItemClick(object source, ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {
                case DemoExportFormat.Pdf:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Product_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WritePdfToResponse();
                    Controls.Remove(gvProduct);
                    break;
                case DemoExportFormat.Xls:
                    // The WYSIWYG export type lays the file out as the grid looks rather than as
                    // raw data rows; the Xlsx and Csv branches set the same option.
                    XlsExportOptionsEx optionEx = new XlsExportOptionsEx();
                    optionEx.ExportType = ExportType.WYSIWYG;
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Product_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsToResponse(optionEx);
                    Controls.Remove(gvProduct);
                    break;
                case DemoExportFormat.Xlsx:
                    XlsxExportOptionsEx opEx = new XlsxExportOptionsEx();
                    opEx.ExportType = ExportType.WYSIWYG;
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Product_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsxToResponse(opEx);
                    Controls.Remove(gvProduct);
                    break;
                case DemoExportFormat.Rtf:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Product_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteRtfToResponse();
                    Controls.Remove(gvProduct);
                    break;
                case DemoExportFormat.Csv:
                    CsvExportOptionsEx optionsEx = new CsvExportOptionsEx();
                    optionsEx.ExportType = ExportType.WYSIWYG;
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Product_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteCsvToResponse(optionsEx);
                    Controls.Remove(gvProduct);
                    break;
            }

        }
        /// <summary>
        /// Checks the trimmed model with Verifymodel before anything is saved. When the check
        /// passes, the product is built from the edit-form template controls and inserted through
        /// ProductsBL; when it fails, an exception carrying a message is thrown and no insert
        /// happens.
        /// </summary>
        protected void gvProduct_RowInserting(object sender, DevExpress.Web.Data.ASPxDataInsertingEventArgs e)
        {
            var gv = (ASPxGridView) sender;
            var check = true;
            int? productid = null;
            //Controls
            ASPxTextBox txtmodel = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Model"], "txtModel") as ASPxTextBox;

            var checkmodel = new ProductsBL().Verifymodel(txtmodel.Text.Trim());

            if (!checkmodel)
            {
                check = false;

            }
            else 
            { 
                ASPxComboBox cbProduct = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Product"], "cbProductedit") as ASPxComboBox;
                ASPxComboBox cbRange = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Range"], "cbRangeedit") as ASPxComboBox;
                ASPxComboBox cbCapacity = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Capacity"], "cboCapacityedit") as ASPxComboBox;
                ASPxComboBox cbType = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Type"], "cbtypeedit") as ASPxComboBox;
                ASPxMemo txtDescription = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Description"], "txtDescription") as ASPxMemo;
                ASPxCheckBox chkDeleted = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Deleted"], "chkDeleted") as ASPxCheckBox;
                ASPxCheckBox chkIsNew = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["IsNew"], "chkIsNew") as ASPxCheckBox;
                ASPxTextBox txtRangeSellout = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["RangeSellout"], "txtRangeSellout") as ASPxTextBox;
                ASPxTextBox txtRangeDisplay = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["RangeDisplay"], "txtRangeDisplay") as ASPxTextBox;
                ASPxTextBox txtGroupRange = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["GroupRange"], "txtGroupRange") as ASPxTextBox;

                string description = txtDescription.Text;

                // ProductId stays null because a new row has no key yet.
                var model = new LogicTier.Models.Products()
                {
                    ProductId = productid,
                    Product = ToString(cbProduct.Value),
                    Model = txtmodel.Text.Trim(),
                    Capacity = ToString(cbCapacity.Value),
                    Range = ToString(cbRange.Value),
                    Type = ToString(cbType.Value),
                    Description = description,
                    Deleted = chkDeleted.Checked,
                    IsNew = chkIsNew.Checked,
                    RangeSellout = txtRangeSellout.Text.Trim(),
                    RangeDisplay = txtRangeDisplay.Text.Trim(),
                    GroupRange = txtGroupRange.Text.Trim()
                };

                new ProductsBL().Insert(model);
            }

            // e.Cancel stops the grid from running its own insert on top of the one already done
            // through ProductsBL, and CancelEdit closes the edit form.
            if (check == true)
            {
                e.Cancel = true;
                gv.CancelEdit();
                return;
            }
            else
            {
                throw new Exception("Model đã có, bạn hãy nhập lại.");
            }
        }

        /// <summary>
        /// Builds a product from the edit-form controls with the key taken from e.Keys and writes
        /// it through ProductsBL.Update.
        /// </summary>
        protected void gvProduct_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
        {
            var gv = (ASPxGridView)sender;
            try
            {
                // ProductId must be set as the grid's key field for e.Keys["ProductId"] to return
                // a value.
                var productid = ToInt(e.Keys["ProductId"]);
                ASPxComboBox cbProduct = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Product"], "cbProductedit") as ASPxComboBox;
                ASPxComboBox cbRange = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Range"], "cbRangeedit") as ASPxComboBox;

                ASPxComboBox cbCapacity = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Capacity"], "cboCapacityedit") as ASPxComboBox;
                ASPxComboBox cbType = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Type"], "cbtypeedit") as ASPxComboBox;
                ASPxMemo txtDescription = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Description"], "txtDescription") as ASPxMemo;

                ASPxTextBox txtmodel = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Model"], "txtModel") as ASPxTextBox;
                ASPxCheckBox chkDeleted = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["Deleted"], "chkDeleted") as ASPxCheckBox;
                ASPxCheckBox chkIsNew = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["IsNew"], "chkIsNew") as ASPxCheckBox;
                ASPxTextBox txtRangeSellout = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["RangeSellout"], "txtRangeSellout") as ASPxTextBox;
                ASPxTextBox txtRangeDisplay = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["RangeDisplay"], "txtRangeDisplay") as ASPxTextBox;
                ASPxTextBox txtGroupRange = gv.FindEditRowCellTemplateControl((GridViewDataColumn)gv.Columns["GroupRange"], "txtGroupRange") as ASPxTextBox;


                string description = txtDescription.Text;

                var model = new LogicTier.Models.Products()
                {
                    ProductId = productid,
                    Product = ToString(cbProduct.Value),
                    Model = txtmodel.Text.Trim(),
                    Capacity = ToString(cbCapacity.Value),
                    Range = ToString(cbRange.Value),
                    Type = ToString(cbType.Value),
                    Description = description,
                    Deleted = chkDeleted.Checked,
                    IsNew = chkIsNew.Checked,
                    RangeSellout = txtRangeSellout.Text.Trim(),
                    RangeDisplay = txtRangeDisplay.Text.Trim(),
                    GroupRange = txtGroupRange.Text.Trim()
                };
                new ProductsBL().Update(model);
            }
            catch { throw; }
            finally
            {
                // The finally block runs whether or not Update throws, so the grid's own update is
                // always cancelled and the form closed. A thrown exception still propagates after
                // this.
                e.Cancel = true;
                gv.CancelEdit();
            }
        }

        protected void gvProduct_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
        {
            var gv = (ASPxGridView)sender;
            try
            {
                // Takes the first key value; Convert.ToInt32 below turns it into the id passed to
                // ProductsBL.Delete.
                var key = e.Keys[0];
                if (key == null)
                {
                    e.Cancel = true;
                }
                new ProductsBL().Delete(Convert.ToInt32(key));
            }
            catch
            {
                throw;
            }
            finally
            {
                // As with update, the grid never performs its own delete; the row disappears only
                // through ProductsBL.Delete.
                e.Cancel = true;
                gv.CancelEdit();
            }
        }

        /// <summary>
        /// Filter combos cascade Product to Range to Capacity to Type. The client sends the value
        /// chosen in the parent combo as e.Parameter, and the data source is asked for the
        /// fieldDisplay values of rows whose fieldName column equals that value.
        /// </summary>
        protected void cbRange_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox comboBox = (ASPxComboBox)sender;
            odsRange.SelectParameters["fieldName"].DefaultValue = "Product";
            odsRange.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsRange.SelectParameters["fieldDisplay"].DefaultValue = "Range";
            comboBox.DataBind();

        }
        /// <summary>
        /// Same as the range callback one level down: the chosen range selects the capacities
        /// listed.
        /// </summary>
        protected void cbCapacity_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox comboBox = (ASPxComboBox)sender;
            odsCapacity.SelectParameters["fieldName"].DefaultValue = "Range";
            odsCapacity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCapacity.SelectParameters["fieldDisplay"].DefaultValue = "Capacity";
            comboBox.DataBind();

        }
        /// <summary>
        /// Last level: the chosen capacity selects the types listed.
        /// </summary>
        protected void cbType_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox comboBox = (ASPxComboBox)sender;
            odsType.SelectParameters["fieldName"].DefaultValue = "Capacity";
            odsType.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsType.SelectParameters["fieldDisplay"].DefaultValue = "Type";
            comboBox.DataBind();

        }

        /// <summary>
        /// Edit-form version of the cascade; only fieldValue is set here, so the remaining select
        /// parameters come from the data source's own setup.
        /// </summary>
        protected void cbRangeedit_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox comboBox = (ASPxComboBox)sender;
            odsrangeedit.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            comboBox.DataBind();

        }
        protected void cboCapacity_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox comboBox = (ASPxComboBox)sender;
            odsCapacityedit.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            comboBox.DataBind();

        }
        protected void cbtype_Callback1(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox comboBox = (ASPxComboBox)sender;
            odstypedit.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            comboBox.DataBind();

        }
        /// <summary>
        /// Model can be typed only while adding a row. Existing rows show it read-only, so the
        /// update handler reads back the stored model.
        /// </summary>
        protected void gvProduct_CellEditorInitialize(object sender, DevExpress.Web.ASPxGridViewEditorEventArgs e)
        {
            if (((ASPxGridView)sender).IsNewRowEditing)
            {
                if (e.Column.FieldName == "Model")
                {
                    e.Editor.ReadOnly = false;
                }
            }
            else
            {
                if (e.Column.FieldName == "Model")
                {
                    e.Editor.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Any message, including an exception's text, goes back to the client through CallbackData
        /// instead of failing the upload callback.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            try
            {
                // When validation fails or no file is present, the same prompt message is
                // returned.
                if (e.IsValid)
                {
                    if (e.UploadedFile != null)
                    {
                        e.CallbackData = ListPrice(e.UploadedFile);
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
            catch(Exception ex)
            {
                e.CallbackData = ex.Message;
            }
        }

        /// <summary>
        /// Imports list prices from the "ListPrice" sheet and returns a status message. Every early
        /// return happens before the database is touched, so a bad row leaves the stored prices
        /// unchanged.
        /// </summary>
        private string ListPrice(UploadedFile file)
        {
            //Delete tung UpLoad
            try
            {
                // Clears the upload root before each import, so files from earlier imports are not
                // kept; any failure is rethrown.
                DeleteFileAndFolder(System.IO.Path.Combine(MapPath("~/Uploads/")));
            }
            catch
            {
                throw;
            }

            //THU MUC PATH
            var reportfolder = System.IO.Path.Combine(MapPath("~/Uploads/"), DateTime.Now.ToString("MMyy"));
            // The subfolder name is the month and two-digit year, month first, from the server
            // clock.
            if (!System.IO.Directory.Exists(reportfolder))
                System.IO.Directory.CreateDirectory(reportfolder);

            // An empty upload returns the "no data saved" message.
            if (file.FileContent.Length > 0)
            {
                // An empty name from renamefile also ends with the "no data saved" message.
                string fileName = renamefile(file.FileName);

                if (fileName != "")
                {
                    var pathfile = System.IO.Path.Combine(reportfolder, fileName);
                    // The second argument lets the save overwrite an existing file with the same
                    // name.
                    file.SaveAs(pathfile, true);

                    System.IO.FileInfo existingFile = new System.IO.FileInfo(pathfile);
                    using (OfficeOpenXml.ExcelPackage package = new OfficeOpenXml.ExcelPackage(existingFile))
                    {
                        // BEGIN GET DATA FROM EXCEL AND INSERT TO SQL SERVER
                        OfficeOpenXml.ExcelPackage ExcelPkg = new OfficeOpenXml.ExcelPackage(existingFile);
                        OfficeOpenXml.ExcelWorkbook wbThucHien = package.Workbook;

                        //Worksheet
                        OfficeOpenXml.ExcelWorksheet ws = wbThucHien.Worksheets["ListPrice"];
                        // Dimension is null when the sheet has no used cells.
                        if (ws.Dimension != null)
                        {
                            var monthcap = "";
                            // C1 holds the month and C2 the year; each must be non-empty before
                            // any row is read.
                            if (String.IsNullOrEmpty(Convert.ToString(ws.Cells["C1"].Value)))
                            {
                                return "Nhập tháng Cột C1";
                            }
                            else
                            {
                                // Pads one-digit months for the date string: C1 = 3 gives "03",
                                // while C1 = 12 stays "12".
                                if (Convert.ToInt32(ws.Cells["C1"].Value) < 10)
                                {
                                    monthcap = "0" + Convert.ToString(ws.Cells["C1"].Value);
                                }
                                else
                                {
                                    monthcap = Convert.ToString(ws.Cells["C1"].Value);
                                }
                            }

                            if (String.IsNullOrEmpty(Convert.ToString(ws.Cells["C2"].Value)))
                            {
                                return "Nhập năm cột C2";
                            }

                            //Excute SQL

                            var dt = new System.Data.DataTable();
                            // Column names must match ListedPrice columns, because the bulk copy
                            // below maps them by name. RefePrice is never filled, so it is sent as
                            // DBNull.
                            dt.Columns.Add("ProductId", typeof(System.Int32));
                            dt.Columns.Add("ActiveDate", typeof(System.String));
                            dt.Columns.Add("Price", typeof(System.String));
                            dt.Columns.Add("RefePrice", typeof(System.String));

                            // Loaded once so that each row's model lookup is done in memory.
                            var productList = new ProductsBL().getActive();
                            var Rows = ws.Dimension.End.Row;
                            // Data starts at row 5; rows 1 to 4 hold the month, the year and
                            // headers. The last row is the last used row of the sheet.
                            for (int rowNumber = 5; rowNumber <= Rows; rowNumber++)
                            {
                                // Compares trimmed, lower-cased text from column 2 with each
                                // active product's model and takes the first match's id. With no
                                // match, FirstOrDefault on the nullable id gives null.
                                var productid = productList.Where(p =>
                                ToString(ws.Cells[rowNumber, 2].Value).Trim().ToLower() == p.Model.Trim().ToLower()
                                ).Select(p => p.ProductId).FirstOrDefault();

                                // One unknown model rejects the whole file, and the message names
                                // the row.
                                if (!productid.HasValue)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowNumber + " cột 2. Model không tồn tại";
                                }

                                // Column 3 is the price; an empty cell rejects the file. The value
                                // is stored as-is in a string column.
                                var price = ws.Cells[rowNumber, 3].Value;
                                if (price == null)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowNumber + " cột 3. ListPrice không bỏ trống";
                                }


                                var dr = dt.NewRow();
                                dr["ProductId"] = productid;
                                // Builds "year-month-01" text: C2 = 2020 and C1 = 3 give
                                // "2020-03-01".
                                dr["ActiveDate"] = ws.Cells["C2"].Value + "-" + monthcap + "-01";
                                dr["Price"] = price;
                                dt.Rows.Add(dr);
                            }

                            if (dt != null && dt.Rows.Count > 0)
                            {

                                // The connection string is read from configuration by name each
                                // time an import runs.
                                var sqlConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;

                                // The delete and the bulk insert share this transaction, so the
                                // old prices for that month are replaced together with the new
                                // ones. If anything throws before Commit, disposing the
                                // uncommitted transaction rolls both back.
                                using (var con = LogicTier.Helper.SqlHelper.Open(sqlConnectionString))
                                using (var tran = con.BeginTransaction())
                                {
                                    //Excute delete tung Month,years
                                    new ProductsBL().DeleteListPrice(Convert.ToInt32(ws.Cells["C1"].Value), Convert.ToInt32(ws.Cells["C2"].Value), tran);

                                    // FireTriggers makes insert triggers on ListedPrice run for
                                    // the bulk-copied rows.
                                    using (System.Data.SqlClient.SqlBulkCopy bulkCopy = new System.Data.SqlClient.SqlBulkCopy(con, System.Data.SqlClient.SqlBulkCopyOptions.FireTriggers, tran))
                                    {
                                        // Setting the batch size to the row count sends all rows
                                        // in one batch.
                                        bulkCopy.BatchSize = dt.Rows.Count;
                                        bulkCopy.DestinationTableName = "ListedPrice";

                                        //Set a timeout of 10 mins.
                                        bulkCopy.BulkCopyTimeout = 600;
                                        // Maps each DataTable column to the destination column of
                                        // the same name, so renaming a column here requires the
                                        // same column in the table.
                                        foreach (System.Data.DataColumn col in dt.Columns)
                                        {
                                            bulkCopy.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                                        }
                                        bulkCopy.WriteToServer(dt);
                                        bulkCopy.Close();
                                    }
                                    // Commit comes only after WriteToServer succeeds, so a partial
                                    // write is not kept.
                                    tran.Commit();
                                    dt.Dispose();
                                    return "Lưu thành công";
                                }
                            }
                            else
                                return "KHÔNG có dữ liệu nào được lưu";
                        }
                        else
                            return "KHÔNG có dữ liệu nào được lưu";

                    }
                }
                else
                    return "KHÔNG có dữ liệu nào được lưu";


            }
            else
                return "KHÔNG có dữ liệu nào được lưu";


        }

    

    }
}
