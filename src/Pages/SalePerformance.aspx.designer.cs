namespace WebApplication.Pages
{
    public partial class SalePerformance
    {
        protected global::DevExpress.Web.ASPxDateEdit txReportDate;
        protected global::DevExpress.Web.ASPxComboBox cbAccount;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsAccount;
        protected global::DevExpress.Web.ASPxComboBox cbOutlet;
        protected global::System.Web.UI.WebControls.ObjectDataSource obsgetOutlet;
        protected global::DevExpress.Web.ASPxComboBox cbLearder;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsLeader;
        protected global::DevExpress.Web.ASPxComboBox cbEmployee;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsEmployee;
        protected global::DevExpress.Web.ASPxButton FilterButton;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::ExportToolbar.ToolbarExport ToolbarExport1;
        protected global::DevExpress.Web.ASPxGridViewExporter ASPxGridViewExporter1;
        protected global::DevExpress.Web.ASPxGridView gvSale;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsSale;
    }
}
