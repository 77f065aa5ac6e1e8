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
            DataTable dt = new OutletBL().getByAccount(userInfo.AccountId);
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "Outlet_Info", Convert.ToDateTime(DateTime.Now).ToString("yyyyMMdd_hhmmss"), System.DateTime.Now.Millisecond);
            FileInfo template = new FileInfo(Server.MapPath("~\\Content\\template\\template_outlet_info.xlsx"));
            string path = Server.MapPath("~\\Content\\Export\\" + fileName);
            using (ExcelPackage p = new ExcelPackage(template.CopyTo(path)))
            {
                ExcelWorksheet sheet1 = p.Workbook.Worksheets["Outlet"];
                sheet1.Cells[3, 1].LoadFromDataTable(dt, false);
                Permission.Border(sheet1, 3, 1, dt.Rows.Count + 2, 15);

                p.Save();
                p.Dispose();

                string filePath = Server.MapPath("~\\Content\\Export\\" + fileName);
                string realName = System.IO.Path.GetFileName(filePath);
                string ctype = "application/vnd.ms-excel";
                Response.AppendHeader("content-disposition", "attachment; filename=" + realName);
                if (ctype != "")
                    Response.ContentType = ctype;
                Response.WriteFile(filePath);
                Response.End();
            }
        }

        private void Dealer()
        {
            DataTable dt = new OutletBL().getByAccount(userInfo.AccountId);
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "Dealer_Info", Convert.ToDateTime(DateTime.Now).ToString("yyyyMMdd_hhmmss"), System.DateTime.Now.Millisecond);
            FileInfo template = new FileInfo(Server.MapPath("~\\Content\\template\\template_dealer_info.xlsx"));
            string path = Server.MapPath("~\\Content\\Export\\" + fileName);
            using (ExcelPackage p = new ExcelPackage(template.CopyTo(path)))
            {
                string filePath = Server.MapPath("~\\Content\\Export\\" + fileName);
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
            DataTable dt = new ProductsBL().getListPrice();
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "ListPrice", Convert.ToDateTime(DateTime.Now).ToString("yyyyMMdd_hhmmss"), System.DateTime.Now.Millisecond);
            FileInfo template = new FileInfo(Server.MapPath("~\\Content\\template\\List_Price.xlsx"));
            string path = Server.MapPath("~\\Content\\Export\\" + fileName);
            using (ExcelPackage p = new ExcelPackage(template.CopyTo(path)))
            {
                ExcelWorksheet sheet1 = p.Workbook.Worksheets["Model"];
                sheet1.Cells[3, 1].LoadFromDataTable(dt, false);
                Permission.Border(sheet1, 2, 2, dt.Rows.Count + 2, 6);

                p.Save();
                p.Dispose();

                string filePath = Server.MapPath("~\\Content\\Export\\" + fileName);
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
            string fileName = string.Format("{0}_{1}_{2}.xlsx", "ListPriceBrand", Convert.ToDateTime(DateTime.Now).ToString("yyyyMMdd_hhmmss"), System.DateTime.Now.Millisecond);
            FileInfo template = new FileInfo(Server.MapPath("~\\Content\\template\\TemplateImportPriceBrand.xlsx"));
            string path = Server.MapPath("~\\Content\\Export\\" + fileName);
            using (ExcelPackage p = new ExcelPackage(template.CopyTo(path)))
            {
                ExcelWorksheet sheet1 = p.Workbook.Worksheets["Import"];

                p.Save();
                p.Dispose();

                string filePath = Server.MapPath("~\\Content\\Export\\" + fileName);
                string realName = System.IO.Path.GetFileName(filePath);
                string ctype = "application/vnd.ms-excel";
                Response.AppendHeader("content-disposition", "attachment; filename=" + realName);
                if (ctype != "")
                    Response.ContentType = ctype;
                Response.WriteFile(filePath);
                Response.End();
            }
        }
    }
}
