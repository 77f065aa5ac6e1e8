/*
 * Binds a repeater of display rows for the current user, today, and the selected outlet and
 * product on every request, with the same null rules as for unselected filters. A second repeater
 * of images rebinds on each of its loads, and its footer Save button is shown or hidden by
 * blockEdit.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using LogicTier.Controllers;
using WebApplication.Code;
using System.Drawing.Imaging;
using System.Web.UI.HtmlControls;
using WebApplication.Services;
namespace WebApplication.Pages.Employee
{
    public partial class StockDisplay : Permission
    {
        int indexfile = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            if(!IsPostBack)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                // On the first GET, cpProduct on the product combo box starts as an empty string
                // alongside cpAlert.
                cbProduct.JSProperties["cpProduct"] = "";
            }
            
            bindModel();
        }

        protected async void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
        }

        protected void cbProduct_Init(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        private void bindModel()
        {
            string strShopId = null, strProductId = null;

            if (cbxOutlets.Value != null)
            {
                strShopId = cbxOutlets.Value.ToString();
            }
            if (cbProduct.Value != null)
            {
                strProductId = cbProduct.Value.ToString();
            }

            odsStockDisplay.SelectParameters["empId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsStockDisplay.SelectParameters["shopId"].DefaultValue = strShopId;
            odsStockDisplay.SelectParameters["rpDate"].DefaultValue = DateTime.Now.ToString(m_Dateformat);
            odsStockDisplay.SelectParameters["product"].DefaultValue = strProductId;

            odsStockDisplay.DataBind();
            rptProduct.DataBind();
        }

        /// <summary>
        /// Only the footer item is handled. The first check passes the selected outlet to
        /// blockEdit, or -1 when none is selected. With no outlet, the second check runs blockEdit
        /// again with the user's own ShopId, and that result decides the button's visibility.
        /// </summary>
        protected void rptDisplayImg_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Footer)
            {
                var btnSave = e.Item.FindControl("btnSave") as ASPxButton;
                if (btnSave != null)
                {
                    btnSave.Visible = blockEdit(cbxOutlets.Value != null ? Convert.ToInt32(cbxOutlets.Value) : -1);
                }
            }

            if (e.Item.ItemType == ListItemType.Footer && cbxOutlets.Value == null)
            {
                var btnSave = e.Item.FindControl("btnSave") as ASPxButton;
                if (btnSave != null)
                {
                    btnSave.Visible = blockEdit(userInfo.ShopId);
                }
            }
        }

        protected void cbModel_Init(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        protected void cbimgProduct_Init(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        /// <summary>
        /// Rebinding on every load refreshes the image list and raises ItemDataBound again, so the
        /// footer button is re-evaluated against the current outlet.
        /// </summary>
        protected void rptDisplayImg_Load(object sender, EventArgs e)
        {
            odsImgDisplay.DataBind();
            rptDisplayImg.DataBind();
        }
    }
}
