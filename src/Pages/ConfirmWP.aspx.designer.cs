namespace WebApplication.Pages
{
    public partial class ConfirmWP
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal ltrhtml;
    }
}
