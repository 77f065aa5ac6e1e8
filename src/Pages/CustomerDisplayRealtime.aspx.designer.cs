namespace WebApplication.Pages
{
    public partial class CustomerDisplayRealtime
    {
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::DevExpress.Web.ASPxDateEdit txtDate;
        protected global::DevExpress.Web.ASPxComboBox cbArea;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsArea;
        protected global::DevExpress.Web.ASPxRadioButtonList rdProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::DevExpress.Web.ASPxCallbackPanel ImageExcelCallbackPanel;
        protected global::System.Web.UI.WebControls.HyperLink hplexcel;
        protected global::DevExpress.Web.ASPxGridView grDisplayWeek;
        protected global::DevExpress.Web.ASPxGridView grData;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
