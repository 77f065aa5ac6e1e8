/*
 * Shows the signed-in user's issued items in a DevExpress tree list and rebinds it during
 * callback-panel callbacks, or on load when the session flag "needBind" is true. On the first
 * request it seeds the hidden-field dictionary with the user name and a date range from a fixed
 * start to today. Each command-button label depends on the row's IssueId, and the footer Save
 * button's visibility is tied to the user's shop.
 */
using DevExpress.Web;
using DevExpress.Web.ASPxTreeList;
using LogicTier.Models;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages.Employee
{
    public partial class Issuedlist : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if(!IsPostBack)
            {
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                    // The date range runs from a fixed start date to today, formatted with
                    // m_Dateformat.
                    hdfKey.Set("UserName", userInfo.UserName);
                    hdfKey.Set("FromDate", "2018-01-01"); 
                    hdfKey.Set("ToDate", DateTime.Now.ToString(m_Dateformat));
                    treeList.ExpandToLevel(0);
            }
        }

        /// <summary>
        /// Binds the object data source first and then the tree list, so the tree list reads the
        /// freshly selected data.
        /// </summary>
        private void issueBind()
        {
            odsIssued.DataBind();
            treeList.DataBind();
        }

        protected async void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            issueBind();
        }


        protected void cbIssuedState_Init(object sender, EventArgs e)
        {
            this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        protected void rptIssued_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Footer)
            {
                ASPxButton btnSave = e.Item.FindControl("btnSave") as ASPxButton;
                // The button is shown exactly when blockEdit returns true for the user's ShopId.
                if (btnSave != null) btnSave.Visible = blockEdit(userInfo.ShopId);
            }
        }

        protected void gvIssue_Load(Object sender, EventArgs e)
        {
            // This rebinds only when the session value is present and true; a missing value or
            // false leaves the current binding in place.
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                issueBind();
            }
        }

        protected void treeList_CommandColumnButtonInitialize(object sender, TreeListCommandColumnButtonEventArgs e)
        {

            var node = treeList.FindNodeByKeyValue(e.NodeKey);
            if (node != null)
            {
                var dataItem = node.DataItem as LogicTier.Models.Issued;
                // IssueId 1 to 3 each get their own Vietnamese label, 4 hides the first custom
                // button, and any other value keeps the markup's default.
                switch (dataItem.IssueId)
                {
                    case 1:
                        {
                            e.CommandColumn.CustomButtons[0].Text = "báo hư lần 2";
                        }
                        break;
                    case 2:
                        {
                            e.CommandColumn.CustomButtons[0].Text = "Chờ sữa";
                        }
                        break;
                    case 3:
                        {
                            e.CommandColumn.CustomButtons[0].Text = "báo hoàn thành";
                        }
                        break;
                    case 4:
                        e.CommandColumn.CustomButtons[0].Visibility = TreeListCustomButtonVisibility.Hidden;
                        break;
                    default:
                        break;
                }

            }
        }

        protected void treeList_CustomCallback(object sender, TreeListCustomCallbackEventArgs e)
        {
        }


    }
}  
