namespace WebApplication.Pages
{
    public partial class ShopChecking
    {
        protected global::DevExpress.Web.ASPxGridView grData;
        protected global::System.Web.UI.WebControls.HiddenField hfId;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxComboBox cbmonth;
        protected global::DevExpress.Web.ASPxComboBox cbyear;
        protected global::DevExpress.Web.ASPxTextBox txtnamenew;
    }
}
