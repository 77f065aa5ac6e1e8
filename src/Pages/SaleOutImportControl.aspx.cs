/*
 * Handles a sales import page: an uploaded Excel workbook becomes staged sale rows, which users
 * review, delete one at a time or confirm in bulk. The upload handler saves the file to a
 * per-month, per-employee folder and reads the worksheet at index 1. Getdata turns it into a
 * DataTable, which is passed to BulkInsert.WriteToServerSaleOut, and the folder is then deleted.
 * Grid binding is gated by Session["needBind"]: the "filter" callback sets it, and every later
 * grid load re-runs filtering. The grid's command cell is shown or hidden by comparing the user's
 * position with a status taken from the row key.
 */
using DevExpress.Export;
using DevExpress.Web;
using DevExpress.XtraPrinting;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebApplication.Code;
using DevExpress.Data;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using DevExpress.SpreadsheetSource.Xlsx.Schema;
using LogicTier;
using LogicTier.Controllers;
using LogicTier.Models;
using Newtonsoft.Json;
namespace WebApplication.Pages
{
    public partial class SaleOutImportControl : Permission
    {
        #region [ Init parameters ] 

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Clears the client-side properties on first render so client script starts with
                // an empty alert and an empty grid message.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                gvSale.JSProperties["cpSale"] = "";
                DateTime now = DateTime.Now;
                DateTime startOfMonth = new DateTime(now.Year, now.Month, 1);
            }
        }

        #endregion

        #region [Filtering]
        private void filtering()
        {          
            #region select parameters Sale
            // The grid's rows are scoped to the logged-in employee; EmployeeId must have a value,
            // because Nullable.Value throws InvalidOperationException when it is null.
            odsSale.SelectParameters["EmployeeId"].DefaultValue = userInfo.EmployeeId.Value.ToString();
            #endregion
            // The data source is bound before the grid so the grid reads rows that already use the
            // new parameter.
            odsSale.DataBind();
            gvSale.DataBind();
        }

        #endregion

        protected void gvSale_Load(object sender, EventArgs e)
        {
            // Resets the message on every grid load, so a delete error shows up in only one
            // response.
            gvSale.JSProperties["cpSale"] = "";
            // The flag stays set for the rest of the session once a "filter" callback has run, so
            // every later load of the grid binds again.
            if (Session["needBind"] != null && (bool)Session["needBind"] == true)
            {
                filtering();
            }
        }

        /// <summary>
        /// Deletes through SaleOutBL directly, not through the grid's data source, and reports
        /// failures to the client through the cpSale property.
        /// </summary>
        protected void gvSale_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
        {
            ASPxGridView grid = (ASPxGridView)sender;
            try
            {
                var key = e.Keys[0];
                if (key == null)
                {
                    e.Cancel = true;
                }

                SaleOutBL bl = new SaleOutBL();
                bl.temSaleoutDelete(Convert.ToInt64(key));
            }
            catch (Exception ex)
            {
                grid.JSProperties["cpSale"] = ex.Message;
            }
            finally
            {
                // Cancelling in finally makes the grid skip its own data-source delete on every
                // path, and CancelEdit leaves edit mode so the grid redraws normally.
                e.Cancel = true;
                grid.CancelEdit();
            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                if (e.Parameter == "filter")
                {
                    Session["needBind"] = true;
                    filtering();
                    // Returns to the first page so a new filter result is not shown on a stale
                    // page index.
                    gvSale.PageIndex = 0;
                }
                else if (e.Parameter == "confirm")
                {
                    // Collects the SaleId of every selected row; the grid's key must allow this
                    // field to be read.
                    List<object> lstselected = gvSale.GetSelectedFieldValues(new string[] { "SaleId" });

                    // Joins the ids into a comma list, e.g. selected ids 12 and 15 give "12,15";
                    // with no selection the string is empty.
                    string ids = string.Join(",", lstselected.Select(l => l.ToString()));
                    // The grid is rebound and the alert is set only when confirmation returns
                    // true; a false result leaves the alert as it was.
                    if (new SaleOutBL().temSaleOutConfirm(ids))
                    {
                        odsSale.DataBind();
                        gvSale.DataBind();
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Confirm data is DONE.";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in either command is shown to the user as the exception text.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        protected async void gvSale_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            
        }

        #region [ Select Function ] 
        protected void gvSale_HtmlCommandCellPrepared(object sender, DevExpress.Web.ASPxGridViewTableCommandCellEventArgs e)
        {

            ASPxGridView grid = (sender as ASPxGridView);
            // Only the command column at visible index 24 is affected; every other command cell
            // keeps its default visibility.
            if (e.CommandColumn.VisibleIndex == 24)
            {
                var row = grid.GetRowValues(e.VisibleIndex, grid.KeyFieldName);

                // The key value's text must have at least four '|'-separated parts, and the fourth
                // must be an integer status; for example, a key text of "a|b|c|1" gives status 1,
                // and fewer parts throw IndexOutOfRangeException.
                int? statusId = Convert.ToInt32(row.ToString().Split('|')[3]);

                if (statusId != null)
                {
                    // Each position sees the command cell only at its own stage: PC at status -1,
                    // Sup at 0 and PM at 1, while Admin sees it at every status.
                    if (userInfo.Position == "PC" && statusId == -1)
                    {
                        e.Cell.Visible = true;
                        return;
                    }

                    if (userInfo.Position == "Sup" && statusId == 0)
                    {
                        e.Cell.Visible = true;
                        return;
                    }

                    if (userInfo.Position == "PM" && statusId == 1)
                    {
                        e.Cell.Visible = true;
                        return;
                    }

                    if (userInfo.Position == "Admin")
                    {
                        e.Cell.Visible = true;
                        return;
                    }
                    // For any other combination of position and status, the cell is hidden and its
                    // text cleared so no command button renders.
                    e.Cell.Visible = false;
                    e.Cell.Text = "";
                    return;
                }
            }
        }
        #endregion

        #region [ Import Function ] 

        /// <summary>
        /// Builds a generic table from a worksheet: the first row gives column names (header text,
        /// or "Column n"), and each later cell goes to the column one less than its 1-based Excel
        /// column.
        /// </summary>
        private DataTable GetDataTableFromExcel(ExcelWorksheet ws, Boolean hasHeader = true)
        {
            DataTable tbl = new DataTable();
            foreach (var firstRowCell in ws.Cells[1, 1, 1, ws.Dimension.End.Column])
            {
                tbl.Columns.Add(hasHeader ? firstRowCell.Text
                    : string.Format("Column {0}", firstRowCell.Start.Column));
            }
            var startRow = hasHeader ? 2 : 1;
            for (int rowNum = startRow; rowNum <= ws.Dimension.End.Row; rowNum++)
            {
                ExcelRange wsRow = ws.Cells[rowNum, 1, rowNum, ws.Dimension.End.Column];
                DataRow row = tbl.Rows.Add();
                foreach (var cell in wsRow)
                {
                    row[cell.Start.Column - 1] = cell.Value;
                }
            }
            return tbl;
        }
        private DataTable Getdata(ExcelWorksheet ws)
        {
            // The table name and column order must match what BulkInsert.WriteToServerSaleOut
            // expects, because rows are filled by column index below.
            DataTable dt = new DataTable(LogicTier.Models.Table.TargetForOutlet);
            dt.Columns.Add("SaleId", typeof(long));
            dt.Columns.Add("Model", typeof(string));
            dt.Columns.Add("ShopCode", typeof(string));
            dt.Columns.Add("EmployeeCode", typeof(string));
            dt.Columns.Add("SaleDate", typeof(string));
            dt.Columns.Add("Color", typeof(string));
            dt.Columns.Add("Quantity", typeof(int));
            dt.Columns.Add("Price", typeof(decimal));
            dt.Columns.Add("CusName", typeof(string));
            dt.Columns.Add("CusPhone", typeof(string));
            dt.Columns.Add("CussAdd", typeof(string));
            dt.Columns.Add("BlockStatus", typeof(int));
            dt.Columns.Add("Deleted", typeof(bool));
            dt.Columns.Add("UserId", typeof(int));
            // The column is not 'NOT NULL'
            // so can assign null value 
            dt.Columns["BlockStatus"].AllowDBNull = true;
            dt.Columns["Deleted"].AllowDBNull = true;
            dt.Columns["UserId"].AllowDBNull = true;
            // Only Excel columns 1 to 10 are read from each row; anything to the right is ignored.
            int NoOfColumn = 10; //Total number columns need to add
            int rowCount = ws.Dimension.End.Row;  //The rows count to add    
            int _empID = userInfo.EmployeeId.Value;
            int Block = GetBlock;
            string model = "";
            // Data rows begin at worksheet row 4, so the first three rows are skipped.
            for (int rowIterator = 4; rowIterator <= rowCount; rowIterator++)
            {
                //The actual column count from Excel file
                ExcelRange wsRow = ws.Cells[rowIterator, 1, rowIterator, NoOfColumn];
                string saleId = ToString(ws.Cells[rowIterator, 1].Value);
                model = ToString(ws.Cells[rowIterator, 2].Value);
                // A row is imported only when both the first and second Excel columns have text;
                // rows with either one blank are dropped.
                if (saleId.Length > 0 && model.Length > 0)
                {
                    DataRow row = dt.Rows.Add();
                    // Every imported row gets the same block value, is marked not deleted (0
                    // converts to false) and is stamped with the uploading employee's id.
                    row["BlockStatus"] = Block;
                    row["Deleted"] = 0;
                    row["UserId"] = _empID;
                    foreach (var cell in wsRow)
                    {
                        // Excel column n is stored at zero-based DataTable index n, so column 1
                        // fills Model, column 7 fills Price through ConvertToDe and column 10
                        // fills CussAdd, and index 0 is not written here. Other cells are stored
                        // as displayed text, and text that cannot convert to a typed column such
                        // as Quantity throws.
                        if (cell.Start.Column == 7)
                        {
                            row[cell.Start.Column] = ConvertToDe(cell.Value);
                        }
                        else
                        {
                            row[cell.Start.Column] = cell.Text;
                        }
                    }
                }
            }

            return dt;
        }
        #endregion

        /// <summary>
        /// Upload control change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            // The folder name joins the month and two-digit year with the employee id; for
            // example, employee 57 in March gets the folder "0357" plus the year digits, such as
            // "032457".
            string fileDir = Path.Combine(MapPath("~/Uploads/"), DateTime.Now.ToString("MMyy") + userInfo.EmployeeId.ToString());
            string filePath = "";
            Boolean rs = false;
            try
            {
                if (e.IsValid)
                {
                    // An empty or missing upload skips the import, so rs stays false and the
                    // failure message is returned.
                    if (e.UploadedFile != null && e.UploadedFile.FileContent.Length > 0)
                    {
                        EnsureDirExist(fileDir);

                        filePath = Path.Combine(fileDir, renamefile(e.UploadedFile.FileName));
                        // Overwrites any earlier file with the same renamed name in this folder.
                        e.UploadedFile.SaveAs(filePath, true);

                        using (ExcelPackage package = new ExcelPackage(new FileInfo(filePath)))
                        {
                            using (ExcelWorkbook workBook = package.Workbook)
                            {
                                ExcelWorksheet ws = workBook.Worksheets[1];
                                // The result of the bulk insert decides which message the client
                                // gets.
                                rs = BulkInsert.WriteToServerSaleOut(Getdata(ws), (int)userInfo.EmployeeId);
                            }

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                e.CallbackData = ex.Message;
                // Records the failure with log type 3, the user's IP address and user name, and
                // the stack trace.
                LogBL.Save(new Log()
                {
                    IPAddress = GetIPAddress(),
                    CreatedOn = DateTime.Now,
                    LogTypeID = 3,
                    Message = ex.Message,
                    Exception = ex.StackTrace,
                    PageURL = "Pages/Outlet.aspx",
                    ReferrerURL = "Import traget",
                    user_name = userInfo.UserName
                });

                rs = false;
            }
            finally
            {
                // The working folder is removed on success and on failure, so uploaded workbooks
                // are not kept.
                DeleteFileAndFolder(fileDir);
            }
            // Sends a fixed Vietnamese success or failure message; this replaces the exception
            // text set in the catch block.
            e.CallbackData = rs ? "Lưu thành công." : "Có lỗi xảy ra trong quá trình Import số liệu.";
        }

        #region [ Helper Function ] 
        protected void gvSale_HtmlDataCellPrepared(object sender, ASPxGridViewTableDataCellEventArgs e)
        {
            // Cells in the SaleStatus column whose text contains "Error" are painted white on red.
            if (e.DataColumn.FieldName == "SaleStatus")
            {
                if ((e.CellValue as string).Contains("Error"))
                {
                    e.Cell.ForeColor = System.Drawing.Color.White;
                    e.Cell.BackColor = System.Drawing.Color.Red;
                }
            }
        }
        #endregion
    }
}
