namespace WebApplication.Pages
{
    public partial class Changepassword
    {
        protected global::DevExpress.Web.ASPxFormLayout changepasswordFormLayout;

        protected global::DevExpress.Web.ASPxButtonEdit txtNewpassword;

        protected global::DevExpress.Web.ASPxButtonEdit txtconfirmpassword;

        protected global::DevExpress.Web.ASPxButton ASPxButtonEdit2;
    }
}
