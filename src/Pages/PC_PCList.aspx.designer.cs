namespace WebApplication.Pages
{
    public partial class PC_PCList
    {
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsWeek;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsArea;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsData;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::DevExpress.Web.ASPxComboBox cbWeek;
        protected global::DevExpress.Web.ASPxComboBox cbArea;
        protected global::DevExpress.Web.ASPxButton FilterButton;
        protected global::DevExpress.Web.ASPxButton ExportButton;
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;
        protected global::System.Web.UI.WebControls.HyperLink hplexcel;
        protected global::DevExpress.Web.ASPxGridView grData;
        protected global::DevExpress.Web.ASPxPivotGrid.ASPxPivotGrid gvWorkPlan;
    }
}
