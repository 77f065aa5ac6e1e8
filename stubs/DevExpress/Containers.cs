// Stand-in for DevExpress containers (commercial, not served here): callback panel, popup and page control as plain panels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>The content of a panel (written directly inside the panel, without a PanelCollection wrapper).</summary>
    public class PanelContent : PlaceHolder { }

    /// <summary>A panel whose callbacks are plain postbacks: __EVENTTARGET = the panel's UniqueID,
    /// __EVENTARGUMENT = the parameter. The values the code puts in JSProperties are rendered after it as
    /// &lt;span class="dxjs" data-key="cpAlert"&gt;text&lt;/span&gt;.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxCallbackPanel : Panel, IPostBackEventHandler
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

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            Dx.RenderJSProperties(writer, jsProperties);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            Dx.RenderClientObject(writer, this, ClientInstanceName, null);
        }
    }

    /// <summary>A popup window, rendered in place as a plain titled block (always visible: there is no client side).</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxPopupControl : Panel
    {
        public string HeaderText { get; set; }
        public string ClientInstanceName { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(HeaderText))
                writer.Write("<div class=\"dxpcHeader\">" + HttpUtility.HtmlEncode(HeaderText) + "</div>");
            base.RenderContents(writer);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            Dx.RenderClientObject(writer, this, ClientInstanceName,
                "Show:function(){},Hide:function(){},GetVisible:function(){return true;}");
        }
    }

    /// <summary>A page of an ASPxPageControl; its controls are written directly inside it.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class TabPage : Panel
    {
        public string Text { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<h4 class=\"dxtcTab\">" + HttpUtility.HtmlEncode(Text ?? "") + "</h4>");
            base.RenderContents(writer);
        }
    }

    public class TabPageCollection
    {
        readonly List<TabPage> pages;
        internal TabPageCollection(List<TabPage> pages) { this.pages = pages; }
        public int Count { get { return pages.Count; } }
        public TabPage this[int index] { get { return pages[index]; } }
    }

    /// <summary>A tab control: every TabPage is rendered one after the other (no client-side tab switching).
    /// Its callbacks are those of the callback panel (PerformCallback, Callback, JSProperties).
    /// A naming container, as DevExpress's is: the IDs of the controls on its pages are its own.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxPageControl : ASPxCallbackPanel, INamingContainer
    {
        public TabPageCollection TabPages
        {
            get
            {
                List<TabPage> pages = new List<TabPage>();
                foreach (Control c in Controls) if (c is TabPage) pages.Add((TabPage)c);
                return new TabPageCollection(pages);
            }
        }
    }

    /// <summary>The content of a popup (written directly inside the popup, without a ContentCollection wrapper).</summary>
    public class PopupControlContentControl : PlaceHolder { }
}
