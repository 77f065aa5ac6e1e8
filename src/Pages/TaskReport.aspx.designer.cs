namespace WebApplication.Pages
{
    public partial class TaskReport
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::DevExpress.Web.ASPxComboBox cbSurvey;

        protected global::DevExpress.Web.ASPxButton FilterButton;

        protected global::DevExpress.Web.ASPxButton ExportButton;

        protected global::System.Web.UI.WebControls.Literal ltrSurvey;
    }
}
