namespace WebApplication.Pages
{
    public partial class LessonDetail
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::System.Web.UI.WebControls.Label lbname;
        protected global::DevExpress.Web.ASPxFormLayout formLayout;
        protected global::System.Web.UI.WebControls.Repeater rptGalleryDel;
        protected global::System.Web.UI.WebControls.Repeater rptGallery;
        protected global::DevExpress.Web.ASPxGridView gvQuestion;
        protected global::DevExpress.Web.ASPxPopupControl pcImport;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl3;
        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout2;
        protected global::DevExpress.Web.ASPxUploadControl upImages;
        protected global::DevExpress.Web.ASPxButton btOK;
        protected global::DevExpress.Web.ASPxButton btCancel;
        protected global::DevExpress.Web.ASPxPopupControl pcQuestion;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout1;
        protected global::DevExpress.Web.ASPxUploadControl upQuestion;
        protected global::DevExpress.Web.ASPxButton btOKQ;
        protected global::DevExpress.Web.ASPxButton btCancelQ;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
