namespace WebApplication.Pages
{
    public partial class StockDisplayControl
    {
        protected global::System.Web.UI.WebControls.ObjectDataSource obsgetOutlet;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsEmployee;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsLeader;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsCity;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsSale;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsEOutlets;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsEditemployee;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsweek;
        protected global::DevExpress.Web.ASPxComboBox cbEmployee;
        protected global::DevExpress.Web.ASPxComboBox cbLearder;
        protected global::DevExpress.Web.ASPxComboBox cbAccount;
        protected global::DevExpress.Web.ASPxComboBox cbRegion;
        protected global::DevExpress.Web.ASPxComboBox cbCity;
        protected global::DevExpress.Web.ASPxComboBox cbOutlet;
        protected global::DevExpress.Web.ASPxComboBox ddlYear;
        protected global::DevExpress.Web.ASPxComboBox ddlWeek;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxPivotGrid.ASPxPivotGrid gvSale;
        protected global::DevExpress.Web.ASPxDateEdit fFromDate;
        protected global::DevExpress.Web.ASPxDateEdit fToDate;
        protected global::DevExpress.Web.ASPxButton btnConfirm;
        protected global::DevExpress.Web.ASPxGridView gridstockdisplay;
        protected global::DevExpress.Web.ASPxGridViewExporter ASPxGridViewExporter1;
        protected global::System.Web.UI.WebControls.HyperLink hplexcel;
    }
}
