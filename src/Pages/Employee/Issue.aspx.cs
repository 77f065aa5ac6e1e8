/*
 * Loads the issue named by the Id query string into an edit form. On the first request Page_Load
 * seeds the hidden field with default keys and a date range, then calls IssueBind. IssueBind
 * overwrites ObjectId and ParentID and selects the product, outlet and next state. cbIssuedState
 * is bound in its Init handler, which runs before Page_Load, so its items already exist when
 * IssueBind selects one by value.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages.Employee
{
    public partial class Issued : Permission
    {
        #region EVENTS
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                this.hdfKey.Set("ObjectId", 0);
                this.hdfKey.Set("ParentID", 0);
                this.hdfKey.Set("userName", userInfo.UserName);
                hdfKey.Set("FromDate", "2018-01-01");
                hdfKey.Set("ToDate", DateTime.Now.ToString(m_Dateformat));
                IssueBind();
            }
        }
        private void IssueBind()
        {
            long Id = 0;
            // If the Id is empty, Id stays 0 and the form keeps its defaults. A non-numeric Id
            // makes Convert.ToInt64 throw FormatException.
            if (this.GetIssuedId.Length > 0)
            {
                Id = Convert.ToInt64(this.GetIssuedId);
            }
            if (Id == 0)
            {
                return;
            }
            LogicTier.Models.Issued objIssued = new LogicTier.Controllers.IssuedBL().GetbyId(Id);
            if (objIssued != null)
            {
                cboProduct.SelectedItem = cboProduct.Items.FindByValue(objIssued.Product);
                cbxOutlets.SelectedItem = cbxOutlets.Items.FindByValue(objIssued.ShopId);
                // The loaded issue's keys go into the hidden field, where client script can read
                // them.
                this.hdfKey.Set("ObjectId", objIssued.ObjectId);
                this.hdfKey.Set("ParentID", objIssued.ParentID);
                // The state list is preselected one step past ObjectId: ObjectId 3 selects the
                // item whose value is 4. ObjectId.Value throws if ObjectId is null.
                int Next = objIssued.ObjectId.Value + 1;
                txtIssueName.Text = objIssued.IssueName;
                cbIssuedState.SelectedItem = cbIssuedState.Items.FindByValue(Next);
            }
        }
        #endregion
        #region INTERNAL
        private string GetIssuedId
        {
            get
            {
                return ToString(Request.QueryString["Id"]);
            }
        }

        #endregion
        protected async void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
        }
        /// <summary>
        /// Copies the filters into odsIssued's select parameters, with id always empty. It then
        /// binds the data source before the repeater so the repeater reads the new results.
        /// </summary>
        private void IssueBind(string shopId, string Product, string from, string to, string IssuedId)
        {
            odsIssued.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsIssued.SelectParameters["id"].DefaultValue = "";
            odsIssued.SelectParameters["shopId"].DefaultValue = shopId;
            odsIssued.SelectParameters["Product"].DefaultValue = Product;
            odsIssued.SelectParameters["from"].DefaultValue = from;
            odsIssued.SelectParameters["to"].DefaultValue = to;
            odsIssued.SelectParameters["IssuedId"].DefaultValue = IssuedId;
            odsIssued.DataBind();
            rptIssued.DataBind();
        }

        protected void cbIssuedState_Init(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            cbIssuedState.DataBind();
        }

        protected void rptIssued_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Footer)
            {
                ASPxButton btnSave = e.Item.FindControl("btnSave") as ASPxButton;
                if (btnSave != null)
                {
                    // The footer Save button is shown only when blockEdit returns true for the
                    // user's shop.
                    btnSave.Visible = this.blockEdit(userInfo.ShopId);
                }
            }
        }
    }
}
