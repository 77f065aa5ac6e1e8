/*
 * Streams Excel workbooks to the browser as attachments, choosing the export from the type
 * query-string value. The template-based exports copy a workbook from Content/template to a
 * timestamped file under Content/Export, open that copy with EPPlus, and load business-layer data
 * into it where they have any. They then save it and write the saved file to the response. Shift
 * instead creates a new workbook at its export path. Each of the six export methods ends the
 * response with Response.End, so the page markup never follows the file bytes.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using LogicTier.Controllers;
using LogicTier.Models;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class DownTemp : Permission
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Matching is exact and case-sensitive. Any other value, or a missing one, hits the
            // default branch and the page renders normally with nothing downloaded.
            string type = Convert.ToString(Request.QueryString["type"]);
            switch (type)
            {
                case "shift":
                    Shift();
                    break;
                case "target":
                    ShopSaleOut();
                    break;
                case "outlet":
                    Outlet();
                    break;
                case "listprice":
                    ListPrice();
                    break;
                case "pricebybrand":
                    ListPriceBrand();
                    break;
                case "DealerInfo":
                    Dealer();
                    break;
                default:
                    break;
            }
        }

        private string DateName(int year, int month, int day)
        {
            DateTime dt = new DateTime(year, month, day);
            return dt.ToString("ddd", new CultureInfo("en-us"));
        }

        private void Outlet()
        {
            // The outlet rows are limited to the current user's account, read from userInfo.
            DataTable dt = new OutletBL().getByAccount(userInfo.AccountId);
            // The name joins a date, a 12-hour hhmmss time and the current millisecond, so two
            // exports in the same second still differ by the millisecond part.
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "Outlet_Info", DateTime.Now.ToString("yyyyMMdd_hhmmss"), System.DateTime.Now.Millisecond);
            FileInfo template = new FileInfo(Server.MapPath("~/Content/template/template_outlet_info.xlsx"));
            string path = Server.MapPath("~/Content/Export/" + fileName);
            // CopyTo writes the template to the export path and returns the new FileInfo, so
            // EPPlus edits only the copy and the template stays unchanged.
            using (ExcelPackage p = new ExcelPackage(template.CopyTo(path)))
            {
                ExcelWorksheet sheet1 = p.Workbook.Worksheets["Outlet"];
                // The rows are loaded without a header row, starting at row 3, because the
                // template's first rows carry its own headings.
                sheet1.Cells[3, 1].LoadFromDataTable(dt, false);
                // The border covers the written block: 10 data rows give rows 3 to 12 (Count + 2)
                // across columns 1 to 15.
                Permission.Border(sheet1, 3, 1, dt.Rows.Count + 2, 15);

                p.Save();
                p.Dispose();

                string filePath = Server.MapPath("~/Content/Export/" + fileName);
                string realName = System.IO.Path.GetFileName(filePath);
                string ctype = "application/vnd.ms-excel";
                Response.AppendHeader("content-disposition", "attachment; filename=" + realName);
                if (ctype != "")
                    Response.ContentType = ctype;
                Response.WriteFile(filePath);
                // Response.End stops the request here, so nothing written by the page after the
                // file can corrupt the download.
                Response.End();
            }
        }

        private void Dealer()
        {
            DataTable dt = new OutletBL().getByAccount(userInfo.AccountId);
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "Dealer_Info", DateTime.Now.ToString("yyyyMMdd_hhmmss"), System.DateTime.Now.Millisecond);
            FileInfo template = new FileInfo(Server.MapPath("~/Content/template/template_dealer_info.xlsx"));
            string path = Server.MapPath("~/Content/Export/" + fileName);
            using (ExcelPackage p = new ExcelPackage(template.CopyTo(path)))
            {
                string filePath = Server.MapPath("~/Content/Export/" + fileName);
                string realName = System.IO.Path.GetFileName(filePath);
                string ctype = "application/vnd.ms-excel";
                Response.AppendHeader("content-disposition", "attachment; filename=" + realName);
                if (ctype != "")
                    Response.ContentType = ctype;
                Response.WriteFile(filePath);
                Response.End();
            }
        }

        private void ListPrice()
        {
            // The list-price table is not filtered by account. It is written from row 3 of the
            // template's Model sheet, again without headers.
            DataTable dt = new ProductsBL().getListPrice();
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "ListPrice", DateTime.Now.ToString("yyyyMMdd_hhmmss"), System.DateTime.Now.Millisecond);
            FileInfo template = new FileInfo(Server.MapPath("~/Content/template/List_Price.xlsx"));
            string path = Server.MapPath("~/Content/Export/" + fileName);
            using (ExcelPackage p = new ExcelPackage(template.CopyTo(path)))
            {
                ExcelWorksheet sheet1 = p.Workbook.Worksheets["Model"];
                sheet1.Cells[3, 1].LoadFromDataTable(dt, false);
                Permission.Border(sheet1, 2, 2, dt.Rows.Count + 2, 6);

                p.Save();
                p.Dispose();

                string filePath = Server.MapPath("~/Content/Export/" + fileName);
                string realName = System.IO.Path.GetFileName(filePath);
                string ctype = "application/vnd.ms-excel";
                Response.AppendHeader("content-disposition", "attachment; filename=" + realName);
                if (ctype != "")
                    Response.ContentType = ctype;
                Response.WriteFile(filePath);
                Response.End();
            }
        }
        private void ListPriceBrand()
        {
            new ProductsBL().getListPrice();
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "ListPriceBrand", DateTime.Now.ToString("yyyyMMdd_hhmmss"), System.DateTime.Now.Millisecond);
            FileInfo template = new FileInfo(Server.MapPath("~/Content/template/TemplateImportPriceBrand.xlsx"));
            string path = Server.MapPath("~/Content/Export/" + fileName);
            using (ExcelPackage p = new ExcelPackage(template.CopyTo(path)))
            {
                ExcelWorksheet sheet1 = p.Workbook.Worksheets["Import"];

                p.Save();
                p.Dispose();

                string filePath = Server.MapPath("~/Content/Export/" + fileName);
                string realName = System.IO.Path.GetFileName(filePath);
                string ctype = "application/vnd.ms-excel";
                Response.AppendHeader("content-disposition", "attachment; filename=" + realName);
                if (ctype != "")
                    Response.ContentType = ctype;
                Response.WriteFile(filePath);
                Response.End();
            }
        }

        private void Shift()
        {
            DataTable dt = bindShift();
            // Unlike the template exports, the time here uses HH, a 24-hour clock.
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "Shift", DateTime.Now.ToString("yyyyMMdd_HHmmss"), DateTime.Now.Millisecond);
            string path = Server.MapPath("~/Content/Export/" + fileName);
            // The FileInfo points at a file that does not yet exist, so EPPlus starts an empty
            // package and Save creates the file.
            using (ExcelPackage p = new ExcelPackage(new FileInfo(path)))
            {
                ExcelWorksheet sheet1 = p.Workbook.Worksheets.Add("Shift");
                // With true, the DataTable's column names become row 1 and data starts at row 2.
                // For 5 rows the border in the next step spans rows 1 to 6 (Count + 1) over every
                // column.
                sheet1.Cells[1, 1].LoadFromDataTable(dt, true);
                Permission.Border(sheet1, 1, 1, dt.Rows.Count + 1, dt.Columns.Count);
                p.Save();
            }
            SendFile(path);
        }

        /// <summary>The sell-out target workbook (template_target.xlsx) of this month, laid out as the Outlets page's
        /// target imports read it: month in C1, year in C2, rows from row 5 with the shop code in column 2.
        /// Sheet 1 = the account's shops of the month, sheet 2 = their product targets.</summary>
        private void ShopSaleOut()
        {
            DataSet ds = new OutletBL().Target_Export(DateTime.Now.Year, DateTime.Now.Month, userInfo.AccountId);
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "Target", DateTime.Now.ToString("yyyyMMdd_HHmmss"), DateTime.Now.Millisecond);
            FileInfo template = new FileInfo(Server.MapPath("~/Content/template/template_target.xlsx"));
            string path = Server.MapPath("~/Content/Export/" + fileName);
            using (ExcelPackage p = new ExcelPackage(template.CopyTo(path)))
            {
                // At most the first two tables are written, and only as many as the DataSet
                // actually holds. Any template sheet without a matching table keeps only its
                // template content.
                for (int i = 0; i < 2 && i < ds.Tables.Count; i++)
                {
                    // Worksheets[i + 1] pairs table 0 with the first sheet and table 1 with the
                    // second, as the code indexes the collection from 1.
                    ExcelWorksheet sheet = p.Workbook.Worksheets[i + 1];
                    sheet.Cells["C1"].Value = DateTime.Now.Month;
                    sheet.Cells["C2"].Value = DateTime.Now.Year;
                    sheet.Cells[5, 1].LoadFromDataTable(ds.Tables[i], false);
                    // The border starts at row 4, the template's heading row above the data. With
                    // 3 target rows, data fills rows 5 to 7 and the border spans rows 4 to 7.
                    Permission.Border(sheet, 4, 1, ds.Tables[i].Rows.Count + 4, ds.Tables[i].Columns.Count);
                }
                p.Save();
            }
            SendFile(path);
        }

        private void SendFile(string filePath)
        {
            // The download name is the timestamped file name, without its server folder.
            Response.AppendHeader("content-disposition", "attachment; filename=" + System.IO.Path.GetFileName(filePath));
            // This is the xlsx MIME type, matching the .xlsx files Shift and ShopSaleOut produce.
            Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            Response.WriteFile(filePath);
            Response.End();
        }
    }
}
