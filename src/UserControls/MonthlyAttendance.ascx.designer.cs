namespace WebApplication.UserControls
{
    public partial class MonthlyAttendance
    {
        protected global::DevExpress.Web.ASPxComboBox cbYear;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
    }
}
