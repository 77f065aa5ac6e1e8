namespace WebApplication.Pages
{
    public partial class Products
    {
        protected global::DevExpress.Web.ASPxFormLayout AddCommentFormLayout;
        protected global::DevExpress.Web.ASPxComboBox cbProduct;
        protected global::DevExpress.Web.ASPxComboBox cbRange;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsRange;
        protected global::DevExpress.Web.ASPxComboBox cbCapacity;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsCapacity;
        protected global::DevExpress.Web.ASPxComboBox cbType;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsType;
        protected global::DevExpress.Web.ASPxButtonEdit txModel;
        protected global::DevExpress.Web.ASPxCheckBox chkfilter;
        protected global::DevExpress.Web.ASPxButton FilterButton;
        protected global::DevExpress.Web.ASPxButton btnopen;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor link1;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::ExportToolbar.ToolbarExport ToolbarExport1;
        protected global::DevExpress.Web.ASPxGridViewExporter ASPxGridViewExporter1;
        protected global::DevExpress.Web.ASPxButton btnSelectAll;
        protected global::DevExpress.Web.ASPxButton btnSelectAllOnPage;
        protected global::DevExpress.Web.ASPxButton btnUnselectAll;
        protected global::DevExpress.Web.ASPxGridView gvProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProductPrice;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProductList;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsrangeedit;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsCapacityedit;
        protected global::System.Web.UI.WebControls.ObjectDataSource odstypedit;
        protected global::DevExpress.Web.ASPxPopupControl pcImport;
        protected global::DevExpress.Web.ASPxPanel Panel1;
        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout1;
        protected global::DevExpress.Web.ASPxUploadControl uploadPrice;
        protected global::DevExpress.Web.ASPxButton btOK;
        protected global::DevExpress.Web.ASPxButton btCancel;
    }
}
