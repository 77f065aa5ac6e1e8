/*
 * Backs an outlet (shop) maintenance page: a filtered, editable grid of outlets with a nested
 * employee grid, two monthly target pivot grids, grid and Excel exports, and spreadsheet imports
 * for shop details, monthly shop lists, product targets and dealer activity. Filter values flow
 * from the page controls into the SelectParameters of the object data sources, and the Session
 * "needBind" flag makes later grid loads reapply them. Grid edits are read from template editors
 * in the editing row and copied into the event's NewValues; deletes and employee assignments call
 * the business layer directly and then cancel the grid's own operation. Each import saves the
 * upload under ~/Uploads, checks every row against reference lists, and only then clears the
 * existing month's rows and writes through SqlBulkCopy or per-row business calls. Results go back
 * to the browser as JSProperties entries or as upload CallbackData strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using LogicTier.Controllers;
using LogicTier.Models;
using DevExpress.Printing;
using DevExpress.Web;
using DevExpress.Utils;
using System.IO;
using LogicTier;
using System.Data;
using System.Data.SqlClient;
using DevExpress.Export;
using DevExpress.XtraPrinting;
using WebApplication.Code;
using OfficeOpenXml;

namespace WebApplication.Pages
{
    public partial class Outlets : Code.Permission
    {
        /// <summary>
        /// On the first request, sets which buttons and links the user can see, selects the current
        /// month's term, and seeds both target data sources with that term and the user's account.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Everything below runs only on the first GET; postbacks and callbacks keep the
            // selection and parameters held in view state.
            if (!IsPostBack)
            {
                PermissonAdmin();
                // Starts with an empty alert so the client script attached to the callback panel
                // finds nothing to show on first render.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                PermissionRole(gvOutlet);
                // Scans every term and keeps the last one whose Month equals the current calendar
                // month; the year is not compared. If no term matches, month and year stay 0 and
                // cbMonth keeps its default selection.
                List<TermInfo> terms = odsMonth.Select().Cast<TermInfo>().ToList();
                int month = 0; int year = 0;
                if (terms != null && terms.Count > 0)
                {
                    for (int i = 0; i < terms.Count; i++)
                    {
                        if (terms[i].Month == DateTime.Now.Month)
                        {
                            cbMonth.SelectedIndex = i;
                            month = terms[i].Month.Value;
                            year = terms[i].Year.Value;
                        }
                    }
                }
                // If AccountId() returns null, Nullable.ToString yields an empty string for the
                // parameter. The shop code is left null so the target grid is not narrowed to one
                // shop on first load.
                odstarget.SelectParameters["AccountId"].DefaultValue = AccountId().ToString();
                odstarget.SelectParameters["shopCode"].DefaultValue = null;
                odstarget.SelectParameters["ActiveMonth"].DefaultValue = Convert.ToString(month);
                odstarget.SelectParameters["ActiveYear"].DefaultValue = Convert.ToString(year);
                // Gets the same four parameters as odstarget so the quantity grid and the amount
                // grid show the same account and term.
                odstargetAmt.SelectParameters["AccountId"].DefaultValue = AccountId().ToString();
                odstargetAmt.SelectParameters["shopCode"].DefaultValue = null;
                odstargetAmt.SelectParameters["ActiveMonth"].DefaultValue = Convert.ToString(month);
                odstargetAmt.SelectParameters["ActiveYear"].DefaultValue = Convert.ToString(year);
                // Shows the ShopCode of the outlet that OutletBL.TopCode() returns.
                lbcode.Text = TopCode();
            }
        }

        /// <summary>
        /// Admin and pm positions (compared after lowering case) see the import button, the four
        /// action buttons and the four links; every other position has all nine hidden.
        /// </summary>
        protected void PermissonAdmin()
        {
            // Each branch sets the same nine controls, so their visibility never depends on markup
            // defaults.
            switch (userInfo.Position.ToLower())
            {
                case "admin":  case "pm":  
                    btImport.Visible = true; ASPxButton5.Visible = true; ASPxButton7.Visible = true; ASPxButton4.Visible = true;
                    ASPxButton12.Visible = true;
                    link4.Visible = true;
                    link1.Visible = true; link2.Visible = true; link3.Visible = true;
                    break;
                default:
                    btImport.Visible = ASPxButton5.Visible = ASPxButton7.Visible = ASPxButton4.Visible = ASPxButton12.Visible = false;
                    link4.Visible = link1.Visible = link2.Visible = link3.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Takes the ShopCode property of the outlet the business layer returns; the caller only
        /// shows it in a label.
        /// </summary>
        private string TopCode()
        {
            return OutletBL.TopCode().ShopCode;
        }

        /// <summary>
        /// This and the following getters read template editors from the grid's edit row, so they
        /// are only meaningful while gvOutlet is editing or inserting a row, as during RowInserting
        /// and RowUpdating.
        /// </summary>
        private string getShopCode()
        {
            ASPxTextBox edit = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["ShopCode"] as GridViewDataColumn, "eShopCode") as ASPxTextBox;
            return edit.Text;
        }
        private string getAddress()
        {
            ASPxTextBox edit = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["Address"] as GridViewDataColumn, "eAddress") as ASPxTextBox;
            return edit.Text;
        }
        private string getNotice()
        {
            ASPxTextBox edit = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["eNotice"] as GridViewDataColumn, "eNotice") as ASPxTextBox;
            return edit.Text;
        }
        /// <summary>
        /// Empty text gives null rather than zero, so a blank latitude is stored as no value
        /// instead of a point at the equator.
        /// </summary>
        private double? getLat()
        {
            double? lat = null;
            ASPxTextBox edit = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["Latitude"] as GridViewDataColumn, "eLat") as ASPxTextBox;
            // Only non-empty text is handed to Utils.ConvertToDouble; the same rule applies to
            // longitude below.
            if (!string.IsNullOrEmpty(edit.Text))
            {
                lat = Utils.ConvertToDouble(edit.Text);
            }
            return lat;
        }
        private double? getLng()
        {
            double? lng = null;
            ASPxTextBox edit = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["Longitude"] as GridViewDataColumn, "eLng") as ASPxTextBox;
            if (!string.IsNullOrEmpty(edit.Text))
            {
                lng = Utils.ConvertToDouble(edit.Text);
            }

            return lng;
        }
        /// <summary>
        /// The "Account" column's combo box supplies the ObjectId saved with the row; the row's
        /// AccountId comes from the logged-in user instead.
        /// </summary>
        private int? getAccount()
        {
            int? result = null;
            ASPxComboBox cbo = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["Account"] as GridViewDataColumn, "cbAccount") as ASPxComboBox;
            if (cbo.Value != null)
            {
                result = Convert.ToInt32(cbo.Value);
            }
            return result;
        }
        /// <summary>
        /// A combo box with nothing selected gives null; otherwise its value is turned into a
        /// string. getCity and getStatus follow the same rule.
        /// </summary>
        private string getRegion()
        {
            string result = null;
            ASPxComboBox cbo = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["Region"] as GridViewDataColumn, "cbRegion") as ASPxComboBox;
            if (cbo.Value != null)
            {
                result = cbo.Value.ToString();
            }
            return result;
        }
        private string getCity()
        {
            string result = null;
            ASPxComboBox cbo = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["City"] as GridViewDataColumn, "cbCitedit") as ASPxComboBox;
            if (cbo.Value != null)
            {
                result = cbo.Value.ToString();
            }
            return result;
        }
        /// <summary>
        /// The returned string decides both IsDelete and the status label: "0" means active, and
        /// anything else, null included, means stopped.
        /// </summary>
        private string getStatus()
        {
            string result = null;
            ASPxComboBox cbo = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["cbStatus"] as GridViewDataColumn, "cbStatus") as ASPxComboBox;
            if (cbo.Value != null)
            {
                result = cbo.Value.ToString();
            }
            return result;
        }
        /// <summary>
        /// Returns the image bytes held by the binary image editor in the edit row, which become
        /// the Pic column.
        /// </summary>
        private byte[] ExtractPicValue()
        {
            ASPxBinaryImage imageEdit = (ASPxBinaryImage)gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["Pic"] as GridViewDataColumn, "ASPxBinaryImage1");
            return imageEdit.ContentBytes;
        }

        /// <summary>
        /// Reads the key field of the row under edit; the as int? cast yields null when the value
        /// is not a boxed int.
        /// </summary>
        private int? ExtractShopId()
        {
            return gvOutlet.GetRowValues(gvOutlet.EditingRowVisibleIndex, gvOutlet.KeyFieldName) as int?;
        }

        private string AccountName()
        {
            return userInfo.AccountName;
        }
        private int? AccountId()
        {
            return userInfo.AccountId;
        }
        /// <summary>
        /// Returns null when the date editor is empty, and otherwise its Date; ToDate below works
        /// the same way.
        /// </summary>
        private DateTime? FromDate()
        {
            DateTime? fromdate = null;
            ASPxDateEdit edit = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["fDate"] as GridViewDataColumn, "fDate") as ASPxDateEdit;
            if (edit.Value != null)
            {
                fromdate = edit.Date;
            }
            return fromdate;
        }
        private DateTime? ToDate()
        {
            DateTime? todate = null;
            ASPxDateEdit edit = gvOutlet.FindEditRowCellTemplateControl(gvOutlet.Columns["tDate"] as GridViewDataColumn, "tDate") as ASPxDateEdit;
            if (edit.Value != null)
            {
                todate = edit.Date;
            }
            return todate;
        }

        /// <summary>
        /// Reports true whenever OutletBL.checkExists returns a non-null result for the field and
        /// value, passing the edited row's key along.
        /// </summary>
        private bool checkExists(string fieldName, string fieldValue, int? shopId)
        {
            OutletBL bo = new OutletBL();
            if (bo.checkExists(fieldName, fieldValue, shopId) != null)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// The same duplicate check and field copy run on insert and update; a duplicate shop code
        /// cancels the operation and places the alert in cpShopAlert, which gvOutlet_Load clears on
        /// the next request.
        /// </summary>
        protected void gvOutlet_RowInserting(object sender, DevExpress.Web.Data.ASPxDataInsertingEventArgs e)
        {
            if (this.checkExists("ShopCode", getShopCode(), ExtractShopId()))
            {
                e.Cancel = true;
                gvOutlet.JSProperties["cpShopAlert"] = "Mã CH đã tồn tại, bạn hãy nhập lại.";
                return;
            }
            // NewValues is filled from the template editors, because columns edited through
            // templates do not write their values into the event on their own.
            e.NewValues["ShopCode"] = getShopCode();
            e.NewValues["Address"] = getAddress();
            e.NewValues["Region"] = getRegion();
            e.NewValues["City"] = getCity();
            // The selected "Account" value goes to ObjectId, while AccountId and AccountName below
            // come from the current user, so saved rows always belong to the editor's account.
            e.NewValues["ObjectId"] = getAccount();
            e.NewValues["Latitude"] = getLat();
            e.NewValues["Longitude"] = getLng();
            e.NewValues["Pic"] = ExtractPicValue();
            e.NewValues["AccountId"] = AccountId();
            e.NewValues["AccountName"] = AccountName();
            e.NewValues["IsDelete"] = getStatus();
            // Pairs the status with its display label, e.g. status "0" stores IsDelete "0" with
            // the in-operation label, and "1" or null stores the stopped label.
            e.NewValues["StatusName"] = getStatus() == "0" ? "Đang hoạt động" : "Ngưng hoạt động";
            e.NewValues["UpdateDate"] = DateTime.Now;
            e.NewValues["ShopNotice"] = getNotice();
            e.NewValues["FromDate"] = FromDate();
            e.NewValues["ToDate"] = ToDate();
        }
        /// <summary>
        /// Mirrors gvOutlet_RowInserting field for field, apart from the order of assignments, so
        /// any new column has to be added to both handlers.
        /// </summary>
        protected void gvOutlet_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
        {
            if (this.checkExists("ShopCode", getShopCode(), ExtractShopId()))
            {
                e.Cancel = true;
                gvOutlet.JSProperties["cpShopAlert"] = "Mã CH đã tồn tại, bạn hãy nhập lại.";
                return;
            }
            e.NewValues["ShopCode"] = getShopCode();
            e.NewValues["Address"] = getAddress();
            e.NewValues["Region"] = getRegion();
            e.NewValues["ObjectId"] = getAccount();
            e.NewValues["Latitude"] = getLat();
            e.NewValues["Longitude"] = getLng();
            e.NewValues["City"] = getCity();
            e.NewValues["Pic"] = ExtractPicValue();
            e.NewValues["AccountId"] = AccountId();
            e.NewValues["AccountName"] = AccountName();
            e.NewValues["IsDelete"] = getStatus();
            e.NewValues["StatusName"] = getStatus() == "0" ? "Đang hoạt động" : "Ngưng hoạt động";
            e.NewValues["UpdateDate"] = DateTime.Now;
            e.NewValues["ShopNotice"] = getNotice();
            e.NewValues["FromDate"] = FromDate();
            e.NewValues["ToDate"] = ToDate();
        }
        /// <summary>
        /// Deletes the outlet by key through OutletBL and then cancels the grid's own delete in
        /// finally, so the data source's delete method never runs; on success and on failure the
        /// grid also leaves edit mode.
        /// </summary>
        protected void gvOutlet_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
        {
            ASPxGridView gridView = (ASPxGridView)sender;
            try
            {
                object key = e.Keys[0];
                if (key == null) e.Cancel = true;
                OutletBL outletBL = new OutletBL();
                // The first key value is converted to int and passed to OutletBL.Delete.
                outletBL.Delete(Convert.ToInt32(key));
            }
            catch
            {
                // Rethrows the original exception unchanged; the finally block still cancels the
                // event and edit mode before the exception leaves the handler.
                throw;
            }
            finally
            {
                e.Cancel = true;
                gridView.CancelEdit();
            }
        }

        /// <summary>
        /// Stores the master outlet key in Session just before the detail employee grid fetches its
        /// rows, so the request that loads the detail data can read which shop is expanded.
        /// </summary>
        protected void gvEmployee_BeforePerformDataSelect(object sender, EventArgs e)
        {
            Session["shopid"] = (sender as ASPxGridView).GetMasterRowKeyValue();
        }
        /// <summary>
        /// The employee rows use a three-part key of shop, employee and active date; the delete
        /// goes through EmployeeByShopBL and the grid's own delete is always cancelled.
        /// </summary>
        protected void gvEmployee_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
        {
            ASPxGridView gridView = (ASPxGridView)sender;
            try
            {
                if (e.Keys == null)
                {
                    e.Cancel = true;
                }
                // The key parts are read by position: 0 is the shop id, 1 the employee id, 2 the
                // active date, which is formatted with m_Dateformat before being passed to the
                // delete.
                int? shopId = (int?)e.Keys[0];
                int? EmployeeId = (int?)e.Keys[1];
                string ActiveDate = Convert.ToDateTime(e.Keys[2]).ToString(m_Dateformat);

                new EmployeeByShopBL().Delete(shopId, EmployeeId, ActiveDate);
            }
            catch (Exception ex)
            {
                // Any failure is sent to the client in cpEmp; gvEmployee_Load clears that property
                // on each load so an old message is not shown again.
                gridView.JSProperties["cpEmp"] = ex.Message;
            }
            finally
            {
                e.Cancel = true;
                gridView.CancelEdit();
            }
        }
        /// <summary>
        /// Assigns every employee listed in lbChoosen to the outlet being edited in gvOutlet, then
        /// cancels the grid's own insert.
        /// </summary>
        protected void gvEmployee_RowInserting(object sender, DevExpress.Web.Data.ASPxDataInsertingEventArgs e)
        {
            var GridView = sender as ASPxGridView;
            try
            {
                var lbChoosen = GridView.FindEditFormTemplateControl("lbChoosen") as ASPxListBox;
                if (lbChoosen != null)
                {
                    // The shop id comes from the outer outlet grid's editing row, not from the
                    // employee grid that raised the event.
                    int? Shopid = gvOutlet.GetRowValues(gvOutlet.EditingRowVisibleIndex, gvOutlet.KeyFieldName) as int?;
                    foreach (ListEditItem item in lbChoosen.Items)
                    {
                        int? EmployeeId = Convert.ToInt32(item.Value);
                        // Each item's Text is split on ';' and its third part is the active date,
                        // e.g. "x;y;d" gives "d"; text with fewer than three parts throws and the
                        // message goes to cpAlert.
                        string ActiveDate = item.Text.Split(new char[] { ';' })[2];
                        if (Shopid != null && EmployeeId != null && !string.IsNullOrEmpty(ActiveDate))
                        {
                            // Deleting before inserting makes the pair act as a replace, so
                            // choosing an existing shop, employee and date again overwrites that
                            // row instead of adding a second one.
                            new EmployeeByShopBL().Delete(Shopid, EmployeeId, ActiveDate);
                            new EmployeeByShopBL().Insert(new EmployeeByShop() { ShopId = Shopid, EmployeeId = EmployeeId, ActiveDate = Convert.ToDateTime(ActiveDate) });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GridView.JSProperties["cpAlert"] = ex.Message;
            }
            finally
            {
                // The insert is always cancelled because the rows were already written above;
                // CancelEdit closes the employee grid's edit form.
                e.Cancel = true;
                (sender as ASPxGridView).CancelEdit();
            }
        }

        /// <summary>
        /// Turns the filter controls into SelectParameters for the outlet grid and both target
        /// pivot grids and rebinds all three; empty boxes and unselected combos become null
        /// parameters.
        /// </summary>
        private void filtering()
        {
            string region = null;
            string ObjectId = null;
            string shopCode = null;
            string shopName = null;
            string accid = null;
            if (cbAccount.Value != null)
            {
                ObjectId = cbAccount.Value.ToString();
            }
            if (cbRegion.Value != null)
            {
                region = cbRegion.Value.ToString();
            }
            if (!string.IsNullOrEmpty(ShopCode.Text))
            {
                shopCode = ShopCode.Text;
            }
            if (!string.IsNullOrEmpty(ShopName.Text))
            {
                shopName = ShopName.Text;
            }
            // The value from rbStatusF always replaces the initial "0"; Convert.ToString turns a
            // null value into an empty string.
            string status = "0";
            status = Convert.ToString(rbStatusF.Value);
            // The account filter comes from cbAcc's selected item; with nothing selected, accid
            // stays null.
            if (cbAcc.SelectedIndex > -1)
            {
                accid = Convert.ToString(cbAcc.SelectedItem.Value);
            }
            //load lại gvoutlet
            odsOutlets.SelectParameters["AccountId"].DefaultValue = accid;
            // After every parameter is set, the data source and then gvOutlet are rebound so the
            // grid shows the new filter within the same request.
            odsOutlets.SelectParameters["objectId"].DefaultValue = ObjectId;
            odsOutlets.SelectParameters["region"].DefaultValue = region;
            odsOutlets.SelectParameters["shopCode"].DefaultValue = shopCode;
            odsOutlets.SelectParameters["shopName"].DefaultValue = shopName;
            odsOutlets.SelectParameters["Isdelete"].DefaultValue = status;
            odsOutlets.DataBind();
            gvOutlet.DataBind();
            //target
            int month = 0;
            int year = 0;
            // cbMonth's selected index is used as a position in the list odsMonth returns, so both
            // must list the terms in the same order; with no selection, month and year are passed
            // as "0".
            var ind = cbMonth.SelectedIndex;
            if (ind > -1)
            {
                List<TermInfo> terms = odsMonth.Select().Cast<TermInfo>().ToList();
                if (terms != null && terms.Count > 0)
                {
                    month = terms[ind].Month.Value;
                    year = terms[ind].Year.Value;
                }
            }
            // The target grids share the account and shop code of the outlet filter, so narrowing
            // the outlets also narrows both pivot grids.
            odstarget.SelectParameters["AccountId"].DefaultValue = accid;
            odstarget.SelectParameters["shopCode"].DefaultValue = shopCode;
            odstarget.SelectParameters["ActiveMonth"].DefaultValue = Convert.ToString(month);
            odstarget.SelectParameters["ActiveYear"].DefaultValue = Convert.ToString(year);
            gvtargetshop.DataBind();
            odstargetAmt.SelectParameters["AccountId"].DefaultValue = accid;
            odstargetAmt.SelectParameters["shopCode"].DefaultValue = shopCode;
            odstargetAmt.SelectParameters["ActiveMonth"].DefaultValue = Convert.ToString(month);
            odstargetAmt.SelectParameters["ActiveYear"].DefaultValue = Convert.ToString(year);
            gvtargetshopAmt.DataBind();
        }
        /// <summary>
        /// Handles two commands from the client: "filter" applies the search filter, and "delete"
        /// removes either a month's shop list or a month's product targets for the user's account.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            if (e.Parameter == "filter")
            {
                // Setting needBind makes gvOutlet_Load run filtering again on later requests, so
                // paging and edit callbacks keep the filter instead of falling back to the
                // defaults.
                Session["needBind"] = true;

                this.filtering();
                // Returns to the first page, since the current page index may lie beyond the end
                // of the filtered result.
                gvOutlet.PageIndex = 0;
            }
            // Checks that a delete kind is chosen, then a month; each missing choice returns its
            // own alert text before anything is deleted.
            if (e.Parameter == "delete")
            {
                if (cbDelete.SelectedIndex < 0)
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Chọn Shop/SaleOut";
                    return;
                }
                int month = 0;
                int year = 0;
                var indMonth = cbMonthDelete.SelectedIndex;
                if (indMonth > -1)
                {
                    List<TermInfo> terms = odsMonthDelete.Select().Cast<TermInfo>().ToList();
                    if (terms != null && terms.Count > 0)
                    {
                        month = terms[indMonth].Month.Value;
                        year = terms[indMonth].Year.Value;
                    }
                    // An item value of 1 clears the account's month rows through
                    // OutletBL.DeleteTargetMonth; any other value clears product targets through
                    // TargetForOutletBL.DeleteProduct. In both cases a count above zero is
                    // reported as success.
                    if (Convert.ToInt32(cbDelete.SelectedItem.Value) == 1)
                    {
                        if (new OutletBL().DeleteTargetMonth(userInfo.AccountId, month, year) > 0)
                        {
                            ASPxCallbackPanel1.JSProperties["cpAlert"] = "Xóa thành công";
                        }
                        else
                        {
                            ASPxCallbackPanel1.JSProperties["cpAlert"] = "Xóa KHÔNG thành công";
                        }
                    }
                    else
                    {
                        if (new TargetForOutletBL().DeleteProduct(userInfo.AccountId, month, year) > 0)
                        {
                            ASPxCallbackPanel1.JSProperties["cpAlert"] = "Xóa thành công";
                        }
                        else
                        {
                            ASPxCallbackPanel1.JSProperties["cpAlert"] = "Xóa KHÔNG thành công";
                        }
                    }
                }
                else
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Chọn tháng";
                }
            }
        }

        /// <summary>
        /// Fills the target workbook template with two tables for the selected term and the user's
        /// account, then shows a download link to the saved file.
        /// </summary>
        protected void ImageExcelCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            hplexcel.Visible = false;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "";

            int month = 0;
            int year = 0;
            var ind = cbMonth.SelectedIndex;
            if (ind > -1)
            {
                List<TermInfo> terms = odsMonth.Select().Cast<TermInfo>().ToList();
                if (terms != null && terms.Count > 0)
                {
                    month = terms[ind].Month.Value;
                    year = terms[ind].Year.Value;
                }
            }
            // The term comes from cbMonth's index into the odsMonth list, as in filtering; with no
            // selection, year and month 0 are passed to the export.
            DataSet dsExcel = new OutletBL().Target_Export(year,month, userInfo.AccountId);
            if (dsExcel != null && dsExcel.Tables.Count > 0)
            {
                System.Data.DataTable dtsell = dsExcel.Tables[0];
                System.Data.DataTable dtproduct = dsExcel.Tables[1];
                FileInfo template = GetFileExcel("template_target.xlsx");
                using (var package = new ExcelPackage(template))
                {

                    // EPPlus worksheet indexes here start at 1, so sheet 1 receives the first
                    // table and sheet 2 the second.
                    var worksheet = package.Workbook.Worksheets[1];

                    // Rows are written from row 4, column 1, without a header row (false), leaving
                    // the template's first three rows untouched.
                    worksheet.Cells[4, 1].LoadFromDataTable(dtsell, false);

                    var worksheet2 = package.Workbook.Worksheets[2];

                    worksheet2.Cells[4, 1].LoadFromDataTable(dtproduct, false);

                    // Borders cover the written block: with 10 rows, rows 4 to 13 (Rows.Count + 3)
                    // across columns 1 to 5 on the first sheet, and columns 1 to 9 on the second.
                    Permission.Border(worksheet, 4, 1, dtsell.Rows.Count + 3, 5);
                    Permission.Border(worksheet2, 4, 1, dtproduct.Rows.Count + 3, 9);
                    package.Save();
                    package.Dispose();
                    // The link is built from the user's EmployeeId and the template file's name
                    // under the Uploads folder.
                    hplexcel.NavigateUrl = string.Format(@"\Uploads\{0}\{1}", userInfo.EmployeeId, template.Name);
                    hplexcel.Text = "Download";
                    hplexcel.Visible = true;
                }
            }
        }
        /// <summary>
        /// Repeats ImageExcelCallbackPanel_Callback step for step, but reports through hplexcel2 so
        /// a second panel on the page can offer the same export.
        /// </summary>
        protected void ImageExcelCallbackPanel2_Callback(object sender, CallbackEventArgsBase e)
        {
            hplexcel2.Visible = false;
            ImageExcelCallbackPanel2.JSProperties["cpAlert"] = "";

            int month = 0;
            int year = 0;
            var ind = cbMonth.SelectedIndex;
            if (ind > -1)
            {
                List<TermInfo> terms = odsMonth.Select().Cast<TermInfo>().ToList();
                if (terms != null && terms.Count > 0)
                {
                    month = terms[ind].Month.Value;
                    year = terms[ind].Year.Value;
                }
            }
            DataSet dsExcel = new OutletBL().Target_Export(year, month, userInfo.AccountId);
            if (dsExcel != null && dsExcel.Tables.Count > 0)
            {
                System.Data.DataTable dtsell = dsExcel.Tables[0];
                System.Data.DataTable dtproduct = dsExcel.Tables[1];
                FileInfo template = GetFileExcel("template_target.xlsx");
                using (var package = new ExcelPackage(template))
                {

                    var worksheet = package.Workbook.Worksheets[1];

                    worksheet.Cells[4, 1].LoadFromDataTable(dtsell, false);

                    var worksheet2 = package.Workbook.Worksheets[2];

                    worksheet2.Cells[4, 1].LoadFromDataTable(dtproduct, false);

                    Permission.Border(worksheet, 4, 1, dtsell.Rows.Count + 3, 5);
                    Permission.Border(worksheet2, 4, 1, dtproduct.Rows.Count + 3, 9);
                    package.Save();
                    package.Dispose();
                    hplexcel2.NavigateUrl = string.Format(@"\Uploads\{0}\{1}", userInfo.EmployeeId, template.Name);
                    hplexcel2.Text = "Download";
                    hplexcel2.Visible = true;
                }
            }
        }

        /// <summary>
        /// Clears the duplicate shop alert on each grid load, and reapplies the filter whenever the
        /// Session flag set by the "filter" command is true.
        /// </summary>
        protected void gvOutlet_Load(object sender, EventArgs e)
        {
            gvOutlet.JSProperties["cpShopAlert"] = "";
            // The flag is checked for null before the cast, so a session that never filtered keeps
            // the data source's own defaults.
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                this.filtering();
            }
        }
        /// <summary>
        /// Binds the chosen employees list to the shop under edit in gvOutlet; a null shop id
        /// becomes an empty string parameter.
        /// </summary>
        protected void lbChoosen_Init(object sender, EventArgs e)
        {
            int? shopid = gvOutlet.GetRowValues(gvOutlet.EditingRowVisibleIndex, gvOutlet.KeyFieldName) as int?;

            odsChosen.SelectParameters["shopId"].DefaultValue = shopid.ToString();
            odsChosen.DataBind();
            (sender as ASPxListBox).DataBind();
        }
        protected void gvEmployee_Load(object sender, EventArgs e)
        {
            (sender as ASPxGridView).JSProperties["cpEmp"] = "";
        }

        /// <summary>
        /// Writes gvOutlet through ASPxGridViewExporter1 in the requested format straight to the
        /// response, then removes the grid from the page's control collection.
        /// </summary>
        protected void ToolbarExport1_ItemClick(object source, ExportToolbar.ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {
                case ExportToolbar.DemoExportFormat.Pdf:

                    // The file name is "TimeSheet_" and the current millisecond (0 to 999) joined
                    // by a space, e.g. "TimeSheet_ 457", so two exports can share a name.
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", System.DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WritePdfToResponse();
                    this.Controls.Remove(gvOutlet);
                    break;

                case ExportToolbar.DemoExportFormat.Xls:

                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", System.DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsToResponse(new XlsExportOptionsEx() { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(gvOutlet);

                    break;

                case ExportToolbar.DemoExportFormat.Xlsx:

                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", System.DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsxToResponse(new XlsxExportOptionsEx() { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(gvOutlet);

                    break;

                case ExportToolbar.DemoExportFormat.Rtf:

                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", System.DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteRtfToResponse();
                    this.Controls.Remove(gvOutlet);
                    break;

                case ExportToolbar.DemoExportFormat.Csv:

                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", System.DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteCsvToResponse(new CsvExportOptionsEx() { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(gvOutlet);
                    break;
            }

        }

        /// <summary>
        /// Runs the monthly shop list import; an invalid or missing upload returns the prompt to
        /// choose a file, and any exception's message becomes the client's result text.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            try
            {
                if (e.IsValid)
                {
                    if (e.UploadedFile != null)
                    {
                        e.CallbackData = ShopTarget(e.UploadedFile);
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
            catch (Exception oError)
            {
                e.CallbackData = oError.Message;
            }
        }
        /// <summary>
        /// Same wrapper as UploadControl_FileUploadComplete, routing the file to the product target
        /// import.
        /// </summary>
        protected void UploadControl2_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            try
            {
                if (e.IsValid)
                {
                    if (e.UploadedFile != null)
                    {
                        e.CallbackData = excelImport(e.UploadedFile);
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
            catch (Exception oError)
            {
                e.CallbackData = oError.Message;
            }
        }

        /// <summary>
        /// Same wrapper again, routing the file to the shop details import.
        /// </summary>
        protected void UploadControl3_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            try
            {
                if (e.IsValid)
                {
                    if (e.UploadedFile != null)
                    {
                        e.CallbackData = ShopInfo(e.UploadedFile);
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
            catch (Exception oError)
            {
                e.CallbackData = oError.Message;
            }
        }

        /// <summary>
        /// Imports a monthly shop list: C1 holds the month and C2 the year, and from row 5 each
        /// row's column 2 holds a shop code; all codes are resolved first, then the month's rows
        /// are replaced in OutletByMonth.
        /// </summary>
        private string ShopTarget(UploadedFile file)
        {
            try
            {
                // Clears the Uploads folder before saving, so only the current upload and its
                // month folder remain there afterwards.
                Permission.DeleteFileAndFolder(Path.Combine(Server.MapPath("~/Uploads/")));
            }
            catch
            {
                throw;
            }
            string pathShop = Server.MapPath("~/Uploads/");
            string yearMonth;
            // The subfolder name is the two-digit month followed by the two-digit year of the
            // current date, e.g. month 3 of a year ending in 25 gives "0325".
            yearMonth = Path.Combine(pathShop, DateTime.Now.ToString("MMyy"));
            if (!Directory.Exists(yearMonth)) Directory.CreateDirectory(yearMonth);
            // An empty upload, or an empty name from Permission.renamefile, returns the
            // nothing-saved message without reading a workbook.
            if (file.FileContent.Length > 0)
            {
                string newFile = Permission.renamefile(file.FileName);
                if (newFile != "")
                {
                    string pathToSave_100 = Path.Combine(yearMonth, newFile);
                    file.SaveAs(pathToSave_100, true);
                    FileInfo templateFile = new FileInfo(pathToSave_100);
                    using (var package = new ExcelPackage(templateFile))
                    {
                        ExcelPackage excelPackage = new ExcelPackage(templateFile);
                        ExcelWorkbook workBook = package.Workbook;
                        ExcelWorksheet ws = workBook.Worksheets[1];
                        // A sheet without any used cell has a null Dimension, so this check stops
                        // the import before reading rows.
                        if (ws.Dimension != null)
                        {
                            string month = "";
                            if (string.IsNullOrEmpty(Convert.ToString(ws.Cells["C1"].Value)))
                            {
                                return "Nhập tháng Cột C1";
                            }
                            else
                            {
                                // Pads one-digit months so the built date sorts and parses: C1 = 3
                                // gives "03" and C1 = 11 stays "11".
                                month = Convert.ToInt32(ws.Cells["C1"].Value) < 10 ? "0" + Convert.ToString(ws.Cells["C1"].Value) : Convert.ToString(ws.Cells["C1"].Value);
                            }
                            if (string.IsNullOrEmpty(Convert.ToString(ws.Cells["C2"].Value))) { return "Nhập năm cột C2"; }

                            DataTable tbl = new DataTable();
                            tbl.Columns.Add("ShopId", typeof(int));
                            tbl.Columns.Add("ActiveDate", typeof(string));

                            List<Outlet> outlet = new OutletBL().getOutletWithReference(userInfo.AccountId,null,null,null,null,null);
                            // The loop runs from row 5 to the last used row; the first four rows
                            // are treated as headers.
                            var nol = ws.Dimension.End.Row;
                            for (var rowNumber = 5; rowNumber <= nol; rowNumber++)
                            {
                                // Codes are matched after trimming and lowering case, only against
                                // outlets returned for the user's account, so a code of another
                                // account is rejected like an unknown one.
                                var shopid = outlet.Where(s => ToString(ws.Cells[rowNumber, 2].Value).Trim().ToLower() == s.ShopCode.Trim().ToLower()).Select(s => s.ShopId).FirstOrDefault();
                                if (shopid == null)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowNumber + " cột 2. Shop Code không tồn tại hoặc chưa phân quyền shop";
                                }
                                else
                                {
                                    DataRow dr = tbl.NewRow();
                                    dr["ShopId"] = shopid;
                                    // The active date is the first of the month, built as
                                    // year-month-01, e.g. C2 = Y and C1 = 3 give "Y-03-01".
                                    dr["ActiveDate"] = ws.Cells["C2"].Value?.ToString() + "-" + month + "-" + "01";
                                    tbl.Rows.Add(dr);
                                }
                            }
                            if (tbl != null && tbl.Rows.Count > 0)
                            {
                                string connect = System.Configuration.ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                                // The existing rows for this account, month and year are deleted
                                // only after every spreadsheet row has resolved, so a bad shop
                                // code leaves the stored month unchanged.
                                new OutletBL().DeleteTargetMonth(AccountId(), Convert.ToInt32(ws.Cells["C1"].Value), Convert.ToInt32(ws.Cells["C2"].Value));

                                using (SqlBulkCopy s = new SqlBulkCopy(connect, SqlBulkCopyOptions.FireTriggers))
                                {
                                    // One batch holds every row, columns are mapped by name,
                                    // FireTriggers lets table triggers run, and the timeout is 600
                                    // seconds.
                                    s.BatchSize = tbl.Rows.Count;
                                    s.DestinationTableName = "OutletByMonth";
                                    s.BulkCopyTimeout = 600;
                                    foreach (DataColumn column in tbl.Columns)
                                    {
                                        s.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                                    }
                                    s.WriteToServer(tbl);
                                    s.Close();
                                }
                                tbl.Dispose();
                                return "Lưu thành công";
                            }
                            else
                            {
                                return "KHÔNG có dữ liệu nào được lưu";
                            }
                        }
                        else
                        {
                            return "KHÔNG có dữ liệu nào được lưu";
                        }
                    }
                }
                else
                {
                    return "KHÔNG có dữ liệu nào được lưu";
                }
            }
            else
            {
                return "KHÔNG có dữ liệu nào được lưu";
            }
        }
        /// <summary>
        /// Imports product targets: C1 and C2 give month and year, and from row 5 each row names a
        /// shop (column 2), product (4), range (5), quantity (6) and amount (7).
        /// </summary>
        private string excelImport(UploadedFile file)
        {
            try
            {
                Permission.DeleteFileAndFolder(Path.Combine(Server.MapPath("~/Uploads/")));
            }
            catch
            {
                throw;
            }
            string path = Server.MapPath("~/Uploads/");
            string year_month;
            year_month = Path.Combine(path, DateTime.Now.ToString("MMyy"));            
            if (!Directory.Exists(year_month)) Directory.CreateDirectory(year_month);
            if (file.FileContent.Length > 0)
            {
                string newFile = Permission.renamefile(file.FileName);
                if (newFile != "")
                {
                    string pathToSave_100 = Path.Combine(year_month, newFile);
                    file.SaveAs(pathToSave_100, true);
                    using (var package = new ExcelPackage(new FileInfo(pathToSave_100)))
                    {
                        using (ExcelWorkbook workBook = package.Workbook)
                        {
                            ExcelWorksheet ws = workBook.Worksheets[1];
                           
                            string month = "";
                            if (string.IsNullOrEmpty(Convert.ToString(ws.Cells["C1"].Value)))
                            {
                                return "Nhập tháng Cột C1";
                            }
                            else
                            {
                                // Same month padding as ShopTarget: C1 = 7 becomes "07", so the
                                // shared activeDate is "year-07-01".
                                month = Convert.ToInt32(ws.Cells["C1"].Value) < 10 ? "0" + Convert.ToString(ws.Cells["C1"].Value) : Convert.ToString(ws.Cells["C1"].Value);
                            }
                            if (string.IsNullOrEmpty(Convert.ToString(ws.Cells["C2"].Value))) { return "Nhập năm cột C2"; }
                            // One activeDate is computed for the whole sheet, since every row
                            // belongs to the same month.
                            string activeDate = ws.Cells["C2"].Value?.ToString() + "-" + month + "-" + "01";

                            DataTable tbl = GetTarget();
                            List<LogicTier.Models.Outlet> ls = new OutletBL().getOutletWithReference(userInfo.AccountId,null,null,null,null,null);
                            List<LogicTier.Models.Products> products = new ProductsBL().getMaster();
                            var nol = ws.Dimension.End.Row;
                            for (var rowNumber = 5; rowNumber <= nol; rowNumber++)
                            {
                                var shopid = ls.Where(s => ToString(ws.Cells[rowNumber, 2].Value).ToLower().Trim() == s.ShopCode.ToLower().Trim()).Select(s=>s.ShopId).FirstOrDefault();
                                if (shopid == null)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowNumber + " cột 2. Shop Code không tồn tại hoặc chưa phân quyền shop";
                                }
                                // The product is matched by name, ignoring case and outer spaces,
                                // against the full product master list.
                                int? productId = products.Where(p => ToString(ws.Cells[rowNumber, 4].Value).ToLower().Trim() == p.Product.ToLower().Trim()).Select(p => p.Id).FirstOrDefault();
                                if (productId == null)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowNumber + " cột 4. Product không tồn tại";
                                }
                                // A range is accepted when any product in the master list carries
                                // that RangeSellout text, not only the product matched on this
                                // row.
                                string rageSellOut= products.Where(p => ToString(ws.Cells[rowNumber, 5].Value).ToLower().Trim() == p.RangeSellout.ToLower().Trim()).Select(p => p.RangeSellout).FirstOrDefault();
                                if ( rageSellOut== null)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowNumber + " cột 5. Range không tồn tại";
                                }

                                var pname = ws.Cells[rowNumber, 4].Value;
                                var pindex = ws.Cells[rowNumber, 6].Value;
                                // Separators are removed from the amount, e.g. "1,250,000" becomes
                                // "1250000"; an empty cell gives null.
                                var tamount = ws.Cells[rowNumber, 7].Value?.ToString().Trim().Replace(",", "").Replace(".", "");
                                // Rows with an empty column 6 or column 7 are skipped without a
                                // message, while bad shop, product or range values stop the whole
                                // import.
                                if (shopid != null && productId != null && rageSellOut != null && pindex != null && tamount != null)
                                {
                                    // Values fill GetTarget's columns by position: column 6 goes
                                    // to TargetQty and column 7 to TargetAmt, and the last three
                                    // columns stay null.
                                    tbl.Rows.Add(activeDate, shopid, productId, pname, rageSellOut, pindex, tamount);
                                }
                            }
                            if (tbl.Rows.Count > 0)
                            {
                                string connect = System.Configuration.ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                                // The account's product targets for this month are removed just
                                // before the bulk copy, so the import replaces the month rather
                                // than adding to it.
                                new TargetForOutletBL().DeleteProduct(userInfo.AccountId, Convert.ToInt32(ws.Cells["C1"].Value), Convert.ToInt32(ws.Cells["C2"].Value));
                                using (SqlBulkCopy s = new SqlBulkCopy(connect, SqlBulkCopyOptions.FireTriggers))
                                {
                                    s.BatchSize = tbl.Rows.Count;
                                    s.DestinationTableName = "ProductTarget";
                                    s.BulkCopyTimeout = 600;
                                    foreach (DataColumn column in tbl.Columns)
                                    {
                                        s.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                                    }
                                    s.WriteToServer(tbl);
                                    s.Close();
                                }
                                tbl.Dispose();
                                return "Import thành công";
                            }
                            else
                            {
                                return "Import KHÔNG thành công";
                            }
                        }
                            
                    }
                }
                else
                {
                    return "Import KHÔNG thành công";
                }
            }
            else
            {
                return "Import KHÔNG thành công";
            }
        }
        /// <summary>
        /// Imports dealer activity: the sheet named "Import" gives month in C1 and year in C2, and
        /// from row 5 column 2 holds shop codes written to OutletActivity for that month.
        /// </summary>
        private string DealerImport(UploadedFile file)
        {
            try
            {
                Permission.DeleteFileAndFolder(Path.Combine(Server.MapPath("~/Uploads/")));
            }
            catch
            {
                throw;
            }
            string path = Server.MapPath("~/Uploads/");
            string year_month;
            year_month = Path.Combine(path, DateTime.Now.ToString("MMyy"));
            if (!Directory.Exists(year_month)) Directory.CreateDirectory(year_month);
            if (file.FileContent.Length > 0)
            {
                string newFile = Permission.renamefile(file.FileName);
                if (newFile != "")
                {
                    string pathToSave_100 = Path.Combine(year_month, newFile);
                    file.SaveAs(pathToSave_100, true);
                    using (var package = new ExcelPackage(new FileInfo(pathToSave_100)))
                    {
                        using (ExcelWorkbook workBook = package.Workbook)
                        {
                            // The sheet is chosen by name rather than by position, so the workbook
                            // must contain a sheet named "Import".
                            ExcelWorksheet ws = workBook.Worksheets["Import"];
                            string month = "";
                            string year = "";
                            if (string.IsNullOrEmpty(Convert.ToString(ws.Cells["C1"].Value)))
                            {
                                return "Nhập tháng Cột C1";
                            }
                            else
                            {
                                month = Convert.ToInt32(ws.Cells["C1"].Value) < 10 ? "0" + Convert.ToString(ws.Cells["C1"].Value) : Convert.ToString(ws.Cells["C1"].Value);
                            }
                            if (string.IsNullOrEmpty(Convert.ToString(ws.Cells["C2"].Value))) { return "Nhập năm cột C2"; }
                            year = ws.Cells["C2"].Value?.ToString();

                            DataTable tbl = GetDealer();
                            // Codes are checked against OutletBL.getFull() rather than the
                            // account-filtered list used by the other imports.
                            List<LogicTier.Models.Outlet> ls = new OutletBL().getFull();
                            var nol = ws.Dimension.End.Row;
                            for (var rowNumber = 5; rowNumber <= nol; rowNumber++)
                            {
                                var shopid = ls.Where(s => ToString(ws.Cells[rowNumber, 2].Value).ToLower().Trim() == s.ShopCode.ToLower().Trim()).Select(s => s.ShopId).FirstOrDefault();
                                if (shopid == null)
                                {
                                    return "Vui lòng kiểm tra dòng " + rowNumber + " cột 2. Shop Code " + ws.Cells[rowNumber, 2].Value?.ToString() + " không tồn tại hoặc chưa phân quyền shop";
                                }
                                else
                                {
                                    DataRow dr = tbl.NewRow();
                                    dr["ShopId"] = shopid;
                                    // The padded month keeps the date text at fixed width, e.g.
                                    // year Y and month 4 give "Y-04-01".
                                    dr["ActiveDate"] = year + "-" + month + "-" + "01";
                                    tbl.Rows.Add(dr);
                                }
                            }
                            if (tbl != null && tbl.Rows.Count > 0)
                            {
                                string connect = System.Configuration.ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                                // Convert.ToInt32 undoes the padding ("04" becomes 4);
                                // OutletActivity rows for that month and year are removed before
                                // the copy, with no account passed.
                                OutletBL.DeleteOutletActivity(Convert.ToInt32(month), Convert.ToInt32(year));
                                using (SqlBulkCopy s = new SqlBulkCopy(connect, SqlBulkCopyOptions.FireTriggers))
                                {
                                    s.BatchSize = tbl.Rows.Count;
                                    s.DestinationTableName = "OutletActivity";
                                    s.BulkCopyTimeout = 600;
                                    foreach (DataColumn column in tbl.Columns)
                                    {
                                        s.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                                    }
                                    s.WriteToServer(tbl);
                                    s.Close();
                                }
                                tbl.Dispose();
                                return "Import thành công";
                            }
                            else
                            {
                                return "Import KHÔNG thành công";
                            }
                        }
                    }
                }
                else
                {
                    return "Import KHÔNG thành công";
                }
            }
            else
            {
                return "Import KHÔNG thành công";
            }
        }
        /// <summary>
        /// Imports shop details from row 11 down: each row either creates a new shop (its code is
        /// not among the account's outlets) or updates an existing one. Every row is checked before
        /// any write.
        /// </summary>
        private string ShopInfo(UploadedFile file)
        {
            try
            {
                Permission.DeleteFileAndFolder(Path.Combine(Server.MapPath("~/Uploads/")));
            }
            catch
            {
                throw;
            }
            string path = Server.MapPath("~/Uploads/");
            string month;
            month = Path.Combine(path, DateTime.Now.ToString("MMyy"));
            if (!Directory.Exists(month)) Directory.CreateDirectory(month);
            if (file.FileContent.Length > 0)
            {
                string newFile = Permission.renamefile(file.FileName);
                if (newFile != "")
                {
                    string pathToSave_100 = Path.Combine(month, newFile);
                    file.SaveAs(pathToSave_100, true);
                    FileInfo templateFile = new FileInfo(pathToSave_100);
                    using (var package = new ExcelPackage(templateFile))
                    {
                        ExcelPackage excelPackage = new ExcelPackage(templateFile);
                        ExcelWorkbook workBook = package.Workbook;
                        if (workBook != null)
                        {
                            ExcelWorksheet ws = workBook.Worksheets[1];
                            if (ws != null)
                            {
                                List<Outlet> ls = new List<Outlet>();
                                List<LogicTier.Models.Outlet> outlets = new OutletBL().getOutletWithReference(userInfo.AccountId, null, null, null, null, null);
                                var nol = ws.Dimension.End.Row;
                                // Rows 1 to 10 are skipped as headers; an empty shop code in
                                // column 6 stops the import at once.
                                for (var rowNumber = 11; rowNumber <= nol; rowNumber++)
                                {
                                    if (string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 6].Value)))
                                    {
                                        return "ShopCode không được để trống";
                                    }
                                    else
                                    {
                                        Outlet outlet = new Outlet();
                                        outlet.AccountId = Convert.ToInt32(userInfo.AccountId);
                                        outlet.AccountName = userInfo.AccountName;
                                        var shopid = outlets.Where(s => ToString(ws.Cells[rowNumber, 6].Value).Trim().ToLower() == s.ShopCode.Trim().ToLower()).Select(s => s.ShopId).FirstOrDefault();
                                        // ShopId 0 marks a row whose code matched none of the
                                        // account's outlets; later checks and the write step use
                                        // it to tell new shops from existing ones.
                                        if (shopid == null) { outlet.ShopId = 0; }//bo sung
                                        else
                                        {
                                            outlet.ShopId = shopid;
                                        }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 1].Value))) { outlet.Region = Convert.ToString(ws.Cells[rowNumber, 1].Value); }
                                        // The columns map as 1 Region, 2 ObjectId, 4 City, 5
                                        // District, 6 ShopCode, 7 ShopName, 8 Address, 9 and 10
                                        // latitude and longitude, 11 status, 12 and 13 from and to
                                        // dates, 14 notice; column 3 is not read.
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 2].Value))) { outlet.ObjectId = Convert.ToInt32(ws.Cells[rowNumber, 2].Value); }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 4].Value))) { outlet.City = Convert.ToString(ws.Cells[rowNumber, 4].Value); }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 5].Value))) { outlet.District = Convert.ToString(ws.Cells[rowNumber, 5].Value); }

                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 6].Value))) { outlet.ShopCode = Convert.ToString(ws.Cells[rowNumber, 6].Value); }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 7].Value))) { outlet.ShopName = Convert.ToString(ws.Cells[rowNumber, 7].Value); }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 8].Value))) { outlet.Address = Convert.ToString(ws.Cells[rowNumber, 8].Value); }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 9].Value))) { outlet.Latitude = Convert.ToDouble(ws.Cells[rowNumber, 9].Value); }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 10].Value))) { outlet.Longitude = Convert.ToDouble(ws.Cells[rowNumber, 10].Value); }
                                        // The spreadsheet uses 1 for active and 0 for stopped, the
                                        // reverse of IsDelete: a cell 0 gives IsDelete 1 with the
                                        // stopped label, and any other number gives IsDelete 0
                                        // with the in-operation label.
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 11].Value))) { outlet.IsDelete = Convert.ToInt32(ws.Cells[rowNumber, 11].Value) == 0 ? 1 : 0; outlet.StatusName = Convert.ToString(ws.Cells[rowNumber, 11].Value) == "0" ? "Ngừng hoạt động" : "Đang hoạt động"; }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 12].Value))) { outlet.FromDate = Convert.ToDateTime(ws.Cells[rowNumber, 12].Value); }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 13].Value))) { outlet.ToDate = Convert.ToDateTime(ws.Cells[rowNumber, 13].Value); }
                                        if (!string.IsNullOrEmpty(Convert.ToString(ws.Cells[rowNumber, 14].Value))) { outlet.ShopNotice = Convert.ToString(ws.Cells[rowNumber, 14].Value); }
                                        // Every imported shop gets the Area "Province", whatever
                                        // the sheet holds.
                                        outlet.Area = "Province";
                                        //check thêm mới
                                        if (outlet.ShopId == 0)
                                        {
                                            // A new shop needs a start date, region, dealer id,
                                            // shop code and name; the first one missing returns a
                                            // message naming its row and column.
                                            if (outlet.FromDate == null)
                                            {
                                                return "Vui lòng kiểm tra dòng " + rowNumber + " cột 12. Shop mới phải có ngày bắt đầu hoạt động";
                                            }
                                            if (outlet.Region == null)
                                            {
                                                return "Vui lòng kiểm tra dòng " + rowNumber + " cột 1. Shop mới phải có Region";
                                            }
                                            if (outlet.ObjectId == null)
                                            {
                                                return "Vui lòng kiểm tra dòng " + rowNumber + " cột 2. Shop mới phải có Dealer Id";
                                            }
                                            if (outlet.ShopCode == null)
                                            {
                                                return "Vui lòng kiểm tra dòng " + rowNumber + " cột 6. Shop mới phải có Shop Code";
                                            }
                                            if (outlet.ShopName == null)
                                            {
                                                return "Vui lòng kiểm tra dòng " + rowNumber + " cột 7. Shop mới phải có Shop Name";
                                            }
                                        }
                                        //check tam ngung
                                        if (!(outlet.ShopId == 0))
                                        {
                                            // An existing shop marked as stopped (IsDelete 1) must
                                            // carry an end date in column 13.
                                            if (outlet.IsDelete == 1)
                                            {
                                                if (outlet.ToDate == null)
                                                {
                                                    return "Vui lòng kiểm tra dòng " + rowNumber + " cột 13. Shop ngừng hoạt động phải có ngày ngừng hoạt động";
                                                }
                                            }
                                        }
                                        ls.Add(outlet);
                                    }
                                }
                                if (ls != null && ls.Count > 0)
                                {
                                    // Both branches set m to i + 1, so after the loop m equals the
                                    // number of shops written, e.g. 12 rows give "12 Shop".
                                    int m = 0;
                                    for (int i = 0; i < ls.Count; i++)
                                    {
                                        if (ls[i].ShopId == 0)
                                        {
                                            OutletBL.InsertTem(ls[i].ShopId, ls[i].AccountId, ls[i].AccountName, ls[i].ShopCode, ls[i].ShopName, ls[i].Address, ls[i].District, ls[i].City, ls[i].Region, ls[i].ObjectId, ls[i].Latitude, ls[i].Longitude, 0, ls[i].IsDelete, ls[i].StatusName, ls[i].ShopNotice, ls[i].FromDate, ls[i].ToDate);
                                            m = i + 1;
                                        }
                                        else
                                        {
                                            OutletBL.UpdateTem(ls[i].ShopId, ls[i].ShopCode, ls[i].ShopName, ls[i].Address, ls[i].District, ls[i].City, ls[i].Region, ls[i].ObjectId, ls[i].Latitude, ls[i].Longitude, 0, ls[i].IsDelete, ls[i].StatusName, ls[i].ShopNotice, ls[i].FromDate, ls[i].ToDate);
                                            m = i + 1;
                                        }

                                    }
                                    // Reached only after every row was written, so the count in
                                    // the message covers the whole sheet.
                                    return "Import thành công " + m + " Shop";
                                }
                                else
                                {
                                    return "KHÔNG có dữ liệu nào được lưu";
                                }
                            }
                            else {
                                return "KHÔNG có dữ liệu nào được lưu";
                            }


                        }
                        else
                        {
                            return "KHÔNG có dữ liệu nào được lưu";
                        }
                    }
                }
                else
                {
                    return "KHÔNG có dữ liệu nào được lưu";
                }
            }
            else
            {
                return "KHÔNG có dữ liệu nào được lưu";
            }
        }

        /// <summary>
        /// The column names must match OutletActivity, because DealerImport maps bulk copy columns
        /// by name.
        /// </summary>
        private DataTable GetDealer()
        {
            DataTable tbl = new DataTable
            {
                Columns =
                    {
                        {"ShopId", typeof (Int32)},
                        {"ActiveDate", typeof (string)}
                    }
            };
            return tbl;
        }
        /// <summary>
        /// The ten column names must match ProductTarget for the by-name bulk copy mapping;
        /// excelImport fills only the first seven.
        /// </summary>
        private DataTable GetTarget()
        {
            DataTable tbl = new DataTable
            {
                Columns =
                    {
                        {"ActiveDate", typeof (string)},
                        {"ShopId", typeof (Int32)},
                        {"ProductId", typeof (Int32)},
                        {"ProductName", typeof (string)},
                        {"RangeSellout", typeof (string)},
                        {"TargetQty", typeof (Int32)},
                        {"TargetAmt", typeof (decimal)},
                        {"ProductIndex", typeof (Int32)},
                        {"SelloutIndex", typeof (Int32)},
                        {"DisplayIndex", typeof (Int32)}
                    }
            };
            return tbl;
        }
        /// <summary>
        /// Sorts the Product, Range and targetamount fields by each row's ColumnIndex source value
        /// instead of by displayed text; other fields keep the grid's default order because Handled
        /// stays false.
        /// </summary>
        protected void gvtargetshop_CustomFieldSort(object sender, DevExpress.Web.ASPxPivotGrid.PivotGridCustomFieldSortEventArgs e)
        {
            if (e.Field.FieldName == "Product" || e.Field.FieldName == "Range" || e.Field.FieldName == "targetamount")
            {
                // Both compared rows read ColumnIndex from the list source, so the order follows
                // that value, e.g. 3 against 7 puts the first row before the second.
                int value1 = Convert.ToInt32(e.GetListSourceColumnValue(e.ListSourceRowIndex1, "ColumnIndex"));
                int value2 = Convert.ToInt32(e.GetListSourceColumnValue(e.ListSourceRowIndex2, "ColumnIndex"));
                // Gives 1 when the first index is larger, 0 when equal (via the default comparer)
                // and -1 otherwise.
                if (value1 > value2)
                    e.Result = 1;
                else if (value1 == value2)
                    e.Result = Comparer<Int32>.Default.Compare(value1, value2);
                else
                    e.Result = -1;
                // Handled must be set, or the pivot grid ignores Result and sorts by value.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Same wrapper as the other upload handlers, routing the file to DealerImport and
        /// returning its message or an exception's text.
        /// </summary>
        protected void UploadDealer_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            try
            {
                if (e.IsValid)
                {
                    if (e.UploadedFile != null)
                    {
                        e.CallbackData = DealerImport(e.UploadedFile);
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
            catch (Exception oError)
            {
                e.CallbackData = oError.Message;
            }
        }
    }
}
