/*
 * Runs a stock display page. Filter controls feed parameters into object data sources that bind a
 * sales pivot grid and an editable grid of display counts, and dependent combo boxes reload
 * through callbacks when a parent selection changes. The filter callback sets a session flag, so
 * later loads of the pivot rebind with the current filters. Grid inserts, grid updates and Excel
 * imports all build rows in a fixed DataTable shape and send them through one bulk write, then
 * cancel the grid's own data operation. A report callback copies template worksheets once per
 * product group, fills summary, detail, raw and gap sheets, then saves the workbook and shows a
 * download link.
 */
using DevExpress.Export;
using DevExpress.Utils;
using DevExpress.Web;
using DevExpress.Web.ASPxPivotGrid;
using DevExpress.Web.Data;
using DevExpress.XtraPrinting;
using ExportToolbar;
using LogicTier.Controllers;
using LogicTier.Models;
using OfficeOpenXml;
using OfficeOpenXml.ConditionalFormatting;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class StockDisplayControl : Permission
    {
        /// <summary>
        /// Sets defaults only on the first request. Postbacks and callbacks restore control state,
        /// and reassigning these values then would overwrite what the user picked.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Sets whether the leader filter is enabled before any of the data sources below
                // are bound.
                Permission();
                // Scopes the outlet source and the employee source to the signed-in user's
                // employee and account ids, then binds the employee combo with them.
                obsgetOutlet.SelectParameters["EmployeeId"].DefaultValue = userInfo.EmployeeId.ToString();
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
                cbEmployee.DataBind();
                // Starts the client-visible alert and sale properties as empty strings.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                gvSale.JSProperties["cpSale"] = "";
                // The from date defaults to yesterday. The to date is the last day of the current
                // month, found as the first of the month plus one month minus one day. On the 15th
                // of a 30-day month the range runs from the 14th to the 30th. On the 1st, the from
                // date falls in the previous month.
                DateTime today = DateTime.Now;
                DateTime start = new DateTime(today.Year, today.Month, 1);
                fFromDate.Text = today.AddDays(-1).ToString(m_Dateformat);
                fToDate.Text = start.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
                // Sets the year selection before the week data source is bound.
                ddlYear.Value = today.Year.ToString();
                odsweek.DataBind();
                // For this one employee id, the confirm button and the last column of the stock
                // display grid are hidden.
                if(userInfo.EmployeeId == 6203)
                {
                    btnConfirm.Visible = false;
                    gridstockdisplay.Columns[gridstockdisplay.Columns.Count - 1].Visible = false;
                }
            }
        }
        /// <summary>
        /// Enables the leader combo only when the position, lowered with ToLower, is "admin" or
        /// "pm". Every other position disables it.
        /// </summary>
        public void Permission()
        {
            switch (userInfo.Position.ToLower())
            {
                case "admin":
                    cbLearder.Enabled = true;
                    break;
                case "pm":
                    cbLearder.Enabled = true;
                    break;
                default:
                    cbLearder.Enabled = false;
                    break;
            }
        }
        #region Private Methods
        /// <summary>
        /// Reads every filter control into the odsSale parameters and rebinds both grids. Nothing
        /// is rebound when a date fails to parse.
        /// </summary>
        private void filtering()
        {
            string region = null, city = null, fromDate = null, toDate = null, objAcc = null,
                leaderId = null, outlet = null, employeeId = null, userType = null;
            DateTime tempDate = DateTime.MinValue;
            DateTime temp = DateTime.MinValue;
            // An empty date box leaves its parameter null. A date that fails to parse sets the
            // alert text and returns before any parameter is touched, so both grids keep their
            // previous data.
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                fromDate = fFromDate.Text;
                if (!DateTime.TryParse(fromDate, out tempDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                toDate = fToDate.Text;
                if (!DateTime.TryParse(toDate, out temp))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            // Each combo with no selection leaves its parameter null, so that filter is passed as
            // empty.
            if (cbAccount.Value != null)
            {
                objAcc = cbAccount.Value.ToString();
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
                employeeId = cbEmployee.Value.ToString();
            }
            // Maps the position to the BlockStatus code: PC 0, Sup 1, PM 2, Admin 3. These
            // comparisons are exact and case-sensitive, unlike Permission(), so any other spelling
            // leaves the code null.
            if (userInfo.Position == "PC")
            {
                userType = "0";
            }
            else
                if (userInfo.Position == "Sup")
            {
                userType = "1";
            }
            else
                if (userInfo.Position == "PM")
            {
                userType = "2";
            }
            else
                if (userInfo.Position == "Admin")
            {
                userType = "3";
            }
            // Every parameter is reassigned on each call, so clearing a filter control resets its
            // parameter to null instead of keeping the last value.
            odsSale.SelectParameters["Region"].DefaultValue = region;
            odsSale.SelectParameters["ObjectId"].DefaultValue = objAcc;
            odsSale.SelectParameters["ShopId"].DefaultValue = outlet;
            odsSale.SelectParameters["city"].DefaultValue = city;
            odsSale.SelectParameters["FromDate"].DefaultValue = fromDate;
            odsSale.SelectParameters["ToDate"].DefaultValue = toDate;
            odsSale.SelectParameters["ParentId"].DefaultValue = leaderId;
            odsSale.SelectParameters["EmployeeId"].DefaultValue = employeeId;
            odsSale.SelectParameters["BlockStatus"].DefaultValue = userType;
            odsSale.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            // Binds the sale source first, then the pivot, then the stock display grid.
            odsSale.DataBind();
            gvSale.DataBind();
            gridstockdisplay.DataBind();
        }
        #endregion Private Methods
        #region Pivot Events
        /// <summary>
        /// Clears the sale property on every load. The pivot is re-queried here only after the
        /// filter callback has set the session flag, so before the first filter this handler does
        /// not fill it.
        /// </summary>
        protected void gvSale_Load(object sender, EventArgs e)
        {
            gvSale.JSProperties["cpSale"] = "";
            // The flag lives in session state. Once set, every later load of this pivot in the
            // same session repeats the filter query with the current control values.
            if (Session["needBind"] != null && (bool)Session["needBind"] == true)
            {
                filtering();
            }
        }
        #endregion
        #region: ASPxCallbackPanel1_callback
        /// <summary>
        /// Load dữ liệu lên ASPxPivotGrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                #region:Load dữ liệu lên ASPxPivotGrid - ok
                // Only the "filter" parameter triggers work. Any other parameter leaves the panel
                // unchanged.
                if (e.Parameter == "filter")
                {
                    // Sets the flag before filtering so the pivot's own later loads repeat the
                    // same query.
                    Session["needBind"] = true;
                    filtering();
                }
                #endregion:Load dữ liệu lên ASPxPivotGrid
            }
            catch (Exception ex)
            {
                // Any exception during filtering is returned as alert text instead of failing the
                // callback.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }
        #endregion
        /// <summary>
        /// At init, the leader list is scoped to position Sup within the user's account.
        /// </summary>
        protected void cbLearder_Init(object sender, EventArgs e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.DataBind();
        }
        /// <summary>
        /// A null parameter skips the rebind entirely. The literal text "null" means no leader was
        /// chosen, which passes a null parent id. Any other text is passed on as the parent id.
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
        #region Attribute Events
        /// <summary>
        /// Expects "region;city;account", and any part may be the literal "null". For example,
        /// "North;null;12" gives region North, no city and account 12. A parameter that does not
        /// split into exactly three parts leaves all three null. The user name is always set.
        /// </summary>
        protected void cbOutlet_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string region = null;
                string city = null;
                string objAcc = null;
                string[] strsplit = e.Parameter.Split(';');
                if (strsplit.Length == 3)
                {
                    region = strsplit[0] != "null" ? strsplit[0] : null;
                    city = strsplit[1] != "null" ? strsplit[1] : null;
                    objAcc = strsplit[2] != "null" ? strsplit[2] : null;
                }
                obsgetOutlet.SelectParameters["region"].DefaultValue = region;
                obsgetOutlet.SelectParameters["city"].DefaultValue = city;
                obsgetOutlet.SelectParameters["objectId"].DefaultValue = objAcc;
                obsgetOutlet.SelectParameters["userName"].DefaultValue = userInfo.UserName;
                obsgetOutlet.DataBind();
                cbOutlet.DataBind();
            }
        }
        /// <summary>
        /// Passes the chosen region as the filter value, with Region as the filter field and City
        /// as the display field. It then rebinds the combo that raised the callback.
        /// </summary>
        protected void cbCity_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox cbo = sender as ASPxComboBox;
            odsCity.SelectParameters["fieldName"].DefaultValue = "Region";
            odsCity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCity.SelectParameters["fieldDisplay"].DefaultValue = "City";
            cbo.DataBind();
        }
        #endregion:Attribute Events
        #region btnExport - Events
        /// <summary>
        /// Each format names the file "SaleOut_" plus the current millisecond (0 to 999) with a
        /// space between them; at millisecond 347 the name is "SaleOut_ 347". The branch writes the
        /// export straight to the response and then removes a grid from the page's controls.
        /// </summary>
        protected void ToolbarExport_ItemClick(object source, ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {
                case DemoExportFormat.Pdf:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WritePdfToResponse();
                    this.Controls.Remove(gridstockdisplay);
                    break;
                case DemoExportFormat.Xls:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsToResponse(new XlsExportOptionsEx { ExportType = ExportType.WYSIWYG });
                    this.Controls.Remove(gridstockdisplay);
                    break;
                case DemoExportFormat.Xlsx:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsxToResponse(new XlsxExportOptionsEx { ExportType = ExportType.WYSIWYG });
                    this.Controls.Remove(gridstockdisplay);
                    break;
                case DemoExportFormat.Rtf:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteRtfToResponse();
                    this.Controls.Remove(gvSale);
                    break;
                case DemoExportFormat.Csv:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "SaleOut_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteCsvToResponse(new DevExpress.XtraPrinting.CsvExportOptionsEx { ExportType = ExportType.WYSIWYG });
                    this.Controls.Remove(gridstockdisplay);
                    break;
            }
        }
        #endregion btnExport - Events
        #region Detail Event Handlers
        protected void gridstockdisplay_Load(object sender, EventArgs e)
        {
        }
        #endregion
        #region eCbxOutlets_Init
        /// <summary>
        /// Loads the outlet editor for the row being edited. It uses the row's ReportDate, or today
        /// when no value comes back, as the active date for the current employee's outlets, then
        /// preselects the row's ShopId.
        /// </summary>
        protected void eCbxOutlets_Init(object sender, EventArgs e)
        {
            ASPxComboBox cbo = sender as ASPxComboBox;
            object obj = gridstockdisplay.GetRowValues(gridstockdisplay.EditingRowVisibleIndex, "ReportDate");
            string activeDate = obj == null ? DateTime.Now.ToString(m_Dateformat) : Convert.ToDateTime(obj).ToString(m_Dateformat);
            odsEOutlets.SelectParameters["empId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsEOutlets.SelectParameters["activeDate"].DefaultValue = activeDate;
            odsEOutlets.DataBind();
            cbo.DataBind();
            obj = gridstockdisplay.GetRowValues(gridstockdisplay.EditingRowVisibleIndex, "ShopId");
            // Converts the shop id with ToInt before matching item values. When no item matches,
            // nothing is selected.
            int? value = ToInt(obj);
            var item = cbo.Items.FindByValue(value);
            if (item != null)
            {
                cbo.Items[item.Index].Selected = true;
            }
        }
        #endregion:eCbxOutlets_Init
        #region cbeModel_Init
        protected void cbeModel_Init(object sender, EventArgs e)
        {
        }
        #endregion:cbeModel_Init      
        #region gridstockdisplay_RowUpdating
        /// <summary>
        /// Finds the six edit-template editors by column and id and copies their values into one
        /// row of the GetTable shape. The row is sent through the same bulk write used for inserts,
        /// and no key of the edited row is read here.
        /// </summary>
        protected void gridstockdisplay_RowUpdating(object sender, ASPxDataUpdatingEventArgs e)
        {
            ASPxGridView gv = (ASPxGridView)sender;
            ASPxComboBox cbeModel = gv.FindEditRowCellTemplateControl(gv.Columns["Model"] as GridViewDataColumn, "cbeModel") as ASPxComboBox;
            ASPxComboBox cbeProduct = gv.FindEditRowCellTemplateControl(gv.Columns["Product"] as GridViewDataColumn, "cbeProduct") as ASPxComboBox;
            ASPxComboBox eCbxOutlets = gv.FindEditRowCellTemplateControl(gv.Columns["ShopName"] as GridViewDataColumn, "eCbxOutlets") as ASPxComboBox;
            ASPxComboBox cbeditEmployee = gv.FindEditRowCellTemplateControl(gv.Columns["EmployeeName"] as GridViewDataColumn, "cbeditEmployee") as ASPxComboBox;
            ASPxDateEdit txtReportDate = gv.FindEditRowCellTemplateControl(gv.Columns["ReportDate"] as GridViewDataColumn, "txtReportDate") as ASPxDateEdit;
            ASPxSpinEdit txeDisplay = gv.FindEditRowCellTemplateControl(gv.Columns["Display"] as GridViewDataColumn, "txeDisplay") as ASPxSpinEdit;
            var availTable = GetTable();
            var row = availTable.NewRow();
            row["EmployeeId"] = cbeditEmployee.Value;
            row["ShopId"] = eCbxOutlets.Value;
            // ReportDate is stored as text already formatted with m_Dateformat, matching the
            // untyped string column.
            row["ReportDate"] = txtReportDate.Date.ToString(m_Dateformat);
            row["Product"] = cbeProduct.Value;
            row["Model"] = cbeModel.Value;
            // An empty spin editor is stored as DBNull, which the Display column allows.
            row["Display"] = txeDisplay.Value ?? DBNull.Value;
            row["BlockStatus"] = GetBlock;
            // The integer 0 is converted by the DataRow into false for the Boolean Deleted column.
            row["Deleted"] = 0;
            availTable.Rows.Add(row);
            // On success the event is cancelled, so the grid's data source does not run its own
            // update, and CancelEdit closes the edit form. On failure an exception carrying the
            // message is thrown.
            if (BulkInsert.WriteToServerStockDisplay(availTable))
            {
                e.Cancel = true; gv.CancelEdit();
            }
            else
                throw new Exception("Đã có lỗi xảy ra trong quá trình cập nhật dữ liệu.");
        }
        #endregion:
        #region GetTable
        /// <summary>
        /// Builds the row shape used by grid edits. EmployeeId and ShopId are ints. ReportDate,
        /// Product and Model are added without a type, so they default to string. Display is a
        /// nullable int, BlockStatus an int and Deleted a Boolean.
        /// </summary>
        private DataTable GetTable()
        {
            var availTable = new DataTable
            {
                Columns =  { { "EmployeeId", typeof(int) },
                        { "ShopId", typeof(int) },
                        { "ReportDate" },
                        { "Product" },
                        { "Model" }}
            };
            availTable.Columns.Add("Display", typeof(int)).AllowDBNull = true;
            availTable.Columns.Add("BlockStatus", typeof(int));
            availTable.Columns.Add("Deleted", typeof(Boolean));
            return availTable;
        }
        #endregion
        #region gridstockdisplay_RowInserting
        /// <summary>
        /// Identical to the update path: one row is built from the template editors, bulk written,
        /// and the grid's own insert is cancelled. A failed write throws.
        /// </summary>
        protected void gridstockdisplay_RowInserting(object sender, ASPxDataInsertingEventArgs e)
        {
            ASPxGridView gv = (ASPxGridView)sender;
            ASPxComboBox cbeModel = gv.FindEditRowCellTemplateControl(gv.Columns["Model"] as GridViewDataColumn, "cbeModel") as ASPxComboBox;
            ASPxComboBox cbeProduct = gv.FindEditRowCellTemplateControl(gv.Columns["Product"] as GridViewDataColumn, "cbeProduct") as ASPxComboBox;
            ASPxComboBox eCbxOutlets = gv.FindEditRowCellTemplateControl(gv.Columns["ShopName"] as GridViewDataColumn, "eCbxOutlets") as ASPxComboBox;
            ASPxComboBox cbeditEmployee = gv.FindEditRowCellTemplateControl(gv.Columns["EmployeeName"] as GridViewDataColumn, "cbeditEmployee") as ASPxComboBox;
            ASPxDateEdit txtReportDate = gv.FindEditRowCellTemplateControl(gv.Columns["ReportDate"] as GridViewDataColumn, "txtReportDate") as ASPxDateEdit;
            ASPxSpinEdit txeDisplay = gv.FindEditRowCellTemplateControl(gv.Columns["Display"] as GridViewDataColumn, "txeDisplay") as ASPxSpinEdit;
            DataTable availTable = GetTable();
            var row = availTable.NewRow();
            row["EmployeeId"] = cbeditEmployee.Value;
            row["ShopId"] = eCbxOutlets.Value;
            row["ReportDate"] = txtReportDate.Date.ToString(m_Dateformat);
            row["Product"] = cbeProduct.Value;
            row["Model"] = cbeModel.Value;
            row["Display"] = txeDisplay.Value ?? DBNull.Value;
            row["BlockStatus"] = GetBlock;
            row["Deleted"] = 0;
            availTable.Rows.Add(row);
            if (BulkInsert.WriteToServerStockDisplay(availTable))
            {
                e.Cancel = true;
                // Closes the insert form after the cancelled insert, so the grid does not stay in
                // edit mode.
                gv.CancelEdit();
            }
            else
                throw new Exception("Đã có lỗi xảy ra trong quá trình cập nhật dữ liệu.");
        }
        #endregion gridstockdisplay_RowInserting
        #region ..RowEditInitialize....!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        /// <summary>
        /// Loads the employee editor with PC employees under the current user and no parent filter.
        /// It then preselects the row's EmployeeId, matched after ToInt conversion.
        /// </summary>
        protected void cbeditEmployee_Init(object sender, EventArgs e)
        {
            ASPxComboBox cbo = sender as ASPxComboBox;
            odsEditemployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsEditemployee.SelectParameters["pos"].DefaultValue = "PC";
            odsEditemployee.SelectParameters["parentId"].DefaultValue = null;
            odsEditemployee.DataBind();
            cbo.DataBind();
            object obj = gridstockdisplay.GetRowValues(gridstockdisplay.EditingRowVisibleIndex, "EmployeeId");
            int? value = ToInt(obj);
            var item = cbo.Items.FindByValue(value);
            if (item != null)
            {
                cbo.Items[item.Index].Selected = true;
            }
        }
        protected void cbeProduct_Init(object sender, EventArgs e)
        {
        }
        #endregion
        #region +++++++++++.....gridstockdisplay_RowDeleting.....+++++++++++
        /// <summary>
        /// Sự kiện xóa dữ liệu trong Grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gridstockdisplay_RowDeleting(object sender, ASPxDataDeletingEventArgs e)
        {
            // Converts the first grid key to Int64 and deletes through StockDisplayBL. The finally
            // block cancels the event and closes editing whether the delete succeeded or threw, so
            // the grid never runs its own delete. Exceptions are rethrown.
            var gv = (ASPxGridView)sender;
            try
            {
                var key = e.Keys[0];
                if (key == null)
                {
                    e.Cancel = true;
                }
                StockDisplayBL objStockDisplayBL = new StockDisplayBL();
                objStockDisplayBL.Delete(Convert.ToInt64(key));
            }
            catch
            {
                throw;
            }
            finally
            {
                e.Cancel = true;
                gv.CancelEdit();
            }
        }
        #endregion
        /// <summary>
        /// Rebinds the week list, for example after the year changes on the client.
        /// </summary>
        protected void ddlWeek_Callback(object sender, CallbackEventArgsBase e)
        {
            odsweek.DataBind();
        }
        #region Report
        /// <summary>
        /// Builds the weekly display workbook. The template is opened, sheets are added from the
        /// "tmp" and "tmpraw" templates for each product group, and "Gap vs last Month" is filled
        /// in place. The templates are then deleted, the package is saved and the download link is
        /// shown.
        /// </summary>
        protected void ImageExcelCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // The package is opened on the FileInfo from GetFileExcel and saved back to that same
            // file at the end.
            FileInfo fileName = GetFileExcel("template_weeklydisplay.xlsx");
            using (ExcelPackage package = new ExcelPackage(fileName))
            {
                // "Last month" figures are taken four weeks before the selected week: week 10
                // compares with week 6.
                int week = Convert.ToInt32(ddlWeek.Value);
                ExcelWorksheet _monthwks = package.Workbook.Worksheets["tmp"];
                ExcelWorksheet _rawWsh = package.Workbook.Worksheets["tmpraw"];
                ExcelWorksheet _gapwk = package.Workbook.Worksheets["Gap vs last Month"];
                // Summary sheets are built only when the "tmp" template exists. Each group gets a
                // copy of it named after the group and filled with month, previous-month and
                // weekly detail data from three queries.
                if (_monthwks != null)
                {
                    #region [REF]
                    package.Workbook.Worksheets.Add("REF", _monthwks);
                    ExcelWorksheet tempws = package.Workbook.Worksheets["REF"];
                    DataTable _month = getSummaryDisplayReport("REF", week);
                    DataTable _lastmonth = getSummaryDisplayReport("REF", week - 4);
                    DataTable _week = getDisplayWeekreport("REF", week);
                    WriteExcel(tempws, week, _month, _lastmonth, _week);
                    #endregion
                    #region [WM]
                    package.Workbook.Worksheets.Add("WM", _monthwks);
                    ExcelWorksheet wm = package.Workbook.Worksheets["WM"];
                    DataTable _monthwm = getSummaryDisplayReport("WM", week);
                    DataTable _lastmonthwm = getSummaryDisplayReport("WM", week - 4);
                    DataTable _wekkwm = getDisplayWeekreport("WM", week);
                    WriteExcel(wm, week, _monthwm, _lastmonthwm, _wekkwm);
                    #endregion
                    #region [VC]
                    package.Workbook.Worksheets.Add("VC", _monthwks);
                    ExcelWorksheet vc = package.Workbook.Worksheets["VC"];
                    DataTable _monthvc = getSummaryDisplayReport("VC", week);
                    DataTable _lastvc = getSummaryDisplayReport("VC", week - 4);
                    DataTable _weekvc = getDisplayWeekreport("VC", week);
                    WriteExcel(vc, week, _monthvc, _lastvc, _weekvc);
                    #endregion
                    #region [RC]
                    package.Workbook.Worksheets.Add("RC", _monthwks);
                    ExcelWorksheet rc = package.Workbook.Worksheets["RC"];
                    DataTable _monthrc = getSummaryDisplayReport("RC", week);
                    DataTable _lastrc = getSummaryDisplayReport("RC", week - 4);
                    DataTable _weekrc = getDisplayWeekreport("RC", week);
                    WriteExcel(rc, week, _monthrc, _lastrc, _weekrc);
                    #endregion
                    #region [RAC]
                    package.Workbook.Worksheets.Add("RAC", _monthwks);
                    ExcelWorksheet rac = package.Workbook.Worksheets["RAC"];
                    DataTable _monthrac = getSummaryDisplayReport("RAC", week);
                    DataTable _lastrac = getSummaryDisplayReport("RAC", week - 4);
                    DataTable _weekrac = getDisplayWeekreport("RAC", week);
                    WriteExcel(rac, week, _monthrac, _lastrac, _weekrac);
                    #endregion
                    #region [AP]
                    package.Workbook.Worksheets.Add("AP", _monthwks);
                    ExcelWorksheet ap = package.Workbook.Worksheets["AP"];
                    DataTable _monthap = getSummaryDisplayReport("AP", week);
                    DataTable _lastap = getSummaryDisplayReport("AP", week - 4);
                    DataTable _weekap = getDisplayWeekreport("AP", week);
                    WriteExcel(ap, week, _monthap, _lastap, _weekap);
                    #endregion
                }
                #region [Raw]
                // Raw sheets are copied from "tmpraw" when it exists. Each group gets a "<group>
                // RAW" sheet filled by WriteExcelRaw.
                if (_rawWsh != null)
                {
                    #region [ref]
                    package.Workbook.Worksheets.Add("REF RAW", _rawWsh);
                    ExcelWorksheet ref_raw = package.Workbook.Worksheets["REF RAW"];
                    DataTable _ref_raw = DisplayRawWeekreport("REF", week);
                    WriteExcelRaw(ref_raw, _ref_raw);
                    #endregion
                    #region [WM]
                    package.Workbook.Worksheets.Add("WM RAW", _rawWsh);
                    ExcelWorksheet _wm_raw = package.Workbook.Worksheets["WM RAW"];
                    DataTable _raw_wm = DisplayRawWeekreport("WM", week);
                    WriteExcelRaw(_wm_raw, _raw_wm);
                    #endregion
                    #region [RAC]
                    package.Workbook.Worksheets.Add("RAC RAW", _rawWsh);
                    ExcelWorksheet _rac_raw = package.Workbook.Worksheets["RAC RAW"];
                    DataTable _raw_rac = DisplayRawWeekreport("RAC", week);
                    WriteExcelRaw(_rac_raw, _raw_rac);
                    #endregion
                    #region [VC]
                    package.Workbook.Worksheets.Add("VC RAW", _rawWsh);
                    ExcelWorksheet _vc_raw = package.Workbook.Worksheets["VC RAW"];
                    DataTable _raw_vc = DisplayRawWeekreport("VC", week);
                    WriteExcelRaw(_vc_raw, _raw_vc);
                    #endregion
                    #region [RC]
                    package.Workbook.Worksheets.Add("RC RAW", _rawWsh);
                    ExcelWorksheet _rc_raw = package.Workbook.Worksheets["RC RAW"];
                    DataTable _raw_rc = DisplayRawWeekreport("RC", week);
                    WriteExcelRaw(_rc_raw, _raw_rc);
                    #endregion
                    #region [AP]
                    package.Workbook.Worksheets.Add("AP RAW", _rawWsh);
                    ExcelWorksheet _ap_raw = package.Workbook.Worksheets["AP RAW"];
                    DataTable _raw_ap = DisplayRawWeekreport("AP", week);
                    WriteExcelRaw(_ap_raw, _raw_ap);
                    #endregion
                }
                #endregion
                // The gap sheet is written in place, not copied, and only when it exists and the
                // gap query returns rows.
                if (_gapwk != null)
                {
                    #region [giá trị chênh lệch]
                    DataTable _gap = DisplaySummaryAll(week);
                    if (_gap != null && _gap.Rows.Count > 0)
                    {
                        // Loads the data without a header row at row 5, column 1. Rows 3 and 4 are
                        // kept for the account and label headers built below.
                        _gapwk.Cells[5, 1].LoadFromDataTable(_gap, false);
                        // A null account list is replaced by an empty list, so no headers or
                        // colours are written in that case.
                        List<ObjectData> obacc = new ObjectDataBL().getlist(null, "Account") ?? new List<ObjectData>();
                        // prod is the first Excel column of the current account group in header
                        // row 3. prodrow is the first Excel row of the current product block in
                        // column 1.
                        int prod = 3;
                        int prodrow = 5;
                        string accBefore = "";
                        string prodBefore = "";
                        if (obacc != null && obacc.Count > 0)
                        {
                            // Data columns from index 2 are named "label|accountId". Row 3 gets
                            // the account name and row 4 the label. A column whose id matches no
                            // account gets neither header and does not update accBefore.
                            for (int i = 2; i < _gap.Columns.Count; i++)
                            {
                                var sname = _gap.Columns[i].ColumnName.Split('|');
                                ObjectData objs = obacc.Where(p => p.ObjectId == Convert.ToInt32(sname[1])).AsEnumerable().FirstOrDefault();
                                if (objs != null)
                                {
                                    _gapwk.Cells[3, i + 1].Value = objs.ObjectName;
                                    _gapwk.Cells[4, i + 1].Value = sname[0];
                                    // From the third data column on, a change of account id closes
                                    // the previous group. Data column i-1 sits in Excel column i,
                                    // so row 3 is merged from prod to i and the next group starts
                                    // at i+1.
                                    if (i > 2)
                                    {
                                        if (sname[1] != accBefore)
                                        {
                                            _gapwk.Cells[3, prod, 3, i].Merge = true;

                                            prod = i + 1;

                                            // Colours Excel column i, the last column of the
                                            // closed group, by comparing each cell with the cell
                                            // to its left. The formula is written for row 5 with
                                            // relative references, so Excel shifts it for each row
                                            // of the range.
                                            ExcelAddress address = new ExcelAddress(_gapwk.Cells[5, i, _gap.Columns.Count + 4, i].Address);

                                            var green = _gapwk.ConditionalFormatting.AddExpression(address);
                                            green.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            green.Style.Fill.BackgroundColor.Color = Color.Green;
                                            // Thresholds on the difference: 2 or more is green;
                                            // below 0 down to -2 is yellow; -3 or less is red;
                                            // anything else gets no fill. Worked cases: 7 vs 4 is
                                            // +3, green; 5 vs 6 is -1, yellow; 2 vs 6 is -4, red;
                                            // 6 vs 5 is +1, no fill.
                                            green.Formula = string.Format("AND({0}<>\"\",{0}-{1}>=2)", _gapwk.Cells[5, i].Address, _gapwk.Cells[5, i - 1].Address);

                                            var yellow = _gapwk.ConditionalFormatting.AddExpression(address);
                                            yellow.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            yellow.Style.Fill.BackgroundColor.Color = Color.Yellow;
                                            yellow.Formula = string.Format("AND({0}<>\"\",{0}-{1}<0, {0}-{1}>=-2)", _gapwk.Cells[5, i].Address, _gapwk.Cells[5, i - 1].Address);

                                            var red = _gapwk.ConditionalFormatting.AddExpression(address);
                                            red.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            red.Style.Fill.BackgroundColor.Color = Color.Red;
                                            red.Formula = string.Format("AND({0}<>\"\",{0}-{1}<=-3)", _gapwk.Cells[5, i].Address, _gapwk.Cells[5, i - 1].Address);
                                        }
                                        // The last data column closes the final group including
                                        // itself (Excel column i+1) and applies the same three
                                        // colour rules to that column against column i.
                                        if (i == _gap.Columns.Count - 1)
                                        {
                                            _gapwk.Cells[3, prod, 3, i + 1].Merge = true;

                                            prod = i + 1;

                                            ExcelAddress lastAddress = new ExcelAddress(_gapwk.Cells[5, i + 1, _gap.Columns.Count + 4, i + 1].Address);

                                            var green = _gapwk.ConditionalFormatting.AddExpression(lastAddress);
                                            green.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            green.Style.Fill.BackgroundColor.Color = Color.Green;
                                            green.Formula = string.Format("AND({0}<>\"\",{0}-{1}>=2)", _gapwk.Cells[5, i + 1].Address, _gapwk.Cells[5, i].Address);

                                            var yellow = _gapwk.ConditionalFormatting.AddExpression(lastAddress);
                                            yellow.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            yellow.Style.Fill.BackgroundColor.Color = Color.Yellow;
                                            yellow.Formula = string.Format("AND({0}<>\"\",{0}-{1}<0, {0}-{1}>=-2)", _gapwk.Cells[5, i + 1].Address, _gapwk.Cells[5, i].Address);

                                            var red = _gapwk.ConditionalFormatting.AddExpression(lastAddress);
                                            red.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            red.Style.Fill.BackgroundColor.Color = Color.Red;
                                            red.Formula = string.Format("AND({0}<>\"\",{0}-{1}<=-3)", _gapwk.Cells[5, i + 1].Address, _gapwk.Cells[5, i].Address);
                                        }
                                    }
                                    // Remembers the account id only for matched columns, so
                                    // unmatched ones do not start or close a group.
                                    accBefore = sname[1];
                                }
                            }
                        }
                        // Data row i sits at Excel row i+5. When the product changes, column 1 is
                        // merged from prodrow to the previous row (i+4) and a new block starts at
                        // i+5. The last row merges through i+5. With products A, A, B, rows 5–6
                        // merge for A and B's block is row 7 alone.
                        for (int i = 0; i < _gap.Rows.Count; i++)
                        {
                            if (i > 0)
                            {
                                if (Convert.ToString(_gap.Rows[i]["Product"]) != prodBefore)
                                {
                                    _gapwk.Cells[prodrow, 1, i + 4, 1].Merge = true;
                                    prodrow = i + 4 + 1;
                                }
                                if (i == _gap.Rows.Count - 1)
                                {
                                    _gapwk.Cells[prodrow, 1, i + 5, 1].Merge = true;
                                    prodrow = i + 4 + 1;
                                }
                            }

                            prodBefore = Convert.ToString(_gap.Rows[i]["Product"]);
                        }
                        // Borders the two header rows with the given colour, then borders the
                        // whole table from row 3 to the last data row.
                        WebApplication.Code.Permission.Border(_gapwk, 3, 1, 4, _gap.Columns.Count, "#3390be");
                        WebApplication.Code.Permission.Border(_gapwk, 3, 1, _gap.Rows.Count + 4, _gap.Columns.Count);
                    }
                    #endregion
                }
                package.Workbook.Worksheets.Delete(_monthwks);
                package.Workbook.Worksheets.Delete(_rawWsh);
                //save template first
                package.Save();
                package.Dispose();
                // Points the link at the Uploads folder for the current employee id and the
                // template's file name, then makes it visible.
                hplexcel.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, fileName.Name);
                hplexcel.Text = "Download";
                hplexcel.Visible = true;
            }

        }
        #region [Display]
        /// <summary>
        /// Each report helper creates its own StockDisplayBL and passes the year from ddlYear, the
        /// given week, the product group where it applies, and the user name.
        /// </summary>
        DataTable getSummaryDisplayReport(string product, int Week)
        {
            StockDisplayBL objBL = new StockDisplayBL();
            return objBL.DisplaySummaryWeekreport(Convert.ToInt32(ddlYear.Value), Week, product, userInfo.UserName);
        }
        DataTable getDisplayWeekreport(string product, int Week)
        {
            StockDisplayBL objBL = new StockDisplayBL();
            return objBL.DisplayWeekreport(Convert.ToInt32(ddlYear.Value), Week, product, userInfo.UserName);
        }
        private DataTable DisplayRawWeekreport(string product, int Week)
        {
            StockDisplayBL objBL = new StockDisplayBL();
            return objBL.DisplayRawWeekreport(Convert.ToInt32(ddlYear.Value), Week, product, userInfo.UserName);
        }
        private DataTable DisplaySummaryAll(int Week)
        {
            StockDisplayBL objBL = new StockDisplayBL();
            return objBL.DisplaySummaryAll(Convert.ToInt32(ddlYear.Value), Week, userInfo.UserName);
        }
        /// <summary>
        /// Fills one group sheet with two summary blocks side by side: the current month from
        /// column 3 and four weeks earlier from column 11. A city-level weekly detail table follows
        /// three rows below the lower of the two total rows.
        /// </summary>
        private void WriteExcel(ExcelWorksheet ws, int Week, DataTable _month, DataTable _lastmonth, DataTable _week)
        {
            #region [Summary]
            // In the current-month block, each dealer goes in column 3 and its shop count in
            // column 4. Data columns from index 2 are weeks, written at col+3, that is column 5
            // onward. Week headers "W<name>" go in row 2 and are taken only while writing the
            // first dealer.
            int rowStart = 3;
            //write data _month
            WebApplication.Code.Permission.Border(ws, rowStart - 1, 3, _month.Rows.Count + 3, _month.Columns.Count + 2);
            for (int i = 0; i < _month.Rows.Count; i++)
            {
                ws.Cells[rowStart, 3].Value = _month.Rows[i]["Dealer"];
                ws.Cells[rowStart, 4].Value = _month.Rows[i]["No. of shop"];
                for (int col = 2; col < _month.Columns.Count; col++)
                {
                    ws.Cells[rowStart, col + 3].Value = _month.Rows[i][col];
                    if (i == 0)
                    {
                        ws.Cells[rowStart - 1, col + 3].Value = "W" + _month.Columns[col].ColumnName;
                    }
                }
                rowStart++;
            }
            //write column total
            ws.Cells[rowStart, 3].Value = "Total";
            // The total row sits directly below the last dealer, with its label merged across
            // columns 3–4. With 5 dealers in rows 3–7, the total is on row 8 and column E holds
            // SUM(E3:E7).
            ws.Cells[rowStart, 3, rowStart, 4].Merge = true;
            ws.Cells[rowStart, 3, rowStart, _month.Columns.Count + 2].Style.Font.Bold = true;
            for (int i = 2; i < _month.Columns.Count; i++)
            {
                ws.Cells[rowStart, i + 3].Formula = "SUM(" + ws.Cells[3, i + 3].Address + ":" + ws.Cells[rowStart - 1, i + 3].Address + ")";
            }


            //write data last month
            rowStart = 3;
            // The previous-month block uses the same layout shifted to column 11: dealer in 11,
            // shop count in 12, weeks from 13. Its SUM totals run from row 3 to its own last row.
            WebApplication.Code.Permission.Border(ws, rowStart - 1, 11, _lastmonth.Rows.Count + 3, _lastmonth.Columns.Count + 10);
            for (int i = 0; i < _lastmonth.Rows.Count; i++)
            {
                ws.Cells[rowStart, 11].Value = _lastmonth.Rows[i]["Dealer"];
                ws.Cells[rowStart, 12].Value = _lastmonth.Rows[i]["No. of shop"];
                for (int col = 2; col < _lastmonth.Columns.Count; col++)
                {
                    ws.Cells[rowStart, col + 11].Value = _lastmonth.Rows[i][col];
                    if (i == 0)
                    {
                        ws.Cells[rowStart - 1, col + 11].Value = "W" + _lastmonth.Columns[col].ColumnName;
                    }
                }
                rowStart++;
            }
            //write column total
            ws.Cells[rowStart, 11].Value = "Total";
            ws.Cells[rowStart, 11, rowStart, 12].Merge = true;
            ws.Cells[rowStart, 11, rowStart, _lastmonth.Columns.Count + 10].Style.Font.Bold = true;
            for (int i = 2; i < _lastmonth.Columns.Count; i++)
            {
                ws.Cells[rowStart, i + 11].Formula = "SUM(" + ws.Cells[3, i + 11].Address + ":" + ws.Cells[rowStart - 1, i + 11].Address + ")";
            }
            #endregion
            #region[CHI TIET]
            // rowStart now holds the previous-month total row. The detail block starts three rows
            // below the lower of the two total rows: month totals on row 8 and previous-month
            // totals on row 7 give max(7, 8) + 3 = 11.
            rowStart  = Math.Max(rowStart, _month.Rows.Count + 3) + 3;
            ws.Cells[rowStart, 1].Value = "Provinces";
            ws.Cells[rowStart, 2].Value = "Dealer";
            ws.Cells[rowStart, 3].Value = "Shop name";
            ws.Cells[rowStart, 1, rowStart + 1, 1].Merge = true;
            ws.Cells[rowStart, 2, rowStart + 1, 2].Merge = true;
            ws.Cells[rowStart, 3, rowStart + 1, 3].Merge = true;
            // tails1 is the previous column's week label and tails the previous row's city. colwks
            // and colwks2 are the Excel columns of the t1 and t2 marker columns. colstart is the
            // first Excel column of the pending header group, and rowstart is the first row of the
            // pending city block.
            string tails1 = "", tails = "";
            int colwks = 0, colwks2 = 0;
            int rowTitle = rowStart;
            int colstart = 4;
            int rowstart = rowStart + 2;
            for (int i = 0; i < _week.Rows.Count; i++)
            {
                for (int col = 0; col < _week.Columns.Count; col++)
                {
                    // Titles are written only while the first data row is processed. Data columns
                    // 0–2 fall under the fixed Provinces, Dealer and Shop name headers.
                    if (i == 0)//Write title
                    {
                        if (col >= 3)
                        {
                            // Columns from index 3 are named "week|subtitle". The t1 and t2 marker
                            // columns get no title; they record their Excel column and still close
                            // any pending merge group, the same way a week change does.
                            var tails2 = _week.Columns[col].ColumnName.Split('|');
                            if (tails2[0] == "t1")
                            {
                                colwks = col + 1;
                                if (tails2[0] != tails1)
                                {
                                    ws.Cells[rowTitle, colstart, rowTitle, col].Merge = true;
                                    colstart = col + 1;
                                }
                                if (col == _week.Columns.Count - 1)
                                {
                                    ws.Cells[rowTitle, colstart, rowTitle, col + 1].Merge = true;
                                    colstart = col + 1;
                                }
                                tails1 = tails2[0];
                                continue;
                            }
                            else if (tails2[0] == "t2")
                            {
                                if (tails2[0] != tails1)
                                {
                                    ws.Cells[rowTitle, colstart, rowTitle, col].Merge = true;
                                    colstart = col + 1;
                                }
                                if (col == _week.Columns.Count - 1)
                                {
                                    ws.Cells[rowTitle, colstart, rowTitle, col + 1].Merge = true;
                                    colstart = col + 1;
                                }
                                colwks2 = col + 1;
                                tails1 = tails2[0];
                                continue;
                            }
                            // A week column gets "W<week>" in the top header row and its subtitle
                            // in the row below. From data column 4 on, a week change merges the
                            // previous group's top cells from colstart to col. With columns 3–4 in
                            // week 5 and 5–6 in week 6, column 5 merges Excel columns 4–5 and the
                            // last column merges 6–7.
                            ws.Cells[rowTitle, col + 1].Value = "W" + tails2[0];
                            ws.Cells[rowTitle + 1, col + 1].Value = tails2[1];
                            if (col > 3)
                            {
                                if (tails2[0] != tails1)
                                {
                                    ws.Cells[rowTitle, colstart, rowTitle, col].Merge = true;
                                    colstart = col + 1;
                                }
                                if (col == _week.Columns.Count - 1)
                                {
                                    ws.Cells[rowTitle, colstart, rowTitle, col + 1].Merge = true;
                                    colstart = col + 1;
                                }
                            }
                            tails1 = tails2[0];
                        }
                    }
                    // Every value goes to rowTitle+2. Because rowTitle grows by one per data row,
                    // data row i lands two rows below the detail header start plus i.
                    ws.Cells[rowTitle + 2, col + 1].Value = _week.Rows[i][col];
                }
                // Merges column 1 per city. When the city changes, rows from rowstart to the
                // previous data row (rowTitle+1) are merged. The last row merges through its own
                // row (rowTitle+2).
                if (i > 0)
                {
                    if (Convert.ToString(_week.Rows[i]["City"]) != tails)
                    {
                        ws.Cells[rowstart, 1, rowTitle + 1, 1].Merge = true;
                        rowstart = rowTitle + 2;
                    }
                    if (i == _week.Rows.Count - 1)
                    {
                        ws.Cells[rowstart, 1, rowTitle + 2, 1].Merge = true;
                        rowstart = rowTitle + 2;
                    }
                }
                tails = Convert.ToString(_week.Rows[i]["City"]);
                rowTitle++;
            }
            // Borders three blocks split at the t1 and t2 marker columns, which stay outside any
            // border.
            WebApplication.Code.Permission.Border(ws, rowStart, 1, rowStart + _week.Rows.Count + 1, colwks - 1);
            WebApplication.Code.Permission.Border(ws, rowStart, colwks + 1, rowStart + _week.Rows.Count + 1, colwks2 - 1);
            WebApplication.Code.Permission.Border(ws, rowStart, colwks2 + 1, rowStart + _week.Rows.Count + 1, _week.Columns.Count);
            // The second header row is 45 points high, and both header rows are bold, wrapped and
            // centred.
            ws.Row(rowStart + 1).Height = 45;
            ws.Cells[rowStart, 1, rowStart + 1, _week.Columns.Count].Style.Font.Bold = true;
            ws.Cells[rowStart, 1, rowStart + 1, _week.Columns.Count].Style.WrapText = true;
            ws.Cells[rowStart, 1, rowStart + 1, _week.Columns.Count].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            #endregion
        }

        /// <summary>
        /// Fills a raw sheet with data from row 4. Row 2 holds product group names and row 3 model
        /// names, both taken from the product list.
        /// </summary>
        private void WriteExcelRaw(ExcelWorksheet ws, DataTable raw)
        {
            ProductsBL objPrdBL = new ProductsBL();
            #region [raw]
            List<LogicTier.Models.Products> lstprod = objPrdBL.getList();
            int rowStart = 4;
            int prodstart = 4;
            string tails = "";
            string tails1 = "";
            for (int i = 0; i < raw.Rows.Count; i++)
            {
                for (int col = 0; col < raw.Columns.Count; col++)
                {
                    ws.Cells[i + 4, col + 1].Value = raw.Rows[i][col];
                    // Headers are taken while writing the first data row, for columns from index
                    // 3. Each column name is matched to a product model ignoring case. An
                    // unmatched column gets no header and leaves the group tracking unchanged.
                    if (col >= 3 && i == 0)
                    {
                        LogicTier.Models.Products prod = lstprod.Where(p => p.Model.ToLower() == raw.Columns[col].ColumnName.ToLower()).AsEnumerable().FirstOrDefault();
                        if (prod != null)
                        {
                            ws.Cells[2, col + 1].Value = prod.GroupName;
                            ws.Cells[3, col + 1].Value = prod.Model;
                            // Merges group headers in row 2 the same way as the week headers:
                            // prodstart begins at Excel column 4, a group change merges prodstart
                            // to col, and the last column merges through col+1.
                            if (col > 3)
                            {
                                if (prod.GroupName != tails1)
                                {
                                    ws.Cells[2, prodstart, 2, col].Merge = true;
                                    prodstart = col + 1;
                                }
                                if (col == raw.Columns.Count - 1)
                                {
                                    ws.Cells[2, prodstart, 2, col + 1].Merge = true;
                                    prodstart = col + 1;
                                }
                            }
                            tails1 = prod.GroupName;
                        }
                    }
                }
                // Data row i sits at Excel row i+4. A city change merges column 1 from rowStart to
                // the previous row, and the last row merges through its own row.
                if (i > 0)
                {
                    if (Convert.ToString(raw.Rows[i]["City"]) != tails)
                    {
                        ws.Cells[rowStart, 1, i + 3, 1].Merge = true;
                        rowStart = i + 4;
                    }
                    if (i == raw.Rows.Count - 1)
                    {
                        ws.Cells[rowStart, 1, i + 4, 1].Merge = true;
                        rowStart = i + 4;
                    }
                }
                tails = Convert.ToString(raw.Rows[i]["City"]);
            }
            // Borders rows 2 to the last data row across all columns, and formats the two header
            // rows with the given fill and centring.
            WebApplication.Code.Permission.Border(ws, 2, 1, raw.Rows.Count + 3, raw.Columns.Count);
            WebApplication.Code.Permission.FormatCell(ws.Cells[2, 1, 3, raw.Columns.Count], "#dce6f1", true, ExcelHorizontalAlignment.Center);
            ws.Cells[2, 1, 3, raw.Columns.Count].Style.WrapText = true;
            #endregion[raw]
        }
        #endregion:Display
        #endregion: Report

        #region import Stock Display - 16/08/2018
        /// <summary>
        /// Fills the date editor with the editing row's ReportDate, or with the current time when
        /// the row returns no value.
        /// </summary>
        protected void txtReportDate_Init(object sender, EventArgs e)
        {
            ASPxDateEdit cbo = sender as ASPxDateEdit;
            var obj = gridstockdisplay.GetRowValues(gridstockdisplay.EditingRowVisibleIndex, "ReportDate");
            obj = obj == null ? DateTime.Now : Convert.ToDateTime(obj);
            cbo.Value = obj;
        }
        #region thêm mới sort field trên pivot theo thứ tự: RC,WM,VC,RAC,AP, field khác đưa xuống cuối
        /// <summary>
        /// Thêm mới sort field trên pivot theo thứ tự: RC,WM,VC,RAC,AP, field khác đưa xuống cuối
        /// 1. Tạo thêm field có tên tùy ý mục đích sử dụng kiểu string parameter ->Sort
        /// 2. Chuyển type từ dxpg -> xml
        /// 3. Mở gvSale.aspx thêm dòng <Sort>123</Sort> vào tag <ColumnField Area="ColumnArea" AreaIndex="2"->sample
        /// 4. Vào Dev nhét CustomFieldSort='sự kiện js' và nhét js vào phần Scripts của page de chay
        /// </summary>
        private List<string> fieldSortOrder = new List<string> {"RC", "WM", "VC", "RAC", "AP", "REF", "EC", "Horeca", "Retail", "General", "Online" };
        /// <summary>
        /// Orders pivot values by their position in fieldSortOrder, using exact, case-sensitive
        /// matching: "RC" (0) against "AP" (4) gives a negative result, so RC comes first. Two
        /// values that are both missing from the list compare as equal.
        /// </summary>
        protected void gvSale_CustomFieldSort(object sender, PivotGridCustomFieldSortEventArgs e)
        {
            var s = Convert.ToString(e.Value1);
            var s1 = Convert.ToString(e.Value2);
            e.Result = ((uint)fieldSortOrder.IndexOf(s)).CompareTo((uint)fieldSortOrder.IndexOf(s1)); // a field not in the list (-1) compares as the largest: last
            e.Handled = true;
        }
        #endregion thêm mới sort field trên pivot theo thứ tự: RC,WM,VC,RAC,AP, field khác đưa xuống cuối
        /// <summary>
        /// Rebinds the leader list for position Sup, with the current user name as a parameter.
        /// </summary>
        protected void cbLearder_Callback(object sender, CallbackEventArgsBase e)
        {
            var cbk = e.Parameter;
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["userName"].DefaultValue = userInfo.UserName;
            cbLearder.DataBind();
        }
        /// <summary>
        /// Returns the import result or error message to the client as CallbackData. An invalid
        /// upload, or one with no file, leaves CallbackData unset.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            try
            {
                if (e.IsValid)
                {
                    if (e.UploadedFile != null)
                    {
                        e.CallbackData = ImportDisplay(e.UploadedFile);
                    }
                }
            }
            catch (Exception ex)
            {
                e.CallbackData = ex.Message;
            }

        }

        /// <summary>
        /// Builds the import row shape with twelve typed columns. ImportDisplay never fills
        /// ConfirmDate, WeekConfirm or YearConfirm, so they stay DBNull in imported rows.
        /// </summary>
        DataTable createdt()
        {
            DataTable dt = new DataTable
            {
                Columns = {
                        { "EmployeeId", typeof(int) },
                        { "ShopId", typeof(int) },
                        { "ReportDate", typeof(string) },
                        { "Product", typeof(string) },
                        { "Model", typeof(string) },
                        { "Display", typeof(int) },
                        { "CreatedDate", typeof(DateTime) },
                        { "ConfirmDate", typeof(DateTime) },
                        { "WeekConfirm", typeof(int) },
                        { "YearConfirm", typeof(int) },
                        { "BlockStatus", typeof(int) },
                        { "Deleted", typeof(Boolean) }
                        }
            };
            return dt;
        }

        /// <summary>
        /// Import số trưng bày từ file excel (dòng 3 trở đi: ShopCode, EmployeeCode, ngày, Model, Display)
        /// </summary>
        /// <param name="file"></param>
        /// <returns>thông báo dòng lỗi đầu tiên, hoặc số dòng đã import</returns>
        private string ImportDisplay(UploadedFile file)
        {
            // Saves the upload under Uploads in a folder named by month and two-digit year (MMyy).
            // The file name is prefixed with a timestamp to the second, followed by renamefile
            // applied to the original name.
            string folder = Server.MapPath(string.Format("~/Uploads/{0}/", DateTime.Now.ToString("MMyy")));
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            string fileName = folder + string.Format("{0:yyyyMMdd_HHmmss}_{1}", DateTime.Now, WebApplication.Code.Permission.renamefile(file.FileName));
            file.SaveAs(fileName);
            DataTable dt = createdt();
            // Loads all products, all employees and the account's outlets once, so each sheet row
            // is matched in memory.
            List<LogicTier.Models.Products> lstProduct = new ProductsBL().getList();
            List<LogicTier.Models.Employee> lstEm = new EmployeeBL().getList(null, null, null, null, null, null, 0);
            List<Outlet> lstSp = new OutletBL().getOutletWithReference(userInfo.AccountId);
            using (ExcelPackage package = new ExcelPackage(new FileInfo(fileName)))
            {
                // Reads the worksheet at index 1. An empty sheet has no Dimension, which gives a
                // row count of 0: the loop is skipped and "no data" is returned.
                ExcelWorksheet ws = package.Workbook.Worksheets[1];
                int rowCount = ws.Dimension == null ? 0 : ws.Dimension.End.Row;
                // Rows 1–2 are headers. Data columns are shop code, employee code, date, model and
                // display count.
                for (int rw = 3; rw <= rowCount; rw++)
                {
                    string shopCode = Convert.ToString(ws.Cells[rw, 1].Value).Trim();
                    string employeeCode = Convert.ToString(ws.Cells[rw, 2].Value).Trim();
                    string model = Convert.ToString(ws.Cells[rw, 4].Value).Trim();
                    string display = Convert.ToString(ws.Cells[rw, 5].Value).Trim();
                    // A row is skipped only when shop, employee and model are all blank, even if
                    // the date or count cells hold values.
                    if (shopCode == "" && employeeCode == "" && model == "")
                    {
                        continue;
                    }
                    DateTime date;
                    object cell = ws.Cells[rw, 3].Value;
                    // A date cell is accepted as a DateTime, as a double read as an OLE Automation
                    // date, or as text that parses. Anything else gives MinValue with isDate
                    // false.
                    bool isDate = cell is DateTime || cell is double || DateTime.TryParse(Convert.ToString(cell), out date);
                    date = cell is DateTime ? (DateTime)cell : cell is double ? DateTime.FromOADate((double)cell) : isDate ? Convert.ToDateTime(cell) : DateTime.MinValue;
                    int number;
                    // Shop, employee and model are matched ignoring case, taking the first match.
                    Outlet sp = lstSp.Where(w => w.ShopCode.ToLower() == shopCode.ToLower()).FirstOrDefault();
                    LogicTier.Models.Employee employee = lstEm.Where(w => w.EmployeeCode.ToLower() == employeeCode.ToLower()).FirstOrDefault();
                    LogicTier.Models.Products product = lstProduct.Where(w => w.Model.ToLower() == model.ToLower()).FirstOrDefault();
                    // Checks run in order: shop, employee, date, model, then count. The first
                    // failure returns a message with the sheet row number, and since the bulk
                    // write comes after the loop, no row from the file is stored.
                    if (sp == null)
                    {
                        return string.Format("Dòng {0}: không có shop {1}.", rw, shopCode);
                    }
                    if (employee == null)
                    {
                        return string.Format("Dòng {0}: không có nhân viên {1}.", rw, employeeCode);
                    }
                    if (!isDate)
                    {
                        return string.Format("Dòng {0}: ngày không đúng định dạng.", rw);
                    }
                    if (product == null)
                    {
                        return string.Format("Dòng {0}: không có model {1}.", rw, model);
                    }
                    if (!int.TryParse(display, out number))
                    {
                        return string.Format("Dòng {0}: số trưng bày không đúng.", rw);
                    }
                    // ReportDate is stored as text in m_Dateformat, and Product and Model come
                    // from the matched product record rather than from the cell text.
                    DataRow row = dt.NewRow();
                    row["EmployeeId"] = employee.EmployeeId;
                    row["ShopId"] = sp.ShopId;
                    row["ReportDate"] = date.ToString(m_Dateformat);
                    row["Product"] = product.Product;
                    row["Model"] = product.Model;
                    row["Display"] = number;
                    row["CreatedDate"] = DateTime.Now;
                    row["BlockStatus"] = GetBlock;
                    row["Deleted"] = false;
                    dt.Rows.Add(row);
                }
            }
            // After the loop, all rows go in one bulk write. The message reports how many rows
            // were written, or the failure text.
            if (dt.Rows.Count == 0)
            {
                return "Không có dữ liệu!";
            }
            if (!BulkInsert.WriteToServerStockDisplay(dt))
            {
                return "Đã có lỗi xảy ra trong quá trình cập nhật dữ liệu.";
            }
            return string.Format("Import thành công {0} dòng.", dt.Rows.Count);
        }
        #endregion : //import StockDisplay

    }
}
