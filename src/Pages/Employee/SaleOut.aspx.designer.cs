namespace WebApplication.Pages.Employee
{
    public partial class SaleOut
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfSaleId;
        protected global::DevExpress.Web.ASPxComboBox cbxOutlets;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsOutlet;
        protected global::DevExpress.Web.ASPxComboBox cbProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::DevExpress.Web.ASPxComboBox cbModel;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsModel;
        protected global::DevExpress.Web.ASPxLabel lbRange;
        protected global::DevExpress.Web.ASPxLabel lbCapacity;
        protected global::DevExpress.Web.ASPxLabel lbType;
        protected global::DevExpress.Web.ASPxComboBox cbColor;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsColor;
        protected global::DevExpress.Web.ASPxSpinEdit txQuantity;
        protected global::DevExpress.Web.ASPxSpinEdit txPrice;
        protected global::DevExpress.Web.ASPxLabel lbTotalValue;
        protected global::DevExpress.Web.ASPxTextBox txCustomerName;
        protected global::DevExpress.Web.ASPxTextBox txMobile;
        protected global::DevExpress.Web.ASPxTextBox txAddress;
        protected global::DevExpress.Web.ASPxButton btSave;
        protected global::DevExpress.Web.ASPxButton btnClearText;
        protected global::DevExpress.Web.ASPxDateEdit txReportDate;
        protected global::DevExpress.Web.ASPxGridView gvSale;
        protected global::DevExpress.Web.GridViewCommandColumnCustomButton btnEdit;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsSale;
    }
}
