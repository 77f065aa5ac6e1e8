namespace WebApplication.Pages.PCDesktop
{
    public partial class PCAttendance
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxDateEdit txFrom;
        protected global::DevExpress.Web.ASPxDateEdit txTo;
        protected global::DevExpress.Web.ASPxButton FilterButton;
        protected global::DevExpress.Web.ASPxButton ASPxButton1;
        protected global::DevExpress.Web.ASPxCallbackPanel ImageExcelCallbackPanel;
        protected global::DevExpress.Web.PanelContent PanelContent3;
        protected global::System.Web.UI.WebControls.HyperLink hplexcel;
        protected global::DevExpress.Web.ASPxGridView gvAttendance;
    }
}
