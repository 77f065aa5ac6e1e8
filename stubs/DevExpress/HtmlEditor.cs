// Stand-in for the DevExpress HTML editor (commercial, not served here): a text area whose text is the HTML, posted back as typed.
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxHtmlEditor
{
    /// <summary>A &lt;textarea name="UniqueID"&gt; holding the HTML source; Html is what was posted, kept in ViewState.</summary>
    public class ASPxHtmlEditor : WebControl, IPostBackDataHandler
    {
        public string Html
        {
            get { return ViewState["Html"] as string ?? ""; }
            set { ViewState["Html"] = value; }
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null) return false;
            Html = posted;
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent() { }

        // Written by hand: a browser drops the line break after <textarea>, so the text comes back as it was.
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<textarea name=\"" + HttpUtility.HtmlAttributeEncode(UniqueID) + "\" id=\"" + ClientID + "\" rows=\"10\" cols=\"80\">\r\n"
                + HttpUtility.HtmlEncode(Html) + "</textarea>");
        }
    }
}
