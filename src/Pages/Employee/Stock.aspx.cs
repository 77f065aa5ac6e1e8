/*
 * Lists the current user's items for today in a repeater, filtered by the selected outlet and
 * product. Page_Load calls bindModel on every request, postbacks included, so the list always
 * follows the combo boxes' current values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using LogicTier.Controllers;
using WebApplication.Code;
using WebApplication.Services;
namespace WebApplication.Pages.Employee
{
    public partial class Stock : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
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

        /// <summary>
        /// An unselected outlet or product sets that parameter to null, and rpDate is always today
        /// in m_Dateformat.
        /// </summary>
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

            odsStock.SelectParameters["empId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsStock.SelectParameters["shopId"].DefaultValue = strShopId;
            odsStock.SelectParameters["rpDate"].DefaultValue = DateTime.Now.ToString(m_Dateformat);
            odsStock.SelectParameters["product"].DefaultValue = strProductId;

            odsStock.DataBind();
            rptProduct.DataBind();
        }
    }
}
