using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.UI;
using DevExpress.Web;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace WebApplication.Code
{
    /// <summary>
    /// Base page of the signed-in users: the employee of the session is userInfo;
    /// a request without one goes to the sign-in page.
    /// </summary>
    public class Permission : Page
    {
        public const string m_Dateformat = "yyyy-MM-dd";

        protected LogicTier.Models.Employee userInfo
        {
            get { return Session["UserInfo"] as LogicTier.Models.Employee; }
        }

        protected override void OnPreInit(EventArgs e)
        {
            if (userInfo == null)
            {
                Response.Redirect("~/Pages/Account/Login.aspx");
                return;
            }
            base.OnPreInit(e);
        }

        /// <summary>Only admins and PMs see the grid's command (new/edit/delete) column.</summary>
        public void PermissionRole(ASPxGridView grid)
        {
            string position = (userInfo.Position ?? "").ToLower();
            if (position == "admin" || position == "pm")
                return;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                if (grid.Columns[i] is GridViewCommandColumn)
                    grid.Columns[i].Visible = false;
            }
        }

        /// <summary>Copies ~/Content/template/{name} to ~/Uploads/{EmployeeId}/{name} and returns the copy.</summary>
        public FileInfo GetFileExcel(string templateName)
        {
            string folder = Server.MapPath("~/Uploads/" + userInfo.EmployeeId);
            Directory.CreateDirectory(folder);
            FileInfo template = new FileInfo(Server.MapPath("~/Content/template/" + templateName));
            return template.CopyTo(Path.Combine(folder, templateName), true);
        }

        /// <summary>The shifts offered by the shift combos.</summary>
        public DataTable bindShift()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("ShiftName", typeof(string));
            foreach (var shift in new LogicTier.Controllers.TimeShiftBL().getDynamic(null, userInfo.AccountId))
                dt.Rows.Add(shift.Id, shift.ShiftName);
            dt.Rows.Add(0, "Off");
            return dt;
        }

        /// <summary>Thin borders on every cell of the range.</summary>
        public static void Border(ExcelWorksheet ws, int fromRow, int fromCol, int toRow, int toCol)
        {
            if (toRow < fromRow || toCol < fromCol)
                return;
            var border = ws.Cells[fromRow, fromCol, toRow, toCol].Style.Border;
            border.Top.Style = ExcelBorderStyle.Thin;
            border.Bottom.Style = ExcelBorderStyle.Thin;
            border.Left.Style = ExcelBorderStyle.Thin;
            border.Right.Style = ExcelBorderStyle.Thin;
        }

        /// <summary>
        /// A safe file name for an upload: no folder, no accents, only letters, digits, '.', '-', '_'.
        /// "" when nothing is left or the extension is one the server would run.
        /// </summary>
        public static string renamefile(string fileName)
        {
            string name = fileName ?? "";
            name = name.Substring(Math.Max(name.LastIndexOf('/'), name.LastIndexOf('\\')) + 1);
            StringBuilder sb = new StringBuilder();
            foreach (char c in name.Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                    continue;
                sb.Append((c < 128 && char.IsLetterOrDigit(c)) || c == '.' || c == '-' || c == '_' ? c : '_');
            }
            string result = sb.ToString().Trim('.', '_');
            string ext = Path.GetExtension(result).ToLower();
            string[] denied = { ".aspx", ".ascx", ".ashx", ".asmx", ".asax", ".master", ".config", ".cs", ".dll", ".exe" };
            if (Path.GetFileNameWithoutExtension(result).Trim('_') == "" || Array.IndexOf(denied, ext) >= 0)
                return "";
            return result;
        }

        /// <summary>Deletes the files and sub-folders under path; the folder itself stays.</summary>
        public static void DeleteFileAndFolder(string path)
        {
            if (!Directory.Exists(path))
                return;
            foreach (string file in Directory.GetFiles(path))
                File.Delete(file);
            foreach (string dir in Directory.GetDirectories(path))
                Directory.Delete(dir, true);
        }

        public string ToString(object value)
        {
            return value == null || value == DBNull.Value ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public int? ToInt(object value)
        {
            int result;
            return int.TryParse(ToString(value).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : (int?)null;
        }

        public decimal ToDec(object value)
        {
            decimal result;
            return decimal.TryParse(ToString(value).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>Fills the range with a named colour ("red", "yellow", "green", "aqua", ...).</summary>
        public void FillBackgroundColor(ExcelWorksheet ws, int fromRow, int fromCol, int toRow, int toCol, string colorName)
        {
            var fill = ws.Cells[fromRow, fromCol, toRow, toCol].Style.Fill;
            fill.PatternType = ExcelFillStyle.Solid;
            fill.BackgroundColor.SetColor(System.Drawing.Color.FromName(colorName));
        }
    }
}
