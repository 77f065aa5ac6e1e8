namespace WebApplication.Pages
{
    public partial class PriceControl
    {
        protected global::DevExpress.Web.ASPxButton DeleteButton;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTermDelete;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsMonth;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsMonthDelete;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsReportPrice;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsReportPriceDetail;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsPriceReportDelete;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::DevExpress.Web.ASPxComboBox cbTermDelete;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
        protected global::DevExpress.Web.ASPxComboBox cbMonthDelete;
        protected global::DevExpress.Web.ASPxComboBox cbModel;
        protected global::DevExpress.Web.ASPxComboBox cbOutlet;
        protected global::DevExpress.Web.ASPxGridView grReportPrice;
        protected global::DevExpress.Web.ASPxGridView grReportPriceDetail;
        protected global::DevExpress.Web.ASPxGridView grPriceReportDelete;
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;
        protected global::DevExpress.Web.ASPxCallbackPanel ImageExcelCallbackPanel;
        protected global::DevExpress.Web.ASPxCallbackPanel cpPriceDelete;
        protected global::System.Web.UI.WebControls.HyperLink hplexcel;
    }
}
