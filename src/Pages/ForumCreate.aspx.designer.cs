namespace WebApplication.Pages
{
    public partial class ForumCreate
    {
        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout1;

        protected global::DevExpress.Web.ASPxBinaryImage ImageControl;

        protected global::DevExpress.Web.ASPxButtonEdit txtTitle;

        protected global::DevExpress.Web.ASPxHtmlEditor.ASPxHtmlEditor editorContent;

        protected global::System.Web.UI.WebControls.HiddenField hfId;

        protected global::DevExpress.Web.ASPxDateEdit deDatePost;

        protected global::DevExpress.Web.ASPxRadioButtonList rdStatus;

        protected global::DevExpress.Web.ASPxUploadControl UploadControl;

        protected global::System.Web.UI.WebControls.HyperLink hpAttach;

        protected global::DevExpress.Web.ASPxCheckBox ckDelete;

        protected global::System.Web.UI.WebControls.Literal ltrbSave;

        protected global::DevExpress.Web.ASPxCallbackPanel FormCallback;
    }
}
