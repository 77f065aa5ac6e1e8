namespace WebApplication.Pages
{
    public partial class Silder
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl sliders;
    }
}
