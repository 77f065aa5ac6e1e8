namespace WebApplication.Pages.Employee
{
    public partial class Issuedlist
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;

        protected global::DevExpress.Web.ASPxHiddenField hdfKey;

        protected global::DevExpress.Web.ASPxTreeList.ASPxTreeList treeList;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsIssued;
    }
}
