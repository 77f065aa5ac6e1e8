namespace WebApplication.Pages.Employee
{
    public partial class OnlineTesting
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::System.Web.UI.WebControls.Literal ltrname;
        protected global::System.Web.UI.WebControls.Label lbtotal;
        protected global::System.Web.UI.WebControls.Label lbfinish;
        protected global::System.Web.UI.WebControls.Repeater rptQuestion;
        protected global::System.Web.UI.WebControls.Repeater rpNumber;
    }
}
