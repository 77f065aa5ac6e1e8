namespace WebApplication.Pages.Employee
{
    public partial class LessonList
    {
        protected global::System.Web.UI.WebControls.Repeater rpLesson;
    }
}
