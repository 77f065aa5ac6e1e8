/*
 * Code-behind for an employee page: an employee grid with nested activity and shop-assignment
 * grids, a filter panel, an incentive-target grid, Excel upload of targets and file exports. A
 * "filter" callback copies the filter controls into object data source select parameters and sets
 * Session["needBind"], after which both grids' Load handlers re-run the same filtering on later
 * requests. Insert and update handlers read values from the edit-form template controls through
 * the Extract helpers and write them into e.NewValues, after duplicate checks through EmployeeBL.
 * Delete and shop-insert handlers call the business layer directly and then cancel the grid's own
 * operation in a finally block. Detail grids store their master row key in Session before
 * selecting data.
 */
using ExportToolbar;
using LogicTier.Controllers;
using LogicTier.Models;
using DevExpress.Export;
using DevExpress.Printing;
using DevExpress.Web;
using DevExpress.Web.Data;
using DevExpress.Web.Localization;
using DevExpress.Web.Rendering;
using DevExpress.XtraPrinting;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication.Pages
{
    public partial class Employees : WebApplication.Code.Permission
    {
        #region Private

        /// <summary>
        /// Reads the bytes held by the binary image control in the "Pic" column's edit template, so
        /// it is meaningful only while a master row is in edit mode.
        /// </summary>
        private byte[] ExtractPicValue()
        {
            ASPxGridView gridView = this.gvEmployee;
            GridViewDataColumn column = gridView.Columns["Pic"] as GridViewDataColumn;
            ASPxBinaryImage ASPxBinaryImage1 = gridView.FindEditRowCellTemplateControl(column, "ASPxBinaryImage1") as ASPxBinaryImage;
            return ASPxBinaryImage1.ContentBytes;
        }

        /// <summary>
        /// Returns the combo's value when it parses as an int; otherwise it falls back to the
        /// hidden field in the same template. Example: value "15" returns "15", a non-numeric value
        /// such as "abc" returns hdfParentId.Value, and a missing or empty combo returns null.
        /// </summary>
        private string ExtractParentId()
        {
            string result = null;
            ASPxGridView gridView = this.gvEmployee;
            GridViewDataColumn column = gridView.Columns["ParentName"] as GridViewDataColumn;
            ASPxComboBox cmbParentName = gridView.FindEditRowCellTemplateControl(column, "cmbParentName") as ASPxComboBox;
            if (cmbParentName != null && cmbParentName.Value != null)
            {
                result = cmbParentName.Value.ToString();
                // The parsed id is not used; TryParse only decides whether the combo value is
                // numeric.
                int id;
                if (!int.TryParse(result, out id))
                {
                    HiddenField hdfParentId = gridView.FindEditRowCellTemplateControl(column, "hdfParentId") as HiddenField;
                    if (hdfParentId != null)
                    {
                        result = hdfParentId.Value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Unlike ExtractIdNumber, the code is returned untrimmed, and that exact text goes into
        /// both the duplicate check and the saved row.
        /// </summary>
        private string ExtractEmployeeCode()
        {
            ASPxGridView gridView = this.gvEmployee;
            GridViewDataColumn column = gridView.Columns["EmployeeCode"] as GridViewDataColumn;
            ASPxTextBox txtEmployeeCode = gridView.FindEditRowCellTemplateControl(column, "eEmployeeCode") as ASPxTextBox;
            return txtEmployeeCode.Text;
        }

        /// <summary>
        /// The user name box sits in a form layout inside a page control of the edit-form template,
        /// not in a column template, so it is found by nested FindControl calls.
        /// </summary>
        private string ExtractUserName()
        {
            ASPxPageControl pageControl = gvEmployee.FindEditFormTemplateControl("ASPxPageControl1") as ASPxPageControl;
            ASPxFormLayout FormLayout = pageControl.FindControl("ASPxFormLayout1") as ASPxFormLayout;
            ASPxTextBox txtEditUserName = FormLayout.FindControl("eUserName") as ASPxTextBox;
            return txtEditUserName.Text;
        }

        /// <summary>
        /// Maps the radio list index to a bool: -1 (nothing selected) and 0 give false, and any
        /// higher index gives true.
        /// </summary>
        private bool ExtracSex()
        {
            ASPxGridView gridView = this.gvEmployee;
            GridViewDataColumn column = gridView.Columns["Sex"] as GridViewDataColumn;
            ASPxRadioButtonList radioButtonList = gridView.FindEditRowCellTemplateControl(column, "radioButtonList") as ASPxRadioButtonList;
            return radioButtonList.SelectedIndex != -1 ? (radioButtonList.SelectedIndex != 0 ? true : false) : false; //true la nam
        }

        /// <summary>
        /// Key of the master row currently in edit mode, cast to int?. The CreateUser callback
        /// treats a null result as missing employee information.
        /// </summary>
        private int? ExtractEmpId()
        {
            ASPxGridView gridView = this.gvEmployee;
            return (int?)gridView.GetRowValues(gridView.EditingRowVisibleIndex, gridView.KeyFieldName);
        }

        /// <summary>
        /// Looks inside the nested gvActivity grid of the master edit form for the activity-type
        /// combo in its edit row. If the combo is not found, it returns an empty string.
        /// </summary>
        private string ExtractActType()
        {
            //activity
            string type = string.Empty;
            ASPxPageControl childGrid = gvEmployee.FindEditFormTemplateControl("ASPxPageControl1") as ASPxPageControl;
            ASPxGridView gridView = childGrid.FindControl("gvActivity") as ASPxGridView;
            GridViewDataColumn column = gridView.Columns["ActivityType"] as GridViewDataColumn;
            ASPxComboBox temp = gridView.FindEditRowCellTemplateControl(column, "eActivityType") as ASPxComboBox;
            if (temp != null)
            {
                type = temp.SelectedItem.Value.ToString();
            }
            return type;
        }

        /// <summary>
        /// Trimmed so the duplicate check and the stored value use the same text.
        /// </summary>
        private string ExtractIdNumber()
        {
            ASPxGridView gridView = this.gvEmployee;
            GridViewDataColumn column = gridView.Columns["IdNumber"] as GridViewDataColumn;
            ASPxTextBox pIdNumber = gridView.FindEditRowCellTemplateControl(column, "pIdNumber") as ASPxTextBox;
            return pIdNumber.Text.Trim();
        }

        /// <summary>
        /// Both account helpers come from userInfo, which is inherited from the Permission base
        /// page. They scope saved rows and queries to the signed-in account.
        /// </summary>
        private int? ExtractAccountId()
        {
            return userInfo.AccountId;
        }

        private string ExtractAccountName()
        {
            return userInfo.AccountName;
        }

        /// <summary>
        /// Builds the employee query from the filter panel. Empty controls become null parameters.
        /// A chosen parent overrides the position: position "SR" together with parent "12" sends
        /// pos = null and parentId = "12". Any exception is shown through cpAlert instead of
        /// failing the callback.
        /// </summary>
        private void filtering()
        {
            try
            {
                string empcode = null;
                string pos = null;
                string parentId = null;

                if (!string.IsNullOrEmpty(this.fEmployeeCode.Text))
                {
                    empcode = this.fEmployeeCode.Text;
                }

                if (this.fPosition.Value != null)
                {
                    pos = this.fPosition.SelectedItem.Value.ToString();
                }
                if (this.fParentId.Value != null)
                {
                    parentId = this.fParentId.Value.ToString();
                    pos = null;
                }

                // A null AccountId turns into an empty string here, because ToString on an empty
                // int? returns "".
                this.odsEmployee.SelectParameters["AccountId"].DefaultValue = ExtractAccountId().ToString();
                this.odsEmployee.SelectParameters["empCode"].DefaultValue = empcode;
                this.odsEmployee.SelectParameters["pos"].DefaultValue = pos;
                this.odsEmployee.SelectParameters["parentId"].DefaultValue = parentId;
                this.odsEmployee.SelectParameters["emplName"].DefaultValue = this.txtFulname.Text.Trim();
                this.odsEmployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
                // The data source is bound before the grid so that the grid reads rows using the
                // new parameter values.
                this.odsEmployee.DataBind();
                this.gvEmployee.DataBind();
            }
            catch (Exception ex)
            {
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        /// <summary>
        /// Same position/parent rule as filtering, plus a month. With no month text it uses today
        /// formatted by m_Dateformat; otherwise it appends "-01" to the month text. This query is
        /// scoped by user name, not by account id.
        /// </summary>
        private void incentivefiltering()
        {
            try
            {
                string empcode = null;
                string pos = null;
                string parentId = null;
                string activedate = null;

                if (!string.IsNullOrEmpty(this.fEmployeeCode.Text))
                {
                    empcode = this.fEmployeeCode.Text;
                }

                if (this.fPosition.Value != null)
                {
                    pos = this.fPosition.SelectedItem.Value.ToString();
                }
                if (this.fParentId.Value != null)
                {
                    parentId = this.fParentId.Value.ToString();
                    pos = null;
                }
                activedate = string.IsNullOrEmpty(this.txtmonthtargetDate.Text) ? DateTime.Now.ToString(m_Dateformat) : this.txtmonthtargetDate.Text + "-01";

                this.odstarget.SelectParameters["activedate"].DefaultValue = activedate;
                this.odstarget.SelectParameters["EmployeeCode"].DefaultValue = empcode;
                this.odstarget.SelectParameters["Position"].DefaultValue = pos;
                this.odstarget.SelectParameters["ParentId"].DefaultValue = parentId;
                this.odstarget.SelectParameters["userName"].DefaultValue = userInfo.UserName;
                this.odstarget.DataBind();
                this.gvincentive.DataBind();
            }
            catch (Exception ex)
            {
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        /// <summary>
        /// Shows in lbcode the code of the employee returned by getTopCode. It is called only on
        /// the first load.
        /// </summary>
        private void employee()
        {
            LogicTier.Models.Employee emp = new EmployeeBL().getTopCode();
            this.lbcode.Text = emp.EmployeeCode;
        }

        #endregion Private

        /// <summary>
        /// On the first load only, it seeds the account and user parameters so the first bind is
        /// scoped, clears cpAlert, applies PermissionRole to the grid, and stores the account id
        /// and name in hidden fields. Postbacks rely on the filter callback and the Session flag
        /// instead.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                this.odsEmployee.SelectParameters["AccountId"].DefaultValue = ExtractAccountId().ToString();
                this.odsEmployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
                this.obsgetOutlet.SelectParameters["AccountId"].DefaultValue = ExtractAccountId().ToString();

                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "";

                //xét quyền, view bảng edit
                PermissionRole(gvEmployee);
                this.hfaccid.Value = userInfo.AccountId.ToString();
                this.hfaccname.Value = userInfo.AccountName;
                this.employee();
            }
        }

        #region employee

        /// <summary>
        /// Callback dispatcher for the panel. "CreateUser" creates or updates the login of the
        /// employee being edited, "filter" re-queries both grids, and any other parameter does
        /// nothing.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                if (e.Parameter == "CreateUser")
                {
                    ASPxPageControl childGrid = gvEmployee.FindEditFormTemplateControl("ASPxPageControl1") as ASPxPageControl;
                    ASPxFormLayout FormLayout = childGrid.FindControl("ASPxFormLayout1") as ASPxFormLayout;
                    ASPxTextBox txtEditUserName = FormLayout.FindControl("eUserName") as ASPxTextBox;
                    ASPxTextBox txtPassword = FormLayout.FindControl("ePassword") as ASPxTextBox;
                    // The hidden field carries the previous user name, passed as OldUsername so
                    // that an update can locate the existing account.
                    HiddenField hil = FormLayout.FindControl("hdfolduser") as HiddenField;

                    User newUser = new User()
                    {
                        OldUsername = hil.Value
                    };
                        // An empty user name or password leaves that property unset. The password
                        // is trimmed and hashed with User.HashPassword before it is stored on the
                        // model.
                        if (!string.IsNullOrEmpty(txtEditUserName.Text))
                        {
                            newUser.UserName = txtEditUserName.Text;
                        }
                        if (!string.IsNullOrEmpty(txtPassword.Text))
                        {
                            newUser.Password = LogicTier.Models.User.HashPassword(txtPassword.Text.Trim());
                        }
                    
                    // The account is tied to the edited employee's key. Without one it shows a
                    // message and returns before any save.
                    if (ExtractEmpId().HasValue)
                    {
                        newUser.EmployeeId = ExtractEmpId();
                    }
                    else
                    {
                        this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Không lấy được thông tin Nhân viên, hãy đăng nhập lại.";
                        return;
                    }
                    if (newUser != null)
                    {
                        // Login with only the user name serves as an existence check: a non-null
                        // result takes the Update path, otherwise Insert. Each path sets its own
                        // cpAlert text and returns.
                        if (new UserBL().Login(newUser.UserName) != null)
                        {
                            if (new UserBL().Update(newUser))
                                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Cập nhật Tài khoản thành công.";
                            else
                                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Không cập nhật được.";
                            return;
                        }
                        else
                        {
                            if (new UserBL().Insert(newUser))
                            {
                                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Tạo tài khoản thành công.";
                            }
                            else
                            {
                                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Có lỗi xảy ra, hãy kiểm tra lại.";
                            }
                            return;
                        }

                    }
                    this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "Có lỗi xảy ra, hãy kiểm tra lại.";
                    return;
                }
                else if (e.Parameter == "filter")
                {
                    // Set before filtering so that later requests (paging, sorting) re-apply the
                    // filters in gvEmployee_Load and gvincentive_Load.
                    Session["needBind"] = true;
                    filtering();
                    //incentive
                    gvEmployee.PageIndex = 0; //chuyển về trang 1
                    incentivefiltering();
                }
            }
            catch (Exception ex)
            {
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        /// <summary>
        /// Clears cpempAlert on each load so a message from an earlier insert or update is not
        /// shown again. It then re-applies the filters when the Session flag was set by a filter
        /// callback.
        /// </summary>
        protected void gvEmployee_Load(object sender, EventArgs e)
        {
            this.gvEmployee.JSProperties["cpempAlert"] = "";
            if (Session["needBind"] != null && (bool)Session["needBind"] == true)
            {
                filtering();
            }
        }

        /// <summary>
        /// True when EmployeeBL.checkExists returns any non-null result for the field/value pair.
        /// The edited row's key is passed along with it.
        /// </summary>
        private bool checkExists(string fieldName, string fieldValue, int? empId)
        {
            if (new EmployeeBL().checkExists(fieldName, fieldValue, empId) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the employee code first, then the ID number. The first duplicate cancels the
        /// insert and puts a message in cpempAlert. Otherwise every template value is copied into
        /// NewValues so the data source insert receives them. Account id and name are set only
        /// here, on insert.
        /// </summary>
        protected void gvEmployee_RowInserting(object sender, ASPxDataInsertingEventArgs e)
        {
            if (checkExists("EmployeeCode", ExtractEmployeeCode(), ExtractEmpId()))
            {
                e.Cancel = true;
                gvEmployee.JSProperties["cpempAlert"] = "Mã Nhân viên đã có, bạn hãy nhập lại.";
                return;
            }
            if (checkExists("IdNumber", ExtractIdNumber(), ExtractEmpId()))
            {
                e.Cancel = true;
                gvEmployee.JSProperties["cpempAlert"] = "CMND đã tồn tại, bạn hãy nhập lại.";
                return;
            }

            e.NewValues["IdNumber"] = ExtractIdNumber();
            e.NewValues["Pic"] = ExtractPicValue();
            e.NewValues["ParentId"] = ExtractParentId();
            e.NewValues["EmployeeCode"] = ExtractEmployeeCode();
            e.NewValues["UserName"] = ExtractUserName();
            e.NewValues["Sex"] = ExtracSex();
            e.NewValues["AccountId"] = ExtractAccountId();
            e.NewValues["AccountName"] = ExtractAccountName();

        }

        /// <summary>
        /// On update only the ID number is checked for duplicates. The account fields are not
        /// written, so the edit leaves them as they are.
        /// </summary>
        protected void gvEmployee_RowUpdating(object sender, ASPxDataUpdatingEventArgs e)
        {
            if (checkExists("IdNumber", ExtractIdNumber(), ExtractEmpId()))
            {
                e.Cancel = true;
                gvEmployee.JSProperties["cpempAlert"] = "CMND đã tồn tại, bạn hãy nhập lại.";
                return;
            }

            e.NewValues["IdNumber"] = ExtractIdNumber();
            e.NewValues["Pic"] = ExtractPicValue();
            e.NewValues["ParentId"] = ExtractParentId();
            e.NewValues["EmployeeCode"] = ExtractEmployeeCode();
            e.NewValues["UserName"] = ExtractUserName();
            e.NewValues["Sex"] = ExtracSex();
        }

        /// <summary>
        /// Deletes through EmployeeBL directly. The finally block always cancels the grid's own
        /// delete and closes editing, so the data source delete never runs. Errors reach the client
        /// through cpAlert.
        /// </summary>
        protected void gvEmployee_RowDeleting(object sender, ASPxDataDeletingEventArgs e)
        {
            ASPxGridView currentGrid = (ASPxGridView)sender;
            try
            {
                object key = e.Keys[0];
                if (key == null)
                {
                    e.Cancel = true;
                }
                new EmployeeBL().Delete(Convert.ToInt32(key));
            }
            catch (Exception ex)
            {
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
            finally
            {
                e.Cancel = true;
                currentGrid.CancelEdit();
            }
        }
        #endregion

        #region employee-activity

        /// <summary>
        /// Saves the master employee key in Session before this detail grid selects its rows.
        /// </summary>
        protected void gvActivity_BeforePerformDataSelect(object sender, EventArgs e)
        {
            Session["empActId"] = (sender as ASPxGridView).GetMasterRowKeyValue();
        }

        /// <summary>
        /// ExtractEmpId reads the master gvEmployee edit row, so a new or edited activity is tied
        /// to the employee open in the master grid, not to this grid's own row.
        /// </summary>
        protected void gvActivity_RowInserting(object sender, ASPxDataInsertingEventArgs e)
        {
            e.NewValues["EmployeeId"] = ExtractEmpId();
            e.NewValues["ActivityType"] = ExtractActType();
        }

        protected void gvActivity_RowUpdating(object sender, ASPxDataUpdatingEventArgs e)
        {
            e.NewValues["EmployeeId"] = ExtractEmpId();
            e.NewValues["ActivityType"] = ExtractActType();
        }

        /// <summary>
        /// Same flow as the employee delete, except that exceptions are rethrown rather than turned
        /// into an alert. The finally block still cancels the grid delete and closes editing.
        /// </summary>
        protected void gvActivity_RowDeleting(object sender, ASPxDataDeletingEventArgs e)
        {
            ASPxGridView currentGrid = (ASPxGridView)sender;
            try
            {
                object key = e.Keys[0];
                if (key == null)
                {
                    e.Cancel = true;
                }
                new EmployeeActivityBL().Delete(Convert.ToInt32(key));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                e.Cancel = true;
                currentGrid.CancelEdit();
            }
        }
        #endregion

        #region emp-by-shop
        /// <summary>
        /// Saves the master key for the shop-assignment detail grid under a separate Session key
        /// from the activity grid.
        /// </summary>
        protected void gvEmpShop_BeforePerformDataSelect(object sender, EventArgs e)
        {
            Session["empShopId"] = (sender as ASPxGridView).GetMasterRowKeyValue();
        }
        /// <summary>
        /// Clears cpEmpShop each load so a validation message is shown only once.
        /// </summary>
        protected void gvEmpShop_Load(object sender, EventArgs e)
        {
            (sender as ASPxGridView).JSProperties["cpEmpShop"] = "";
        }

        /// <summary>
        /// Validates category, active date and shop in that order, returning on the first one
        /// missing. It then requires a HireDate activity and rejects duplicates before inserting
        /// through EmployeeByShopBL. The finally block cancels the grid insert and closes the edit
        /// form on every path, including validation failures.
        /// </summary>
        protected void gvEmpShop_RowInserting(object sender, ASPxDataInsertingEventArgs e)
        {
            ASPxGridView shoplist = (ASPxGridView)sender;
            try
            {
                ASPxComboBox catName = shoplist.FindEditRowCellTemplateControl(shoplist.Columns["CatName"] as GridViewDataColumn, "cbCat") as ASPxComboBox;
                ASPxDateEdit acDate = shoplist.FindEditRowCellTemplateControl(shoplist.Columns["ActiveDate"] as GridViewDataColumn, "eActiveDate") as ASPxDateEdit;
                ASPxComboBox shop = shoplist.FindEditRowCellTemplateControl(shoplist.Columns["ShopName"] as GridViewDataColumn, "eShopList") as ASPxComboBox;
                if (catName == null || catName.Value == null)
                {
                    shoplist.JSProperties["cpEmpShop"] = "Bạn chưa chọn Ngành hàng.";
                    return;
                }
                if (acDate == null || string.IsNullOrEmpty(acDate.Text))
                {
                    shoplist.JSProperties["cpEmpShop"] = "Bạn chưa chọn Ngày hiệu lực.";
                    return;
                }
                if (shop == null || shop.Value == null)
                {
                    shoplist.JSProperties["cpEmpShop"] = "Bạn chưa chọn Cửa hàng.";
                    return;
                }
                // Requires at least one HireDate activity dated on or before the chosen active
                // date. For example, a hire date on the 10th with an active date on the 5th leaves
                // the list empty and blocks the insert.
                List<EmployeeActivity> hireDates = new EmployeeActivityBL().getByEmployeeId(ExtractEmpId()).Where(hd => (hd.ActivityType == "HireDate" && hd.ActivityDate <= Convert.ToDateTime(acDate.Text))).ToList();
                if (hireDates == null || hireDates.Count == 0)
                {
                    shoplist.JSProperties["cpEmpShop"] = "Bạn chưa chọn Ngày vào làm cho Nhân viên hoặc Ngày hiệu lưc phải lớn hơn Ngày vào làm.";
                    return;
                }

                // A duplicate is the same employee and shop with an active date that formats to
                // the same m_Dateformat text, so the time of day is ignored when the format omits
                // it.
                List<EmployeeByShop> listes = new EmployeeByShopBL().getList(ExtractEmpId()).Where(es =>
                                                (Convert.ToDateTime(es.ActiveDate).ToString(m_Dateformat) == Convert.ToDateTime(acDate.Text).ToString(m_Dateformat) &&
                                                   es.ShopId == Convert.ToInt32(shop.Value))).ToList();
                if (listes != null && listes.Count > 0)
                {
                    shoplist.JSProperties["cpEmpShop"] = "Dữ liệu đã tồn tại, bạn hãy chọn lại.";
                    return;
                }
                new EmployeeByShopBL().Insert(new EmployeeByShop
                {
                    EmployeeId = ExtractEmpId(),
                    ShopId = Convert.ToInt32(shop.Value),
                    ActiveDate = Convert.ToDateTime(acDate.Text),
                    CatId = Convert.ToInt32(catName.Value),
                    CatName = catName.SelectedItem.Text
                });
            }
            catch (Exception ex)
            {
                shoplist.JSProperties["cpEmpShop"] = ex.Message;
            }
            finally
            {
                e.Cancel = true;
                (sender as ASPxGridView).CancelEdit();
            }
        }

        /// <summary>
        /// Deletes by the composite key, which is read in the order employee id, shop id, active
        /// date and must match the grid's key field order. The date is formatted with m_Dateformat
        /// before it is passed, and the grid delete is always cancelled afterwards.
        /// </summary>
        protected void gvEmpShop_RowDeleting(object sender, ASPxDataDeletingEventArgs e)
        {
            ASPxGridView shoplist = (ASPxGridView)sender;
            try
            {
                if (e.Keys == null)
                {
                    e.Cancel = true;
                }
                int? empid = (int?)e.Keys[0];
                int? shopid = (int?)e.Keys[1];
                string activedate = Convert.ToDateTime(e.Keys[2]).ToString(m_Dateformat);
                new EmployeeByShopBL().Delete(shopid, empid, activedate);
            }
            catch (Exception ex)
            {
                shoplist.JSProperties["cpEmpShop"] = ex.Message;
            }
            finally
            {
                e.Cancel = true;
                shoplist.CancelEdit();
            }
        }
        #endregion

        /// <summary>
        /// Expects "init;position" or "select;position". Both rebind the parent list for that
        /// position. "init" also re-selects the combo's current value when it exists in the new
        /// list, so opening an edit form keeps the stored parent. Other shapes are ignored.
        /// </summary>
        protected void cmbParentName_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox _sender = sender as ASPxComboBox;
            if (e.Parameter != null)
            {
                string[] param = e.Parameter.Split(';');
                if (param.Length == 2 && param[0] == "init")
                {
                    odsParentIdByPos.SelectParameters["position"].DefaultValue = param[1];
                    odsParentIdByPos.DataBind();
                    _sender.DataBind();
                    ListEditItem result = _sender.Items.FindByValue(_sender.Value);
                    if (result != null)
                    {
                        _sender.Items[result.Index].Selected = true;
                    }

                }
                else if (param.Length == 2 && param[0] == "select")
                {
                    odsParentIdByPos.SelectParameters["position"].DefaultValue = param[1];
                    odsParentIdByPos.DataBind();
                    _sender.DataBind();
                }
            }
        }

        /// <summary>
        /// The whole callback parameter is the position used to reload the filter panel's parent
        /// list.
        /// </summary>
        protected void fParentId_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox _sender = sender as ASPxComboBox;
                fodsParent.SelectParameters["position"].DefaultValue = e.Parameter;
                _sender.DataBind();
        }

        /// <summary>
        /// The filter and edit shift combos both fill themselves from bindShift when the control
        /// initializes.
        /// </summary>
        protected void fShitfType_Init(object sender, EventArgs e)
        {
            (sender as ASPxComboBox).DataSource = bindShift();
            (sender as ASPxComboBox).DataBind();
        }

        #region  shop
        /// <summary>
        /// Expects "areaId;city". An empty part or the literal text "null" becomes a null
        /// parameter, so "5;null" filters by area 5 with no city. Anything without exactly two
        /// parts leaves the list unchanged.
        /// </summary>
        protected void ShopList_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox _sender = sender as ASPxComboBox;
            if (e.Parameter != null && e.Parameter.Split(';').Length == 2)
            {
                string[] param = e.Parameter.Split(';');
                string areaId = null;
                string city = null;
                if (!string.IsNullOrEmpty(param[0]) && param[0] != "null")
                {
                    areaId = param[0];
                }
                if (!string.IsNullOrEmpty(param[1]) && param[1] != "null")
                {
                    city = param[1];
                }
                this.obsgetOutlet.SelectParameters["AccountId"].DefaultValue = ExtractAccountId().ToString();
                this.obsgetOutlet.SelectParameters["objectId"].DefaultValue = areaId;
                this.obsgetOutlet.SelectParameters["City"].DefaultValue = city;
                this.obsgetOutlet.DataBind();
                _sender.DataBind();
            }
        }

        /// <summary>
        /// Reloads the district list for the city given as the callback parameter.
        /// </summary>
        protected void District_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox _sender = sender as ASPxComboBox;
            this.odsDistrict.SelectParameters["city"].DefaultValue = e.Parameter;
            this.odsDistrict.DataBind();
            _sender.DataBind();
        }
        #endregion  shop
        protected void eShitfType_Init(object sender, EventArgs e)
        {
            (sender as ASPxComboBox).DataSource = bindShift();
            (sender as ASPxComboBox).DataBind();
        }
        /// <summary>
        /// Makes every column from index 2 onward visible so hidden columns appear in the file,
        /// while the first two keep their current visibility. The file name is the prefix plus the
        /// current millisecond (0–999). The grid is removed from the page after writing the
        /// response.
        /// </summary>
        protected void ToolbarExport1_ItemClick(object source, ExportItemClickEventArgs e)
        {
            if (gvEmployee.Columns.Count > 0)
            {
                for (int i = 2; i < gvEmployee.Columns.Count; i++)
                {
                    gvEmployee.Columns[i].Visible = true;
                }
            }

            switch (e.ExportType)
            {
                case DemoExportFormat.Pdf:
                    // The PDF, Xls, Xlsx, Rtf and Csv branches differ only in the Write…ToResponse
                    // call and its options.
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WritePdfToResponse();
                    Controls.Remove(gvEmployee);
                    break;
                case DemoExportFormat.Xls:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsToResponse(new XlsExportOptionsEx()
                    {
                        ExportType = DevExpress.Export.ExportType.WYSIWYG
                    });
                    Controls.Remove(gvEmployee);

                    break;
                case DemoExportFormat.Xlsx:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsxToResponse(new XlsxExportOptionsEx()
                    {
                        ExportType = DevExpress.Export.ExportType.WYSIWYG
                    });
                    Controls.Remove(gvEmployee);

                    break;
                case DemoExportFormat.Rtf:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteRtfToResponse();
                    Controls.Remove(gvEmployee);
                    break;
                case DemoExportFormat.Csv:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteCsvToResponse(new CsvExportOptionsEx()
                    {
                        ExportType = DevExpress.Export.ExportType.WYSIWYG
                    });
                    Controls.Remove(gvEmployee);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// In exports, Sex values are written as text: true renders as "Nam" and false as "Nữ".
        /// Null values keep the exporter's default text.
        /// </summary>
        protected void ASPxGridViewExporter1_RenderBrick(object sender, DevExpress.Web.ASPxGridViewExportRenderingEventArgs e)
        {
            if (e.Column.FieldName == "Sex")
            {
                if (e.Value != null)
                {
                    if (Convert.ToBoolean(e.Value))
                    {
                        e.Text = "Nam";
                    }
                    else
                    {
                        e.Text = "Nữ";
                    }
                }
            }
        }

        /// <summary>
        /// Imports targets only when a month is chosen. The month text goes unchanged to
        /// excelImport, and any success, missing-month or exception message is returned as
        /// CallbackData.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            try
            {
                if (e.IsValid && e.UploadedFile != null)
                {
                    if (!string.IsNullOrEmpty(this.txtmonthtargetDate.Text))
                    {
                        excelImport(e.UploadedFile, this.txtmonthtargetDate.Text);
                        e.CallbackData = "Lưu thành công.";
                    }
                    else
                    {
                        e.CallbackData = "Bạn chưa chọn Tháng.";
                    }
                }
            }
            catch (Exception ex)
            {
                e.CallbackData = ex.Message;
            }
        }

        /// <summary>
        /// Clears the Uploads folder, saves the file into an MMyy subfolder under a name from
        /// renamefile, and reads the worksheet at index 1. Row 3 holds range headers from column 3
        /// on. Each row from 4 down holds an employee code in column 1 and target amounts under
        /// those headers. The collected rows are bulk inserted into TargetForincentive.
        /// </summary>
        private void excelImport(DevExpress.Web.UploadedFile file, string month)
        {
            try
            {
                Code.Permission.DeleteFileAndFolder(Path.Combine(this.MapPath("~/Uploads/")));
            }
            catch
            {
                // Any failure while clearing the folder stops the import before the new file is
                // saved.
                throw;
            }
            string m_FolderPath = Path.Combine(this.MapPath("~/Uploads/"), DateTime.Now.ToString("MMyy"));
            if (!Directory.Exists(m_FolderPath))
            {
                Directory.CreateDirectory(m_FolderPath);
            }
            if (file.FileContent.Length > 0)
            {
                string filename = Code.Permission.renamefile(file.FileName);
                // An empty name from renamefile skips saving and importing without reporting
                // anything.
                if (filename != "")
                {
                    string path = Path.Combine(m_FolderPath, filename);
                    file.SaveAs(path, true);
                    FileInfo newFile = new FileInfo(path);
                    using (ExcelPackage package = new ExcelPackage(newFile))
                    {
                        new ExcelPackage(newFile);
                        ExcelWorkbook workBook = package.Workbook;
                        ExcelWorksheet ws = workBook.Worksheets[1];
                        if (ws.Dimension != null)
                        {
                            DataTable dt2 = new DataTable();
                            dt2.Columns.Add("EmployeeId", typeof(Int32));
                            dt2.Columns.Add("ActiveDate", typeof(string));
                            dt2.Columns.Add("targetamount", typeof(decimal));
                            dt2.Columns.Add("Range", typeof(string));

                            List<LogicTier.Models.Employee> employeeList = new EmployeeBL().getList(null, null, null, null, null, null, null, null);
                            List<LogicTier.Models.Products> productList = new ProductsBL().getList(null,null,null,null,null,null,false);

                            int cloNumber = ws.Dimension.End.Column;
                            for (int rowNumber = 4; rowNumber <= ws.Dimension.End.Row; rowNumber++)
                            {
                                // The employee id comes from a case-insensitive match of the
                                // column-1 cell against every employee code loaded above.
                                int? empid = employeeList.Where(s => ToString(ws.Cells[rowNumber, 1].Value).ToLower() == s.EmployeeCode.ToLower()).Select(s => s.EmployeeId).FirstOrDefault();
                                if (empid.HasValue)
                                {
                                    for (int cloRange = 3; cloRange <= cloNumber; cloRange++)
                                    {
                                        string range = ToString(ws.Cells[3, cloRange].Value);
                                        if (range.Length != 0)
                                        {
                                            // A header is kept only if some product Range matches
                                            // it ignoring case, and the product's own spelling is
                                            // stored. For example, a header "abc" stored against a
                                            // Range of "ABC" becomes "ABC". Unmatched header
                                            // columns are skipped.
                                            range = productList.Where(p => p.Range != null && p.Range.ToLower() == range.ToLower()).Select(p => p.Range).FirstOrDefault();
                                            if (range != null)
                                            {
                                                decimal targetamount = ToDec(ws.Cells[rowNumber, cloRange].Value);
                                                // ActiveDate is stored as the raw month text; unlike
                                                // incentivefiltering, no "-01" is appended here.
                                                dt2.Rows.Add(empid, month, targetamount, range);
                                            }
                                        }
                                    }
                                }
                            }

                            if (dt2.Rows.Count > 0)
                            {
                                // Columns are mapped by identical names, so the DataTable column
                                // names must match the destination table. FireTriggers makes
                                // insert triggers run, and BatchSize equal to the row count sends
                                // all rows in one batch.
                                using (SqlBulkCopy sbc = new SqlBulkCopy(ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString, SqlBulkCopyOptions.FireTriggers))
                                {
                                    sbc.DestinationTableName = "TargetForincentive";
                                    sbc.BatchSize = dt2.Rows.Count;
                                    foreach (DataColumn c in dt2.Columns)
                                    {
                                        sbc.ColumnMappings.Add(c.ColumnName, c.ColumnName);
                                    }
                                    sbc.WriteToServer(dt2);
                                    sbc.Close();
                                }
                                dt2.Dispose();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Defaults the target month to the current date so the incentive query and the import have
        /// a month unless the user clears it.
        /// </summary>
        protected void txtmonthtargetDate_Init(object sender, EventArgs e)
        {
            this.txtmonthtargetDate.Date = DateTime.Now;
        }

        #region pivotgrid
        /// <summary>
        /// Exports the pivot data as "incentive". Both spreadsheet choices go through
        /// ExportXlsxToResponse with WYSIWYG options. Csv and unknown formats write nothing.
        /// </summary>
        protected void ToolbarExport2_ItemClick(object source, ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {
                case DemoExportFormat.Pdf:
                   ASPxPivotGridExporter1.ExportPdfToResponse("incentive", false);
                    break;
                case DemoExportFormat.Xls:
                    XlsxExportOptionsEx expors = new XlsxExportOptionsEx()
                    {
                        ExportType = DevExpress.Export.ExportType.WYSIWYG
                    };
                   ASPxPivotGridExporter1.ExportXlsxToResponse("incentive", expors, false);
                    break;
                case DemoExportFormat.Xlsx:
                    XlsxExportOptionsEx xls = new XlsxExportOptionsEx()
                    {
                        ExportType = DevExpress.Export.ExportType.WYSIWYG
                    };
                    ASPxPivotGridExporter1.ExportXlsxToResponse("incentive", xls, false);
                    break;
                case DemoExportFormat.Rtf:
                    ASPxPivotGridExporter1.ExportRtfToResponse("incentive", false);
                    break;
                case DemoExportFormat.Csv:
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Re-runs the incentive query on load once a filter callback has set the Session flag,
        /// matching gvEmployee_Load.
        /// </summary>
        protected void gvincentive_Load(object sender, EventArgs e)
        {
            if (Session["needBind"] != null && (bool)Session["needBind"] == true)
            {
                incentivefiltering();
            }
        }
        #endregion pivotgrid
    }
}
