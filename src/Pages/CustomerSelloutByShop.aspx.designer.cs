namespace WebApplication.Pages
{
    public partial class CustomerSelloutByShop
    {
        protected global::DevExpress.Web.ASPxCallbackPanel aspCallbackPanel;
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
        protected global::DevExpress.Web.ASPxHiddenField hdfChart;
        protected global::DevExpress.Web.ASPxPageControl ASPxPageControl1;
        protected global::System.Web.UI.WebControls.Label lbqdealer;
        protected global::System.Web.UI.WebControls.Label lbqprovince;
        protected global::System.Web.UI.WebControls.Label lbqshopname;
        protected global::DevExpress.Web.ASPxGridView grDataQty;
        protected global::System.Web.UI.WebControls.Label lbadealer;
        protected global::System.Web.UI.WebControls.Label lbaprovince;
        protected global::System.Web.UI.WebControls.Label lbashopname;
        protected global::DevExpress.Web.ASPxGridView grData;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
