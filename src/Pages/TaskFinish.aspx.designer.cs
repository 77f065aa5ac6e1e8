namespace WebApplication.Pages
{
    public partial class TaskFinish
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel3;

        protected global::DevExpress.Web.ASPxRadioButtonList rbStatusF;

        protected global::DevExpress.Web.ASPxButton ASPxButton1;

        protected global::DevExpress.Web.ASPxCallbackPanel ImageExcelCallbackPanel;

        protected global::DevExpress.Web.PanelContent PanelContent3;

        protected global::System.Web.UI.WebControls.HyperLink hplexcel;

        protected global::DevExpress.Web.ASPxGridView gvTaskFinish;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsTask;
    }
}
