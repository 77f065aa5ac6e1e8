namespace WebApplication.Pages
{
    public partial class CustomerMarketATL
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxFormLayout AddCommentFormLayout;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsMonth;
        protected global::DevExpress.Web.ASPxButton btFilter;
        protected global::DevExpress.Web.ASPxButton btCreateNew;
        protected global::DevExpress.Web.ASPxGridView grData;
        protected global::DevExpress.Web.ASPxPopupControl pcImport;
        protected global::DevExpress.Web.ASPxPanel Panel1;
        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout1;
        protected global::DevExpress.Web.ASPxDateEdit txFrom;
        protected global::DevExpress.Web.ASPxButtonEdit txtnamenew;
        protected global::DevExpress.Web.ASPxUploadControl upImages;
        protected global::DevExpress.Web.ASPxButton btOK;
        protected global::DevExpress.Web.ASPxButton btCancel;
        protected global::System.Web.UI.WebControls.HiddenField hfId;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
