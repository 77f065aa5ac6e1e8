namespace WebApplication.Pages.Employee
{
    public partial class TaskSurvey
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::DevExpress.Web.ASPxPanel TopPanel;
        protected global::DevExpress.Web.ASPxMenu NavMenu;
        protected global::System.Web.UI.WebControls.LinkButton btLogOut;
        protected global::System.Web.UI.WebControls.Literal ltrname;
        protected global::System.Web.UI.WebControls.Repeater rpTask;
        protected global::DevExpress.Web.ASPxCallbackPanel aspxCallback;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTask;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
