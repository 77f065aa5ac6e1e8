namespace WebApplication.Pages
{
    public partial class WebForm1
    {
        protected global::DevExpress.Web.ASPxUploadControl upFile;
        protected global::DevExpress.Web.ASPxButton bSubmit;
    }
}
