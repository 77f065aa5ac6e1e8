namespace WebApplication.Pages
{
    public partial class Forum
    {
        protected global::DevExpress.Web.ASPxFormLayout SearchFormLayout;

        protected global::DevExpress.Web.ASPxDateEdit fFromDate;

        protected global::DevExpress.Web.ASPxDateEdit fToDate;

        protected global::DevExpress.Web.ASPxButton FilterButton;

        protected global::DevExpress.Web.ASPxCallbackPanel DataCallback;

        protected global::DevExpress.Web.ASPxGridView gvForum;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsForum;

        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
