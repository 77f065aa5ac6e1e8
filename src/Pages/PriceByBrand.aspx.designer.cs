namespace WebApplication.Pages
{
    public partial class PriceByBrand
    {
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsMonth;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
        protected global::DevExpress.Web.ASPxRadioButtonList rdProduct;
        protected global::System.Web.UI.WebControls.HyperLink linktemp;
        protected global::DevExpress.Web.ASPxButton btnopen;
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;
        protected global::DevExpress.Web.ASPxPageControl pageControl;
        protected global::System.Web.UI.WebControls.HyperLink hplexcel;
    }
}
