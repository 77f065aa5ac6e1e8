/*
 * Handles an Excel upload. The uploaded .xlsx is copied into a temp folder under a timestamped
 * name, and rows of its first worksheet are bulk-inserted into the SaleOut table when their
 * employee, shop and product codes match lookup lists and their date and quantity parse. Rows that
 * fail are painted a colour for the first check they fail, and the workbook is saved back so its
 * path can be returned in the callback data. Display follows the same pattern over every worksheet
 * for the StockDisplay table. ToDate reads date cells for both, and createTmpFolder prepares the
 * temp folder before each copy is written.
 */
using DevExpress.Utils;
using DevExpress.Web;
using DocumentFormat.OpenXml;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using Newtonsoft.Json;
using OfficeOpenXml;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;
using System.Globalization;

namespace WebApplication.Pages
{
    public partial class WebForm1 : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs for each uploaded file; when any row fails, e.CallbackData carries the
        /// site-relative path of the highlighted workbook, and otherwise nothing is sent back.
        /// </summary>
        protected void upFile_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            UploadedFile file = e.UploadedFile;
            string originalName = Path.GetFileName(file.FileName);
            var thisExtension = Path.GetExtension(originalName).Replace(".", string.Empty).ToLower();
            // Any extension other than xlsx, in any letter case, ends the upload here without
            // saving, importing or setting callback data.
            if (thisExtension != "xlsx")
            {
                return;
            }
            string path = Server.MapPath("~/File/tmp/");
            // This runs before the save below, so every earlier file in the temp folder, including
            // highlighted workbooks from earlier uploads, is deleted and only this upload's copy
            // remains.
            createTmpFolder();
            // The timestamp is prefixed with no separator: an upload named sales.xlsx becomes the
            // yyyyMMdd_HHmmss digits followed directly by sales.xlsx.
            string fileName = string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + originalName;
            file.SaveAs(path + fileName);

            // The package is opened on the saved copy, so package.Save later writes the row
            // colours into that same file, the one whose path is returned.
            using (ExcelPackage package = new ExcelPackage(new FileInfo(path + fileName)))
            {
                // Only this single worksheet is passed on; any other sheets in the workbook are
                // never read.
                var ws = package.Workbook.Worksheets[1];
                sell(ws, e, package, fileName);
            }
        }
        /// <summary>
        /// Imports display counts from every worksheet into StockDisplay, using the same
        /// validation, colouring and bulk insert as sell, but with its own column layout and with
        /// outlets limited to userInfo.AccountId.
        /// </summary>
        private void Display(ExcelWorkbook workBook, FileUploadCompleteEventArgs e, ExcelPackage package, string fileName)
        {
            DataTable tbl = new DataTable();
            tbl.Columns.Add("Id", typeof(long));
            tbl.Columns.Add("EmployeeId", typeof(int));
            tbl.Columns.Add("ShopId", typeof(int));
            tbl.Columns.Add("ReportDate", typeof(DateTime));
            tbl.Columns.Add("Product", typeof(string));
            tbl.Columns.Add("Model", typeof(string));
            tbl.Columns.Add("Display", typeof(int));
            tbl.Columns.Add("CreatedDate", typeof(DateTime));
            tbl.Columns.Add("BlockStatus", typeof(int));
            tbl.Columns.Add("Deleted", typeof(bool));

            // The lookups are loaded once per call and searched in memory for every row, so no
            // per-row database access occurs.
            var lstProduct = new ProductsBL().getList();
            var lstEm = new EmployeeBL().getList(null, null, null, null, null, null, 0);
            var lstSp = new OutletBL().getOutletWithReference(userInfo.AccountId);
            int isErr = 0;
            // Every worksheet is read, and in each one rows 1 and 2 are skipped as headers.
            for (int i = 1; i <= workBook.Worksheets.Count; ++i)
            {
                var ws = workBook.Worksheets[i];
                int rowCount = ws.Dimension.End.Row;
                // The last used column sets how wide each failing row is painted.
                int columnCount = ws.Dimension.End.Column;
                for (int rw = 3; rw <= rowCount; rw++)
                {
                    // Column layout read here: 1 shop code, 2 employee code, 3 report date, 4
                    // model, 5 display count.
                    string employeeCode = ws.Cells[rw, 2].Value != null ? ws.Cells[rw, 2].Value.ToString() : "";
                    string shopCode = ws.Cells[rw, 1].Value != null ? ws.Cells[rw, 1].Value.ToString() : "";
                    string date = ws.Cells[rw, 3].Value != null ? ws.Cells[rw, 3].Value.ToString() : "";
                    string model = ws.Cells[rw, 4].Value != null ? ws.Cells[rw, 4].Value.ToString() : "";
                    string display = ws.Cells[rw, 5].Value != null ? ws.Cells[rw, 5].Value.ToString() : "";

                    // Codes are compared in lower case, so matching ignores letter case; if a list
                    // holds duplicates, the first match is used.
                    var employee = lstEm.Where(w => w.EmployeeCode.ToLower() == employeeCode.ToLower()).AsEnumerable().FirstOrDefault();
                    var sp = lstSp.Where(w => w.ShopCode.ToLower() == shopCode.ToLower()).AsEnumerable().FirstOrDefault();
                    var product = lstProduct.Where(w => w.Model.ToLower() == model.ToLower()).AsEnumerable().FirstOrDefault();
                    var _date = ToDate(date);

                    // The checks run as an else-if chain, so a row only gets the colour of its
                    // first failure; a row with an unknown employee and an unknown shop is painted
                    // red, never yellow.
                    if (employee == null)
                    {
                        isErr = 1;
                        FillBackgroundColor(ws, rw, 1, rw, columnCount, "red");
                    }
                    else if (sp == null)
                    {
                        isErr = 1;
                        FillBackgroundColor(ws, rw, 1, rw, columnCount, "yellow");
                    }
                    else if (product == null)
                    {
                        isErr = 1;
                        FillBackgroundColor(ws, rw, 1, rw, columnCount, "green");
                    }
                    else if (string.IsNullOrEmpty(date) || !_date.HasValue || !int.TryParse(display, out _))
                    {
                        isErr = 1;
                        FillBackgroundColor(ws, rw, 1, rw, columnCount, "aqua");
                    }
                    else
                    {
                        var dr = tbl.NewRow();
                        dr["Id"] = 0;
                        dr["EmployeeId"] = employee.EmployeeId;
                        dr["ShopId"] = sp.ShopId;
                        dr["ReportDate"] = _date;
                        dr["Product"] = product.Product;
                        dr["Model"] = product.Model;
                        dr["Display"] = Convert.ToInt32(display);
                        dr["CreatedDate"] = DateTime.Now;
                        dr["BlockStatus"] = 0;
                        dr["Deleted"] = false;
                        tbl.Rows.Add(dr);
                    }
                }
            }

            // Valid rows are inserted even when other rows failed, so one upload can import part
            // of a sheet and also return an error workbook.
            if (tbl.Rows.Count > 0)
            {
                string connectionStr = ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                using (var sqlBulkCopy = new SqlBulkCopy(connectionStr, SqlBulkCopyOptions.Default))
                {
                    // Setting the batch size to the row count sends all rows in one batch; the
                    // timeout is 600 seconds.
                    sqlBulkCopy.BatchSize = tbl.Rows.Count;
                    sqlBulkCopy.DestinationTableName = "StockDisplay";
                    sqlBulkCopy.BulkCopyTimeout = 600;
                    // Columns are mapped by name, so the destination table must have columns with
                    // exactly these names.
                    foreach (DataColumn tableColumn in tbl.Columns)
                    {
                        sqlBulkCopy.ColumnMappings.Add(tableColumn.ColumnName, tableColumn.ColumnName);
                    }
                    sqlBulkCopy.WriteToServer(tbl);
                    sqlBulkCopy.Close();
                    tbl.Dispose();
                }
            }
            // The workbook is saved only when at least one row was coloured; when every row
            // passed, the copy stays unchanged and no path is returned.
            if (isErr == 1)
            {
                package.Save();
                e.CallbackData = "/File/tmp/" + fileName;
            }
        }

        /// <summary>
        /// Validates and imports sale rows from one worksheet; nothing at all happens when ws is
        /// null.
        /// </summary>
        private void sell(ExcelWorksheet ws, FileUploadCompleteEventArgs e, ExcelPackage package, string fileName)
        {
            if (ws != null)
            {
                var lstProduct = new ProductsBL().getList();
                var lstEm = new EmployeeBL().getList(null, null, null, null, null, null, 0);
                // Unlike Display, outlets are fetched without an account id.
                var lstSp = new OutletBL().getOutletWithReference();
                int rowCount = ws.Dimension.End.Row;
                int columnCount = ws.Dimension.End.Column;
                DataTable tbl = new DataTable();
                tbl.Columns.Add("SaleId", typeof(long));
                tbl.Columns.Add("ProductId", typeof(int));
                tbl.Columns.Add("EmployeeId", typeof(int));
                tbl.Columns.Add("ShopId", typeof(int));
                tbl.Columns.Add("SaleDate", typeof(DateTime));
                tbl.Columns.Add("Color", typeof(string));
                tbl.Columns.Add("Quantity", typeof(int));
                tbl.Columns.Add("Price", typeof(double));
                tbl.Columns.Add("CusName", typeof(string));
                tbl.Columns.Add("CusPhone", typeof(string));
                tbl.Columns.Add("CussAdd", typeof(string));
                tbl.Columns.Add("CreatedDate", typeof(DateTime));

                tbl.Columns.Add("BlockStatus", typeof(int));
                tbl.Columns.Add("Deleted", typeof(bool));
                int isErr = 0;
                // Rows 1 and 2 are treated as headers; data starts on row 3.
                for (int i = 3; i <= rowCount; i++)
                {
                    // Column layout read here: 3 shop code, 4 employee code, 7 sale date, 8
                    // customer name, 9 address, 10 phone, 12 model, 13 colour, 14 quantity, 15
                    // price, 16 alternate price.
                    string employeeCode = ws.Cells[i, 4].Value != null ? ws.Cells[i, 4].Value.ToString() : "";
                    string shopCode = ws.Cells[i, 3].Value != null ? ws.Cells[i, 3].Value.ToString() : "";
                    string saleDate = ws.Cells[i, 7].Value != null ? ws.Cells[i, 7].Value.ToString() : "";
                    string model = ws.Cells[i, 12].Value != null ? ws.Cells[i, 12].Value.ToString() : "";
                    string color = ws.Cells[i, 13].Value != null ? ws.Cells[i, 13].Value.ToString() : "";
                    string quantity = ws.Cells[i, 14].Value != null ? ws.Cells[i, 14].Value.ToString() : "";
                    string price = ws.Cells[i, 15].Value != null ? ws.Cells[i, 15].Value.ToString() : "";
                    string feb = ws.Cells[i, 16].Value != null ? ws.Cells[i, 16].Value.ToString() : "";
                    string cusName = ws.Cells[i, 8].Value != null ? ws.Cells[i, 8].Value.ToString() : "";
                    string cusPhone = ws.Cells[i, 10].Value != null ? ws.Cells[i, 10].Value.ToString() : "";
                    string cusAdd = ws.Cells[i, 9].Value != null ? ws.Cells[i, 9].Value.ToString() : "";

                    var employee = lstEm.Where(w => w.EmployeeCode.ToLower() == employeeCode.ToLower()).AsEnumerable().FirstOrDefault();
                    var sp = lstSp.Where(w => w.ShopCode.ToLower() == shopCode.ToLower()).AsEnumerable().FirstOrDefault();
                    var product = lstProduct.Where(w => w.Model.ToLower() == model.ToLower()).AsEnumerable().FirstOrDefault();
                    var _date = ToDate(saleDate);

                    if (employee == null)
                    {
                        isErr = 1;
                        FillBackgroundColor(ws, i, 1, i, columnCount, "red");
                    }
                    else if (sp == null)
                    {
                        isErr = 1;
                        FillBackgroundColor(ws, i, 1, i, columnCount, "yellow");
                    }
                    else if (product == null)
                    {
                        isErr = 1;
                        FillBackgroundColor(ws, i, 1, i, columnCount, "green");
                    }
                    else if (string.IsNullOrEmpty(saleDate) || !_date.HasValue || !int.TryParse(quantity, out _))
                    {
                        isErr = 1;
                        FillBackgroundColor(ws, i, 1, i, columnCount, "aqua");
                    }
                    else
                    {
                        var dr = tbl.NewRow();
                        dr["SaleId"] = 0;
                        dr["ProductId"] = product.ProductId;
                        dr["EmployeeId"] = employee.EmployeeId;
                        dr["ShopId"] = sp.ShopId;
                        // ToDate runs again on the same text and returns the same value as _date.
                        dr["SaleDate"] = ToDate(saleDate);
                        dr["Color"] = color;
                        dr["Quantity"] = Convert.ToInt32(quantity);
                        try
                        {
                            // Worked case: a sale in month 3 of the year tested here takes column
                            // 16, while month 1 of that year, or any other year, takes column 15.
                            if (_date.Value.Year == 2019)
                            {
                                if (_date.Value.Month >= 2)
                                {
                                    dr["Price"] = Convert.ToDouble(feb);
                                }
                                else
                                {
                                    dr["Price"] = Convert.ToDouble(price);
                                }
                            }
                            else
                            {
                                dr["Price"] = Convert.ToDouble(price);
                            }
                        }
                        catch { }
                        dr["CusName"] = cusName;
                        dr["CusPhone"] = cusPhone;
                        dr["CussAdd"] = cusAdd;
                        dr["CreatedDate"] = DateTime.Now;
                        dr["BlockStatus"] = 0;
                        dr["Deleted"] = 0;
                        tbl.Rows.Add(dr);
                    }
                }
                // Same partial-import rule as Display: the valid rows go in even if other rows
                // were coloured.
                if (tbl.Rows.Count > 0)
                {
                    string connectionStr = ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                    using (var sqlBulkCopy = new SqlBulkCopy(connectionStr, SqlBulkCopyOptions.Default))
                    {
                        // One batch holding every row, with a 600-second timeout.
                        sqlBulkCopy.BatchSize = tbl.Rows.Count;
                        sqlBulkCopy.DestinationTableName = "SaleOut";
                        sqlBulkCopy.BulkCopyTimeout = 600;
                        // Mapping is by name, so SaleOut must have columns named like these,
                        // CussAdd included.
                        foreach (DataColumn tableColumn in tbl.Columns)
                        {
                            sqlBulkCopy.ColumnMappings.Add(tableColumn.ColumnName, tableColumn.ColumnName);
                        }
                        sqlBulkCopy.WriteToServer(tbl);
                        sqlBulkCopy.Close();
                        tbl.Dispose();
                    }
                }
                // Only when a row was coloured is the copy saved and its path returned to the
                // client.
                if (isErr == 1)
                {
                    package.Save();
                    e.CallbackData = "/File/tmp/" + fileName;
                }
            }
        }

        /// <summary>
        /// Returns null for empty text, for text that matches no format and is not a whole number,
        /// and for a whole number that FromOADate rejects.
        /// </summary>
        public DateTime? ToDate(string date)
        {
            if (string.IsNullOrEmpty(date)) return null;

            // Everything from the first space on, such as a time part, is dropped before parsing.
            date = date.Split(' ')[0];
            // Order decides ambiguous input: text of the form 05/06/YYYY matches MM/dd/yyyy before
            // dd/MM/yyyy, so it reads as month 5, day 6.
            string[] formats = {
            "yyyyMMdd",
            m_Dateformat,
            "MM/dd/yyyy",
            "dd/MM/yyyy",
            "d/M/yyyy",
            "M/d/yyyy",
            "d/M/yy",
            "M/d/yy",
            "dd/MM/yy",
            "MM/dd/yy",
           "dd-MM-yyyy",
            "MM-dd-yyyy"
            };

            for (var index = 0; index < formats.Length; index++)
            {
                // The invariant culture is used, so the separators must literally be / or - as
                // written in each pattern.
                if (DateTime.TryParseExact(date, formats[index], CultureInfo.InvariantCulture,
                                           DateTimeStyles.None, out var parsedDate))
                {
                    return parsedDate;
                }
            }

            try
            {

                DateTime? result = null;
                long test = 0;
                // A string of only digits is read as an Excel serial day number; a serial with a
                // fraction fails long.TryParse and yields null.
                if (long.TryParse(date, out test))
                {
                    // FromOADate throws for values outside its range; the catch below turns that
                    // into a null result.
                    result = DateTime.FromOADate(test);
                }
                return result;
            }
            catch
            {

            }
            return null;
        }
        /// <summary>
        /// Ensures the temp folder exists and is empty; files that cannot be deleted, for example
        /// because they are in use, are silently left in place.
        /// </summary>
        public void createTmpFolder()
        {
            string path = Server.MapPath("~/File/tmp/");
            if (Directory.Exists(path))
            {
                string[] files = Directory.GetFiles(path);
                foreach (string f in files)
                {
                    try
                    {
                        File.Delete(f);
                    }
                    catch
                    {

                    }
                }
            }
            else
            {
                // On a first run the folder is created, so the SaveAs call that follows has a
                // directory to write into.
                Directory.CreateDirectory(path);
            }
        }
    }
}
