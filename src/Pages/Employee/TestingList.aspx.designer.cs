namespace WebApplication.Pages.Employee
{
    public partial class TestingList
    {
        protected global::System.Web.UI.WebControls.Literal ltrTest;
    }
}
