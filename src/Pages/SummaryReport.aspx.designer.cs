namespace WebApplication.Pages
{
    public partial class SummaryReport
    {
        protected global::System.Web.UI.WebControls.ObjectDataSource odsRegion;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsCity;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsAccount;
        protected global::System.Web.UI.WebControls.ObjectDataSource obsgetOutlet;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsLeader;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsEmployee;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsRange;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsCapacity;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsType;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsModel;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsSale;
        protected global::DevExpress.Web.ASPxDateEdit fFromDate;
        protected global::DevExpress.Web.ASPxDateEdit fToDate;
        protected global::DevExpress.Web.ASPxComboBox cbRegion;
        protected global::DevExpress.Web.ASPxComboBox cbCity;
        protected global::DevExpress.Web.ASPxComboBox cbAccount;
        protected global::DevExpress.Web.ASPxComboBox cbOutlet;
        protected global::DevExpress.Web.ASPxComboBox cbLearder;
        protected global::DevExpress.Web.ASPxComboBox cbEmployee;
        protected global::DevExpress.Web.ASPxComboBox cbProduct;
        protected global::DevExpress.Web.ASPxComboBox cbRange;
        protected global::DevExpress.Web.ASPxComboBox cbCapacity;
        protected global::DevExpress.Web.ASPxComboBox cbType;
        protected global::DevExpress.Web.ASPxComboBox cbModel;
        protected global::DevExpress.Web.ASPxComboBox cbreporttype;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxCallbackPanel ExportASPxCallbackPanel;
        protected global::System.Web.UI.WebControls.HyperLink hpExport;
        protected global::DevExpress.Web.ASPxCallbackPanel SummaryCallbackPanel;
        protected global::DevExpress.Web.ASPxPivotGrid.ASPxPivotGrid gvSummarySale;
    }
}
