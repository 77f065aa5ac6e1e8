// Stand-in for DevExpress exporting (commercial, not served here): grid and pivot rows written as xlsx (EPPlus), csv, rtf and pdf downloads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Export;
using DevExpress.XtraPrinting;
using OfficeOpenXml;

namespace DevExpress.Export
{
    public enum ExportType { DataAware, WYSIWYG }
}

namespace DevExpress.XtraPrinting
{
    public class XlsExportOptionsEx { public ExportType ExportType { get; set; } }
    public class XlsxExportOptionsEx { public ExportType ExportType { get; set; } }
    public class CsvExportOptionsEx { public ExportType ExportType { get; set; } }
}

namespace DevExpress.Web
{
    /// <summary>A table to export: header texts and rows of cell values (numbers and dates stay typed for xlsx).</summary>
    internal class ExportTable
    {
        public readonly List<string> Headers = new List<string>();
        public readonly List<object[]> Rows = new List<object[]>();

        static string Text(object value) { return value is string ? (string)value : Dx.Format(value, null); }

        public byte[] ToXlsx()
        {
            using (ExcelPackage package = new ExcelPackage())
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Sheet1");
                for (int c = 0; c < Headers.Count; c++) sheet.Cells[1, c + 1].Value = Headers[c];
                for (int r = 0; r < Rows.Count; r++)
                    for (int c = 0; c < Rows[r].Length; c++)
                    {
                        object v = Rows[r][c];
                        if (v is byte[]) v = null;
                        else if (v != null && !(v is string) && !(v is DateTime) && !(v is bool) && !IsNumber(v)) v = Text(v);
                        ExcelRange cell = sheet.Cells[r + 2, c + 1];
                        cell.Value = v;
                        if (v is DateTime) cell.Style.Numberformat.Format = "yyyy-mm-dd";
                    }
                return package.GetAsByteArray();
            }
        }

        static bool IsNumber(object v)
        {
            return v is int || v is long || v is short || v is byte || v is decimal || v is double || v is float || v is uint || v is ulong;
        }

        public byte[] ToCsv()
        {
            StringBuilder sb = new StringBuilder();
            AppendCsv(sb, Headers.ToArray());
            foreach (object[] row in Rows) AppendCsv(sb, Array.ConvertAll(row, Text));
            return Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(sb.ToString()));
        }

        static void AppendCsv(StringBuilder sb, string[] cells)
        {
            for (int i = 0; i < cells.Length; i++)
            {
                string s = cells[i] ?? "";
                if (s.IndexOfAny(new[] { ',', '"', '\n', '\r' }) >= 0) s = "\"" + s.Replace("\"", "\"\"") + "\"";
                if (i > 0) sb.Append(',');
                sb.Append(s);
            }
            sb.Append("\r\n");
        }

        public byte[] ToRtf()
        {
            StringBuilder sb = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0 Arial;}}\f0\fs18" + "\r\n");
            AppendRtfRow(sb, Headers.ToArray());
            foreach (object[] row in Rows) AppendRtfRow(sb, Array.ConvertAll(row, Text));
            sb.Append("}");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        void AppendRtfRow(StringBuilder sb, string[] cells)
        {
            sb.Append(@"\trowd");
            for (int i = 0; i < cells.Length; i++) sb.Append(@"\cellx" + (i + 1) * 1800);
            foreach (string cell in cells)
            {
                sb.Append(@"\pard\intbl ");
                foreach (char ch in cell ?? "")
                {
                    if (ch == '\\' || ch == '{' || ch == '}') sb.Append('\\').Append(ch);
                    else if (ch > 127) sb.Append(@"\u" + (short)ch + "?");
                    else if (ch >= 32) sb.Append(ch);
                }
                sb.Append(@"\cell");
            }
            sb.Append(@"\row" + "\r\n");
        }

        /// <summary>A plain PDF (Helvetica, one line a row, cells separated by " | "; accents dropped to ASCII).</summary>
        public byte[] ToPdf()
        {
            List<string> lines = new List<string> { string.Join(" | ", Headers.ToArray()) };
            foreach (object[] row in Rows) lines.Add(string.Join(" | ", Array.ConvertAll(row, Text)));
            const int perPage = 60;
            int pageCount = Math.Max(1, (lines.Count + perPage - 1) / perPage);
            List<string> objects = new List<string>();
            // 1 catalog, 2 pages, 3 font, then (page, content) pairs.
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            StringBuilder kids = new StringBuilder();
            for (int p = 0; p < pageCount; p++) kids.Append((4 + p * 2) + " 0 R ");
            objects.Add("<< /Type /Pages /Kids [" + kids.ToString().Trim() + "] /Count " + pageCount + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            for (int p = 0; p < pageCount; p++)
            {
                StringBuilder content = new StringBuilder("BT /F1 8 Tf 30 810 Td 12 TL\n");
                for (int i = p * perPage; i < Math.Min(lines.Count, (p + 1) * perPage); i++)
                    content.Append("(" + PdfText(lines[i]) + ") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + p * 2) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append(o.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        static string PdfText(string s)
        {
            string plain = (s ?? "").Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();
            foreach (char ch in plain)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) == UnicodeCategory.NonSpacingMark) continue;
                if (ch == '(' || ch == ')' || ch == '\\') sb.Append('\\').Append(ch);
                else if (ch >= 32 && ch < 127) sb.Append(ch);
                else sb.Append('?');
            }
            return sb.ToString();
        }

        /// <summary>Sends the bytes as the whole response (attachment or inline) and ends it.</summary>
        public static void Send(HttpResponse response, byte[] bytes, string fileName, string contentType, bool attachment)
        {
            response.Clear();
            response.ContentType = contentType;
            string ascii = PdfText(fileName).Replace('"', '\'');
            string disposition = (attachment ? "attachment" : "inline") + "; filename=\"" + ascii + "\"";
            if (ascii != fileName) disposition += "; filename*=UTF-8''" + Uri.EscapeDataString(fileName);
            response.AddHeader("Content-Disposition", disposition);
            response.BinaryWrite(bytes);
            response.Flush();
            response.SuppressContent = true;
            response.End();
        }
    }

    internal static class ByteArrayExtensions
    {
        public static byte[] Concat(this byte[] a, byte[] b)
        {
            byte[] r = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, r, 0, a.Length);
            Buffer.BlockCopy(b, 0, r, a.Length, b.Length);
            return r;
        }
    }

    public enum GridViewRowType { Header, Data }

    /// <summary>A cell being exported: the handler may change Text.</summary>
    public class ASPxGridViewExportRenderingEventArgs : EventArgs
    {
        readonly object row;

        internal ASPxGridViewExportRenderingEventArgs(GridViewDataColumn column, GridViewRowType rowType, object row, object value, string text)
        {
            Column = column; RowType = rowType; this.row = row; Value = value; Text = text;
        }

        public GridViewDataColumn Column { get; private set; }
        public GridViewRowType RowType { get; private set; }
        public object Value { get; private set; }
        public string Text { get; set; }
        public object GetValue(string fieldName) { return Dx.GetField(row, fieldName); }
        /// <summary>The exported value of the cell (its text).</summary>
        public object TextValue { get { return Text; } set { Text = value == null ? null : Convert.ToString(value, CultureInfo.CurrentCulture); } }
    }

    public delegate void ASPxGridViewExportRenderingEventHandler(object sender, ASPxGridViewExportRenderingEventArgs e);

    /// <summary>Writes the grid named GridViewID (its visible data columns, every row of every page) to the response as a download
    /// named FileName + extension, and ends the response. RenderBrick is raised for each data cell.</summary>
    public class ASPxGridViewExporter : WebControl
    {
        public string GridViewID { get; set; }
        public string FileName { get; set; }

        public event ASPxGridViewExportRenderingEventHandler RenderBrick;

        protected override void Render(HtmlTextWriter writer) { }

        ASPxGridView FindGrid()
        {
            for (Control naming = NamingContainer; naming != null; naming = naming.NamingContainer)
            {
                ASPxGridView grid = naming.FindControl(GridViewID) as ASPxGridView;
                if (grid != null) return grid;
            }
            throw new HttpException("The grid '" + GridViewID + "' could not be found.");
        }

        ExportTable BuildTable()
        {
            ASPxGridView grid = FindGrid();
            List<GridViewDataColumn> columns = new List<GridViewDataColumn>();
            ExportTable table = new ExportTable();
            Dictionary<GridViewDataColumn, IDictionary<string, string>> lookups = new Dictionary<GridViewDataColumn, IDictionary<string, string>>();
            foreach (GridViewColumn c in grid.Columns)
            {
                GridViewDataColumn d = c as GridViewDataColumn;
                if (d == null || !d.Visible || string.IsNullOrEmpty(d.FieldName)) continue;
                columns.Add(d);
                table.Headers.Add(d.HeaderText);
                if (d is GridViewDataComboBoxColumn) lookups[d] = ((GridViewDataComboBoxColumn)d).BuildLookup(grid);
            }
            List<object> rows = grid.AllRows;
            for (int r = 0; r < rows.Count; r++)
            {
                object[] cells = new object[columns.Count];
                for (int i = 0; i < columns.Count; i++)
                {
                    object value = Dx.GetField(rows[r], columns[i].FieldName);
                    IDictionary<string, string> lookup;
                    lookups.TryGetValue(columns[i], out lookup);
                    string text = columns[i].GetDisplayText(value, lookup);
                    cells[i] = lookup != null || columns[i].DisplayFormat != null ? text : value;
                    // In this stub only data cells raise RenderBrick, each with RowType Data.
                    // DevExpress also raises it for header cells, so any handler code that checks
                    // for GridViewRowType.Header never runs here.
                    if (RenderBrick != null)
                    {
                        ASPxGridViewExportRenderingEventArgs args = new ASPxGridViewExportRenderingEventArgs(columns[i], GridViewRowType.Data, rows[r], value, text);
                        RenderBrick(this, args);
                        if (args.Text != text) cells[i] = args.Text;
                    }
                }
                table.Rows.Add(cells);
            }
            return table;
        }

        string Name(string extension) { return (string.IsNullOrEmpty(FileName) ? (GridViewID ?? "export") : FileName) + extension; }

        public void WritePdfToResponse() { ExportTable.Send(Page.Response, BuildTable().ToPdf(), Name(".pdf"), "application/pdf", true); }
        public void WriteRtfToResponse() { ExportTable.Send(Page.Response, BuildTable().ToRtf(), Name(".rtf"), "application/rtf", true); }

        /// <summary>Xls is written as an xlsx workbook named .xls.</summary>
        public void WriteXlsToResponse(XlsExportOptionsEx options = null)
        {
            // The options argument is ignored here, and so are those of the xlsx and csv writers
            // below. DevExpress reads its ExportType to choose between data-aware and WYSIWYG
            // output.
            ExportTable.Send(Page.Response, BuildTable().ToXlsx(), Name(".xls"), "application/vnd.ms-excel", true);
        }

        public void WriteXlsxToResponse(XlsxExportOptionsEx options = null)
        {
            ExportTable.Send(Page.Response, BuildTable().ToXlsx(), Name(".xlsx"), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", true);
        }

        public void WriteCsvToResponse(CsvExportOptionsEx options = null)
        {
            ExportTable.Send(Page.Response, BuildTable().ToCsv(), Name(".csv"), "text/csv", true);
        }
    }
}
