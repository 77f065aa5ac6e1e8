// Stand-in for the DevExpress menu and hidden field (commercial, not served here): the members this site uses, plain HTML.
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public class MenuItem
    {
        public string Text { get; set; }
        public string NavigateUrl { get; set; }
        public MenuItemCollection Items { get; } = new MenuItemCollection();
    }

    public class MenuItemCollection : List<MenuItem> { }

    /// <summary>A menu rendered as nested lists of links.</summary>
    public class ASPxMenu : WebControl
    {
        public MenuItemCollection Items { get; } = new MenuItemCollection();

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Ul; } }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderItems(writer, Items);
        }

        private void RenderItems(HtmlTextWriter writer, MenuItemCollection items)
        {
            foreach (MenuItem item in items)
            {
                writer.Write("<li>");
                if (string.IsNullOrEmpty(item.NavigateUrl))
                    writer.Write(HttpUtility.HtmlEncode(item.Text));
                else
                    writer.Write("<a href=\"" + HttpUtility.HtmlAttributeEncode(ResolveUrl(item.NavigateUrl)) + "\">" + HttpUtility.HtmlEncode(item.Text) + "</a>");
                if (item.Items.Count > 0)
                {
                    writer.Write("<ul>");
                    RenderItems(writer, item.Items);
                    writer.Write("</ul>");
                }
                writer.Write("</li>");
            }
        }
    }

    /// <summary>Key/value pairs kept across postbacks.</summary>
    public class ASPxHiddenField : Control
    {
        private Dictionary<string, object> Values
        {
            get
            {
                var values = ViewState["values"] as Dictionary<string, object>;
                if (values == null) ViewState["values"] = values = new Dictionary<string, object>();
                return values;
            }
        }

        public void Set(string key, object value) { Values[key] = value; }
        public object Get(string key) { object v; return Values.TryGetValue(key, out v) ? v : null; }
        public bool Contains(string key) { return Values.ContainsKey(key); }
        public object this[string key] { get { return Get(key); } set { Set(key, value); } }
        public void Clear() { Values.Clear(); }
    }
}
