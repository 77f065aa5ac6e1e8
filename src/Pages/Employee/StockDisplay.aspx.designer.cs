namespace WebApplication.Pages.Employee
{
    public partial class StockDisplay
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfSaleId;
        protected global::DevExpress.Web.ASPxComboBox cbxOutlets;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsOutlet;
        protected global::DevExpress.Web.ASPxComboBox cbProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::System.Web.UI.WebControls.Repeater rptProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsStockDisplay;
        protected global::DevExpress.Web.ASPxButton btSave;
        protected global::DevExpress.Web.ASPxComboBox cbimgProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;
        protected global::DevExpress.Web.ASPxComboBox cbModel;
        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvPanel;
        protected global::DevExpress.Web.ASPxTextBox txComment;
        protected global::DevExpress.Web.ASPxUploadControl UploadControl;
        protected global::DevExpress.Web.ASPxButton btnSave;
        protected global::DevExpress.Web.ASPxButton btnClear;
        protected global::System.Web.UI.WebControls.Repeater rptDisplayImg;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsImgDisplay;
        protected global::System.Web.UI.WebControls.HiddenField hdfcomment;
    }
}
