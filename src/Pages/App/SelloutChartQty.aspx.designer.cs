namespace WebApplication.Pages.App
{
    public partial class SelloutChartQty
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
