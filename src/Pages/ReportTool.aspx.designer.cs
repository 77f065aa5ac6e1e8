namespace WebApplication.Pages
{
    public partial class ReportTool
    {
        protected global::DevExpress.Web.ASPxComboBox cbReport;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
        protected global::DevExpress.Web.ASPxComboBox cbYear;
        protected global::DevExpress.Web.ASPxCallbackPanel aspxExport;
        protected global::System.Web.UI.WebControls.HyperLink hpl;
    }
}
