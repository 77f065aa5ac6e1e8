namespace WebApplication.Pages
{
    public partial class ImageAnswerUpload
    {
        protected global::System.Web.UI.WebControls.Image Image1;
        protected global::System.Web.UI.WebControls.FileUpload upFile;
    }
}
