/*
 * Fills the competitor entry form for the current employee with data from CompertitorBL. The data
 * is filtered by the outlet chosen in cbxOutlets (if one is chosen), by a brand, and by today's
 * date. bindData fills one of two form sections, chosen by opt. With "bindPri" it fills type,
 * model and price from the first returned row. With "bindQuariza" it writes each row's Quantity
 * into the box matching its Product code. clearText empties both sections, and Page_Load only
 * prepares the client alert.
 */
using LogicTier.Controllers;
using LogicTier.Models;
using DevExpress.Web;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;
using Newtonsoft.Json;

namespace WebApplication.Pages.Employee
{
    public partial class Compertitor : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
               // On the first request the callback panel's cpAlert client property starts empty;
               // postbacks leave whatever value it was last given.
               ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            }
        }

        private bool bindData(string opt, string brand)
        {
            // With no outlet selected, shopId stays null and getList gets null as its shop
            // argument.
            int? shopId = null;
            if (cbxOutlets.Value != null)
            {
                shopId = Convert.ToInt32(cbxOutlets.Value);
            }

            // The same string is passed as both range ends, so the query covers only the current
            // day, formatted with the inherited m_Dateformat.
            string date = DateTime.Now.ToString(m_Dateformat);

            var questLst = new CompertitorBL().getList(userInfo.UserName
                                                        , userInfo.EmployeeId
                                                        , shopId
                                                        , null
                                                        , brand
                                                        , date
                                                        , date);

            if (opt == "bindPri")
            {
                // Only the first row is read; an empty list sets the type to null and both boxes
                // to "", and txPrice is filled from that row's Quantity.
                cbType.Value = questLst.Count > 0 ? questLst[0].Type : null;
                txModel.Text = questLst.Count > 0 ? questLst[0].Model : "";
                txPrice.Text = questLst.Count > 0 ? questLst[0].Quantity.ToString() : "";
            }
            else if (opt == "bindQuariza")
            {
                if (questLst.Count > 0)
                {
                    for (int i = 0; i < questLst.Count; i++)
                    {
                        var item = questLst[i];
                        // Rows with any other Product code are skipped, and a later row with a
                        // repeated code overwrites the earlier one. Boxes with no matching row
                        // keep their previous text when the list is not empty.
                        if (item.Product == "REF")
                        {
                            txREF.Text = item.Quantity.ToString();
                        }
                        else if (item.Product == "WM")
                        {
                            txWM.Text = item.Quantity.ToString();
                        }
                        else if (item.Product == "RAC")
                        {
                            txRAC.Text = item.Quantity.ToString();
                        }
                        else if (item.Product == "VC")
                        {
                            txVC.Text = item.Quantity.ToString();
                        }
                        else if (item.Product == "RC")
                        {
                            txRC.Text = item.Quantity.ToString();
                        }
                        else if (item.Product == "AP")
                        {
                            txAP.Text = item.Quantity.ToString();
                        }
                    }
                }
                else
                {
                    // An empty result clears all six quantity boxes so values from an earlier
                    // outlet or brand do not linger.
                    txREF.Text = "";
                    txWM.Text = "";
                    txRAC.Text = "";
                    txVC.Text = "";
                    txRC.Text = "";
                    txAP.Text = "";
                }
            }


            // True is returned on every path, so the result does not tell whether any rows were
            // found.
            return true;
        }

        /// <summary>
        /// Resets both form sections, including the two competitor-name combo boxes, which bindData
        /// itself never sets.
        /// </summary>
        private void clearText()
        {
            cbCompetitorName.Value = null;
            cbType.Value = null;
            txModel.Text = string.Empty;
            txPrice.Text = string.Empty;

            cbCompetitorName2.Value = null;
            txREF.Text = string.Empty;
            txWM.Text = string.Empty;
            txRAC.Text = string.Empty;
            txVC.Text = string.Empty;
            txRC.Text = string.Empty;
            txAP.Text = string.Empty;
        }
    }
}
