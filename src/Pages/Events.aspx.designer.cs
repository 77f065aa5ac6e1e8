namespace WebApplication.Pages
{
    public partial class Events
    {
        protected global::DevExpress.Web.ASPxCallbackPanel DataCallback;

        protected global::DevExpress.Web.ASPxDateEdit fFromDate;

        protected global::DevExpress.Web.ASPxDateEdit fToDate;

        protected global::DevExpress.Web.ASPxGridView gvEvents;
    }
}
