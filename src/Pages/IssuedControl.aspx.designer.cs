namespace WebApplication.Pages
{
    public partial class IssuedControl
    {
        protected global::DevExpress.Web.ASPxFormLayout AddCommentFormLayout;
        protected global::DevExpress.Web.ASPxDateEdit fFromDate;
        protected global::DevExpress.Web.ASPxDateEdit fToDate;
        protected global::DevExpress.Web.ASPxComboBox cbRegion;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsRegion;
        protected global::DevExpress.Web.ASPxComboBox cbCity;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsCity;
        protected global::DevExpress.Web.ASPxComboBox cbAccount;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsAccount;
        protected global::DevExpress.Web.ASPxComboBox cbOutlet;
        protected global::System.Web.UI.WebControls.ObjectDataSource obsgetOutlet;
        protected global::DevExpress.Web.ASPxRadioButtonList OptionRadioButtonList;
        protected global::DevExpress.Web.ASPxComboBox cbLearder;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsLeader;
        protected global::DevExpress.Web.ASPxComboBox cbEmployee;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsEmployee;
        protected global::DevExpress.Web.ASPxComboBox cbIssuedState;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsissueState;
        protected global::DevExpress.Web.ASPxComboBox cboProduct;
        protected global::DevExpress.Web.ASPxButton FilterButton;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::ExportToolbar.ToolbarExport ToolbarExport1;
        protected global::DevExpress.Web.ASPxGridViewExporter ASPxGridViewExporter1;
        protected global::DevExpress.Web.ASPxButton btnSelectAll;
        protected global::DevExpress.Web.ASPxButton btnSelectAllOnPage;
        protected global::DevExpress.Web.ASPxButton btnUnselectAll;
        protected global::DevExpress.Web.ASPxGridView gvSale;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsSale;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsbyImg;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsEOutlets;
    }
}
