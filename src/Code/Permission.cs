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
            // Redirect ends the response, so the page never runs without userInfo.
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
            // A null Position counts as no role. Roles are compared in lower case.
            string position = (userInfo.Position ?? "").ToLower();
            if (position == "admin" || position == "pm")
                return;
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                // Only command columns are hidden; data columns stay visible.
                if (grid.Columns[i] is GridViewCommandColumn)
                    grid.Columns[i].Visible = false;
            }
        }

        /// <summary>Copies ~/Content/template/{name} to ~/Uploads/{EmployeeId}/{name} and returns the copy.</summary>
        public FileInfo GetFileExcel(string templateName)
        {
            // Each employee gets a folder of their own. A second call with the same name
            // overwrites the earlier copy.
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
            // "Off" with id 0 is always added last, after the account's shifts.
            dt.Rows.Add(0, "Off");
            return dt;
        }

        /// <summary>Thin borders on every cell of the range.</summary>
        public static void Border(ExcelWorksheet ws, int fromRow, int fromCol, int toRow, int toCol)
        {
            // An inverted range does nothing.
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
        /// "" when nothing is left.
        /// </summary>
        public static string renamefile(string fileName)
        {
            string name = fileName ?? "";
            // With no separator both LastIndexOf calls give -1, so the whole name is kept.
            name = name.Substring(Math.Max(name.LastIndexOf('/'), name.LastIndexOf('\\')) + 1);
            StringBuilder sb = new StringBuilder();
            // 'đ' and 'Đ' have no decomposition, so they are replaced first. FormD then splits the
            // accents off as marks that are dropped: "Báo cáo.xlsx" -> "Bao_cao.xlsx".
            foreach (char c in name.Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                    continue;
                // The c < 128 test keeps only ASCII letters and digits. Anything else becomes '_'.
                sb.Append((c < 128 && char.IsLetterOrDigit(c)) || c == '.' || c == '-' || c == '_' ? c : '_');
            }
            string result = sb.ToString().Trim('.', '_');
            // A name left with only underscores, or nothing, gives "": "%%%" -> "___" -> "".
            if (Path.GetFileNameWithoutExtension(result).Trim('_') == "")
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

        public int ToInt(object value)
        {
            int result;
            // NumberStyles.Any allows separators and signs. Text that does not parse gives 0, and
            // so does "1.5", because it has a fraction: "1.0" gives 1.
            return int.TryParse(ToString(value).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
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

        /// <summary>The order of the product categories (then the channels) in the pivots' custom sort.</summary>
        public System.Collections.Generic.List<string> pivotSortOrder = new System.Collections.Generic.List<string> { "RC", "WM", "VC", "RAC", "AP", "REF", "EC", "Horeca", "Retail", "General", "Online" };

        /// <summary>A random text of that many letters and digits (keys of links, unique file names).</summary>
        public static string UniqueId(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            byte[] bytes = new byte[length];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            StringBuilder sb = new StringBuilder(length);
            foreach (byte b in bytes)
                sb.Append(chars[b % chars.Length]);
            return sb.ToString();
        }

        /// <summary>The BlockStatus a row gets when the signed-in user writes it, and that user may still edit: PC -1, Sup 0, PM 1, Admin 2.</summary>
        public int GetBlock
        {
            get
            {
                // A missing or unknown Position gets 2, the same as admin.
                switch ((userInfo.Position ?? "").ToLower())
                {
                    case "pc": return -1;
                    case "sup": return 0;
                    case "pm": return 1;
                    default: return 2;
                }
            }
        }

        /// <summary>True when the shop is one of the signed-in employee's shops (EmployeeByShop).</summary>
        public bool blockEdit(int? shopId)
        {
            if (shopId == null) return false;
            // Each call reads the employee's shops again.
            foreach (var shop in new LogicTier.Controllers.EmployeeByShopBL().getList(userInfo.EmployeeId))
                if (shop.ShopId == shopId) return true;
            return false;
        }

        /// <summary>Thin borders of that colour ("#rrggbb") on every cell of the range.</summary>
        public static void Border(ExcelWorksheet ws, int fromRow, int fromCol, int toRow, int toCol, string hexColor)
        {
            // The range check is repeated so that an inverted range returns before the colour is
            // parsed.
            Border(ws, fromRow, fromCol, toRow, toCol);
            if (toRow < fromRow || toCol < fromCol)
                return;
            var color = System.Drawing.ColorTranslator.FromHtml(hexColor);
            var border = ws.Cells[fromRow, fromCol, toRow, toCol].Style.Border;
            border.Top.Color.SetColor(color);
            border.Bottom.Color.SetColor(color);
            border.Left.Color.SetColor(color);
            border.Right.Color.SetColor(color);
        }

        /// <summary>Fills the range with a colour ("#rrggbb"), bold or not, aligned.</summary>
        public static void FormatCell(ExcelRange range, string hexColor, bool bold, ExcelHorizontalAlignment align)
        {
            range.Style.Fill.PatternType = ExcelFillStyle.Solid;
            range.Style.Fill.BackgroundColor.SetColor(System.Drawing.ColorTranslator.FromHtml(hexColor));
            range.Style.Font.Bold = bold;
            range.Style.HorizontalAlignment = align;
        }

        public decimal ConvertToDe(object value)
        {
            return ToDec(value);
        }

        public static void EnsureDirExist(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>The client's address (the first one a proxy forwarded, else the remote address).</summary>
        public string GetIPAddress()
        {
            string forwarded = Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (!string.IsNullOrEmpty(forwarded))
                return forwarded.Split(',')[0].Trim();
            return Request.ServerVariables["REMOTE_ADDR"];
        }

        public const string m_Numberformat = "#,##0";
        public const string m_PerCentformat = "0.00%";

        /// <summary>Thin borders on every cell from one address to another ("A5", "R20").</summary>
        public void BorderAll(ExcelWorksheet ws, string fromAddress, string toAddress)
        {
            var from = new ExcelAddress(fromAddress);
            var to = new ExcelAddress(toAddress);
            // The border runs from the top-left of fromAddress to the bottom-right of toAddress:
            // "A5" and "R20" cover rows 5 to 20, columns 1 to 18.
            Border(ws, from.Start.Row, from.Start.Column, to.End.Row, to.End.Column);
        }

        /// <summary>Fills the range with a colour ("#rrggbb"), bold or not.</summary>
        public static void FormatCell(ExcelRange range, string hexColor, bool bold)
        {
            range.Style.Fill.PatternType = ExcelFillStyle.Solid;
            range.Style.Fill.BackgroundColor.SetColor(System.Drawing.ColorTranslator.FromHtml(hexColor));
            range.Style.Font.Bold = bold;
        }

        public DateTime GetFormatdate(int year, int month, int day)
        {
            // An impossible date, such as February 30th, throws ArgumentOutOfRangeException.
            return new DateTime(year, month, day);
        }

        /// <summary>Colours a day of the working plan by its shift: a day off grey, each shift its own colour, no shift none.</summary>
        public void setColorWorkingPlan(ExcelWorksheet ws, string value, int row, int col)
        {
            if (string.IsNullOrEmpty(value))
                return;
            string[] colors = { "#c6efce", "#ffeb9c", "#bdd7ee", "#f8cbad", "#e4dfec" };
            int index = 0;
            // The colour comes from the sum of the character codes mod 5, so a shift name always
            // gets the same colour, though two names may share one. For "ca1": 99 + 97 + 49 = 245,
            // and 245 % 5 = 0, the first colour.
            foreach (char c in value.ToLower())
                index = (index + c) % colors.Length;
            // "off" in any case is grey, whatever its index.
            FormatCell(ws.Cells[row, col], value.ToLower() == "off" ? "#d9d9d9" : colors[index], false);
        }

        /// <summary>Writes the day's worked value (a number) and colours it: worked green, planned but not worked red.</summary>
        public void setColorActualWorkingPlan(ExcelWorksheet ws, string value, int row, int col)
        {
            if (string.IsNullOrEmpty(value))
                return;
            // Text that is not a number counts as 0 and is coloured red.
            decimal worked = ToDec(value);
            ws.Cells[row, col].Value = worked;
            FormatCell(ws.Cells[row, col], worked > 0 ? "#c6efce" : "#ffc7ce", false);
        }

        /// <summary>The month values of the sell-out pivot (SaleOut.Month), in calendar order.</summary>
        public System.Collections.Generic.List<string> milestoneMonths = new System.Collections.Generic.List<string> { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

        /// <summary>A duration as "hh:mm" (hours beyond a day included); "" for none.</summary>
        public static string FormatTimeSpan(TimeSpan? duration)
        {
            if (duration == null) return "";
            // Hours are truncated and carry the sign; minutes are shown without it: -90 minutes
            // gives "-01:30".
            return string.Format("{0:00}:{1:00}", (int)duration.Value.TotalHours, Math.Abs(duration.Value.Minutes));
        }

        /// <summary>The date of a text in the site's format (yyyy-MM-dd) or another readable one; null when it is not a date.</summary>
        public static DateTime? ToDateTime(string value)
        {
            DateTime date;
            if (string.IsNullOrWhiteSpace(value)) return null;
            // The fallback parse follows the server's current culture.
            if (DateTime.TryParseExact(value.Trim(), m_Dateformat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) || DateTime.TryParse(value, out date))
                return date;
            return null;
        }

        /// <summary>The culture of the dates the customer pages show (month names in English).</summary>
        public CultureInfo culture = new CultureInfo("en-US");

        /// <summary>The ordinal suffix of each day of the month (index 1..31).</summary>
        public string[] dateArray = { "", "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th", "th",
            "st", "nd", "rd", "th", "th", "th", "th", "th", "th", "th", "st" };

        /// <summary>The month names (index 1..12).</summary>
        public string[] monthArray = { "", "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

        /// <summary>Copies ~/Content/template/{name} to ~/Uploads/{EmployeeId}/{name} and returns the copy's path (as GetFileExcel).</summary>
        public string GetFilePttx(string templateName)
        {
            return GetFileExcel(templateName).FullName;
        }
    }
}
