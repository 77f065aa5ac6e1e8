namespace WebApplication.Pages
{
    public partial class SaleOutImportControl
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxUploadControl UploadControl;
        protected global::DevExpress.Web.ASPxButton btnConfirm;
        protected global::DevExpress.Web.ASPxGridView gvSale;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsSale;
    }
}
