// Stand-in for DevExpress's callback control, drop-down editor and tab page content (commercial, not served here): only what
// the pages use.
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace DevExpress.Web
{
    /// <summary>A control without content whose callbacks are plain postbacks (PerformCallback(p) = __doPostBack(UniqueID, p));
    /// the values the code puts in JSProperties are rendered in its place as the callback panel's are.</summary>
    public class ASPxCallback : Control, IPostBackEventHandler
    {
        readonly Dictionary<string, object> jsProperties = new Dictionary<string, object>();

        public event CallbackEventHandlerBase Callback;

        public Dictionary<string, object> JSProperties { get { return jsProperties; } }
        public string ClientInstanceName { get; set; }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (Callback == null) return;
            try
            {
                Callback(this, new CallbackEventArgsBase(eventArgument ?? ""));
            }
            catch (Exception ex) when (!(ex is System.Threading.ThreadAbortException))
            {
                jsProperties["error"] = Dx.UnwrapMessage(ex);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Dx.PostBack(this, "");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<span id=\"" + ClientID + "\">");
            Dx.RenderJSProperties(writer, jsProperties);
            writer.Write("</span>");
            Dx.RenderClientObject(writer, this, ClientInstanceName, null);
        }
    }

    /// <summary>A drop-down editor, as a plain text box holding the text of what was picked (its drop-down window is client-side).</summary>
    public class ASPxDropDownEdit : ASPxTextBox { }

    /// <summary>The content of a tab page. A naming container, as the page control is in DevExpress: the IDs of the controls
    /// in it are its own, and their NamingContainer.NamingContainer is the page control's (a grid's detail row, ...).</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ContentControl : System.Web.UI.WebControls.PlaceHolder, INamingContainer { }
}
