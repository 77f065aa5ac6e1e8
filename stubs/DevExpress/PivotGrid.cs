// Stand-in for the DevExpress pivot grid (commercial, not served here): sums the data fields over the row and column fields in a plain table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using DevExpress.XtraPrinting;

namespace DevExpress.Web.ASPxPivotGrid
{
    public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }
    /// <summary>
    /// Sum is the only summary type here, and Summary adds up the values whatever SummaryType
    /// holds. DevExpress also offers Count, Average, Min, Max and other summary types.
    /// </summary>
    public enum PivotSummaryType { Sum }
    public enum PivotSortMode { Default, Custom }

    /// <summary>A field: FieldName placed in Area (rows, columns, data; the filter area is ignored) at AreaIndex.</summary>
    public class PivotGridField
    {
        public string ID { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public PivotArea Area { get; set; }
        public int AreaIndex { get; set; }
        public PivotSummaryType SummaryType { get; set; }
        public PivotSortMode SortMode { get; set; }

        internal string Title { get { return Caption ?? FieldName ?? ""; } }
    }

    public class PivotGridFieldCollection : Collection<PivotGridField> { }

    public class PivotGridCustomFieldSortEventArgs : EventArgs
    {
        readonly IList<object> rows;

        internal PivotGridCustomFieldSortEventArgs(IList<object> rows, PivotGridField field, int row1, int row2, object value1, object value2)
        {
            this.rows = rows; Field = field; ListSourceRowIndex1 = row1; ListSourceRowIndex2 = row2; Value1 = value1; Value2 = value2;
        }

        public PivotGridField Field { get; private set; }
        public int ListSourceRowIndex1 { get; private set; }
        public int ListSourceRowIndex2 { get; private set; }
        public object Value1 { get; private set; }
        public object Value2 { get; private set; }
        public int Result { get; set; }
        public bool Handled { get; set; }

        public object GetListSourceColumnValue(int listSourceRowIndex, string columnName)
        {
            return listSourceRowIndex >= 0 && listSourceRowIndex < rows.Count ? Dx.GetField(rows[listSourceRowIndex], columnName) : null;
        }
    }

    public delegate void PivotGridCustomFieldSortEventHandler(object sender, PivotGridCustomFieldSortEventArgs e);

    public class PivotGridOptionsView
    {
        public bool ShowColumnGrandTotals { get; set; } = true;
        public bool ShowRowGrandTotals { get; set; } = true;
    }

    /// <summary>A pivot table over DataSourceID / DataSource: one row per combination of the row fields' values, one column per
    /// combination of the column fields' values (times the data fields), each cell the summary (Sum by default) of the data
    /// field, with grand totals. Field values are sorted ascending, or by CustomFieldSort for SortMode="Custom" fields.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxPivotGrid : DataBoundControl
    {
        readonly PivotGridFieldCollection fields = new PivotGridFieldCollection();
        readonly PivotGridOptionsView optionsView = new PivotGridOptionsView();
        List<object> rows;
        bool selecting;

        public event PivotGridCustomFieldSortEventHandler CustomFieldSort;

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false)]
        public PivotGridFieldCollection Fields { get { return fields; } }

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PivotGridOptionsView OptionsView { get { return optionsView; } }


        protected override IDataSource GetDataSource()
        {
            if (IsBoundUsingDataSourceID) return Dx.FindDataSource(this, DataSourceID);
            return DataSource as IDataSource;
        }

        protected override void PerformSelect()
        {
            if (selecting) return;
            selecting = true;
            try
            {
                OnDataBinding(EventArgs.Empty);
                rows = Dx.ToList(Dx.Select(this, DataSourceID, DataSource));
            }
            finally { selecting = false; }
            RequiresDataBinding = false;
            MarkAsDataBound();
            OnDataBound(EventArgs.Empty);
        }

        protected override void OnDataSourceViewChanged(object sender, EventArgs e)
        {
            base.OnDataSourceViewChanged(sender, e);
            if (!selecting) rows = null;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            rows = null;
            EnsureRows();
        }

        List<object> EnsureRows()
        {
            if (rows == null && !selecting) DataBind();
            return rows ?? new List<object>();
        }

        List<PivotGridField> InArea(PivotArea area)
        {
            return fields.Where(f => f.Area == area).OrderBy(f => f.AreaIndex).ToList();
        }

        sealed class KeyComparer : IComparer<object[]>
        {
            public Func<int, object, object, int> CompareAt;
            public int Compare(object[] a, object[] b)
            {
                for (int i = 0; i < a.Length; i++) { int c = CompareAt(i, a[i], b[i]); if (c != 0) return c; }
                return 0;
            }
        }

        static string KeyText(object[] key) { return string.Join("\u0001", key.Select(Dx.Key)); }

        /// <summary>The summed table: header texts, then rows of row-field texts followed by summaries (decimal or null).</summary>
        internal ExportTable BuildTable()
        {
            List<object> data = EnsureRows();
            List<PivotGridField> rowFields = InArea(PivotArea.RowArea), colFields = InArea(PivotArea.ColumnArea), dataFields = InArea(PivotArea.DataArea);
            Dictionary<string, object[]> rowKeys = new Dictionary<string, object[]>(), colKeys = new Dictionary<string, object[]>();
            Dictionary<object, int> firstRow = new Dictionary<object, int>();
            Dictionary<string, List<object>> cells = new Dictionary<string, List<object>>();
            for (int r = 0; r < data.Count; r++)
            {
                object[] rk = rowFields.Select(f => Dx.GetField(data[r], f.FieldName)).ToArray();
                object[] ck = colFields.Select(f => Dx.GetField(data[r], f.FieldName)).ToArray();
                string rs = KeyText(rk), cs = KeyText(ck);
                if (!rowKeys.ContainsKey(rs)) rowKeys[rs] = rk;
                if (!colKeys.ContainsKey(cs)) colKeys[cs] = ck;
                for (int i = 0; i < rk.Length; i++) { string k = "r" + i + ":" + Dx.Key(rk[i]); if (!firstRow.ContainsKey(k)) firstRow[k] = r; }
                for (int i = 0; i < ck.Length; i++) { string k = "c" + i + ":" + Dx.Key(ck[i]); if (!firstRow.ContainsKey(k)) firstRow[k] = r; }
                foreach (string cellKey in new[] { rs + "\u0002" + cs, rs + "\u0002*", "*\u0002" + cs, "*\u0002*" })
                {
                    List<object> list;
                    if (!cells.TryGetValue(cellKey, out list)) cells[cellKey] = list = new List<object>();
                    list.Add(data[r]);
                }
            }
            List<object[]> sortedRows = Sort(rowKeys.Values, rowFields, "r", firstRow, data);
            List<object[]> sortedCols = Sort(colKeys.Values, colFields, "c", firstRow, data);

            ExportTable table = new ExportTable();
            foreach (PivotGridField f in rowFields) table.Headers.Add(f.Title);
            bool manyData = dataFields.Count > 1;
            List<string> colKeyTexts = new List<string>();
            foreach (object[] ck in sortedCols)
            {
                string label = string.Join(" | ", ck.Select(v => Dx.Format(v, null)));
                foreach (PivotGridField d in dataFields)
                {
                    table.Headers.Add(colFields.Count == 0 ? d.Title : manyData ? label + " - " + d.Title : label);
                    colKeyTexts.Add(KeyText(ck));
                }
            }
            bool colTotals = optionsView.ShowColumnGrandTotals && colFields.Count > 0;
            if (colTotals) foreach (PivotGridField d in dataFields) table.Headers.Add(manyData ? "Grand Total - " + d.Title : "Grand Total");
            if (table.Headers.Count == 0) table.Headers.Add("Grand Total");

            List<KeyValuePair<string, object[]>> outRows = sortedRows.Select(rk => new KeyValuePair<string, object[]>(KeyText(rk), rk)).ToList();
            // Only one grand-total row is added at the end. No subtotal rows are built for the
            // values of an outer row field, and no subtotal columns for outer column fields.
            // DevExpress shows those totals by default when an area holds several fields.
            if (optionsView.ShowRowGrandTotals && rowFields.Count > 0) outRows.Add(new KeyValuePair<string, object[]>("*", null));
            if (rowFields.Count == 0) outRows = new List<KeyValuePair<string, object[]>> { new KeyValuePair<string, object[]>("*", null) };
            foreach (KeyValuePair<string, object[]> row in outRows)
            {
                List<object> line = new List<object>();
                for (int i = 0; i < rowFields.Count; i++)
                    line.Add(row.Value == null ? (i == 0 ? "Grand Total" : "") : (object)Dx.Format(row.Value[i], null));
                string rs = row.Value == null ? "*" : row.Key;
                int k = 0;
                foreach (object[] ck in sortedCols)
                    foreach (PivotGridField d in dataFields)
                    {
                        line.Add(Summary(cells, rs + "\u0002" + (colFields.Count == 0 ? "*" : colKeyTexts[k]), d));
                        k++;
                    }
                if (colTotals) foreach (PivotGridField d in dataFields) line.Add(Summary(cells, rs + "\u0002*", d));
                table.Rows.Add(line.ToArray());
            }
            return table;
        }

        static object Summary(Dictionary<string, List<object>> cells, string key, PivotGridField field)
        {
            List<object> list;
            if (!cells.TryGetValue(key, out list)) return null;
            List<decimal> values = new List<decimal>();
            List<string> texts = new List<string>();
            foreach (object row in list)
            {
                object v = Dx.GetField(row, field.FieldName);
                if (v == null) continue;
                try { values.Add(Convert.ToDecimal(v, CultureInfo.InvariantCulture)); } catch (Exception) { texts.Add(Convert.ToString(v, CultureInfo.CurrentCulture)); }
            }
            // a text data field (a shift's name, ...) shows its texts
            if (texts.Count > 0) return string.Join(", ", texts.Distinct().ToArray());
            return values.Sum();
        }

        List<object[]> Sort(IEnumerable<object[]> keys, List<PivotGridField> areaFields, string prefix, Dictionary<object, int> firstRow, List<object> data)
        {
            KeyComparer comparer = new KeyComparer();
            comparer.CompareAt = (i, a, b) =>
            {
                PivotGridField field = areaFields[i];
                int result;
                if (field.SortMode == PivotSortMode.Custom && CustomFieldSort != null)
                {
                    int ra = firstRow[prefix + i + ":" + Dx.Key(a)], rb = firstRow[prefix + i + ":" + Dx.Key(b)];
                    PivotGridCustomFieldSortEventArgs args = new PivotGridCustomFieldSortEventArgs(data, field, ra, rb, a, b);
                    CustomFieldSort(this, args);
                    if (args.Handled) return args.Result;
                }
                if (a == null || b == null) result = a == null ? (b == null ? 0 : -1) : 1;
                else if (a is IComparable && a.GetType() == b.GetType()) result = ((IComparable)a).CompareTo(b);
                else result = string.Compare(Dx.Format(a, null), Dx.Format(b, null), StringComparison.CurrentCulture);
                return result;
            };
            List<object[]> list = keys.ToList();
            // A stable sort, so that equal keys keep the order of the data.
            return list.Select((k, i) => new { k, i }).OrderBy(x => x.k, comparer).ThenBy(x => x.i).Select(x => x.k).ToList();
        }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        /// <summary>
        /// The grid is drawn as one flat table: a single header row of joined texts, with no field
        /// header area, no merged or expandable headers and no client script, as the DevExpress
        /// pivot grid has.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            ExportTable table = BuildTable();
            writer.Write("<table class=\"dxpgTable\" border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr class=\"dxpgHeader\">");
            foreach (string h in table.Headers) writer.Write("<th>" + HttpUtility.HtmlEncode(h) + "</th>");
            writer.Write("</tr>");
            int rowFieldCount = InArea(PivotArea.RowArea).Count;
            foreach (object[] row in table.Rows)
            {
                writer.Write("<tr class=\"dxpgRow\">");
                for (int i = 0; i < row.Length; i++)
                    RenderCell(writer, row[i], i >= rowFieldCount);
                writer.Write("</tr>");
            }
            writer.Write("</table>");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            Dx.RenderJSProperties(writer, jsProperties);
        }

        /// <summary>
        /// Here these values only become spans after the grid. DevExpress instead passes
        /// JSProperties to the client-side object of the grid as properties.
        /// </summary>
        readonly Dictionary<string, object> jsProperties = new Dictionary<string, object>();

        /// <summary>Values rendered after the pivot grid as &lt;span class="dxjs" data-key="name"&gt;value&lt;/span&gt; (non-empty ones).</summary>
        public Dictionary<string, object> JSProperties { get { return jsProperties; } }

        /// <summary>Raised for each data cell before it is rendered: the handler may set its colors.</summary>
        public event PivotCustomCellStyleEventHandler CustomCellStyle;

        void RenderCell(HtmlTextWriter writer, object cell, bool dataCell)
        {
            string style = "";
            if (dataCell && CustomCellStyle != null)
            {
                PivotCustomCellStyleEventArgs args = new PivotCustomCellStyleEventArgs(cell);
                CustomCellStyle(this, args);
                if (!args.CellStyle.BackColor.IsEmpty) style += "background-color:" + System.Drawing.ColorTranslator.ToHtml(args.CellStyle.BackColor) + ";";
                if (!args.CellStyle.ForeColor.IsEmpty) style += "color:" + System.Drawing.ColorTranslator.ToHtml(args.CellStyle.ForeColor) + ";";
            }
            writer.Write((style.Length == 0 ? "<td>" : "<td style=\"" + style + "\">")
                + HttpUtility.HtmlEncode(cell is decimal ? ((decimal)cell).ToString("0.##", CultureInfo.InvariantCulture) : Convert.ToString(cell)) + "</td>");
        }
    }

    /// <summary>A data cell of the pivot grid: its Value, and the CellStyle it is drawn with.</summary>
    public class PivotCustomCellStyleEventArgs : EventArgs
    {
        /// <summary>
        /// These arguments carry only the cell's value and its style. DevExpress's arguments for
        /// this event also give the cell's row and column fields, its data field and its field
        /// values.
        /// </summary>
        internal PivotCustomCellStyleEventArgs(object value) { Value = value; CellStyle = new TableItemStyle(); }
        public object Value { get; private set; }
        public TableItemStyle CellStyle { get; private set; }
    }

    public delegate void PivotCustomCellStyleEventHandler(object sender, PivotCustomCellStyleEventArgs e);

    /// <summary>Writes the pivot grid named ASPxPivotGridID (its summed table) to the response and ends it;
    /// saveAsFile false sends it inline.</summary>
    public class ASPxPivotGridExporter : WebControl
    {
        public string ASPxPivotGridID { get; set; }

        protected override void Render(HtmlTextWriter writer) { }

        ASPxPivotGrid FindPivot()
        {
            for (Control naming = NamingContainer; naming != null; naming = naming.NamingContainer)
            {
                ASPxPivotGrid grid = naming.FindControl(ASPxPivotGridID) as ASPxPivotGrid;
                if (grid != null) return grid;
            }
            throw new HttpException("The pivot grid '" + ASPxPivotGridID + "' could not be found.");
        }

        public void ExportPdfToResponse(string fileName, bool saveAsFile)
        {
            ExportTable.Send(Page.Response, FindPivot().BuildTable().ToPdf(), fileName + ".pdf", "application/pdf", saveAsFile);
        }

        public void ExportRtfToResponse(string fileName, bool saveAsFile)
        {
            ExportTable.Send(Page.Response, FindPivot().BuildTable().ToRtf(), fileName + ".rtf", "application/rtf", saveAsFile);
        }

        /// <summary>
        /// The options argument is ignored: the sheet comes from the same plain table as the other
        /// formats. DevExpress applies these export options to the file it writes.
        /// </summary>
        public void ExportXlsxToResponse(string fileName, XlsxExportOptionsEx options, bool saveAsFile)
        {
            ExportTable.Send(Page.Response, FindPivot().BuildTable().ToXlsx(), fileName + ".xlsx",
                "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", saveAsFile);
        }
    }
}

// Namespaces the pages import without naming any of their types.
namespace DevExpress.Web.ASPxPivotGrid.Data { internal static class NamespaceMarker { } }
namespace DevExpress.XtraPivotGrid { internal static class NamespaceMarker { } }
