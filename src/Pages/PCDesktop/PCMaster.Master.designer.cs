namespace WebApplication.Pages.PCDesktop
{
    public partial class PCMaster
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::DevExpress.Web.ASPxPanel TopPanel;
        protected global::DevExpress.Web.ASPxMenu NavMenu;
        protected global::System.Web.UI.WebControls.LinkButton btLogOut;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder Content;
    }
}
