namespace WebApplication.Pages
{
    public partial class Employees
    {
        protected global::DevExpress.Web.ASPxGridView gvEmployee;
        protected global::DevExpress.Web.ASPxTextBox fEmployeeCode;
        protected global::DevExpress.Web.ASPxComboBox fPosition;
        protected global::DevExpress.Web.ASPxComboBox fParentId;
        protected global::DevExpress.Web.ASPxTextBox txtFulname;
        protected global::DevExpress.Web.ASPxDateEdit txtmonthtargetDate;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxPivotGrid.ASPxPivotGrid gvincentive;
        protected global::System.Web.UI.WebControls.Label lbcode;
        protected global::System.Web.UI.WebControls.HiddenField hfaccid;
        protected global::System.Web.UI.WebControls.HiddenField hfaccname;
        protected global::DevExpress.Web.ASPxGridViewExporter ASPxGridViewExporter1;
        protected global::DevExpress.Web.ASPxPivotGrid.ASPxPivotGridExporter ASPxPivotGridExporter1;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsEmployee;
        protected global::System.Web.UI.WebControls.ObjectDataSource odstarget;
        protected global::System.Web.UI.WebControls.ObjectDataSource obsgetOutlet;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsParentIdByPos;
        protected global::System.Web.UI.WebControls.ObjectDataSource fodsParent;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsDistrict;
        protected global::ExportToolbar.ToolbarExport ToolbarExport1;
        protected global::ExportToolbar.ToolbarExport ToolbarExport2;
    }
}
