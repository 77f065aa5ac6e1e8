namespace WebApplication.Pages.Employee
{
    public partial class Stock
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfSaleId;
        protected global::DevExpress.Web.ASPxComboBox cbxOutlets;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsOutlet;
        protected global::DevExpress.Web.ASPxComboBox cbProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::System.Web.UI.WebControls.Repeater rptProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsStock;
        protected global::DevExpress.Web.ASPxButton btSave;
    }
}
