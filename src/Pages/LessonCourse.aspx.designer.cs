namespace WebApplication.Pages
{
    public partial class LessonCourse
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel2;
        protected global::System.Web.UI.WebControls.Label lbname;
        protected global::DevExpress.Web.ASPxGridView gvExam;
    }
}
