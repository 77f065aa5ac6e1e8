/*
 * Lets a user filter working-plan edits by date range, leader, employee and confirmation status,
 * then confirm or delete rows in a DevExpress grid and export it. A "filter" callback on the panel
 * sets a Session flag and pushes the filter values into odsEditWP's select parameters. While that
 * flag is set, the grid's Load handler repeats the filtering on later requests. Confirm buttons
 * send their row's visible index back through the same panel callback, which builds a WorkingPlan
 * from the row key. Errors reach the browser through the cpAlert client property.
 */
using ExportToolbar;
using LogicTier;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.XtraPrinting;
using WebApplication.Code;
using DevExpress.Web;
using DevExpress.Web.Data;
using DevExpress.Export;

namespace WebApplication.Pages
{
    public class EditWorkPlanControl : Permission
    {
        protected ASPxFormLayout AddCommentFormLayout;
        protected ASPxDateEdit fFromDate;
        protected ASPxDateEdit fToDate;
        protected ASPxComboBox cbLearder;
        protected ObjectDataSource odsLeader;
        protected ASPxComboBox cbEmployee;
        protected ObjectDataSource odsEmployee;
        protected ASPxComboBox cpConfirmStatus;
        protected ASPxRadioButtonList OptionRadioButtonList;
        protected ASPxButton FilterButton;
        protected ASPxCallbackPanel ASPxCallbackPanel1;
        protected ToolbarExport ToolbarExport1;
        protected ASPxGridViewExporter ASPxGridViewExporter1;
        protected ASPxGridView gvEditWPlan;
        protected ObjectDataSource odsEditWP;

        /// <summary>
        /// Each read of this property runs a new EmployeeBL query for the current user name. So
        /// every BindUser call, including one per exported ConfirmBy cell, queries again.
        /// </summary>
        public List<LogicTier.Models.Employee> lstEmp
        {
            get { return new EmployeeBL().getListAdmin(null, null, null, null, userInfo.UserName, null); }
        }

        #region Binding and Referencing

        /// <summary>
        /// Turns an employee id into that employee's name from lstEmp. A null argument or an id
        /// with no match gives null. A non-numeric argument makes Convert.ToInt32 throw inside the
        /// lookup.
        /// </summary>
        protected string BindUser(object arg)
        {
            if (arg == null)
            {
                return null;
            }
            return lstEmp.Where(s => s.EmployeeId == Convert.ToInt32(arg)).FirstOrDefault()?.EmployeeName;
        }

        /// <summary>
        /// Only a value whose text is "1" reads as Confirm. Any other non-null value, such as 0 or
        /// 2, reads as Unconfirm.
        /// </summary>
        protected string BindStatus(object arg)
        {
            if (arg == null)
            {
                return null;
            }
            if (arg.ToString() != "1")
                return "Unconfirm";
            else
                return "Confirm";
        }

        #endregion

        #region Control methods

        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults are set only on the first GET so that postbacks and callbacks keep what the
            // user entered.
            if (!IsPostBack)
            {
                Permission();
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
                cbEmployee.DataBind();

                // cpAlert is cleared to an empty string so the client sees no leftover message on
                // first render.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                gvEditWPlan.JSProperties["cpAlert"] = "";

                DateTime now = System.DateTime.Now;
                DateTime firstDayOfMonth = new DateTime(now.Year, now.Month, 1);

                // From is yesterday, which falls in the previous month when today is the 1st. To
                // is the last day of the current month: the first of next month minus one day, so
                // day 30 in a 30-day month.
                fFromDate.Text = now.AddDays(-1).ToString(m_Dateformat);
                fToDate.Text = firstDayOfMonth.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            }
        }

        protected void Permission()
        {
            // The position is lower-cased first, so "Admin" and "PM" also match. Only admin and pm
            // users may choose a leader; everyone else gets the combo disabled.
            switch (userInfo.Position.ToLower())
            {
                case "admin":
                case "pm":
                    cbLearder.Enabled = true;
                    break;
                default:
                    cbLearder.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Reads every filter control into odsEditWP's select parameters and rebinds. An empty
        /// control leaves its parameter null. The user name is always passed.
        /// </summary>
        private void filtering()
        {
            string from = null;
            string to = null;
            string parentId = null;
            string empId = null;
            string confirm = null;

            DateTime tempdate = DateTime.MinValue;

            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                from = fFromDate.Text;
                // TryParse uses the server's current culture. On failure an alert is set and the
                // method returns before any parameter is changed, so the grid keeps its previous
                // filter.
                if (!DateTime.TryParse(from, out tempdate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                to = fToDate.Text;
                if (!DateTime.TryParse(to, out tempdate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            // A status is sent only when an item is selected; index -1 means no status filter.
            if (cpConfirmStatus.SelectedIndex > -1)
            {
                confirm = cpConfirmStatus.Value.ToString();
            }
            if (cbLearder.Value != null)
            {
                parentId = cbLearder.Value.ToString();
            }
            if (cbEmployee.Value != null)
            {
                empId = cbEmployee.Value.ToString();
            }

            odsEditWP.SelectParameters["from"].DefaultValue = from;
            odsEditWP.SelectParameters["to"].DefaultValue = to;
            odsEditWP.SelectParameters["parentId"].DefaultValue = parentId;
            odsEditWP.SelectParameters["empId"].DefaultValue = empId;
            odsEditWP.SelectParameters["username"].DefaultValue = userInfo.UserName;
            odsEditWP.SelectParameters["confirm"].DefaultValue = confirm;
            odsEditWP.DataBind();
        }
        #region Grid and Button events

        protected void gvEditWPlan_Load(object sender, EventArgs e)
        {
            gvEditWPlan.JSProperties["cpAlert"] = "";
            // The flag is set only by the panel's "filter" callback. Until then this handler does
            // not run filtering, so the data source keeps the parameter values it was declared
            // with.
            if (Session["needBind"] != null && ((bool)Session["needBind"]) == true)
            {
                filtering();
            }
        }

        protected void ToolbarExport1_ItemClick(object source, ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {
                case DemoExportFormat.Pdf:
                    // Every format uses the same name pattern: "EditTimeSheet_", a space, then the
                    // current millisecond, for example "EditTimeSheet_ 347".
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "EditTimeSheet_", System.DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.DataBind();
                    this.ASPxGridViewExporter1.WritePdfToResponse();
                    // The grid is taken out of the page's controls once the exporter has written
                    // the file to the response.
                    this.Controls.Remove(gvEditWPlan);
                    break;
                case DemoExportFormat.Xls:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "EditTimeSheet_", System.DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.DataBind();
                    // Xls, Xlsx and Csv are exported in WYSIWYG mode. Pdf and Rtf use the
                    // exporter's default options.
                    this.ASPxGridViewExporter1.WriteXlsToResponse(new XlsExportOptionsEx
                    {
                        ExportType = ExportType.WYSIWYG
                    });
                    this.Controls.Remove(gvEditWPlan);
                    break;
                case DemoExportFormat.Xlsx:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "EditTimeSheet_", System.DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.DataBind();
                    this.ASPxGridViewExporter1.WriteXlsxToResponse(new XlsxExportOptionsEx
                    {
                        ExportType = ExportType.WYSIWYG
                    });
                    this.Controls.Remove(gvEditWPlan);
                    break;
                case DemoExportFormat.Rtf:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "EditTimeSheet_", System.DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.DataBind();
                    this.ASPxGridViewExporter1.WriteRtfToResponse();
                    this.Controls.Remove(gvEditWPlan);
                    break;
                case DemoExportFormat.Csv:
                    this.ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "EditTimeSheet_", System.DateTime.Now.Millisecond);
                    this.ASPxGridViewExporter1.DataBind();
                    this.ASPxGridViewExporter1.WriteCsvToResponse(new CsvExportOptionsEx
                    {
                        ExportType = ExportType.WYSIWYG
                    });
                    this.Controls.Remove(gvEditWPlan);
                    break;
                default:
                    break;
            }
        }
        #region Grid events

        protected void gvEditWPlan_RowDeleting(object sender, ASPxDataDeletingEventArgs e)
        {
            ASPxGridView gridView = (ASPxGridView)sender;
            try
            {
                string id = null;
                string date = null;

                // The grid key must hold two values: the id and a date. The date is reformatted to
                // m_Dateformat before EditWorkPlanBL.Delete is called. Fewer key values make
                // keys[1] throw, which the catch turns into an alert.
                var keys = e.Keys;
                if (keys == null)
                {
                    e.Cancel = true;
                }
                else
                {
                    object o = keys[0];
                    object o2 = keys[1];
                    if (o != null && o2 != null)
                    {
                        id = o.ToString();
                        date = o2.ToString();
                        new EditWorkPlanBL().Delete(Convert.ToInt32(id), Convert.ToDateTime(date).ToString(m_Dateformat));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exception text is shown through the grid's cpAlert rather than rethrown, so the
                // callback still returns.
                gridView.JSProperties["cpAlert"] = ex.Message;
            }
            finally
            {
                // The event is cancelled on every path, so the grid never runs a data-source
                // delete of its own. The row is removed only by EditWorkPlanBL.Delete above, and
                // CancelEdit leaves edit mode.
                e.Cancel = true;
                gridView.CancelEdit();
            }
        }
        #endregion
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                // The literal "filter" starts a new search: it arms the Session flag used by
                // gvEditWPlan_Load and returns to the first page. Any other non-null parameter is
                // a visible row index sent by a confirm button.
                if (e.Parameter == "filter")
                {
                    Session["needBind"] = true;
                    filtering();
                    gvEditWPlan.PageIndex = 0;
                }
                else if (e.Parameter != null)
                {
                    object obj = gvEditWPlan.GetRowValues(Convert.ToInt32(e.Parameter), new string[] { gvEditWPlan.KeyFieldName });
                    if (obj == null)
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Can't get information to Confirm data!";
                        return;
                    }
                    // The key field value must split into exactly three parts: employee id,
                    // working date and shift type. For example "5|<date>|N" gives EmployeeId 5,
                    // the parsed date and ShiftType "N".
                    string[] keys = obj.ToString().Split('|');
                    if (keys != null && keys.Length == 3)
                    {
                        // shiftId stays 0 when no shift of that type exists for the account or the
                        // one found has a non-positive Id.
                        int? shiftId = 0;
                        TimeShiftInfo objTS = new TimeShiftBL().getByType(keys[2], userInfo.AccountId);
                        if (objTS != null)
                        {
                            if (objTS.Id > 0)
                            {
                                shiftId = objTS.Id;
                            }
                        }
                        WorkingPlan wp = new WorkingPlan
                        {
                            EmployeeId = Convert.ToInt32(keys[0]),
                            WorkingDate = Convert.ToDateTime(keys[1]),
                            ShiftType = keys[2],
                            ShiftId = shiftId,
                            confirmBy = userInfo.EmployeeId
                        };
                        if (wp != null)
                        {
                            // After saving, both the data source and the grid are rebound so the
                            // row shows its new state within the same callback.
                            new WorkingPlanBL().EditTimeSheet(wp);
                            odsEditWP.DataBind();
                            this.gvEditWPlan.DataBind();
                        }
                        else
                        {
                            ASPxCallbackPanel1.JSProperties["cpAlert"] = "Can't get information to Confirm data!";
                            return;
                        }
                    }
                    else
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Can't get information to Confirm data!";
                    }
                }
            }
            catch (Exception ex)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        /// <summary>
        /// The parameter carries the chosen leader's id. The literal text "null" means no leader
        /// and becomes a null parentId. A null parameter leaves the list untouched.
        /// </summary>
        protected void cbEmployee_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string parentId = null;
                if (e.Parameter != "null")
                    parentId = e.Parameter;
                // Only employees with position "PC" in the user's account, and under the given
                // leader when one is set, are listed.
                odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["parentId"].DefaultValue = parentId;
                odsEmployee.DataBind();
                cbEmployee.DataBind();
            }
        }

        /// <summary>
        /// The leader list is limited to "Sup" positions in the current account for the current
        /// user. It is set at Init, so the values are in place before the combo binds.
        /// </summary>
        protected void cbLearder_Init(object sender, EventArgs e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsLeader.DataBind();
        }

        protected void btConfirm_Load(object sender, EventArgs e)
        {
            ASPxButton btn = sender as ASPxButton;
            GridViewDataItemTemplateContainer container = btn.NamingContainer as GridViewDataItemTemplateContainer;
            // Each row's button gets a client name and click handler built from the row's visible
            // index. The doubled braces in the format string come out as literal JavaScript
            // braces.
            btn.ClientInstanceName = string.Format("btConfirm_{0}", container.VisibleIndex);
            // After the browser confirm dialog, the row index goes to the client object cp through
            // PerformCallback. ASPxCallbackPanel1_Callback reads it as the row to confirm.
            btn.ClientSideEvents.Click = string.Format("function (s, e) {{if(confirm('Do you want to Confirm data?'))cp.PerformCallback({0}); }}", container.VisibleIndex);
        }
        #endregion
        #endregion

        protected void ASPxGridViewExporter1_RenderBrick(object sender, ASPxGridViewExportRenderingEventArgs e)
        {
            GridViewDataColumn dc = e.Column as GridViewDataColumn;
            // The exported file shows readable text where the grid stores codes: ConfirmBy ids
            // become employee names through BindUser, and BlockStatus becomes Confirm or Unconfirm
            // through BindStatus. Header and other row types are left as they are.
            if (e.RowType == GridViewRowType.Data && dc != null && dc.FieldName == "ConfirmBy")
            {
                e.TextValue = BindUser(e.GetValue("ConfirmBy"));
            }
            if (e.RowType == GridViewRowType.Data && dc != null && dc.FieldName == "BlockStatus")
            {
                e.TextValue = BindStatus(e.GetValue("BlockStatus"));
            }
        }
    }
}
