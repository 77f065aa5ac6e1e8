namespace WebApplication.Pages
{
    public partial class ImportFile
    {
        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout2;

        protected global::DevExpress.Web.ASPxUploadControl upFile;

        protected global::DevExpress.Web.ASPxButton ASPxButton2;
    }
}
