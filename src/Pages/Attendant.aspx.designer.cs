namespace WebApplication.Pages
{
    public partial class Attendant
    {
        protected global::DevExpress.Web.ASPxFormLayout AddCommentFormLayout;

        protected global::DevExpress.Web.ASPxDateEdit fFromDate;

        protected global::DevExpress.Web.ASPxDateEdit fToDate;

        protected global::DevExpress.Web.ASPxComboBox cbLearder;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsLeader;

        protected global::DevExpress.Web.ASPxComboBox cbEmployee;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsEmployee;

        protected global::DevExpress.Web.ASPxRadioButtonList OptionRadioButtonList;

        protected global::DevExpress.Web.ASPxButton FilterButton;

        protected global::DevExpress.Web.ASPxButton ASPxButton1;

        protected global::DevExpress.Web.ASPxCallbackPanel ImageExcelCallbackPanel;

        protected global::DevExpress.Web.PanelContent PanelContent3;

        protected global::System.Web.UI.WebControls.HyperLink hplexcel;

        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;

        protected global::ExportToolbar.ToolbarExport ToolbarExport1;

        protected global::DevExpress.Web.ASPxGridViewExporter ASPxGridViewExporter1;

        protected global::DevExpress.Web.ASPxButton btnSelectAll;

        protected global::DevExpress.Web.ASPxButton btnSelectAllOnPage;

        protected global::DevExpress.Web.ASPxButton btnUnselectAll;

        protected global::DevExpress.Web.ASPxGridView grWPlan;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsAttendant;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsDetails;
    }
}
