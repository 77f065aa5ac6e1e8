/*
 * Code-behind for a sale-out page that lists sales records in a DevExpress grid, lets users
 * filter, confirm, delete, export and bulk-import them from Excel. Filter controls feed
 * filtering(), which copies their values into odsSale's select parameters and rebinds gvSale. Once
 * a filter has run, Session["needBind"] makes every later grid load re-run filtering() with the
 * current control values. Cascading combo boxes (Region to City, Product to Range to Capacity to
 * Type, and Model) rebind through client callbacks. Row-level actions read a '|'-joined grid key
 * whose parts carry the employee, date, block status, outlet and model. The user's Position maps
 * to a block level (PC 0, Sup 1, PM 2, Admin 3) that drives filtering, confirmation and which rows
 * show the command cell.
 */
using DevExpress.Export;
using DevExpress.Web;
using DevExpress.XtraPrinting;
using LogicTier.Controllers;
using LogicTier.Models;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web.UI;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class SaleOutControl : Permission
    {

        /// <summary>
        /// On the first request only, seeds the data sources with the user's account and id, sets
        /// the default date range and clears the client alert properties. Postbacks skip all of
        /// this and rely on view state and callbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Permision();
                // odsEmployee gets AccountId and userId here, and the cbEmployee bind that follows
                // runs before "pos" and "parentId" are set. EmployeeBind(null) below then rebinds
                // with those two parameters filled in.
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
                cbEmployee.DataBind();

                this.obsgetOutlet.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();

                // Both client properties start empty so client script has no stale message to show
                // on the first render. gvSale_Load clears cpSale again on every load.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ""; 
                gvSale.JSProperties["cpSale"] = "";
                DateTime baseDate = DateTime.Now;
                var thisMonthStart = new DateTime(baseDate.Year, baseDate.Month, 1);

                // The range runs from yesterday to the last day of the current month. For example,
                // on the 15th of a 31-day month, from is the 14th and to is the 1st plus one month
                // minus one day, which is the 31st. On the 1st of a month, the from date falls in
                // the previous month.
                fFromDate.Text = baseDate.AddDays(-1).ToString(m_Dateformat);
                fToDate.Text = thisMonthStart.AddMonths(1).AddDays(-1).ToString(m_Dateformat);

                EmployeeBind(null);
                // For the single EmployeeId equal to this fixed value, the confirm button and the
                // grid's last column are hidden. AddCommentFormLayout_Init applies the same id
                // check to the edit form.
                if (userInfo.EmployeeId == 6203)
                {
                    btnConfirm.Visible = false;
                    gvSale.Columns[gvSale.Columns.Count - 1].Visible = false;
                }
            }

        }
        /// <summary>
        /// The comparison is case-insensitive, so "Admin", "ADMIN" and "pm" all enable the leader
        /// combo box. Every other position disables it.
        /// </summary>
        public void Permision()
        {
            if (userInfo.Position.ToLower() == "admin" || userInfo.Position.ToLower() == "pm")
                this.cbLearder.Enabled = true;
            else
                this.cbLearder.Enabled = false;
        }

        /// <summary>
        /// Collects every filter control's value into odsSale's select parameters and rebinds the
        /// grid. Controls left empty pass a null default value. It is called both from the filter
        /// callback and from gvSale_Load on each later grid request, so the parameters always
        /// mirror the controls' current state.
        /// </summary>
        void filtering()
        {
            string strRegion = null,
            strCity = null,
            fFromDate = null,
            fToDate = null,
            strVendor = null,
            strShop = null,
            strEmployee = null,
            strBlock = null,
            lstProduct = null,
            lstModel = null,
            strLeader = null,
            lstChannel = null,
            lstCapacity = null, lstrange = null, lsttype = null;
            string status = null;
            // Radio index 0 maps to "0", 1 to "1" and 2 to "-1". Any other index, including no
            // selection, leaves status null, and status is passed as the "Duplicate" parameter.
            switch (radioButtonList.SelectedIndex)
            {
                case 0: status = "0"; break;
                case 1: status = "1"; break;
                case 2: status = "-1"; break;
            }
            // The parsed DateTime values are used only to validate the text. The raw text in
            // fFromDate and fToDate is what reaches the data source. On a parse failure, the alert
            // is set and the method returns before any parameter is changed, so the grid keeps its
            // previous criteria.
            DateTime FromDate = System.DateTime.MinValue;
            DateTime ToDate = System.DateTime.MinValue;
            if (!string.IsNullOrEmpty(this.fFromDate.Text))
            {
                fFromDate = this.fFromDate.Text;
                if (!DateTime.TryParse(fFromDate, out FromDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            if (!string.IsNullOrEmpty(this.fToDate.Text))
            {
                fToDate = this.fToDate.Text;
                if (!DateTime.TryParse(fToDate, out ToDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            // Each combo box contributes its Value as a string only when something is selected.
            // Note that cbProduct fills lstModel, which feeds "product", while cbModel fills
            // lstProduct, which feeds "productId".
            if (this.cbAccount.Value != null)
            {
                strVendor = this.cbAccount.Value.ToString();
            }
            if (this.cbRegion.Value != null)
            {
                strRegion = this.cbRegion.Value.ToString();
            }
            if (this.cbCity.Value != null)
            {
                strCity = this.cbCity.Value.ToString();
            }
            if (this.cbOutlet.Value != null)
            {
                strShop = this.cbOutlet.Value.ToString();
            }
            if (this.cbLearder.Value != null)
            {
                strLeader = this.cbLearder.Value.ToString();
            }
            if (this.cbEmployee.Value != null)
            {
                strEmployee = this.cbEmployee.Value.ToString();
            }
            if (this.cbProduct.Value != null)
            {
                lstModel = this.cbProduct.Value.ToString();
            }
            if (this.cbRange.Value != null)
            {
                lstrange = this.cbRange.Value.ToString();
            }
            if (this.cbCapacity.Value != null)
            {
                lstCapacity = this.cbCapacity.Value.ToString();
            }
            if (this.cbType.Value != null)
            {
                lsttype = this.cbType.Value.ToString();
            }
            if (this.cbModel.Value != null)
            {
                lstProduct = this.cbModel.Value.ToString();
            }

            // The position is compared with exact case here. A position outside these four leaves
            // strBlock null.
            if (userInfo.Position == "PC")
            {
                strBlock = "0";
            }
            else if (userInfo.Position == "Sup")
            {
                strBlock = "1";
            }
            else if (userInfo.Position == "PM")
            {
                strBlock = "2";
            }
            else if (userInfo.Position == "Admin")
            {
                strBlock = "3";
            }
            odsSale.SelectParameters["Region"].DefaultValue = strRegion;
            odsSale.SelectParameters["ObjectId"].DefaultValue = strVendor;
            odsSale.SelectParameters["ShopId"].DefaultValue = strShop;
            odsSale.SelectParameters["city"].DefaultValue = strCity;
            odsSale.SelectParameters["FromDate"].DefaultValue = fFromDate;
            odsSale.SelectParameters["ToDate"].DefaultValue = fToDate;
            odsSale.SelectParameters["ParentId"].DefaultValue = strLeader;
            odsSale.SelectParameters["EmployeeId"].DefaultValue = strEmployee;
            odsSale.SelectParameters["productId"].DefaultValue = lstProduct;
            odsSale.SelectParameters["product"].DefaultValue = lstModel;
            odsSale.SelectParameters["range"].DefaultValue = lstrange;
            odsSale.SelectParameters["capacity"].DefaultValue = lstCapacity;
            odsSale.SelectParameters["type"].DefaultValue = lsttype;
            odsSale.SelectParameters["BlockStatus"].DefaultValue = strBlock;
            odsSale.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            // "Duplicate" receives the radio-derived status, and "Ismonth" receives the checkbox
            // state as the literal text "true" or "false".
            odsSale.SelectParameters["Duplicate"].DefaultValue = status;
            odsSale.SelectParameters["Ismonth"].DefaultValue = chkDumplicate.Checked ? "true" : "false";

            // Both binds are needed: the data source picks up the new parameter defaults, then the
            // grid re-queries through it.
            odsSale.DataBind();
            gvSale.DataBind();

        }

        /// <summary>
        /// After the first filter sets the session flag, every grid load in that session calls
        /// filtering() again. Paging, sorting and other grid callbacks therefore query with the
        /// same criteria instead of the data source's declared defaults.
        /// </summary>
        protected void gvSale_Load(object sender, EventArgs e)
        {
            gvSale.JSProperties["cpSale"] = "";
            if (Session["needBind"] != null && (bool)Session["needBind"] == true)
            {
                filtering();
            }
        }

        /// <summary>
        /// Performs the delete directly through SaleOutBL using the first key value converted to
        /// Int64. The finally block always cancels the grid's own delete and leaves edit mode, so
        /// the bound data source's delete method is not invoked. Any exception message is handed to
        /// client script through cpSale.
        /// </summary>
        protected void gvSale_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
        {
            var gv = (ASPxGridView)sender;
            try
            {
                var id = e.Keys[0];
                if (id == null)
                {
                    e.Cancel = true;
                }
                new SaleOutBL().Delete(Convert.ToInt64(id));
            }
            catch (Exception ex)
            {
                gv.JSProperties["cpSale"] = ex.Message;
            }
            finally
            {
                e.Cancel = true;
                gv.CancelEdit();
            }
        }

        /// <summary>
        /// Handles the two client commands, "filter" and "confirm". Any exception's message is
        /// returned to the client as cpAlert instead of failing the callback.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            try
            {
                if (e.Parameter == "filter")
                {
                    // Setting the flag before filtering() lets gvSale_Load keep re-applying the
                    // filter on later grid callbacks. Resetting PageIndex to 0 prevents the grid
                    // from staying on a page beyond the new result's end.
                    Session["needBind"] = true;
                    filtering();
                    gvSale.PageIndex = 0;
                }
                else if (e.Parameter == "confirm")
                {
                    // The status passed to Confirm is the caller's block level. A position outside
                    // PC, Sup, PM and Admin gets an alert and no rows are confirmed.
                    int? status = null;
                    if (userInfo.Position == "PC")
                    {
                        status = 0;
                    }
                    else if (userInfo.Position == "Sup")
                    {
                        status = 1;
                    }
                    else if (userInfo.Position == "PM")
                    {
                        status = 2;
                    }
                    else if (userInfo.Position == "Admin")
                    {
                        status = 3;
                    }
                    else
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Your Permission is not allowed.";
                        return;
                    }

                    // bl turns true once any single Confirm call returns true, and a later false
                    // does not reset it. For example, with three selected rows returning false,
                    // true, false, bl ends true and the grid is rebound.
                    bool bl = false;
                    // Reads the SaleId field of the grid's selected rows. Each id is converted to
                    // Int64 and confirmed one call at a time, not in a transaction.
                    var lstId = this.gvSale.GetSelectedFieldValues(new string[] { "SaleId" });
                    if (lstId != null && lstId.Count > 0)
                    {
                        for (int i = 0; i < lstId.Count; i++)
                        {
                            var bCheck = new SaleOutBL().Confirm(Convert.ToInt64(lstId[i]), status);
                            if (bCheck)
                            {
                                bl = bCheck;
                            }
                        }
                    }
                    // When no row was confirmed, the grid is not rebound and no new alert text is
                    // set.
                    if (bl == true)
                    {
                        odsSale.DataBind();
                        gvSale.DataBind();
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Confirm data is DONE.";
                    }
                }
            }
            catch (Exception ex)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        /// <summary>
        /// Each format sets the same file name, writes the grid export straight into the response,
        /// then removes gvSale from the page's control collection. Formats other than these five do
        /// nothing.
        /// </summary>
        protected void ToolbarExport1_ItemClick(object source, ExportToolbar.ExportItemClickEventArgs e)
        {

            switch (e.ExportType)
            {
                case ExportToolbar.DemoExportFormat.Pdf:
                    // The name is "SaleOut_", a space, and the current millisecond. For example,
                    // at .347 seconds the file is "SaleOut_ 347", so two exports can share a name.
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.WritePdfToResponse();
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Xls:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.WriteXlsToResponse(new XlsExportOptionsEx { ExportType = ExportType.WYSIWYG });
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Xlsx:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.WriteXlsxToResponse(new XlsxExportOptionsEx { ExportType = ExportType.WYSIWYG });
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Rtf:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.WriteRtfToResponse();
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Csv:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.WriteCsvToResponse(new CsvExportOptionsEx { ExportType = ExportType.WYSIWYG });
                    this.Controls.Remove(gvSale);
                    break;
            }
        }

        /// <summary>
        /// Fills the leader combo box with "Sup" employees of the user's account, scoped by the
        /// user's EmployeeId. It runs on every request in which the control initializes, not only
        /// the first.
        /// </summary>
        protected void cbLearder_Init(object sender, EventArgs e)
        {
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
            cbLearder.DataBind();
        }

        /// <summary>
        /// Rebinds the employee combo box to "PC" employees under the given leader id. Null is
        /// passed straight through as the parent filter value.
        /// </summary>
        private void EmployeeBind(String parentId)
        {
            odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
            odsEmployee.SelectParameters["parentId"].DefaultValue = parentId;
            odsEmployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
            cbEmployee.DataBind();
        }

        /// <summary>
        /// The client sends the selected leader id. The literal text "null" is turned into a real
        /// null, so EmployeeBind is called without a leader. A missing parameter skips rebinding
        /// entirely.
        /// </summary>
        protected void cbEmployee_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                String bl = null;
                if (e.Parameter.ToString() != "null")
                {
                    bl = e.Parameter.ToString();
                }
                EmployeeBind(bl);
            }
        }

        /// <summary>
        /// Expects "region;city;objectId", with the literal "null" for an empty part. For example,
        /// "North;null;15" gives region "North", no city and objectId "15". Any other part count
        /// leaves all three null, while userName is still applied before rebinding.
        /// </summary>
        protected void cbOutlet_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                String region = null,
                    city = null,
                    objectId = null;

                string[] val = e.Parameter.Split(';');
                if (val.Length == 3)
                {
                    region = val[0] != "null" ? val[0] : null;
                    city = val[1] != "null" ? val[1] : null;
                    objectId = val[2] != "null" ? val[2] : null;
                }

                obsgetOutlet.SelectParameters["region"].DefaultValue = region;
                obsgetOutlet.SelectParameters["city"].DefaultValue = city;
                obsgetOutlet.SelectParameters["objectId"].DefaultValue = objectId;
                obsgetOutlet.SelectParameters["userName"].DefaultValue = userInfo.UserName;
                obsgetOutlet.DataBind();
                cbOutlet.DataBind();
            }
        }

        /// <summary>
        /// Fills the edit form's outlet combo box for the row being edited, then preselects its
        /// current outlet. The grid key must split on '|' into at least five parts: part 1 is the
        /// employee id, part 2 the active date, and part 4 the outlet value.
        /// </summary>
        protected void eCbxOutlets_Init(object sender, EventArgs e)
        {
            var comboBox = sender as ASPxComboBox;
            // When no row is in edit mode, GetRowValues can return null, and the combo box is then
            // left unbound.
            var outletShop = gvSale.GetRowValues(gvSale.EditingRowVisibleIndex, gvSale.KeyFieldName);

            if (outletShop != null)
            {
                var empId = outletShop.ToString().Split('|')[1];
                var date = outletShop.ToString().Split('|')[2];

                if (!string.IsNullOrEmpty(empId) && !string.IsNullOrEmpty(date))
                {
                    odsEOutlets.SelectParameters["empId"].DefaultValue = empId;
                    odsEOutlets.SelectParameters["activeDate"].DefaultValue = date;

                    odsEOutlets.DataBind();
                    comboBox.DataBind();
                }

                // The outlet part is converted to Int32 before FindByValue, so the item values
                // must be integers for a match. When no item matches, nothing is selected.
                if (!string.IsNullOrEmpty(outletShop.ToString().Split('|')[4]))
                {
                    var val = Convert.ToInt32(outletShop.ToString().Split('|')[4]);
                    var item = comboBox.Items.FindByValue(val);

                    if (item != null)
                        comboBox.Items[item.Index].Selected = true;
                }
            }

        }

        /// <summary>
        /// Decides per row whether the command cell at visible index 24 is shown. Part 3 of the
        /// '|'-split key is the row's block status, parsed as Int32, so that part must be numeric.
        /// </summary>
        protected void gvSale_HtmlCommandCellPrepared(object sender, DevExpress.Web.ASPxGridViewTableCommandCellEventArgs e)
        {
            var grid = sender as ASPxGridView;
            if (e.CommandColumn.VisibleIndex == 24)
            {
                object status = grid.GetRowValues(e.VisibleIndex, grid.KeyFieldName);
                Int32? blockStatus = Convert.ToInt32(status.ToString().Split('|')[3]);

                if (blockStatus != null)
                {
                    // Each position may act only on rows one level below its own block: PC sees
                    // rows at -1, Sup rows at 0, and PM rows at 1. For example, a Sup viewing a
                    // row with status 1 falls through to the hide branch.
                    if (userInfo.Position == "PC")
                    {
                        if (blockStatus == -1)
                        {
                            e.Cell.Visible = true;
                            return;
                        }
                    }
                    if (userInfo.Position == "Sup")
                    {
                        if (blockStatus == 0)
                        {
                            e.Cell.Visible = true;
                            return;
                        }
                    }
                    if (userInfo.Position == "PM")
                    {
                        if (blockStatus == 1)
                        {
                            e.Cell.Visible = true;
                            return;
                        }
                    }
                    // Admin sees the cell on every row regardless of status.
                    if (userInfo.Position == "Admin")
                    {
                        e.Cell.Visible = true;
                        return;
                    }
                    // Hiding the cell and clearing its text removes the command buttons for that
                    // row, leaving no empty control text behind.
                    e.Cell.Visible = false;
                    e.Cell.Text = "";
                }
            }
        }

        /// <summary>
        /// First step of the product cascade: the client passes the selected product, and ranges
        /// are loaded where field "Product" equals that value, displaying "Range".
        /// </summary>
        protected void cbRange_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            var cb = sender as DevExpress.Web.ASPxComboBox;
            odsRange.SelectParameters["fieldName"].DefaultValue = "Product";
            odsRange.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsRange.SelectParameters["fieldDisplay"].DefaultValue = "Range";
            cb.DataBind();
        }

        /// <summary>
        /// Next step of the cascade: capacities are filtered by the selected range value.
        /// </summary>
        protected void cbCapacity_Callback(object sender, CallbackEventArgsBase e)
        {
            var cb = sender as DevExpress.Web.ASPxComboBox;
            odsCapacity.SelectParameters["fieldName"].DefaultValue = "Range";
            odsCapacity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCapacity.SelectParameters["fieldDisplay"].DefaultValue = "Capacity";
            cb.DataBind();
        }

        /// <summary>
        /// Last single-value step: types are filtered by the selected capacity value.
        /// </summary>
        protected void cbType_Callback(object sender, CallbackEventArgsBase e)
        {
            var cb = sender as DevExpress.Web.ASPxComboBox;
            odsType.SelectParameters["fieldName"].DefaultValue = "Capacity";
            odsType.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsType.SelectParameters["fieldDisplay"].DefaultValue = "Type";
            cb.DataBind();
        }

        /// <summary>
        /// Expects "product;range;capacity;type", where the literal "null" stands for no selection.
        /// For example, "A;null;null;T" filters by product A and type T only. Any other part count
        /// passes all four as null, and a null parameter skips the bind.
        /// </summary>
        protected void cbModel_Callback(object sender, CallbackEventArgsBase e)
        {
            var cb = sender as DevExpress.Web.ASPxComboBox;

            if (e.Parameter != null)
            {
                String product = null,
                    range = null,
                    capacity = null,
                    type = null;

                string[] val = e.Parameter.Split(';');
                if (val.Length == 4)
                {
                    product = val[0] != "null" ? val[0] : null;
                    range = val[1] != "null" ? val[1] : null;
                    capacity = val[2] != "null" ? val[2] : null;
                    type = val[3] != "null" ? val[3] : null;
                }

                odsModel.SelectParameters["product"].DefaultValue = product;
                odsModel.SelectParameters["range"].DefaultValue = range;
                odsModel.SelectParameters["capacity"].DefaultValue = capacity;
                odsModel.SelectParameters["type"].DefaultValue = type;
                cb.DataBind();
            }
        }

        /// <summary>
        /// Binds the edit form's model combo box with odsModel's current parameters, then
        /// preselects the row's model from part 5 of the '|'-split grid key. The key therefore
        /// needs at least six parts.
        /// </summary>
        protected void cbeModel_Init(object sender, EventArgs e)
        {
            var cb = sender as DevExpress.Web.ASPxComboBox;
            odsModel.DataBind();
            cb.DataBind();

            var outletShop = gvSale.GetRowValues(gvSale.EditingRowVisibleIndex, gvSale.KeyFieldName);

            if (outletShop != null && !string.IsNullOrEmpty(outletShop.ToString().Split('|')[5]))
            {
                var val = Convert.ToInt32(outletShop.ToString().Split('|')[5]);
                var item = cb.Items.FindByValue(val);

                if (item != null)
                    cb.Items[item.Index].Selected = true;
            }
        }

        /// <summary>
        /// Loads cities whose "Region" matches the region value sent by the client, displaying
        /// "City".
        /// </summary>
        protected void cbCity_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            var cb = sender as DevExpress.Web.ASPxComboBox;
            this.odsCity.SelectParameters["fieldName"].DefaultValue = "Region";
            this.odsCity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            this.odsCity.SelectParameters["fieldDisplay"].DefaultValue = "City";
            cb.DataBind();
        }

        /// <summary>
        /// Only data rows are checked. Header, footer and group rows have no "Duplicate" value.
        /// </summary>
        protected void gvSale_HtmlRowPrepared(object sender, DevExpress.Web.ASPxGridViewTableRowEventArgs e)
        {
            if (e.RowType != GridViewRowType.Data) return;
            // A row whose Duplicate value converts to 1 is painted red. Other values, such as 0,
            // keep the default color.
            if (ToInt(e.GetValue("Duplicate")) == 1)
                e.Row.BackColor = Color.Red;
        }

        /// <summary>
        /// For the same fixed EmployeeId checked in Page_Load, hides the "Duplicate" and "nhanvien"
        /// items of the edit form on the client. Missing items are skipped, so renaming a layout
        /// item silently disables this.
        /// </summary>
        protected void AddCommentFormLayout_Init(object sender, EventArgs e)
        {
            var layout = (ASPxFormLayout)sender;
            if (userInfo.EmployeeId == 6203)
            {
                var item = layout.FindItemOrGroupByName("Duplicate");
                if (item != null)
                    item.ClientVisible = false;
                item = layout.FindItemOrGroupByName("nhanvien");
                if (item != null)
                    item.ClientVisible = false;
            }
        }

        #region import

        /// <summary>
        /// Runs the import and sends its result text back as the upload callback data. An invalid
        /// upload or a missing file gets a prompt instead. Any exception's message also becomes the
        /// callback text, so the client receives a message rather than an error.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, DevExpress.Web.FileUploadCompleteEventArgs e)
        {
            try
            {
                if (e.IsValid)
                {
                    if (e.UploadedFile != null)
                    {
                        e.CallbackData = ImportSO(e.UploadedFile);
                    }
                    else
                    {
                        e.CallbackData = "Chọn file Import";
                    }
                }
                else
                {
                    e.CallbackData = "Chọn file Import";
                }
            }
            catch (Exception ex)
            {
                e.CallbackData = ex.Message;
            }
        }

        /// <summary>
        /// Saves the uploaded workbook, validates every data row against active products, the
        /// user's employees and the account's outlets, and then replaces that account's month of
        /// SaleOut data in one transaction. It returns a user-facing status string in every path;
        /// the first invalid row stops the import before anything is written.
        /// </summary>
        private string ImportSO(DevExpress.Web.UploadedFile file)
        {
            try
            {
                // DeleteFileAndFolder is called on the Uploads root before the new file is saved.
                // Any exception it raises propagates to the upload handler, whose catch reports
                // the message.
                DeleteFileAndFolder(Path.Combine(MapPath("~/Uploads/")));
            }
            catch
            {
                throw;
            }
            // The file goes into a month-and-year subfolder. For example, month 03 with two-digit
            // year 24 gives "0324".
            string UPLOAD_DIRECTORY = Path.Combine(MapPath("~/Uploads/"), DateTime.Now.ToString("MMyy"));

            if (!Directory.Exists(UPLOAD_DIRECTORY))
            {
                Directory.CreateDirectory(UPLOAD_DIRECTORY);
            }
            if (file.FileContent.Length > 0)
            {
                // renamefile produces the stored name. An empty result skips saving and reports
                // that nothing was imported.
                var filename = Permission.renamefile(file.FileName);

                if (filename != "")
                {
                    string UploadFile = Path.Combine(UPLOAD_DIRECTORY, filename);

                    // The true argument lets a file with the same name in that folder be replaced.
                    file.SaveAs(UploadFile, true);

                    FileInfo fi = new FileInfo(UploadFile);

                    using (var excelPkg = new ExcelPackage(fi))
                    {
                        ExcelPackage excelPackage = new ExcelPackage(fi);
                        ExcelWorkbook workBook = excelPkg.Workbook;

                        var workSheet = workBook.Worksheets[1];

                        #region validate cấu trúc file excel
                        // C1 must hold the month and C2 the year. Both are read again as Int32
                        // when the old month's rows are deleted, so they must be numeric.
                        if (string.IsNullOrEmpty(Convert.ToString(workSheet.Cells["C1"].Value)))
                        {
                            return "Nhập tháng Cột C1";
                        }
                        else
                        {
                            var month = Convert.ToInt32(workSheet.Cells["C1"].Value) >= 10 ? Convert.ToString(workSheet.Cells["C1"].Value) : "0" + Convert.ToString(workSheet.Cells["C1"].Value);
                        }
                        if (string.IsNullOrEmpty(Convert.ToString(workSheet.Cells["C2"].Value)))
                        {
                            return "Nhập năm cột C2";
                        }
                        #endregion
                        // A sheet with no used range has a null Dimension and reports that no data
                        // was imported.
                        if (workSheet.Dimension != null)
                        {
                            #region check dữ liệu hợp lệ
                            var dt = createdt();

                            // The reference lists are loaded once and then matched for every row.
                            // Model, shop code and employee code are compared trimmed and
                            // case-insensitively, so " ab1 " matches "AB1".
                            var lstProduct = new ProductsBL().getActive();
                            var lstEmp = new EmployeeBL().getListAdmin(null, null, null, null, userInfo.UserName, null);
                            var lstoutlet = new OutletBL().getOutletWithReference(userInfo.AccountId, null, null, null, null, null);
                            var totalRows = workSheet.Dimension.End.Row;
                            // Data rows start at row 5 and run to the last used row, so rows 1 to
                            // 4 are header space. Read columns are: 2 employee code, 3 shop code,
                            // 5 date, 6 model, 7 customer name, 8 address, 9 phone, 10 color, 11
                            // quantity and 12 price.
                            for (int rowIterator = 5; rowIterator <= totalRows; rowIterator++)
                            {
                                var ModelId = lstProduct.Where(md => Convert.ToString(workSheet.Cells[rowIterator, 6].Value).Trim().ToLower() == md.Model.Trim().ToLower()).Select(md => md.ProductId).FirstOrDefault();
                                var ShopId = lstoutlet.Where(s => Convert.ToString(workSheet.Cells[rowIterator, 3].Value).Trim().ToLower() == s.ShopCode.Trim().ToLower()).Select(s => s.ShopId).FirstOrDefault();
                                var EmployeeId = lstEmp.Where(e => Convert.ToString(workSheet.Cells[rowIterator, 2].Value).Trim().ToLower() == e.EmployeeCode.Trim().ToLower()).Select(e => e.EmployeeId).FirstOrDefault();

                                // The first row with an unknown model, employee or shop returns a
                                // message naming that row, and no row is inserted. An employee or
                                // shop that the user's lists do not return counts as unknown.
                                if (ModelId == null)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowIterator + " cột 7. Model không tồn tại trên hệ thống";
                                }
                                if (EmployeeId == null)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowIterator + " cột 2. Mã nhân viên không tồn tại hoặc chưa phân quyền shop";
                                }
                                if (ShopId == null)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowIterator + " cột 3. Shop Code không tồn tại hoặc chưa phân quyền shop";
                                }

                                // Quantity, price and date must be non-empty cells. Name, phone,
                                // address and color may be empty and are stored as null.
                                var quantity = workSheet.Cells[rowIterator, 11].Value;
                                if (quantity == null)
                                    return "Vui lòng kiểm tra dòng " + rowIterator + " cột 12. Quantity không bỏ trống";

                                var price = workSheet.Cells[rowIterator, 12].Value;
                                if (price == null)
                                    return "Vui lòng kiểm tra dòng " + rowIterator + " cột 13. Price không bỏ trống";

                                var date = workSheet.Cells[rowIterator, 5].Value;
                                if (date == null)
                                    return "Vui lòng kiểm tra dòng " + rowIterator + " cột 5. Date không bỏ trống";

                                var name = workSheet.Cells[rowIterator, 7].Value;
                                var phone = workSheet.Cells[rowIterator, 9].Value;
                                var address = workSheet.Cells[rowIterator, 8].Value;
                                var color = workSheet.Cells[rowIterator, 10].Value;

                                // Each valid row is staged in memory. The database is only touched
                                // once every row has passed validation.
                                DataRow row = dt.NewRow();
                                row["ProductId"] = ModelId;
                                row["EmployeeId"] = EmployeeId;
                                row["ShopId"] = ShopId;
                                row["SaleDate"] = date;
                                row["Color"] = color;
                                row["Quantity"] = quantity;
                                row["Price"] = price;
                                row["CusName"] = name;
                                row["CusPhone"] = phone;
                                row["CussAdd"] = address;
                                // CreatedDate takes the same sale-date cell value. Every imported
                                // row starts at BlockStatus 0 and not deleted, while HashCode and
                                // autoDate are left unset.
                                row["CreatedDate"] = date;
                                row["BlockStatus"] = 0;
                                row["Deleted"] = false;
                                dt.Rows.Add(row);
                            }
                            #endregion
                            // The monthly delete and the bulk insert share one transaction. If
                            // either throws, the transaction is disposed without a commit, so it
                            // rolls back and the month's previous rows survive.
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                string connectionString = ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;

                                using (var con = LogicTier.Helper.SqlHelper.Open(connectionString))
                                using (var tran = con.BeginTransaction())
                                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(con, SqlBulkCopyOptions.FireTriggers, tran))
                                {
                                    // The rows for the account and the month and year from C1 and
                                    // C2 are removed first. Re-importing the same month therefore
                                    // replaces the data instead of adding to it.
                                    new SaleOutBL().DeleteMonthly(userInfo.AccountId, Convert.ToInt32(workSheet.Cells["C1"].Value), Convert.ToInt32(workSheet.Cells["C2"].Value), tran);
                                    // A batch size equal to the row count sends all rows in one
                                    // batch. The timeout of 600 seconds allows large sheets to
                                    // finish.
                                    bulkCopy.BatchSize = dt.Rows.Count;
                                    bulkCopy.DestinationTableName = "SaleOut";
                                    bulkCopy.BulkCopyTimeout = 600;

                                    // Columns are mapped by identical name, so every column name
                                    // from createdt must exist in the SaleOut table.
                                    foreach (DataColumn c in dt.Columns)
                                    {
                                        bulkCopy.ColumnMappings.Add(c.ColumnName, c.ColumnName);
                                    }
                                    // With FireTriggers, the table's insert triggers run for the
                                    // copied rows, and Commit then makes the delete and the insert
                                    // visible together.
                                    bulkCopy.WriteToServer(dt);
                                    bulkCopy.Close();
                                    tran.Commit();
                                }
                                dt.Dispose();
                                return "Import thành công";
                            }
                            return "KHÔNG có dữ liệu nào được import";
                        }
                        return "KHÔNG có dữ liệu nào được import";
                    }
                }
                return "KHÔNG có dữ liệu nào được import";
            }
            return "KHÔNG có dữ liệu nào được import";
        }

        /// <summary>
        /// Defines the staging table's 15 columns. The names must match SaleOut for the name-based
        /// bulk-copy mapping. Quantity, price and the sale date are kept as strings, so whatever
        /// text or value the cell held is sent as-is.
        /// </summary>
        private DataTable createdt()
        {
            return new DataTable
            {
                Columns =
                {
                  {"ProductId", typeof(int) },
                  {"EmployeeId", typeof(int)},
                  {"ShopId", typeof(int)},
                  {"SaleDate",typeof(string)},
                  {"Color", typeof(string)},
                  {"Quantity", typeof(string)},
                  {"Price", typeof(string)},
                  {"CusName", typeof(string)},
                  {"CusPhone", typeof(string)},
                  {"CussAdd", typeof(string)},
                  {"CreatedDate", typeof(DateTime)},
                  {"BlockStatus", typeof(int)},
                  {"Deleted", typeof(bool)},
                  {"HashCode", typeof(string)},
                  {"autoDate", typeof(DateTime)},
                }
            };
        }


        #endregion
    }
}
