namespace WebApplication.Pages
{
    public partial class CustomerDisplay
    {
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;

        protected global::DevExpress.Web.ASPxComboBox cbTerm;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;

        protected global::DevExpress.Web.ASPxComboBox cbWeek;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsWeek;

        protected global::DevExpress.Web.ASPxComboBox cbArea;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsArea;

        protected global::DevExpress.Web.ASPxComboBox cbAccount;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsAccount;

        protected global::DevExpress.Web.ASPxDropDownEdit checkRegion;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsregion;

        protected global::DevExpress.Web.ASPxRadioButtonList rdProduct;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;

        protected global::DevExpress.Web.ASPxButton FilterButton;

        protected global::DevExpress.Web.ASPxButton ASPxButton1;

        protected global::DevExpress.Web.ASPxCallbackPanel ImageExcelCallbackPanel;

        protected global::DevExpress.Web.PanelContent PanelContent3;

        protected global::System.Web.UI.WebControls.HyperLink hplexcel;

        protected global::DevExpress.Web.ASPxGridView grDisplayWeek;

        protected global::DevExpress.Web.ASPxGridView grData;

        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
