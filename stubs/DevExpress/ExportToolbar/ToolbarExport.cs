// Stand-in for the DevExpress demo export toolbar (commercial DevExpress demo code, not served here): one postback link per format.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ExportToolbar
{
    public enum DemoExportFormat { Pdf, Xls, Xlsx, Rtf, Csv }

    public class ExportItemClickEventArgs : EventArgs
    {
        public ExportItemClickEventArgs(DemoExportFormat exportType) { ExportType = exportType; }
        public DemoExportFormat ExportType { get; private set; }
    }

    public delegate void ExportItemClickEventHandler(object source, ExportItemClickEventArgs e);

    /// <summary>Links Pdf, Xls, Xlsx, Rtf, Csv. A click is a postback with __EVENTTARGET = the toolbar's UniqueID and
    /// __EVENTARGUMENT = the format's name ("Xlsx"); it raises ItemClick with that ExportType.</summary>
    public class ToolbarExport : WebControl, IPostBackEventHandler
    {
        public event ExportItemClickEventHandler ItemClick;

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Span; } }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            DemoExportFormat format;
            if (ItemClick != null && Enum.TryParse(eventArgument, true, out format) && Enum.IsDefined(typeof(DemoExportFormat), format))
                ItemClick(this, new ExportItemClickEventArgs(format));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.GetPostBackEventReference(this, "");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("Export: ");
            foreach (DemoExportFormat format in Enum.GetValues(typeof(DemoExportFormat)))
            {
                string href = Page.ClientScript.GetPostBackClientHyperlink(this, format.ToString());
                writer.Write("<a class=\"dxExport\" href=\"" + HttpUtility.HtmlAttributeEncode(href) + "\">" + format + "</a> ");
            }
        }
    }
}
