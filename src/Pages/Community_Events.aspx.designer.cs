namespace WebApplication.Pages
{
    public partial class Community_Events
    {
        protected global::System.Web.UI.WebControls.Literal ltrContent;

        protected global::System.Web.UI.WebControls.Literal ltrMoreEvents;
    }
}
