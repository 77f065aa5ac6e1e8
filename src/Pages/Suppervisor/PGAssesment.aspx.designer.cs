namespace WebApplication.Pages.Suppervisor
{
    public partial class PGAssesment
    {
        protected global::System.Web.UI.WebControls.Repeater RpAssessment;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
        protected global::DevExpress.Web.ASPxCallback ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxPopupControl pcAlert;
        protected global::DevExpress.Web.ASPxPanel Panel1;
        protected global::DevExpress.Web.ASPxButton btOK;
    }
}
