namespace WebApplication.Pages
{
    public partial class TestingCourse
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel2;

        protected global::System.Web.UI.WebControls.Label lbname;

        protected global::DevExpress.Web.ASPxFormLayout formLayout;

        protected global::DevExpress.Web.ASPxGridView gvExam;

        protected global::DevExpress.Web.ASPxPopupControl pcImport;

        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl3;

        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;

        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout2;

        protected global::System.Web.UI.WebControls.HiddenField hfId;

        protected global::DevExpress.Web.ASPxDateEdit txFrom;

        protected global::DevExpress.Web.ASPxDateEdit txTo;

        protected global::DevExpress.Web.ASPxButtonEdit txtNoQ;

        protected global::DevExpress.Web.ASPxButtonEdit txtNoT;

        protected global::DevExpress.Web.ASPxButton btOK;

        protected global::DevExpress.Web.ASPxButton btCancel;
    }
}
