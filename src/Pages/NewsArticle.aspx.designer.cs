namespace WebApplication.Pages
{
    public partial class NewsArticle
    {
        protected global::DevExpress.Web.ASPxFormLayout SearchFormLayout;

        protected global::DevExpress.Web.ASPxDateEdit fFromDate;

        protected global::DevExpress.Web.ASPxDateEdit fToDate;

        protected global::DevExpress.Web.ASPxButton FilterButton;

        protected global::DevExpress.Web.ASPxCallbackPanel DataCallback;

        protected global::DevExpress.Web.ASPxGridView gvNews;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsNews;

        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
