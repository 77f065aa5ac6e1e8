namespace WebApplication.Pages.Employee
{
    public partial class Tasks
    {
        protected global::System.Web.UI.WebControls.Repeater rpTask;

        protected global::System.Web.UI.WebControls.Literal ltrname;
    }
}
