namespace WebApplication.UserControls
{
    public partial class DisplayImageDetail
    {
        protected global::DevExpress.Web.ASPxCallbackPanel aspxCallbackLoadImage;
        protected global::System.Web.UI.WebControls.Repeater rptREF;
        protected global::System.Web.UI.WebControls.Repeater rptWM;
        protected global::System.Web.UI.WebControls.Repeater rptRAC;
        protected global::System.Web.UI.WebControls.Repeater rptVC;
        protected global::System.Web.UI.WebControls.Repeater rptAP;
        protected global::System.Web.UI.WebControls.Repeater rptRC;
        protected global::System.Web.UI.WebControls.Repeater rpppsilde;
    }
}
