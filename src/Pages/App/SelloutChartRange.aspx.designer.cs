namespace WebApplication.Pages.App
{
    public partial class SelloutChartRange
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
