namespace WebApplication.Pages.Employee
{
    public partial class Issued
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfSaleId;
        protected global::DevExpress.Web.ASPxComboBox cbxOutlets;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsOutlet;
        protected global::DevExpress.Web.ASPxTextBox txtIssueName;
        protected global::DevExpress.Web.ASPxComboBox cboProduct;
        protected global::DevExpress.Web.ASPxComboBox cbIssuedState;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsissueState;
        protected global::System.Web.UI.WebControls.Repeater rptIssued;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsIssued;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
