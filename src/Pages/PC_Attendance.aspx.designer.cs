namespace WebApplication.Pages
{
    public partial class PC_Attendance
    {
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::DevExpress.Web.ASPxDateEdit txtDate;
        protected global::DevExpress.Web.ASPxComboBox cbArea;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsArea;
        protected global::DevExpress.Web.ASPxDropDownEdit checkRegion;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsregion;
        protected global::DevExpress.Web.ASPxComboBox cbProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::DevExpress.Web.ASPxDropDownEdit checkComboBoxAccount;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsAccount;
        protected global::DevExpress.Web.ASPxComboBox cbStatus;
        protected global::DevExpress.Web.ASPxDropDownEdit checkShopComboBox;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsShop;
        protected global::DevExpress.Web.ASPxButton FilterButton;
        protected global::DevExpress.Web.ASPxButton ExportButton;
        protected global::System.Web.UI.WebControls.HyperLink hplexcel;
        protected global::DevExpress.Web.ASPxGridView grData;
        protected global::System.Web.UI.WebControls.Literal ltrsum;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
