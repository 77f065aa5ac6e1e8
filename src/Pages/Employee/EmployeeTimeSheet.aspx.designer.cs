namespace WebApplication.Pages.Employee
{
    public partial class EmployeeTimeSheet
    {
        protected global::DevExpress.Web.ASPxDateEdit fFromDate;
        protected global::DevExpress.Web.ASPxDateEdit fToDate;
        protected global::DevExpress.Web.ASPxButton btnFilter;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxCardView CardView;
    }
}
