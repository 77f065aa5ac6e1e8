using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using LogicTier.Helper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A browser session on the site that run.sh started on http://127.0.0.1:8080/.</summary>
    public class Site : IDisposable
    {
        public const string Base = "http://127.0.0.1:8080";
        private readonly HttpClient client;
        public string Html { get; private set; }
        public HttpResponseMessage Response { get; private set; }
        public string Url { get; private set; }

        public Site()
        {
            // Redirects are not followed, so tests can read the 302 status and its Location. Each
            // Site keeps its own cookies, which makes it one browser session.
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
            client.Timeout = TimeSpan.FromMinutes(3);
        }

        public static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "run.sh"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        /// <summary>Points the business layer at the started site's database.</summary>
        public static void UseSiteDatabase()
        {
            // SqlHelper.ConnectionString is static and shared by the whole process, which is one
            // reason test parallelization is off for the assembly.
            SqlHelper.ConnectionString = "Data Source=" + Path.Combine(Root, "src", "App_Data", "talravo.db");
        }

        private void Read(HttpResponseMessage response)
        {
            Response = response;
            // The body is always decoded as UTF-8, which the Vietnamese texts in the assertions
            // rely on.
            Html = Encoding.UTF8.GetString(response.Content.ReadAsByteArrayAsync().Result);
        }

        public HttpResponseMessage Get(string url)
        {
            // The last requested URL is kept, so Post goes back to this page rather than to any
            // Location it redirected to.
            Url = url;
            Read(client.GetAsync(Base + url).Result);
            return Response;
        }

        /// <summary>The form fields of the page: hidden ones and inputs with a value.</summary>
        public Dictionary<string, string> Fields()
        {
            var fields = new Dictionary<string, string>();
            // Only double-quoted attributes are read, and select and textarea fields are not
            // collected.
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            {
                var name = Regex.Match(m.Value, "name=\"([^\"]+)\"");
                var type = Regex.Match(m.Value, "type=\"([^\"]+)\"");
                string t = type.Success ? type.Groups[1].Value : "";
                // as a browser: no buttons, files or unchecked boxes
                if (!name.Success || t == "submit" || t == "button" || t == "file" || ((t == "checkbox" || t == "radio") && !Regex.IsMatch(m.Value, "\\schecked"))) continue;
                var value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                // When two inputs share a name, the later one wins.
                fields[name.Groups[1].Value] = value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : "";
            }
            return fields;
        }

        /// <summary>Posts the page back with its hidden fields, the given values and event target.</summary>
        public HttpResponseMessage Post(Dictionary<string, string> values, string eventTarget = "", string eventArgument = "")
        {
            var fields = Fields();
            // Page fields are set first, then the event fields, then the caller's values, so the
            // caller can override any of them.
            fields["__EVENTTARGET"] = eventTarget;
            fields["__EVENTARGUMENT"] = eventArgument;
            foreach (var kv in values) fields[kv.Key] = kv.Value;
            Read(client.PostAsync(Base + Url, new FormUrlEncodedContent(fields)).Result);
            return Response;
        }

        /// <summary>Posts the page back as multipart, with a file under the upload control's name.</summary>
        public HttpResponseMessage PostFile(string uploadName, string fileName, byte[] content, Dictionary<string, string> values = null, string eventTarget = "")
        {
            return PostFiles(uploadName, new Dictionary<string, byte[]> { { fileName, content } }, values, eventTarget);
        }

        /// <summary>Posts the page back as multipart, with several files (name, content) under the upload control's name.</summary>
        public HttpResponseMessage PostFiles(string uploadName, Dictionary<string, byte[]> files, Dictionary<string, string> values = null, string eventTarget = "")
        {
            var fields = Fields();
            fields["__EVENTTARGET"] = eventTarget;
            fields["__EVENTARGUMENT"] = "";
            if (values != null) foreach (var kv in values) fields[kv.Key] = kv.Value;
            var form = new MultipartFormDataContent();
            foreach (var kv in fields) form.Add(new StringContent(kv.Value), kv.Key);
            // Every file goes under the same control name, with its dictionary key as the file
            // name.
            foreach (var file in files) form.Add(new ByteArrayContent(file.Value), uploadName, file.Key);
            Read(client.PostAsync(Base + Url, form).Result);
            return Response;
        }

        /// <summary>A message the page shows after a postback (JSProperties, CallbackData), or null.</summary>
        public string Message(string key)
        {
            // The key is put into the pattern unescaped.
            var m = Regex.Match(Html, "<span class=\"dxjs\" data-key=\"" + key + "\">(.*?)</span>", RegexOptions.Singleline);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        public string Location
        {
            // Null when the response has no Location header.
            get { return Response.Headers.Location == null ? null : Response.Headers.Location.OriginalString; }
        }

        public void SignIn(string userName, string password)
        {
            Get("/Pages/Account/Login.aspx");
            Post(new Dictionary<string, string> { { "UserName", userName }, { "Password", password }, { "btSignIn", "Đăng nhập" } });
            // A successful sign-in answers 302 Found; any other status fails the calling test.
            Assert.Equal(HttpStatusCode.Found, Response.StatusCode);
        }

        /// <summary>Posts back to the event target with the given fields ("name", "value", "name", "value", ...).</summary>
        public HttpResponseMessage PostBack(string eventTarget, string eventArgument, params string[] fieldValues)
        {
            // fieldValues must hold name, value pairs; an odd count makes D throw.
            return Post(D(fieldValues), eventTarget, eventArgument);
        }

        /// <summary>The data rows of the grid whose element id is gridId.</summary>
        public List<GridRow> GridRows(string gridId)
        {
            var rows = new List<GridRow>();
            // The grid's markup runs only to the first closing table tag after its div. An unknown
            // gridId yields no rows.
            var grid = Regex.Match(Html, "<div id=\"" + gridId + "\".*?</table>", RegexOptions.Singleline);
            foreach (Match m in Regex.Matches(grid.Value, "<tr class=\"dxgvDataRow\"([^>]*)>(.*?)</tr>", RegexOptions.Singleline))
                rows.Add(new GridRow
                {
                    Key = WebUtility.HtmlDecode(Regex.Match(m.Groups[1].Value, "data-key=\"([^\"]*)\"").Groups[1].Value),
                    Red = m.Groups[1].Value.Contains("background-color:Red"),
                    Html = m.Groups[2].Value,
                    Cells = Regex.Matches(m.Groups[2].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                        .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]*>", "")).Trim()).ToArray()
                });
            return rows;
        }

        public void Dispose() { client.Dispose(); }

        /// <summary>The data rows (their HTML) of the grids on the page.</summary>
        public List<string> GridRows()
        {
            var rows = new List<string>();
            foreach (Match m in Regex.Matches(Html, "<tr class=\"dxgvDataRow\".*?</tr>", RegexOptions.Singleline)) rows.Add(m.Value);
            return rows;
        }

        /// <summary>Adds an employee of the admin's account with a sign-in (password "pw"), unless that user exists; returns the EmployeeId.</summary>
        public static int NewUser(string position, string userName, int? parentId = null)
        {
            UseSiteDatabase();
            var known = new LogicTier.Controllers.EmployeeBL().getByUserName(userName);
            // An existing user is returned as is, without checking its position, parent or
            // password.
            if (known != null) return known.EmployeeId.Value;
            int id = new LogicTier.Controllers.EmployeeBL().Insert(new LogicTier.Models.Employee
                { EmployeeCode = userName, EmployeeName = userName, Position = position, UserName = userName, ParentId = parentId, AccountId = 1 });
            new LogicTier.Controllers.UserBL().Insert(new LogicTier.Models.User { UserName = userName, Password = LogicTier.Models.User.HashPassword("pw"), EmployeeId = id });
            return id;
        }

        /// <summary>Form values from name, value pairs.</summary>
        public static Dictionary<string, string> D(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            // Example: D("a", "1", "b", "2") gives a = 1 and b = 2; a repeated name keeps its last
            // value.
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        /// <summary>A new session signed in as that user.</summary>
        public static Site As(string userName, string password)
        {
            var site = new Site();
            site.SignIn(userName, password);
            return site;
        }

        /// <summary>A fresh 8-character code.</summary>
        public static string Uid() { return Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper(); }

        /// <summary>A value read from the started site's database.</summary>
        public static object Scalar(string sql, params object[] args) { UseSiteDatabase(); return SqlHelper.Scalar(sql, args); }

        /// <summary>The id of a row inserted into the started site's database.</summary>
        public static int Insert(string sql, params object[] args) { UseSiteDatabase(); return (int)SqlHelper.Insert(sql, args); }

        /// <summary>Posts the page back with a file under the upload control's name; returns the page's CallbackData message.</summary>
        public string Upload(string uploadName, string fileName, byte[] content, Dictionary<string, string> values = null)
        {
            PostFile(uploadName, fileName, content, values);
            // Null when the page shows no CallbackData message.
            return Message("CallbackData");
        }

        /// <summary>A new session signed in as that user, on the page at url.</summary>
        public static Site Open(string url, string user = "admin", string password = "Admin@123")
        {
            var site = As(user, password);
            site.Get(url);
            return site;
        }

        /// <summary>A workbook whose sheet has c1 in C1, c2 in C2 (null: empty) and the rows from firstRow, column 1 on.</summary>
        public static byte[] Book(string sheet, object c1, object c2, int firstRow, params object[][] rows)
        {
            using (var p = new OfficeOpenXml.ExcelPackage())
            {
                var ws = p.Workbook.Worksheets.Add(sheet);
                ws.Cells["C1"].Value = c1;
                ws.Cells["C2"].Value = c2;
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++) ws.Cells[firstRow + r, c + 1].Value = rows[r][c];
                return p.GetAsByteArray();
            }
        }

        /// <summary>The Excel file the last response carries.</summary>
        public OfficeOpenXml.ExcelPackage Excel()
        {
            return new OfficeOpenXml.ExcelPackage(new MemoryStream(Response.Content.ReadAsByteArrayAsync().Result));
        }

        /// <summary>The option values of the drop-down list named combo (selected: only the selected one).</summary>
        public List<string> Options(string combo, bool selected = false)
        {
            string select = Regex.Match(Html, "<select name=\"" + Regex.Escape(combo) + "\".*?</select>", RegexOptions.Singleline).Value;
            // Options with an empty value are skipped. With selected, an option only counts when "
            // selected" directly follows its value attribute.
            return Regex.Matches(select, "<option value=\"([^\"]+)\"" + (selected ? " selected" : "")).Cast<Match>()
                .Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        }
    }

    /// <summary>A data row of a grid: its key, whether it is shown red, its cells' text and its html.</summary>
    public class GridRow
    {
        public string Key;
        public bool Red;
        public string[] Cells;
        public string Html;
    }
}
