namespace WebApplication.Pages.Employee
{
    public partial class Compertitor
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxComboBox cbxOutlets;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsOutlet;
        protected global::DevExpress.Web.ASPxPageControl ASPxPageControl1;
        protected global::DevExpress.Web.ASPxLabel ASPxLabel1;
        protected global::DevExpress.Web.ASPxLabel lbProduct;
        protected global::DevExpress.Web.ASPxComboBox cbCompetitorName;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsObjectData;
        protected global::DevExpress.Web.ASPxComboBox cbType;
        protected global::DevExpress.Web.ASPxTextBox txModel;
        protected global::DevExpress.Web.ASPxSpinEdit txPrice;
        protected global::DevExpress.Web.ASPxButton btPricing;
        protected global::DevExpress.Web.ASPxComboBox cbCompetitorName2;
        protected global::DevExpress.Web.ASPxSpinEdit txREF;
        protected global::DevExpress.Web.ASPxSpinEdit txWM;
        protected global::DevExpress.Web.ASPxSpinEdit txRAC;
        protected global::DevExpress.Web.ASPxSpinEdit txVC;
        protected global::DevExpress.Web.ASPxSpinEdit txRC;
        protected global::DevExpress.Web.ASPxSpinEdit txAP;
        protected global::DevExpress.Web.ASPxButton btDisplay;
    }
}
