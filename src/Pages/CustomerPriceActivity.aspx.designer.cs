namespace WebApplication.Pages
{
    public partial class CustomerPriceActivity
    {
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::DevExpress.Web.ASPxComboBox cbArea;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsArea;
        protected global::DevExpress.Web.ASPxComboBox cbProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::DevExpress.Web.ASPxRadioButtonList rdType;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsMonth;
        protected global::DevExpress.Web.ASPxButton FilterButton;
        protected global::System.Web.UI.WebControls.Literal ltratl;
        protected global::DevExpress.Web.ASPxGridView grDataBrand;
        protected global::DevExpress.Web.ASPxGridView grData;
        protected global::DevExpress.Web.ASPxGridView grALT;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
