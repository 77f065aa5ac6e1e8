/*
 * Imports monthly per-region quantities from the "Import" sheet of an uploaded Excel workbook.
 * Cell C1 holds the month and E1 the year, row 2 from column C names the regions, and each later
 * row carries an object id in column A and quantities under the regions. Existing temp rows for
 * that month are deleted, every positive quantity becomes an OutletSumTemp dated the first of the
 * month, and the list is imported in one call. The upload callback returns a status message or the
 * exception text.
 */
using DevExpress.Web;
using LogicTier.Models;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using WebApplication.Code;
using LogicTier.Controllers;

using DevExpress.Web.Rendering;
using DevExpress.Web.Data;
using DevExpress.Web.Utils;


namespace WebApplication.Pages
{
    public partial class ImportFile : Permission
    {

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Blank cells read as null and count as 0; a non-numeric value throws and is reported by
        /// the catch below.
        /// </summary>
        public int ConvertInt(object value)
        {
            if (value == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(value);
            }
        }

        protected void upFile_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            e.CallbackData = string.Empty;
            if (e.UploadedFile.IsValid)
            {
                using (ExcelPackage package = new ExcelPackage(e.UploadedFile.FileContent))
                {
                    try
                    {
                        var workbook = package.Workbook;
                        string name = "Import";
                        var ws = workbook.Worksheets[name];

                        if (ws != null)
                        {
                            var rowCount = ws.Dimension.Rows;
                            var colCount = ws.Dimension.Columns;
                            int month = Convert.ToInt32(ws.Cells[1, 3].Value);
                            int year = Convert.ToInt32(ws.Cells[1, 5].Value);
                            // The delete runs before any row is read, so a sheet with no positive
                            // quantities still clears that month.
                            LogicTier.Controllers.OutletBL.DeleteOuletSumTemp(month, year);
                            List<OutletSumTemp> items = new List<OutletSumTemp>();
                            for (int i = 3; i <= rowCount; i++)
                            {
                                int objectId = Convert.ToInt32(ws.Cells[i, 1].Value);
                                // Column B is skipped; for example, C5 holding 12 gives one item
                                // with Region from C2, ObjectId from A5 and qty 12.
                                for (int j = 3; j <= colCount; j++)
                                {
                                    string region = Convert.ToString(ws.Cells[2, j].Value);
                                    int qty = ConvertInt(ws.Cells[i, j].Value);
                                    if (qty > 0)
                                    {
                                       items.Add(new OutletSumTemp() 
                                       {
                                           Region = region,
                                           ObjectId = objectId,
                                           ActiveDate = new DateTime(year, month, 1), 
                                           qty = qty
                                        });
                                    }
                                }
                            }
                            if (items.Count > 0)
                            {
                                LogicTier.Controllers.OutletBL.ImportTemp(items);
                                e.CallbackData = "Lưu thành công.";
                            }
                            else
                            {
                                e.CallbackData = "Không tìm thấy dữ liệu hợp lệ trong file!";
                            }

                        }
                        // A workbook without an "Import" sheet returns with an empty message.
                        return;
                    }
                    catch (Exception ex)
                    {
                        e.CallbackData = ex.ToString();
                        return;
                    }
                }
            }

      
        }


    }
}
