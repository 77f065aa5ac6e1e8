namespace WebApplication.Pages
{
    public partial class Lessons
    {
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel3;
        protected global::DevExpress.Web.ASPxFormLayout AddCommentFormLayout;
        protected global::DevExpress.Web.ASPxButtonEdit txtname;
        protected global::DevExpress.Web.ASPxComboBox cbCategories;
        protected global::DevExpress.Web.ASPxButton btFilter;
        protected global::DevExpress.Web.ASPxButton btCreateNew;
        protected global::DevExpress.Web.ASPxButton btSort;
        protected global::DevExpress.Web.ASPxGridView gvLessions;
        protected global::DevExpress.Web.ASPxPopupControl pcImport;
        protected global::DevExpress.Web.ASPxPanel Panel1;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel1;
        protected global::DevExpress.Web.ASPxFormLayout ASPxFormLayout1;
        protected global::DevExpress.Web.ASPxCheckBox ckDraviria;
        protected global::DevExpress.Web.ASPxButtonEdit txtnameedit;
        protected global::DevExpress.Web.ASPxComboBox cbCategoriesedit;
        protected global::System.Web.UI.WebControls.Literal ltrbSave;
        protected global::DevExpress.Web.ASPxPopupControl pcSort;
        protected global::DevExpress.Web.ASPxPanel ASPxPanel1;
        protected global::DevExpress.Web.ASPxCallbackPanel ASPxCallbackPanel2;
        protected global::System.Web.UI.WebControls.Repeater rptGallery;
        protected global::System.Web.UI.WebControls.HiddenField hfLessionId;
    }
}
