/*
 * Serves a page that lists, filters, confirms, edits, deletes and exports rows of brand, product
 * and quantity reported per employee, shop and date. On the first request it scopes the lookup
 * data sources to the signed-in user and defaults the date range to the current month. A "filter"
 * callback sets a session flag and copies the filter controls into odsCompertitor's select
 * parameters. While that flag is set, the grid's Load handler repeats the copy on every later
 * request, so paging and editing run against the same filters. The user's Position string sets the
 * block status written on save, and decides which rows may be confirmed or deleted and whether a
 * row's command cell shows.
 */
using System;
using DevExpress.XtraPrinting;
using DevExpress.Web;
using WebApplication.Models;
using WebApplication.Code;
using LogicTier.Controllers;
using System.Data.SqlClient;
using System.Collections.Generic;
using ExportToolbar;
using System.Drawing;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web.ASPxPivotGrid.Data;
using DevExpress.XtraPivotGrid;
using LogicTier.Models;

namespace WebApplication.Pages
{
    public partial class CompertitorControl : Permission
    {
        #region EVENTS
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so later callbacks and postbacks don't reset the
            // user's filter choices to these defaults.
            if (!IsPostBack)
            {
                // Decides whether the leader combo is enabled for this user's role before anything
                // is bound.
                Permission();
                // The outlet and employee lists are scoped to the signed-in user's employee and
                // account ids.
                obsgetOutlet.SelectParameters["EmployeeId"].DefaultValue = userInfo.EmployeeId.ToString();
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
                // Bound once here so the employee list is filled on first render; later refreshes
                // come through cbEmployee_Callback.
                cbEmployee.DataBind();

                odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                // Starts both message properties empty so the first render carries no alert.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                gvCompertitor.JSProperties["cpCompertitor"] = "";
                var currentDate = DateTime.Now;
                // The default range runs from the first of this month to the day before the first
                // of next month, so a 30-day month yields days 1 to 30.
                DateTime firstDayOfMonth = new DateTime(currentDate.Year, currentDate.Month, 1);
                fFromDate.Text = firstDayOfMonth.ToString(m_Dateformat);
                fToDate.Text = firstDayOfMonth.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            }
        }
        protected void Permission()
        {
            // Lower-cases the position before comparing, unlike filtering() and the callbacks,
            // which compare it with exact case such as "Admin".
            switch (userInfo.Position.ToLower())
            {
                // Only the admin and pm positions may choose a leader; every other position gets a
                // disabled leader combo.
                case "admin":
                    { cbLearder.Enabled = true; break; }
                case "pm":
                    { cbLearder.Enabled = true; break; }
                default:
                    cbLearder.Enabled = false;
                    break;
            }
        }
        #endregion
        #region FILTERING
        /// <summary>
        /// Reads every filter control, keeps unset ones as null, pushes all values into
        /// odsCompertitor and rebinds the grid. It is called from the filter callback and again
        /// from gvCompertitor_Load while the session flag is set.
        /// </summary>
        private void filtering()
        {
            string region = null;
            string city = null;
            string fromDate = null;
            string account = null;
            string toDate = null;
            string leaderId = null;
            string EmployeeId = null;
            string outlet = null;
            string blockStatus = null;
            // These DateTime values only receive the TryParse result; the raw text, not the parsed
            // date, is what reaches the data source.
            DateTime _fromDate = DateTime.MinValue, _toDate = DateTime.MinValue;

            if (!String.IsNullOrEmpty(fFromDate.Text))
            {
                fromDate = fFromDate.Text;
                // On a bad date the method returns early with an alert, so the parameters from the
                // previous filter stay in place and no rebind happens.
                if (!DateTime.TryParse(fromDate, out _fromDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            if (!String.IsNullOrEmpty(fToDate.Text))
            {
                toDate = fToDate.Text;
                if (!DateTime.TryParse(toDate, out _toDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }

            // A combo with no selection leaves its parameter null.
            if (cbAccount.Value != null)
            {
                account = cbAccount.Value.ToString();
            }

            if (cbRegion.Value != null)
            {
                region = cbRegion.Value.ToString();
            }
            if (cbCity.Value != null)
            {
                city = cbCity.Value.ToString();
            }
            if (cbOutlet.Value != null)
            {
                outlet = cbOutlet.Value.ToString();
            }
            if (cbLearder.Value != null)
            {
                leaderId = cbLearder.Value.ToString();
            }
            if (cbEmployee.Value != null)
            {
                EmployeeId = cbEmployee.Value.ToString();
            }
            // Maps the exact-case role to a block-status code (PC 0, Leader 1, Admin 2, anything
            // else 3), the same codes the confirm callback uses.
            if (userInfo.Position == "PC")
            {
                blockStatus = "0";
            }
            else if (userInfo.Position == "Leader")
            {
                blockStatus = "1";
            }
            else if (userInfo.Position == "Admin")
            {
                blockStatus = "2";
            }
            else
            {
                blockStatus = "3";
            }

            // The radio list's SelectedIndex is sent as text, e.g. "1", and also drives the column
            // visibility below.
            var reportType = this.radioButtonList.SelectedIndex;
            odsCompertitor.SelectParameters["Region"].DefaultValue = region;
            odsCompertitor.SelectParameters["ObjectId"].DefaultValue = account;
            odsCompertitor.SelectParameters["ShopId"].DefaultValue = outlet;
            odsCompertitor.SelectParameters["city"].DefaultValue = city;
            odsCompertitor.SelectParameters["FromDate"].DefaultValue = fromDate;
            odsCompertitor.SelectParameters["ToDate"].DefaultValue = toDate;
            odsCompertitor.SelectParameters["ParentId"].DefaultValue = leaderId;
            odsCompertitor.SelectParameters["EmployeeId"].DefaultValue = EmployeeId;
            odsCompertitor.SelectParameters["BlockStatus"].DefaultValue = blockStatus;
            odsCompertitor.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsCompertitor.SelectParameters["reporttype"].DefaultValue = reportType.ToString();
            odsCompertitor.DataBind();
            this.gvCompertitor.DataBind();
            // Report type 1 hides the grid columns at positions 8 and 9, and any other index shows
            // them. The columns are chosen by position, so reordering them in markup changes which
            // ones toggle.
            if (reportType == 1)
            {
                this.gvCompertitor.Columns[8].Visible = false;
                this.gvCompertitor.Columns[9].Visible = false;
            }
            else
            {
                this.gvCompertitor.Columns[8].Visible = true;
                this.gvCompertitor.Columns[9].Visible = true;
            }
        }
        #endregion
        #region CALLBACK
        /// <summary>
        /// Dispatches client callbacks on the panel by parameter, "filter" or "confirm"; any other
        /// value does nothing, and exceptions are returned to the client as cpAlert text.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                if (e.Parameter == "filter")
                {
                    // Setting the flag makes gvCompertitor_Load reapply these filters on later
                    // requests such as paging or sorting.
                    Session["needBind"] = true;
                    filtering();
                    // Returns to the first page because the new filter may yield fewer pages than
                    // the current index.
                    gvCompertitor.PageIndex = 0;
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                }
                else if (e.Parameter == "confirm")
                {
                    // Only PC, Leader and Admin may confirm, each with its own block-status code;
                    // other roles get an alert and nothing changes.
                    int? blockSt = null;
                    if (userInfo.Position == "PC")
                    {
                        blockSt = 0;
                    }
                    else if (userInfo.Position == "Leader")
                    {
                        blockSt = 1;
                    }
                    else if (userInfo.Position == "Admin")
                    {
                        blockSt = 2;
                    }
                    else
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Your Permission is not allowed.";
                        return;
                    }
                    bool result = false;
                    var compertitorIDs = gvCompertitor.GetSelectedFieldValues("CompertitorId");
                    if (compertitorIDs != null && compertitorIDs.Count > 0)
                    {
                        for (int i = 0; i < compertitorIDs.Count; i++)
                        {
                            // Each selected row is confirmed on its own, and result turns true if
                            // any call succeeds. With three rows where only the second succeeds,
                            // the grid still rebinds and reports done.
                            var ok = new CompertitorBL().Confirm(Convert.ToInt64(compertitorIDs[i]), blockSt);
                            if (ok)
                            {
                                result = ok;
                            }
                        }
                    }
                    // When no row was selected or every Confirm returned false, there is no rebind
                    // and cpAlert keeps its previous value.
                    if (result)
                    {
                        odsCompertitor.DataBind();
                        this.gvCompertitor.DataBind();
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Confirm data is DONE.";
                    }
                }
            }
            catch (Exception ex)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }
        #endregion

        /// <summary>
        /// Writes the grid through the exporter in the chosen format. The file name is the prefix,
        /// a space and the current millisecond component (0 to 999), so at .042 seconds it is
        /// "Compertitor_ 42".
        /// </summary>
        protected void ToolbarExport1_ItemClick(object source, ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {
                case DemoExportFormat.Pdf:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Compertitor_", DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.WritePdfToResponse();
                    // Removes the grid from the page's child controls once the file has been
                    // written to the response.
                    this.Controls.Remove(gvCompertitor);
                    break;
                case DemoExportFormat.Xls:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Compertitor_", DateTime.Now.Millisecond);
                    // Xls, Xlsx and Csv use WYSIWYG mode, which exports the grid as laid out; Pdf
                    // and Rtf use their default options.
                    this.ASPxGridViewExporter1.WriteXlsToResponse(new XlsExportOptionsEx { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(gvCompertitor);
                    break;
                case DemoExportFormat.Xlsx:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Compertitor_", DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.WriteXlsxToResponse(new XlsxExportOptionsEx { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(gvCompertitor);
                    break;
                case DemoExportFormat.Rtf:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Compertitor_", DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.WriteRtfToResponse();
                    this.Controls.Remove(gvCompertitor);
                    break;
                case DemoExportFormat.Csv:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Compertitor_", DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.WriteCsvToResponse(new CsvExportOptionsEx { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(gvCompertitor);
                    break;
                default:
                    break;
            }
        }

        #region GRID
        /// <summary>
        /// Runs on every request that loads the grid, so a message shows only once. While the
        /// session flag is true it re-runs filtering(), so the data source has the current filter
        /// values before the grid asks for data.
        /// </summary>
        protected void gvCompertitor_Load(object sender, EventArgs e)
        {
            gvCompertitor.JSProperties["cpCompertitor"] = "";
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                filtering();
            }
        }
        /// <summary>
        /// Deletes through CompertitorBL instead of the data source, so the finally block always
        /// cancels the grid's own delete and closes editing.
        /// </summary>
        protected void gvCompertitor_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
        {
            ASPxGridView grid = (ASPxGridView)sender;
            try
            {
                var key = e.Keys[0];
                if (key == null)
                {
                    e.Cancel = true;
                }
                // A row may be deleted only at the status just before the user's own stage: PC at
                // -1, Leader at 0, Admin at 1. The same table decides command-cell visibility in
                // gvCompertitor_HtmlCommandCellPrepared.
                var blockUser = ToInt(grid.GetRowValuesByKeyValue(key, "BlockStatus"));
                if ((userInfo.Position == "PC" && blockUser == -1)
                    || (userInfo.Position == "Leader" && blockUser == 0)
                    || (userInfo.Position == "Admin" && blockUser == 1))
                    new CompertitorBL().Delete(Convert.ToInt64(key));
                else
                    grid.JSProperties["cpCompertitor"] = "Your Permission is not allowed.";
            }
            catch (Exception ex)
            {
                grid.JSProperties["cpCompertitor"] = ex.Message;
            }
            finally
            {
                e.Cancel = true;
                grid.CancelEdit();
            }
        }
        #endregion
        #region COMBOX
        /// <summary>
        /// Loads the leader list when the combo is created: position Sup, under the signed-in
        /// employee, within the user's account.
        /// </summary>
        protected void cbLearder_Init(object sender, EventArgs e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsLeader.DataBind();
        }
        /// <summary>
        /// Refreshes the employee list for the leader chosen on the client. A null parameter skips
        /// the refresh, and the literal text "null" means no leader, giving a null parentId.
        /// </summary>
        protected void cbEmployee_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string parentId = null;
                if (e.Parameter.ToString() != "null")
                    parentId = e.Parameter.ToString();
                odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["parentId"].DefaultValue = parentId;
                odsEmployee.DataBind();
                cbEmployee.DataBind();
            }
        }
        /// <summary>
        /// Expects "employee;date" from the client, and any other part count is ignored. Only the
        /// first part reaches the outlet source, as objectId, with empty or "null" mapped to null;
        /// e.g. "15;null" gives objectId 15.
        /// </summary>
        protected void cbOutlet_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            if (e.Parameter != null && e.Parameter.Split(';').Length == 2)
            {
                var arr = e.Parameter.Split(';');
                string emId = null;
                string adate = null;
                if (!String.IsNullOrEmpty(arr[0]) && arr[0] != "null")
                    emId = arr[0];
                if (!String.IsNullOrEmpty(arr[1]) && arr[1] != "null")
                    adate = arr[1];
                obsgetOutlet.SelectParameters["objectId"].DefaultValue = emId;
                obsgetOutlet.DataBind();
                cbOutlet.DataBind();
            }
        }
        /// <summary>
        /// Fills the outlet editor in the edit form with the signed-in employee's outlets active on
        /// the edited row's date, then preselects that row's ShopId.
        /// </summary>
        protected void eCbxOutlets_Init(object sender, EventArgs e)
        {
            ASPxComboBox comboBox = sender as ASPxComboBox;
            object key = gvCompertitor.GetRowValues(gvCompertitor.EditingRowVisibleIndex, new string[] { "ReportDate" });
            // When no row value comes back, for example while adding a new row, today's date is
            // used instead.
            string activeDate = (key == null) ? DateTime.Now.ToString(m_Dateformat) : Convert.ToDateTime(key).ToString(m_Dateformat);
            odsEOutlets.SelectParameters["empId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsEOutlets.SelectParameters["activeDate"].DefaultValue = activeDate;
            odsEOutlets.DataBind();
            comboBox.DataBind();
            key = gvCompertitor.GetRowValues(gvCompertitor.EditingRowVisibleIndex, new string[] { "ShopId" });
            Nullable<int> value = ToInt(key);
            // The outlet is selected only if the row's shop is in the list, so an outlet not
            // active on that date stays unselected.
            var item = comboBox.Items.FindByValue(value);
            if (item != null)
            {
                comboBox.Items[item.Index].Selected = true;
            }
        }
        #endregion
        /// <summary>
        /// Shows the command cell at visible index 10 only on rows whose BlockStatus the user's
        /// role may act on, using the same rule as gvCompertitor_RowDeleting. Rows with a null
        /// BlockStatus keep the default cell.
        /// </summary>
        protected void gvCompertitor_HtmlCommandCellPrepared(object sender, DevExpress.Web.ASPxGridViewTableCommandCellEventArgs e)
        {
            ASPxGridView grid = sender as ASPxGridView;
            try
            {
                if (e.CommandColumn.VisibleIndex == 10)
                {
                    var key = grid.GetRowValues(e.VisibleIndex, "BlockStatus");
                    if (key != null)
                    {
                        var blockUser = ToInt(key);
                        if ((userInfo.Position == "PC" && blockUser == -1)
                            || (userInfo.Position == "Leader" && blockUser == 0)
                            || (userInfo.Position == "Admin" && blockUser == 1))
                        {
                            e.Cell.Visible = true;
                        }
                        else
                        {
                            e.Cell.Visible = false;
                            // The text is cleared as well as the visibility, so the hidden cell
                            // renders no command links.
                            e.Cell.Text = "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                grid.JSProperties["cpCompertitor"] = ex.Message;
            }
        }
        #region INSERT-UPDATE
        /// <summary>
        /// Builds the model from the template editors and e.NewValues and saves it through
        /// CompertitorBL. The finally block always cancels the grid's own update. A failure is
        /// logged with LogTypeID 3 and rethrown as a new exception carrying only the message.
        /// </summary>
        protected void gvCompertitor_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
        {
            ASPxGridView grid = (ASPxGridView)sender;
            try
            {
                // Editors are found by column and template control id, so renaming either in
                // markup makes these lookups return null.
                ASPxComboBox outletCombo = grid.FindEditRowCellTemplateControl((GridViewDataColumn)grid.Columns["ShopName"], "eCbxOutlets") as ASPxComboBox;
                ASPxComboBox cbeditEmployeeCombo = grid.FindEditRowCellTemplateControl((GridViewDataColumn)grid.Columns["EmployeeName"], "cbeditEmployee") as ASPxComboBox;
                var dateUpdateEdit = grid.FindEditRowCellTemplateControl((GridViewDataColumn)grid.Columns["ReportDate"], "txtReportDate");
                ASPxSpinEdit spinEdit = grid.FindEditRowCellTemplateControl((GridViewDataColumn)grid.Columns["Quantity"], "txQuantity") as ASPxSpinEdit;
                var brand = e.NewValues["Brand"];
                // BlockStatus comes from the base class's GetBlock, Deleted is forced false, and
                // e.Keys[0] becomes CompertitorId to select the row to update.
                Compertitor model = new Compertitor()
                {
                    EmployeeId = ToInt(cbeditEmployeeCombo.Value),
                    ShopId = ToInt(outletCombo.Value),
                    ReportDate = Convert.ToDateTime(e.NewValues["ReportDate"]),
                    Brand = ToString(brand),
                    BlockStatus = GetBlock,
                    Deleted = false,
                    Product = ToString(e.NewValues["Product"]),
                    Quantity = ToInt(spinEdit.Value),
                    CompertitorId = ToInt(e.Keys[0])
                };
                new CompertitorBL().Update(model);
            }
            catch (Exception ex)
            {
                LogBL.Save(new Log()
                {
                    LogTypeID = 3,
                    user_name = userInfo.UserName,
                    Message = ex.Message,
                    Exception = ex.ToString(),
                    PageURL = "CompertitorControl"
                });
                throw new Exception(ex.Message);
            }
            finally
            {
                e.Cancel = true;
                grid.CancelEdit();
            }
        }
        /// <summary>
        /// Fills the employee editor with PC employees for the signed-in user name, with parentId
        /// cleared, then preselects the edited row's EmployeeId when it is in the list.
        /// </summary>
        protected void cbeditEmployee_Init(object sender, EventArgs e)
        {
            ASPxComboBox comboBox = sender as ASPxComboBox;
            odsEditemployee.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            odsEditemployee.SelectParameters["pos"].DefaultValue = "PC";
            odsEditemployee.SelectParameters["parentId"].DefaultValue = null;
            odsEditemployee.DataBind();
            comboBox.DataBind();
            var key = gvCompertitor.GetRowValues(gvCompertitor.EditingRowVisibleIndex, new string[] { "EmployeeId" });
            Nullable<int> value = ToInt(key);
            var item = comboBox.Items.FindByValue(value);
            if (item != null)
            {
                comboBox.Items[item.Index].Selected = true;
            }
        }
        protected void gvSale_Load(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Cascades region to city: the callback parameter is the chosen region, matched against
        /// field Region, with City as the display field.
        /// </summary>
        protected void cbCity_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            ASPxComboBox cbx = sender as ASPxComboBox;

            odsCity.SelectParameters["fieldName"].DefaultValue = "Region";
            odsCity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCity.SelectParameters["fieldDisplay"].DefaultValue = "City";
            cbx.DataBind();
        }
        /// <summary>
        /// Builds the model the same way as RowUpdating, except that CompertitorId is 0 for a new
        /// row and reporttype is fixed to "Display".
        /// </summary>
        protected void gvCompertitor_RowInserting(object sender, DevExpress.Web.Data.ASPxDataInsertingEventArgs e)
        {
            ASPxGridView grid = (ASPxGridView)sender;
            try
            {
                ASPxComboBox outletCombo = grid.FindEditRowCellTemplateControl((GridViewDataColumn)grid.Columns["ShopName"], "eCbxOutlets") as ASPxComboBox;
                ASPxComboBox cbeditEmployeeCombo = grid.FindEditRowCellTemplateControl((GridViewDataColumn)grid.Columns["EmployeeName"], "cbeditEmployee") as ASPxComboBox;
                var dateUpdateEdit = grid.FindEditRowCellTemplateControl((GridViewDataColumn)grid.Columns["ReportDate"], "txtReportDate");
                ASPxSpinEdit spinEdit = grid.FindEditRowCellTemplateControl((GridViewDataColumn)grid.Columns["Quantity"], "txQuantity") as ASPxSpinEdit;
                var brand = e.NewValues["Brand"];
                Compertitor model = new Compertitor()
                {
                    EmployeeId = ToInt(cbeditEmployeeCombo.Value),
                    ShopId = ToInt(outletCombo.Value),
                    ReportDate = Convert.ToDateTime(e.NewValues["ReportDate"]),
                    Brand = ToString(brand),
                    BlockStatus = GetBlock,
                    Deleted = false,
                    Product = ToString(e.NewValues["Product"]),
                    Quantity = ToInt(spinEdit.Value),
                    reporttype = "Display",
                    CompertitorId = 0
                };
                new CompertitorBL().Insert(model);
            }
            catch (Exception ex)
            {
                LogBL.Save(new Log()
                {
                    LogTypeID = 3,
                    user_name = userInfo.UserName,
                    Message = ex.Message,
                    Exception = ex.ToString(),
                    PageURL = "CompertitorControl"
                });
                throw new Exception(ex.Message);
            }
            finally
            {
                e.Cancel = true;
                grid.CancelEdit();
            }
        }
        #endregion

        /// <summary>
        /// Orders pivot values by their position in pivotSortOrder, so positions 2 and 0 give a
        /// positive result and place the first value after the second. A value missing from the
        /// list gets -1 and sorts before every listed value.
        /// </summary>
        protected void gvSale_CustomFieldSort(object sender, PivotGridCustomFieldSortEventArgs e)
        {
            string item = Convert.ToString(e.Value1);
            string otherItem = Convert.ToString(e.Value2);
            e.Result = pivotSortOrder.IndexOf(item).CompareTo(pivotSortOrder.IndexOf(otherItem));
            e.Handled = true;
        }
        /// <summary>
        /// Rebinds the leader combo with the same Sup, account and parent parameters as
        /// cbLearder_Init. The callback parameter is read but does not change the query.
        /// </summary>
        protected void cbLearder_Callback(object sender, CallbackEventArgsBase e)
        {
            var parentId = e.Parameter;
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();
            cbLearder.DataBind();
        }
    }
}
