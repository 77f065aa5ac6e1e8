namespace WebApplication.Pages
{
    public partial class TestingDetail
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::System.Web.UI.WebControls.Label lbname;
        protected global::DevExpress.Web.ASPxFormLayout formLayout;
        protected global::DevExpress.Web.ASPxGridView gvQuestion;
        protected global::DevExpress.Web.ASPxPopupControl pcEdit;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl2;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel2;
        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout2;
        protected global::DevExpress.Web.ASPxButtonEdit txtname;
        protected global::DevExpress.Web.ASPxComboBox cbcorrect;
        protected global::DevExpress.Web.ASPxButtonEdit txta;
        protected global::DevExpress.Web.ASPxButtonEdit txtb;
        protected global::DevExpress.Web.ASPxButtonEdit txtc;
        protected global::DevExpress.Web.ASPxButtonEdit txtd;
        protected global::DevExpress.Web.ASPxButtonEdit txte;
        protected global::DevExpress.Web.ASPxButtonEdit txtf;
        protected global::System.Web.UI.WebControls.Literal ltrbSave;
        protected global::DevExpress.Web.ASPxButton ASPxButton2;
        protected global::DevExpress.Web.ASPxPopupControl pcQuestion;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout1;
        protected global::DevExpress.Web.ASPxUploadControl upQuestion;
        protected global::DevExpress.Web.ASPxButton btOKQ;
        protected global::DevExpress.Web.ASPxButton btCancelQ;
    }
}
