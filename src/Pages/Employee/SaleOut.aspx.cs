/*
 * Page where an employee enters sales of a model at a shop and lists them in a grid for one report
 * date. The callback panel handles two commands. "filter" sets Session["needBind"] and rebinds the
 * grid. "save" validates the form, builds a LogicTier.Models.SaleOut and inserts or updates it
 * through SaleOutBL, depending on hfSaleId. The save then clears the form and refreshes the grid.
 * The grid's edit button loads a stored sale back into the form through bindSale. The model and
 * color combo boxes reload their lists when the client calls back with a product. Messages reach
 * the client through the JSProperties cpAlert and cpSale.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using DevExpress.Web;
using DevExpress.Web.Data;
using LogicTier.Controllers;
using WebApplication.Code;
using WebApplication.Services;
namespace WebApplication.Pages.Employee
{
    public partial class SaleOut : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // On the first GET both client properties are set to empty strings, so client script
            // reads a defined, blank message.
            if(!IsPostBack)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                gvSale.JSProperties["cpSale"] = "";
            }
        }

        /// <summary>
        /// The parameter string picks the action; any value other than "filter" or "save" does
        /// nothing.
        /// </summary>
        protected async void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter == "filter")
            {
                // This session flag is never reset here, so after one filter every later
                // gvSale_Load in the session re-runs filtering with the current report date.
                Session["needBind"] = true;
                filtering();
            }
            else if (e.Parameter == "save")
            {
                // Outlet, model, quantity and price are required; color, customer name, phone and
                // address may be empty.
                if (cbxOutlets.Value == null || cbModel.Value == null || string.IsNullOrWhiteSpace(txQuantity.Text) || string.IsNullOrWhiteSpace(txPrice.Text))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Nhập cửa hàng, model, số lượng và giá.";
                    return;
                }
                // date keeps the current time when the report date box is empty, so the sale is
                // dated today. Text that TryParse rejects stops the save with an alert.
                var date = DateTime.Now;
                if (!string.IsNullOrEmpty(txReportDate.Text) && !DateTime.TryParse(txReportDate.Text, out date))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
                // SaleDate is stored as text in m_Dateformat, and EmployeeId comes from the
                // logged-in user rather than the form.
                var sale = new LogicTier.Models.SaleOut
                {
                    ShopId = Convert.ToInt32(cbxOutlets.Value), ProductId = Convert.ToInt32(cbModel.Value), Color = ToString(cbColor.Value),
                    Quantity = ToInt(txQuantity.Text), Price = ToDec(txPrice.Text), CusName = txCustomerName.Text, CusPhone = txMobile.Text,
                    CussAdd = txAddress.Text, SaleDate = date.ToString(m_Dateformat), EmployeeId = userInfo.EmployeeId, BlockStatus = GetBlock
                };
                // An empty hidden field means a new sale. Otherwise it holds the SaleId written by
                // bindSale, and the form content updates that row.
                if (string.IsNullOrEmpty(hfSaleId.Value))
                    new SaleOutBL().Insert(sale);
                else
                {
                    sale.SaleId = Convert.ToInt64(hfSaleId.Value);
                    new SaleOutBL().Update(sale);
                }
                // Clearing hfSaleId makes the next save an insert again. clearText keeps the
                // outlet and report date, so consecutive entries go to the same shop and day.
                hfSaleId.Value = "";
                clearText();
                // The grid is rebound so the saved row appears. The date was already validated
                // above, so filtering does not overwrite the success alert.
                filtering();
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Lưu thành công.";
            }
        }

        /// <summary>
        /// When the grid initializes, its data source is set to the current user and today for both
        /// from and to. filtering later replaces from and to with the report date.
        /// </summary>
        protected void gvSale_Init(object sender, EventArgs e)
        {
            odsSale.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsSale.SelectParameters["empId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsSale.SelectParameters["from"].DefaultValue = DateTime.Now.ToString(m_Dateformat);
            odsSale.SelectParameters["to"].DefaultValue = DateTime.Now.ToString(m_Dateformat);

            odsSale.DataBind();
            gvSale.DataBind();

            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        /// <summary>
        /// The delete goes through SaleOutBL instead of the data source. The finally block always
        /// cancels the grid's own delete and leaves edit mode. If the delete throws, the exception
        /// message goes to the client in cpSale.
        /// </summary>
        protected void gvSale_RowDeleting(object sender, ASPxDataDeletingEventArgs e)
        {
            var grid = (ASPxGridView)sender;

            try
            {
                var val = e.Keys[0];
                if (val == null)
                {
                    e.Cancel = true;
                }
                SaleOutBL outboundBL = new SaleOutBL();
                outboundBL.Delete(Convert.ToInt64(val));
            }
            catch (Exception ex)
            {
                grid.JSProperties["cpSale"] = ex.Message;
                return;
            }
            finally
            {
                e.Cancel = true;
                grid.CancelEdit();
            }
        }

        /// <summary>
        /// Only btnEdit is handled. The row is read at the grid's focused index rather than the
        /// event's visible index, so the focused row decides which sale is loaded.
        /// </summary>
        protected void gvSale_CustomButtonCallback(object sender, ASPxGridViewCustomButtonCallbackEventArgs e)
        {
            if (e.ButtonID == "btnEdit")
            {
                var grid = (ASPxGridView)sender;
                var saleId = grid.GetRowValues(grid.FocusedRowIndex, new string[] { "SaleId" });
                if (saleId != null)
                {
                    bindSale(Convert.ToInt64(saleId));
                }
            }
        }

        /// <summary>
        /// Fills the entry form from a stored sale and leaves the form as it is if none is found.
        /// Product is set first, and the model and color lists are rebound for that product. Only
        /// then are their values assigned, so the stored model and color are among the bound items.
        /// </summary>
        private void bindSale(long saleId)
        {
            var sale = new SaleOutBL().getById(saleId);
            if (sale == null)
                return;
            hfSaleId.Value = sale.SaleId.ToString();
            cbxOutlets.Value = sale.ShopId;
            cbProduct.Value = sale.Product;
            odsModel.SelectParameters["product"].DefaultValue = sale.Product;
            cbModel.DataBind();
            cbModel.Value = sale.ProductId;
            lbRange.Text = sale.Range;
            lbCapacity.Text = sale.Capacity;
            lbType.Text = sale.Type;
            odsColor.SelectParameters["objType"].DefaultValue = sale.Product;
            cbColor.DataBind();
            cbColor.Value = sale.Color;
            txQuantity.Text = ToString(sale.Quantity);
            txPrice.Text = ToString(sale.Price);
            lbTotalValue.Text = ToString(sale.TotalValue);
            txCustomerName.Text = sale.CusName;
            txMobile.Text = sale.CusPhone;
            txAddress.Text = sale.CussAdd;
        }

        /// <summary>
        /// Resets the entry fields but not the outlet, the report date or hfSaleId.
        /// </summary>
        private void clearText()
        {
            cbProduct.Value = null;
            cbModel.Value = null;
            lbRange.Text = string.Empty;
            lbCapacity.Text = string.Empty;
            lbType.Text = string.Empty;
            cbColor.Value = null;
            txQuantity.Text = string.Empty;
            txPrice.Text = string.Empty;
            lbTotalValue.Text = string.Empty;
            txCustomerName.Text = string.Empty;
            txMobile.Text = string.Empty;
            txAddress.Text = string.Empty;
        }

        /// <summary>
        /// A redirect to the same page reloads it as a fresh GET, which resets the control state;
        /// Session["needBind"] is kept.
        /// </summary>
        protected void btnClearText_Click(object sender, EventArgs e)
        {
            Response.Redirect("SaleOut.aspx");
        }

        /// <summary>
        /// Each row key has a status code as its second '|'-separated part, which is checked
        /// against the user's position. PC is compared case-insensitively and needs -1; "Sup" needs
        /// 0, "PM" needs 1 and "Admin" needs 2. For example, key "123|0" for a Sup user keeps
        /// columns 0 and 5 visible. The first row that doesn't match hides both columns and stops
        /// the loop, so one such row hides them for the whole grid. An empty grid leaves the
        /// columns unchanged. A key without '|' throws, and the message goes to cpSale.
        /// </summary>
        protected void gvSale_DataBound(object sender, EventArgs e)
        {
            var grid = sender as ASPxGridView;
            try
            {
                for (int i = 0; i < grid.VisibleRowCount; i++)
                {
                    var val = grid.GetRowValues(i, new string[] { grid.KeyFieldName });
                    if (val != null)
                    {
                        int? intType = Convert.ToInt32(val.ToString().Split('|')[1]);
                        if (intType != null)
                        {
                            if (userInfo.Position.ToUpper() == "PC" && intType == -1)
                            {
                                grid.Columns[0].Visible = true;
                                grid.Columns[5].Visible = true;
                            }
                            else if (userInfo.Position == "Sup" && intType == 0)
                            {
                                grid.Columns[0].Visible = true;
                                grid.Columns[5].Visible = true;
                            }
                            else if (userInfo.Position == "PM" && intType == 1)
                            {
                                grid.Columns[0].Visible = true;
                                grid.Columns[5].Visible = true;
                            }
                            else if (userInfo.Position == "Admin" && intType == 2)
                            {
                                grid.Columns[0].Visible = true;
                                grid.Columns[5].Visible = true;
                            }
                            else
                            {
                                grid.Columns[0].Visible = false;
                                grid.Columns[5].Visible = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                grid.JSProperties["cpSale"] = ex.Message;
            }
        }

        /// <summary>
        /// Runs on every request. Once a filter callback has set needBind, the grid is rebound with
        /// the current report date, so its own callbacks keep the filtered day.
        /// </summary>
        protected void gvSale_Load(object sender, EventArgs e)
        {
            gvSale.JSProperties["cpSale"] = "";

            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                filtering();
            }
        }

        /// <summary>
        /// The report date text is used as both from and to, so the grid shows a single day; an
        /// empty box means today. The raw text is passed on and TryParse only checks it. For
        /// invalid text, cpAlert is set and the data source parameters are left unchanged.
        /// </summary>
        private void filtering()
        {
            string reportDate = null;
            var date = DateTime.MinValue;
            if (!string.IsNullOrEmpty(txReportDate.Text))
            {
                reportDate = txReportDate.Text;
                if (!DateTime.TryParse(reportDate, out date))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            else
            {
                reportDate = DateTime.Now.ToString(m_Dateformat);
            }

            odsSale.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsSale.SelectParameters["empId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsSale.SelectParameters["from"].DefaultValue = reportDate;
            odsSale.SelectParameters["to"].DefaultValue = reportDate;

            odsSale.DataBind();
            gvSale.DataBind();
        }

        /// <summary>
        /// Reloads the model list for the product sent by the client; a null or empty parameter
        /// leaves the current list in place.
        /// </summary>
        protected void cbModel_Callback(object sender, CallbackEventArgsBase e)
        {
            var comboBox = sender as ASPxComboBox;
            if (e.Parameter != null && e.Parameter != "")
            {
                odsModel.SelectParameters["product"].DefaultValue = e.Parameter;
                odsModel.DataBind();
                comboBox.DataBind();
            }
        }

        /// <summary>
        /// Controls initialize on every request, so this and the other combo box Init handlers
        /// clear cpAlert each time.
        /// </summary>
        protected void cbModel_Init(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        protected void cbType_Init(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        protected void cbCapacity_Init(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        protected void cbRange_Init(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        protected void cbProduct_Init(object sender, EventArgs e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
        }

        /// <summary>
        /// Reloads the color list for the type sent by the client, which bindSale fills with the
        /// sale's product; an empty parameter changes nothing.
        /// </summary>
        protected void cbColor_Callback(object sender, CallbackEventArgsBase e)
        {
            var comboBox = sender as ASPxComboBox;
            if (e.Parameter != null && e.Parameter != "")
            {
                odsColor.SelectParameters["objType"].DefaultValue = e.Parameter;
                odsColor.DataBind();
                comboBox.DataBind();
            }
        }
    }
}
