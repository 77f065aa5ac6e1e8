namespace WebApplication.Pages
{
    public partial class Community_News
    {
        protected global::System.Web.UI.WebControls.Literal ltrContent;

        protected global::System.Web.UI.WebControls.Literal ltrMoreEvents;
    }
}
