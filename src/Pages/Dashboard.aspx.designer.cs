namespace WebApplication.Pages
{
    public partial class Dashboard
    {
        protected global::System.Web.UI.WebControls.RadioButtonList rdfilter;

        protected global::DevExpress.Web.ASPxDateEdit fFromDate;

        protected global::DevExpress.Web.ASPxDateEdit fToDate;

        protected global::DevExpress.Web.ASPxComboBox ddlYear;

        protected global::DevExpress.Web.ASPxComboBox ddlMonth;

        protected global::DevExpress.Web.ASPxComboBox ddlWeek;

        protected global::DevExpress.Web.ASPxComboBox cbRegion;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsRegion;

        protected global::DevExpress.Web.ASPxComboBox cbCity;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsCity;

        protected global::DevExpress.Web.ASPxComboBox cbLearder;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsLeader;

        protected global::DevExpress.Web.ASPxComboBox cbEmployee;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsEmployee;

        protected global::DevExpress.Web.ASPxButton FilterButton;
    }
}
