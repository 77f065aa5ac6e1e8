namespace WebApplication.Pages.Employee
{
    public partial class DailySale
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxDateEdit txReportDate;
        protected global::DevExpress.Web.ASPxButton btFilter;
        protected global::DevExpress.Web.ASPxCardView cvSale;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsDailySale;
    }
}
