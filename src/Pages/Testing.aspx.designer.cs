namespace WebApplication.Pages
{
    public partial class Testing
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel3;

        protected global::DevExpress.Web.ASPxGridView gvLessions;

        protected global::DevExpress.Web.ASPxPopupControl pcImport;

        protected global::DevExpress.Web.ASPxPanel Panel1;

        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;

        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout1;

        protected global::DevExpress.Web.ASPxButtonEdit txtnameedit;

        protected global::System.Web.UI.WebControls.Literal ltrbSave;
    }
}
