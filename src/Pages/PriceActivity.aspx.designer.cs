namespace WebApplication.Pages
{
    public partial class PriceActivity
    {
        protected global::DevExpress.Web.ASPxComboBox cbYear;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
        protected global::DevExpress.Web.ASPxComboBox cbBrand;
        protected global::DevExpress.Web.ASPxComboBox cbAccount;
        protected global::DevExpress.Web.ASPxGridView grData;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfId;
        protected global::DevExpress.Web.ASPxDateEdit deDatePost;
        protected global::DevExpress.Web.ASPxTextBox txtnamenew;
        protected global::DevExpress.Web.ASPxUploadControl upImages;
    }
}
