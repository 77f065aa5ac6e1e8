namespace WebApplication.Pages
{
    public partial class CustomerMain
    {
        protected global::System.Web.UI.WebControls.Literal ltrmenu;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
