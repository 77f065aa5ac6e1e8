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

    /// <summary>Key/value pairs kept across postbacks; they round-trip through one hidden input (JSON), so the values the
    /// client object (ClientInstanceName: Set(key, value), Get(key)) sets reach the server as text.</summary>
    public class ASPxHiddenField : Control, IPostBackDataHandler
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
        public object this[string key] { get { return Get(key); } set { Set(key, value); } }

        public string ClientInstanceName { get; set; }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (string.IsNullOrEmpty(posted)) return false;
            var values = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<Dictionary<string, object>>(posted);
            // Every posted value is kept as a string, so a number or date set on the server comes
            // back as text after a postback. DevExpress's hidden field keeps the value types
            // instead.
            if (values != null) foreach (var pair in values) Values[pair.Key] = pair.Value == null ? null : System.Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        protected override void Render(HtmlTextWriter writer)
        {
            var texts = new Dictionary<string, string>();
            foreach (var pair in Values) texts[pair.Key] = pair.Value == null ? null : System.Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture);
            writer.Write("<input type=\"hidden\" id=\"" + ClientID + "\" name=\"" + HttpUtility.HtmlAttributeEncode(UniqueID) + "\" value=\""
                + HttpUtility.HtmlAttributeEncode(new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(texts)) + "\" />");
            if (string.IsNullOrEmpty(ClientInstanceName)) return;
            string input = "document.getElementById(" + HttpUtility.JavaScriptStringEncode(ClientID, true) + ")";
            writer.Write("<script type=\"text/javascript\">window[" + HttpUtility.JavaScriptStringEncode(ClientInstanceName, true) + "]={"
                + "Get:function(k){var v=JSON.parse(" + input + ".value||'{}');return v[k];},"
                + "Set:function(k,x){var e=" + input + ",v=JSON.parse(e.value||'{}');v[k]=x==null?null:String(x);e.value=JSON.stringify(v);}};</script>");
        }
    }
}
