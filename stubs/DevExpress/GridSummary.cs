// Stand-in for DevExpress grid settings, total summaries, band columns and column styles (commercial, not served here):
// only what the pages use; the styles are kept, not rendered.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Data;
using DevExpress.Utils;

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.Web
{
    public class ASPxGridViewSettings
    {
        /// <summary>Shows the footer row with the TotalSummary items.</summary>
        public bool ShowFooter { get; set; }
    }

    /// <summary>A total of a field over every row of the grid, shown in the footer under ShowInColumn, formatted by DisplayFormat.</summary>
    public class ASPxSummaryItem
    {
        public string FieldName { get; set; }
        public string ShowInColumn { get; set; }
        public SummaryItemType SummaryType { get; set; }
        public string DisplayFormat { get; set; }

        internal string Compute(List<object> rows)
        {
            List<decimal> values = new List<decimal>();
            foreach (object row in rows)
            {
                object v = Dx.GetField(row, FieldName);
                decimal d;
                if (v != null && decimal.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out d)) values.Add(d);
            }
            object total;
            switch (SummaryType)
            {
                case SummaryItemType.Count: total = rows.Count; break;
                case SummaryItemType.Min: total = values.Count == 0 ? (object)null : values.Min(); break;
                case SummaryItemType.Max: total = values.Count == 0 ? (object)null : values.Max(); break;
                case SummaryItemType.Average: total = values.Count == 0 ? (object)null : values.Sum() / values.Count; break;
                case SummaryItemType.Sum: total = values.Sum(); break;
                default: total = null; break;
            }
            if (total == null) return "";
            return Dx.Format(total, DisplayFormat);
        }
    }

    public class ASPxSummaryItemCollection : Collection<ASPxSummaryItem> { }

    /// <summary>A column grouping other columns under one header; the grid shows its columns in its place.</summary>
    public class GridViewBandColumn : GridViewColumn
    {
        readonly GridViewColumnCollection bandColumns = new GridViewColumnCollection(null);

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false)]
        public GridViewColumnCollection Columns { get { return bandColumns; } }
    }

    public enum GridViewColumnFixedStyle { None, Left }

    /// <summary>A header's style; Wrap is DevExpress's three-state value.</summary>
    public class GridViewHeaderStyle : TableItemStyle
    {
        public new DefaultBoolean Wrap { get; set; }
    }

    public class Paddings
    {
        public Unit PaddingLeft { get; set; }
        public Unit PaddingRight { get; set; }
        public Unit PaddingTop { get; set; }
        public Unit PaddingBottom { get; set; }
    }

    public class GridViewCellStyle : TableItemStyle
    {
        readonly Paddings paddings = new Paddings();
        public Paddings Paddings { get { return paddings; } }
        public new DefaultBoolean Wrap { get; set; }
    }
}

// Namespaces the pages import without naming any of their types.
namespace DevExpress.Web.ASPxTreeList { internal static class NamespaceMarker { } }
