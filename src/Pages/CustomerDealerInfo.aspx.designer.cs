namespace WebApplication.Pages
{
    public partial class CustomerDealerInfo
    {
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsMonth;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;
        protected global::System.Web.UI.WebControls.Label lblMonth;
        protected global::System.Web.UI.WebControls.Label lblLastMonth;
        protected global::System.Web.UI.WebControls.Label lblGap;
        protected global::DevExpress.Web.ASPxGridView gvMonth;
        protected global::DevExpress.Web.ASPxGridView gvLastMonth;
        protected global::DevExpress.Web.ASPxGridView gvGap;
        protected global::DevExpress.Web.ASPxGridView gvALM;
    }
}
