/*
 * Lists stock records in a DevExpress grid, filtered by date range, location, account, staff and
 * product, and lets users confirm, delete and export rows. Filter combo boxes cascade through
 * callbacks that rewrite ObjectDataSource select parameters and rebind. The filter callback sets a
 * session flag, and from then on each grid load reapplies filtering; before that, gvStock_Load
 * does not call filtering. The user's Position sets the block-status code sent with the query, the
 * level passed when confirming rows, and which rows show their command cell. Grid row keys are
 * '|'-separated composites whose segments feed the edit-form editors.
 */
using WebApplication.Code;
using DevExpress.Export;
using DevExpress.Printing.Core;
using DevExpress.Web;
using DevExpress.Web.Data;
using DevExpress.XtraPrinting;
using LogicTier;
using LogicTier.Controllers;
using LogicTier.DTOs;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;

namespace WebApplication.Pages
{
    public partial class StockControl : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults are set only on the first request, so callbacks and postbacks keep the
            // filters and dates the user has chosen.
            if (!IsPostBack)
            {
                obsgetOutlet.SelectParameters["EmployeeId"].DefaultValue = userInfo.EmployeeId.ToString();
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();

                // Both client-side properties start as empty strings, so the first render carries
                // no alert and no grid message.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                gvStock.JSProperties["cpStock"] = "";
                // The default range runs from yesterday to the last day of the current month.
                // fDate is the first of this month, so adding a month and subtracting a day gives,
                // on the 15th of a 31-day month, a range from the 14th to the 31st. On the 1st,
                // AddDays(-1) falls in the previous month.
                DateTime currentDate = DateTime.Now;
                DateTime fDate = new DateTime(currentDate.Year, currentDate.Month, 1);
                fFromDate.Text = currentDate.AddDays(-1).ToString(m_Dateformat);
                fToDate.Text = fDate.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            }
        }

        /// <summary>
        /// Reads every filter control into nullable strings and maps the user's position to a
        /// block-status code. It then writes all of them into odsStock's select parameters and
        /// rebinds the grid. It is called from the "filter" callback, and from gvStock_Load once
        /// the session flag is set.
        /// </summary>
        private void filtering()
        {
            #region Declaration
            String Region = null;
            String City = null;

            String FromDate = null;
            DateTime dFromDate = DateTime.MinValue;

            String ToDate = null;
            DateTime dToDate = DateTime.MinValue;

            String Learder = null;

            String ObjectId = null;
            String Product = null;
            String Model = null;
            String ShopId = null;
            String Employee = null;
            String blockStatus = null;
            #endregion
            #region parameter
            // Dates are only validated here, and the raw text, not dFromDate, is what goes to the
            // data source. A bad date sets cpAlert and returns before any parameter changes, so
            // the grid keeps its previous filter.
            if (!String.IsNullOrEmpty(fFromDate.Text))
            {
                FromDate = fFromDate.Text;
                if (!DateTime.TryParse(FromDate, out dFromDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            if (!String.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out dToDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            // A combo box with no value leaves its variable null, and that null becomes the select
            // parameter's default value.
            if (cbAccount.Value != null)
            {
                ObjectId = cbAccount.Value.ToString();
            }
            if (cbRegion.Value != null)
            {
                Region = cbRegion.Value.ToString();
            }
            if (cbCity.Value != null)
            {
                City = cbCity.Value.ToString();
            }
            if (cbOutlet.Value != null)
            {
                ShopId = cbOutlet.Value.ToString();
            }
            if (cbLearder.Value != null)
            {
                Learder = cbLearder.Value.ToString();
            }
            if (cbEmployee.Value != null)
            {
                Employee = cbEmployee.Value.ToString();
            }
            if (cbProduct.Value != null)
            {
                Product = cbProduct.Value.ToString();
            }
            if (cbModel.Value != null)
            {
                Model = cbModel.Value.ToString();
            }

            // PC, Sup, PM and Admin map to "0" through "3"; any other position leaves blockStatus
            // null. The confirm callback uses the same ladder as integers.
            if (userInfo.Position == "PC")
            {
                blockStatus = "0";
            }
            else if (userInfo.Position == "Sup")
            {
                blockStatus = "1";
            }
            else if (userInfo.Position == "PM")
            {
                blockStatus = "2";
            }
            else if (userInfo.Position == "Admin")
            {
                blockStatus = "3";
            }

            #endregion
            #region Binding
            // Every parameter is reassigned on each call, so clearing a filter control drops that
            // filter on the next bind.
            odsStock.SelectParameters["Region"].DefaultValue = Region;
            odsStock.SelectParameters["ObjectId"].DefaultValue = ObjectId;
            odsStock.SelectParameters["ShopId"].DefaultValue = ShopId;
            odsStock.SelectParameters["city"].DefaultValue = City;
            odsStock.SelectParameters["FromDate"].DefaultValue = FromDate;
            odsStock.SelectParameters["ToDate"].DefaultValue = ToDate;
            odsStock.SelectParameters["ParentId"].DefaultValue = Learder;
            odsStock.SelectParameters["EmployeeId"].DefaultValue = Employee;
            odsStock.SelectParameters["product"].DefaultValue = Product;
            odsStock.SelectParameters["model"].DefaultValue = Model;
            odsStock.SelectParameters["BlockStatus"].DefaultValue = blockStatus;
            odsStock.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsStock.DataBind();
            gvStock.DataBind();
            #endregion
        }

        /// <summary>
        /// Runs on every request that loads the grid, including paging and sorting. Once the
        /// "filter" command has set Session["needBind"], it reapplies the current filter values on
        /// each such request. Clearing cpStock first means an earlier error message is not sent
        /// again.
        /// </summary>
        protected void gvStock_Load(object sender, EventArgs e)
        {
            gvStock.JSProperties["cpStock"] = "";
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                filtering();
            }
        }

        /// <summary>
        /// Deletes through StockBL using the first key value and reports any exception text to the
        /// client in cpStock. The finally block always cancels the grid's own delete and closes
        /// editing, so the only deletion made here is StockBL.Delete.
        /// </summary>
        protected void gvStock_RowDeleting(object sender, ASPxDataDeletingEventArgs e)
        {
            ASPxGridView grid = (ASPxGridView)sender;
            try
            {
                object key = e.Keys[0];
                if (key == null)
                    e.Cancel = true;
                StockBL request = new StockBL();
                request.Delete(Convert.ToInt64(key));
            }
            catch (Exception ex)
            {
                grid.JSProperties["cpStock"] = ex.Message;
            }
            finally
            {
                e.Cancel = true;
                grid.CancelEdit();
            }
        }

        /// <summary>
        /// Handles the "filter" and "confirm" commands from the callback panel; any other parameter
        /// does nothing. An exception from either path becomes the alert text.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                if (e.Parameter == "filter")
                {
                    // The flag makes gvStock_Load reapply these filters on later grid requests.
                    // The page index is reset so the new result opens on its first page.
                    Session["needBind"] = true;
                    filtering();
                    gvStock.PageIndex = 0;
                }
                else if (e.Parameter == "confirm")
                {
                    // Levels 0 to 3 follow the same position ladder used in filtering. An
                    // unrecognised position is refused before any row is touched.
                    int? level = null;
                    if (userInfo.Position == "PC")
                    {
                        level = 0;
                    }
                    else if (userInfo.Position == "Sup")
                    {
                        level = 1;
                    }
                    else if (userInfo.Position == "PM")
                    {
                        level = 2;
                    }
                    else if (userInfo.Position == "Admin")
                    {
                        level = 3;
                    }
                    else
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Your Permission is not allowed.";
                        return;
                    }
                    // Each selected StockId is confirmed separately. done becomes true if at least
                    // one Confirm call returns true, so one success among failures still rebinds
                    // and reports DONE, while all failures produce no alert. An exception stops
                    // the loop at that row, and its message replaces the alert.
                    bool done = false;
                    List<object> stockIds = gvStock.GetSelectedFieldValues("StockId");
                    if (stockIds != null && stockIds.Count > 0)
                    {
                        for (int i = 0; i < stockIds.Count; i++)
                        {
                            bool isConfirmed = new StockBL().Confirm(Convert.ToInt64(stockIds[i]), level);
                            if (isConfirmed)
                            {
                                done = isConfirmed;
                            }
                        }
                    }
                    if (done)
                    {
                        odsStock.DataBind();
                        gvStock.DataBind();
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
        /// Each format names the file "Stock_ " followed by the millisecond part of the current
        /// time, a value from 0 to 999. It writes the export into the response, then removes
        /// gvStock from the page's controls. Export types not listed in the switch do nothing.
        /// </summary>
        protected void ToolbarExport1_ItemClick(object source, ExportToolbar.ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {

                case ExportToolbar.DemoExportFormat.Pdf:
                    {
                        ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                        ASPxGridViewExporter1.WritePdfToResponse();
                        Controls.Remove(gvStock);
                        break;
                    }
                case ExportToolbar.DemoExportFormat.Xls:
                    {
                        ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                        ASPxGridViewExporter1.WriteXlsToResponse(new XlsExportOptionsEx { ExportType = ExportType.WYSIWYG });
                        Controls.Remove(gvStock);
                        break;
                    }
                case ExportToolbar.DemoExportFormat.Xlsx:
                    {
                        ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                        ASPxGridViewExporter1.WriteXlsxToResponse(new XlsxExportOptionsEx { ExportType = ExportType.WYSIWYG });
                        Controls.Remove(gvStock);
                        break;
                    }
                case ExportToolbar.DemoExportFormat.Rtf:
                    {
                        ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                        ASPxGridViewExporter1.WriteRtfToResponse();
                        Controls.Remove(gvStock);
                        break;
                    }
                case ExportToolbar.DemoExportFormat.Csv:
                    {
                        ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                        ASPxGridViewExporter1.WriteCsvToResponse(new CsvExportOptionsEx { ExportType = ExportType.WYSIWYG });
                        Controls.Remove(gvStock);
                        break;
                    }
            }
        }


        /// <summary>
        /// Limits the leader list to "Sup" employees in the user's account whose parent is the
        /// current user.
        /// </summary>
        protected void cbLearder_Init(object sender, EventArgs e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsLeader.DataBind();
        }
        /// <summary>
        /// The client sends a leader id, or the literal text "null" when no leader is chosen; that
        /// text becomes a null parentId. A null parameter leaves the list untouched.
        /// </summary>
        protected void cbEmployee_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string parentId = null;
                if (e.Parameter.ToString() != "null")
                {
                    parentId = e.Parameter.ToString();
                }
                odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["parentId"].DefaultValue = parentId;
                odsEmployee.DataBind();
                cbEmployee.DataBind();
            }
        }
        /// <summary>
        /// Expects "region;employee;objectId". For example, "North;null;7" gives region "North", a
        /// null employee and objectId "7"; the text "null" marks an unset part. Any other number of
        /// parts leaves all values null, and the outlet list is reloaded with null region and
        /// objectId.
        /// </summary>
        protected void cbOutlet_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string region = null;
                string emp = null;
                string ob = null;

                string[] ValueString = e.Parameter.Split(';');
                if (ValueString.Length == 3)
                {
                    region = ValueString[0] != "null" ? ValueString[0] : null;
                    emp = ValueString[1] == "null" ? null : ValueString[1];
                    ob = ValueString[2] != "null" ? ValueString[2] : null;
                }
                obsgetOutlet.SelectParameters["region"].DefaultValue = region;
                obsgetOutlet.SelectParameters["objectId"].DefaultValue = ob;
                obsgetOutlet.DataBind();
                cbOutlet.DataBind();
            }
        }

        /// <summary>
        /// The key of the row being edited is split on '|'. Segment 1 is the employee id, segment 2
        /// the active date and segment 4 the shop id, so the key needs at least five segments.
        /// Outlets load only when both employee and date are present. The row's shop is then
        /// preselected if it appears among the items.
        /// </summary>
        protected void eCbxOutlets_Init(object sender, EventArgs e)
        {
            ASPxComboBox cbxEditing = sender as ASPxComboBox;
            var rowValues = gvStock.GetRowValues(gvStock.EditingRowVisibleIndex, gvStock.KeyFieldName);
            if (rowValues != null)
            {
                string empId = rowValues.ToString().Split('|')[1];
                string activeDate = rowValues.ToString().Split('|')[2];
                if (!String.IsNullOrEmpty(empId) && !String.IsNullOrEmpty(activeDate))
                {
                    odsEOutlets.SelectParameters["empId"].DefaultValue = empId;
                    odsEOutlets.SelectParameters["activeDate"].DefaultValue = activeDate;
                    odsEOutlets.DataBind();
                    cbxEditing.DataBind();
                }
                if (!String.IsNullOrEmpty(rowValues.ToString().Split('|')[4]))
                {
                    int shop = Convert.ToInt32(rowValues.ToString().Split('|')[4]);
                    ListEditItem ddlSectionItem = cbxEditing.Items.FindByValue(shop);
                    if (ddlSectionItem != null)
                    {
                        cbxEditing.Items[ddlSectionItem.Index].Selected = true;
                    }
                }
            }
        }

        protected async void gvStock_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {

        }

        /// <summary>
        /// Only the command column at visible index 24 is affected, and key segment 3 holds the
        /// row's block status. PC sees the command cell at -1, Sup at 0, PM at 1, and Admin on
        /// every row; all other combinations hide the cell and clear its text. For example, a Sup
        /// user gets commands on a row with status 0 but not on one with status 1.
        /// </summary>
        protected void gvStock_HtmlCommandCellPrepared(object sender, DevExpress.Web.ASPxGridViewTableCommandCellEventArgs e)
        {
            ASPxGridView grid = sender as ASPxGridView;
            if (e.CommandColumn.VisibleIndex == 24)
            {
                object pId = grid.GetRowValues(e.VisibleIndex, grid.KeyFieldName);
                int? blockStatus = Convert.ToInt32(pId.ToString().Split('|')[3]);
                if (blockStatus.HasValue)
                {
                    if (userInfo.Position == "PC" && blockStatus == -1)
                    {
                        e.Cell.Visible = true;
                    }
                    else if (userInfo.Position == "Sup" && blockStatus == 0)
                    {
                        e.Cell.Visible = true;
                    }
                    else if (userInfo.Position == "PM" && blockStatus == 1)
                    {
                        e.Cell.Visible = true;
                    }
                    else if (userInfo.Position == "Admin")
                    {
                        e.Cell.Visible = true;
                    }
                    else
                    {
                        e.Cell.Visible = false;
                        e.Cell.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// The parameter is the chosen product. A null or empty value leaves the model list as it
        /// was.
        /// </summary>
        protected void cbModel_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox cb = sender as ASPxComboBox;
            if (e.Parameter != null && e.Parameter != "")
            {
                odsModel.SelectParameters["product"].DefaultValue = e.Parameter;
                odsModel.DataBind();
                cb.DataBind();
            }
        }

        /// <summary>
        /// Loads the edit-form model list from a lookup keyed by the field names "Type" and
        /// "Model". It then preselects key segment 5 when that segment is non-empty and matches an
        /// item.
        /// </summary>
        protected void cbeModel_Init(object sender, EventArgs e)
        {
            ASPxComboBox cbxEditing = sender as ASPxComboBox;
            odseModel.SelectParameters["fieldName"].DefaultValue = "Type";
            odseModel.SelectParameters["fieldDisplay"].DefaultValue = "Model";
            odseModel.DataBind();
            cbxEditing.DataBind();
            var rowValues = gvStock.GetRowValues(gvStock.EditingRowVisibleIndex, gvStock.KeyFieldName);
            if (rowValues != null && !String.IsNullOrEmpty(rowValues.ToString().Split('|')[5]))
            {
                int Value = Convert.ToInt32(rowValues.ToString().Split('|')[5]);
                ListEditItem ddlSectionItem = cbxEditing.Items.FindByValue(Value);
                if (ddlSectionItem != null)
                {
                    cbxEditing.Items[ddlSectionItem.Index].Selected = true;
                }
            }
        }

        /// <summary>
        /// Cities are filtered by the region sent as the callback parameter. The region value is
        /// passed on even when it is empty.
        /// </summary>
        protected void cbCity_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox cb = sender as ASPxComboBox;
            odsCity.SelectParameters["fieldName"].DefaultValue = "Region";
            odsCity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCity.SelectParameters["fieldDisplay"].DefaultValue = "City";
            cb.DataBind();
        }
        /// <summary>
        /// Sets the edit form's date from key segment 2, the same active date used for the outlet
        /// list. Convert.ToDateTime parses it with the current culture.
        /// </summary>
        protected void txStockDate_Init(object sender, EventArgs e)
        {
            ASPxDateEdit control = sender as ASPxDateEdit;
            var rowValues = gvStock.GetRowValues(gvStock.EditingRowVisibleIndex, gvStock.KeyFieldName);
            if (rowValues != null)
            {
                string Value = rowValues.ToString().Split('|')[2];
                control.Date = Convert.ToDateTime(Value);
            }
        }
        /// <summary>
        /// Reads the ProductId key, then cancels the grid's own update and leaves edit mode. If
        /// reading the key throws, the exception is discarded and the cancel lines are skipped.
        /// </summary>
        protected void gvStock_RowUpdating(object sender, ASPxDataUpdatingEventArgs e)
        {
            ASPxGridView grid = (ASPxGridView)sender;
            try
            {
                int ProductId = ToInt(e.Keys["ProductId"]);
                e.Cancel = true;
                grid.CancelEdit();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Reloads the leader list with the same parameters as cbLearder_Init: "Sup" employees of
        /// the account under the current user.
        /// </summary>
        protected void cbLearder_Callback(object sender, CallbackEventArgsBase e)
        {
            string parentId = e.Parameter;
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();
            cbLearder.DataBind();
        }
    }
}
