// Stand-in for DevExpress grid custom buttons, row and cell events and the summary event types (commercial, not served here):
// only what the pages and their markup use.
using System;
using System.Collections.ObjectModel;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>A custom button of a command column, rendered as a link in each row.</summary>
    public class GridViewCommandColumnCustomButton
    {
        public string ID { get; set; }
        public string Text { get; set; }
    }

    public class GridViewCommandColumnCustomButtonCollection : Collection<GridViewCommandColumnCustomButton> { }

    public class ASPxGridViewCustomButtonCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomButtonCallbackEventArgs(string buttonId) { ButtonID = buttonId; }
        public string ButtonID { get; private set; }
    }

    public delegate void ASPxGridViewCustomButtonCallbackEventHandler(object sender, ASPxGridViewCustomButtonCallbackEventArgs e);

    /// <summary>A data row about to be rendered: the handler may style Row.</summary>
    public class ASPxGridViewTableRowEventArgs : EventArgs
    {
        readonly object row;

        internal ASPxGridViewTableRowEventArgs(GridViewRowType rowType, object row)
        {
            RowType = rowType; this.row = row; Row = new TableRow();
        }

        public GridViewRowType RowType { get; private set; }
        public TableRow Row { get; private set; }
        public object GetValue(string fieldName) { return Dx.GetField(row, fieldName); }
    }

    public delegate void ASPxGridViewTableRowEventHandler(object sender, ASPxGridViewTableRowEventArgs e);

    /// <summary>A data cell about to be rendered: the handler may style Cell.</summary>
    public class ASPxGridViewTableDataCellEventArgs : EventArgs
    {
        readonly object row;

        internal ASPxGridViewTableDataCellEventArgs(GridViewDataColumn column, TableCell cell, object row)
        {
            DataColumn = column; Cell = cell; this.row = row;
        }

        public GridViewDataColumn DataColumn { get; private set; }
        public TableCell Cell { get; private set; }
        public object CellValue { get { return Dx.GetField(row, DataColumn.FieldName); } }
    }

    public delegate void ASPxGridViewTableDataCellEventHandler(object sender, ASPxGridViewTableDataCellEventArgs e);
}

namespace DevExpress.Data
{
    public class CustomSummaryEventArgs : EventArgs { }

    public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);
}

namespace DevExpress.SpreadsheetSource.Xlsx.Schema { internal static class NamespaceMarker { } }
