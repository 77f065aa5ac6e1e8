namespace WebApplication.Pages.PCDesktop
{
    public partial class PCProfile
    {
        protected global::System.Web.UI.WebControls.Literal ltr1;
        protected global::System.Web.UI.WebControls.Literal ltr2;
        protected global::System.Web.UI.WebControls.Literal ltr3;
        protected global::System.Web.UI.WebControls.Literal ltr4;
        protected global::System.Web.UI.WebControls.Literal ltr5;
        protected global::System.Web.UI.WebControls.Label lb0;
        protected global::System.Web.UI.WebControls.Label lb1;
        protected global::System.Web.UI.WebControls.Label lb2;
        protected global::System.Web.UI.WebControls.Label lb3;
        protected global::System.Web.UI.WebControls.Label lb4;
        protected global::System.Web.UI.WebControls.Label lb5;
        protected global::System.Web.UI.WebControls.Label lb6;
        protected global::System.Web.UI.WebControls.Label lb7;
        protected global::System.Web.UI.WebControls.Literal ltrdate1;
        protected global::System.Web.UI.WebControls.Label lb8;
        protected global::System.Web.UI.WebControls.Label lb9;
        protected global::System.Web.UI.WebControls.Literal ltrdate2;
        protected global::System.Web.UI.WebControls.Label lb10;
        protected global::System.Web.UI.WebControls.Label lb11;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::DevExpress.Web.ASPxHiddenField hdfKey;
    }
}
