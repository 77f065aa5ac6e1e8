namespace WebApplication.Pages.Employee
{
    public partial class LessonOnline
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfSelected;
        protected global::System.Web.UI.WebControls.HiddenField hfTotal;
        protected global::DevExpress.Web.ASPxButton btPrev;
        protected global::System.Web.UI.WebControls.Repeater rptLessions;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pages;
        protected global::System.Web.UI.WebControls.Literal ltrDocs;
        protected global::DevExpress.Web.ASPxLabel lbTotalPage;
    }
}
