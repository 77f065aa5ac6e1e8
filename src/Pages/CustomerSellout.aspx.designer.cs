namespace WebApplication.Pages
{
    public partial class CustomerSellout
    {
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;
        protected global::DevExpress.Web.ASPxComboBox cbMonth;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsMonth;
        protected global::DevExpress.Web.ASPxComboBox cbTerm;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsTerm;
        protected global::DevExpress.Web.ASPxDropDownEdit checkRegion;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsregion;
        protected global::DevExpress.Web.ASPxRadioButtonList rdProduct;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProduct;
        protected global::DevExpress.Web.ASPxRadioButtonList rdr2;
        protected global::DevExpress.Web.ASPxButton FilterButton;
        protected global::DevExpress.Web.ASPxButton ASPxButton1;
        protected global::DevExpress.Web.ASPxCallbackPanel ImageExcelCallbackPanel;
        protected global::DevExpress.Web.PanelContent PanelContent3;
        protected global::System.Web.UI.WebControls.HyperLink hplexcel;
        protected global::DevExpress.Web.ASPxHiddenField hdfChart;
        protected global::DevExpress.Web.ASPxPageControl ASPxPageControl1;
        protected global::System.Web.UI.WebControls.Label LbDay;
        protected global::System.Web.UI.WebControls.Label LbLast_Year_Amt;
        protected global::System.Web.UI.WebControls.Label LbLast_Year_Qty;
        protected global::System.Web.UI.WebControls.Label LbResult_Amt;
        protected global::System.Web.UI.WebControls.Label LbResult_Qty;
        protected global::System.Web.UI.WebControls.Label LbTargetQty;
        protected global::System.Web.UI.WebControls.Label LbTargetAmt;
        protected global::System.Web.UI.WebControls.Label LbQtyAT;
        protected global::System.Web.UI.WebControls.Label LbAmtAT;
        protected global::System.Web.UI.WebControls.Label LbQtyALY;
        protected global::System.Web.UI.WebControls.Label LbAmtALY;
        protected global::System.Web.UI.WebControls.Label RTarget_Qty;
        protected global::System.Web.UI.WebControls.Label RResult_Qty;
        protected global::System.Web.UI.WebControls.Label RLast_Qty;
        protected global::System.Web.UI.WebControls.Label RTarget_Amt;
        protected global::System.Web.UI.WebControls.Label RResult_Amt;
        protected global::System.Web.UI.WebControls.Label RLast_Amt;
        protected global::System.Web.UI.WebControls.Label RLbRange;
        protected global::System.Web.UI.WebControls.Label RAT_Qty;
        protected global::System.Web.UI.WebControls.Label RALY_Qty;
        protected global::System.Web.UI.WebControls.Label RAT_Amt;
        protected global::System.Web.UI.WebControls.Label RALY_Amt;
        protected global::DevExpress.Web.ASPxPageControl pageControl;
        protected global::DevExpress.Web.ASPxGridView grDataQty;
        protected global::DevExpress.Web.ASPxGridView grData;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
