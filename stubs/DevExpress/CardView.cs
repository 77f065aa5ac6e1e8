// Stand-in for the DevExpress card view (commercial, not served here): one plain block per data row, with its columns'
// captions and values.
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
    public class CardViewColumn
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class CardViewTextColumn : CardViewColumn { }

    public class CardViewColumnCollection : Collection<CardViewColumn> { }

    /// <summary>Binds DataSourceID or DataSource and renders each row as &lt;div class="dxcvCard"&gt; holding "Caption: value" lines.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxCardView : DataBoundControl
    {
        readonly CardViewColumnCollection columns = new CardViewColumnCollection();
        List<object> rows;

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CardViewColumnCollection Columns { get { return columns; } }

        public int PageIndex
        {
            get { object o = ViewState["PageIndex"]; return o == null ? 0 : (int)o; }
            set { ViewState["PageIndex"] = value; }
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
                foreach (CardViewColumn c in columns)
                    writer.Write("<div>" + HttpUtility.HtmlEncode(c.Caption ?? c.FieldName) + ": <span data-field=\"" + HttpUtility.HtmlAttributeEncode(c.FieldName)
                        + "\">" + HttpUtility.HtmlEncode(Dx.Format(Dx.GetField(row, c.FieldName), null)) + "</span></div>");
                writer.Write("</div>");
            }
        }
    }
}
