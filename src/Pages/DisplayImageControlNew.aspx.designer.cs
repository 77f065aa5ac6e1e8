namespace WebApplication.Pages
{
    public partial class DisplayImageControlNew
    {
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsMonth;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::DevExpress.Web.ASPxDropDownEdit checkRegion;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsregion;
        protected global::DevExpress.Web.ASPxDropDownEdit checkComboBoxAccount;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsAccount;
        protected global::DevExpress.Web.ASPxDropDownEdit checkShopComboBox;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsShop;
        protected global::DevExpress.Web.ASPxButton FilterButton;
        protected global::DevExpress.Web.ASPxButton btnDownload;
        protected global::DevExpress.Web.ASPxGridViewExporter ASPxGridViewExporter1;
        protected global::DevExpress.Web.ASPxHyperLink hpExport;
        protected global::DevExpress.Web.ASPxGridView grSummary;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxButton btnSelectAll;
        protected global::DevExpress.Web.ASPxButton btnUnselectAll;
        protected global::DevExpress.Web.ASPxGridView gvSale;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsSale;
        protected global::DevExpress.Web.ASPxLabel lbDelId;
    }
}
