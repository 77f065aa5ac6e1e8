// Stand-in for the DevExpress card view (commercial, not served here): each bound item rendered as a plain card of captioned fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>A field of the cards: FieldName shown after Caption, formatted by PropertiesTextEdit.DisplayFormatString.</summary>
    public class CardViewTextColumn
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class CardViewColumnCollection : Collection<CardViewTextColumn> { }

    /// <summary>Cards of the items of DataSource / DataSourceID (what the last DataBind selected), one field a line;
    /// "No data to display" when there is none.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxCardView : DataBoundControl
    {
        readonly CardViewColumnCollection columns = new CardViewColumnCollection();
        List<object> rows;

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), MergableProperty(false)]
        public CardViewColumnCollection Columns { get { return columns; } }

        public int PageIndex
        {
            get { object o = ViewState["PageIndex"]; return o == null ? 0 : (int)o; }
            set { ViewState["PageIndex"] = Math.Max(0, value); }
        }

        protected override IDataSource GetDataSource()
        {
            if (IsBoundUsingDataSourceID) return Dx.FindDataSource(this, DataSourceID);
            return DataSource as IDataSource;
        }

        protected override void PerformSelect()
        {
            OnDataBinding(EventArgs.Empty);
            rows = Dx.ToList(Dx.Select(this, DataSourceID, DataSource));
            RequiresDataBinding = false;
            MarkAsDataBound();
            OnDataBound(EventArgs.Empty);
        }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Div; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (rows == null || rows.Count == 0) { writer.Write("<div class=\"dxcvEmptyCard\">No data to display</div>"); return; }
            foreach (object row in rows)
            {
                writer.Write("<div class=\"dxcvCard\">");
                foreach (CardViewTextColumn c in columns)
                    writer.Write("<div><span class=\"dxcvCaption\">" + HttpUtility.HtmlEncode(c.Caption ?? c.FieldName) + ":</span> "
                        + HttpUtility.HtmlEncode(Dx.Format(Dx.GetField(row, c.FieldName), null)) + "</div>");
                writer.Write("</div>");
            }
        }
    }
}
