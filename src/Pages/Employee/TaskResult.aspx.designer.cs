namespace WebApplication.Pages.Employee
{
    public partial class TaskResult
    {
        protected global::System.Web.UI.WebControls.Repeater rpTask;

        protected global::DevExpress.Web.ASPxPanel Panel1;

        protected global::System.Web.UI.WebControls.Literal ltrname;

        protected global::DevExpress.Web.ASPxCallbackPanel aspxCallback;
    }
}
