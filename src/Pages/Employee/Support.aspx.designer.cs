namespace WebApplication.Pages.Employee
{
    public partial class Support
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxComboBox Outlets;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsOutlet;
        protected global::DevExpress.Web.ASPxBinaryImage imgCheckIn;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvPanelIn;
        protected global::DevExpress.Web.ASPxButton btnIn;
        protected global::DevExpress.Web.ASPxButton btnClearIn;
        protected global::DevExpress.Web.ASPxBinaryImage imgCheckOut;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvPanelOut;
        protected global::DevExpress.Web.ASPxTextBox txComment;
        protected global::DevExpress.Web.ASPxButton btnOut;
        protected global::DevExpress.Web.ASPxButton btnClearOut;
        protected global::DevExpress.Web.ASPxLabel lbAddress;
    }
}
