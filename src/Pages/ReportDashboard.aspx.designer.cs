namespace WebApplication.Pages
{
    public partial class ReportDashboard
    {
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
        protected global::System.Web.UI.WebControls.Label lblValue;
        protected global::System.Web.UI.WebControls.Label lblNumber;
        protected global::System.Web.UI.WebControls.Label lblmartket;
        protected global::System.Web.UI.WebControls.Label lblPlan;
        protected global::System.Web.UI.WebControls.Label lblActual;
        protected global::System.Web.UI.WebControls.Label lblChange;
    }
}
