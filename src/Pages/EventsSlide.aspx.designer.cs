namespace WebApplication.Pages
{
    public partial class EventsSlide
    {
        protected global::DevExpress.Web.ASPxPageControl TabPage;

        protected global::System.Web.UI.WebControls.Repeater rplistGallery;

        protected global::System.Web.UI.WebControls.Repeater rptGallery;

        protected global::DevExpress.Web.ASPxPopupControl popup;

        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl3;

        protected global::DevExpress.Web.ASPxPageControl pageControl;

        protected global::DevExpress.Web.ASPxCallbackPanel slideCallback;

        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout3;

        protected global::DevExpress.Web.ASPxUploadControl upImages;

        protected global::DevExpress.Web.ASPxButton bSubmit2;
    }
}
