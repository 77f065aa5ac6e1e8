/*
 * Renders a survey page with its own permission-based menu and saves the employee's answers.
 * Page_Load rebuilds the navigation menu from the user's position on every request. The
 * aspxCallback callback walks the rpTask repeater and checks required questions. It collects one
 * row per chosen answer into a DataTable from createTable. That table goes to TaskBL.Insert, and
 * then, with three columns removed, to TaskBL.InsertReport. Results and validation messages go
 * back through the callback's cpAlert property.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication.Pages.Employee
{
    public partial class TaskSurvey : WebApplication.Code.Permission
    {
        public int timeInterval = 300;
        protected void Page_Load(object sender, EventArgs e)
        {
            this.Page.Header.DataBind();
            // Page_Load also runs on postbacks. Without this Clear, each request would append
            // another copy of the menu.
            NavMenu.Items.Clear();
            BuildMenu(NavMenu);
            timeInterval = 300;
            this.hdfKey.Set("EmployeeId", 1);
            this.hdfKey.Set("TaskId", 1);
        }
        public List<TaskInfo> getAnswer(int? bankId)
        {
            return TaskBL.getAnsContent(bankId);
        }
        protected void aspxCallback_Callback(object sender, CallbackEventArgsBase e)
        {
            LogicTier.Models.Employee userInfo = (LogicTier.Models.Employee)Session["UserInfo"];
            this.aspxCallback.JSProperties["cpAlert"] = "";
            DataTable table = createTable();
            // A required question left unanswered returns at once with an alert. Nothing is saved,
            // even if earlier questions already produced rows.
            foreach (RepeaterItem item in rpTask.Items)
            {
                ASPxLabel lbTaskId = (ASPxLabel)item.FindControl("lbTaskId");
                ASPxLabel lblBankId = (ASPxLabel)item.FindControl("lblBankId");
                ASPxLabel lblType = (ASPxLabel)item.FindControl("lblType");
                ASPxLabel lblRequired = (ASPxLabel)item.FindControl("lblRequired");
                // The valid answers for the question's bank are fetched for each item. A selection
                // yields a row only if it matches one of them, and the match supplies AnsMark.
                List<TaskInfo> listAns = TaskBL.getAnsContent(Convert.ToInt32(lblBankId.Text));

                // lblType chooses which control to read: a radio list, a memo or a check-box list.
                // Any other type adds nothing.
                if (lblType.Text == "cklist")
                {
                    ASPxRadioButtonList radioAnswer = (ASPxRadioButtonList)item.FindControl("radioAnswer");
                    if (lblRequired.Text == "1" && radioAnswer.SelectedIndex <= -1)
                    {
                        this.aspxCallback.JSProperties["cpAlert"] = "Bạn chưa nhập đầy đủ câu trả lời bắt buộc!";
                        return;
                    }
                    // With nothing chosen on an optional question, Value is null and
                    // Convert.ToInt32 gives 0. No row is added unless some answer has AnsId 0.
                    var result = listAns.AsEnumerable().FirstOrDefault(w => w.AnsId == Convert.ToInt32(radioAnswer.Value));
                    if (result != null)
                    {
                        DataRow rSave = table.NewRow();
                        rSave["TaskId"] = Convert.ToInt32(lbTaskId.Text);
                        rSave["EmployeeId"] = userInfo.EmployeeId;
                        rSave["BankId"] = Convert.ToInt32(lblBankId.Text);
                        rSave["AnsId"] = result.AnsId;
                        rSave["AnsMark"] = result.AnsMark;
                        rSave["ResultTime"] = 1;
                        table.Rows.Add(rSave);
                    }
                }
                else if (lblType.Text == "txbox")
                {
                    ASPxMemo txtAnswer = (ASPxMemo)item.FindControl("txtAnswer");
                    if (lblRequired.Text == "1" && string.IsNullOrEmpty(txtAnswer.Text.Trim()))
                    {
                        this.aspxCallback.JSProperties["cpAlert"] = "Bạn chưa nhập đầy đủ câu trả lời bắt buộc!";
                        return;
                    }
                    else if (!String.IsNullOrEmpty(txtAnswer.Text.Trim()))
                    {
                        DataRow rSave = table.NewRow();
                        rSave["TaskId"] = Convert.ToInt32(lbTaskId.Text);
                        rSave["BankId"] = Convert.ToInt32(lblBankId.Text);
                        rSave["EmployeeId"] = userInfo.EmployeeId;
                        // Text answers take their AnsId from the memo's ToolTip and store the
                        // trimmed text with no AnsMark.
                        rSave["AnsId"] = Convert.ToInt32(txtAnswer.ToolTip);
                        rSave["AnsText"] = txtAnswer.Text.Trim();
                        rSave["ResultTime"] = 1;
                        table.Rows.Add(rSave);
                    }
                }
                else if (lblType.Text == "ckbox")
                {
                    ASPxCheckBoxList cboxAnser = (ASPxCheckBoxList)item.FindControl("cboxAnser");
                    int count = 0;
                    for (int i = 0; i < cboxAnser.Items.Count; i++)
                    {
                        // Adds one row per ticked box that matches a known answer. count records
                        // how many matched.
                        var result = listAns.AsEnumerable().FirstOrDefault(w => w.AnsId == Convert.ToInt32(cboxAnser.Items[i].Value) && cboxAnser.Items[i].Selected);
                        if (result != null)
                        {
                            DataRow rSave = table.NewRow();
                            rSave["TaskId"] = Convert.ToInt32(lbTaskId.Text);
                            rSave["EmployeeId"] = userInfo.EmployeeId;
                            rSave["BankId"] = Convert.ToInt32(lblBankId.Text);
                            rSave["AnsId"] = result.AnsId;
                            rSave["AnsMark"] = result.AnsMark;
                            rSave["ResultTime"] = 1;
                            table.Rows.Add(rSave);
                            count++;
                        }
                    }
                    // This check runs after the loop, so matching rows are already in the table,
                    // but returning here skips the insert.
                    if (lblRequired.Text == "1" && count == 0)
                    {
                        this.aspxCallback.JSProperties["cpAlert"] = "Bạn chưa nhập đầy đủ câu trả lời bắt buộc!";
                        return;
                    }
                }
            }
            if (table != null && table.Rows.Count > 0)
            {
                TaskBL.Insert(table);
                // The columns start as TaskId, EmployeeId, BankId, AnsId, AnsMark, AnsText,
                // ResultTime. Index 1 drops EmployeeId, index 3 then drops AnsMark, and index 3
                // again drops AnsText. That leaves TaskId, BankId, AnsId, ResultTime for the
                // report.
                table.Columns.RemoveAt(1);
                table.Columns.RemoveAt(3);
                table.Columns.RemoveAt(3);
                TaskBL.InsertReport(table);
                // The value "1" tells the client the save worked. If no rows were collected,
                // cpAlert stays empty and nothing is saved.
                this.aspxCallback.JSProperties["cpAlert"] = "1";
            }
        }
        /// <summary>
        /// The index-based RemoveAt calls in the callback depend on this column order.
        /// </summary>
        private DataTable createTable()
        {
            return new DataTable()
            {
                Columns = {
                    {"TaskId",typeof(string) },
                    {"EmployeeId",typeof(int) },
                    {"BankId",typeof(int) },
                    {"AnsId",typeof(int) },
                    {"AnsMark",typeof(decimal) },
                    { "AnsText",typeof(string) },
                    { "ResultTime",typeof(int) }
                }
            };
        }
        protected void BuildMenu(ASPxMenu menu)
        {
            LogicTier.Models.Employee userInfo = (LogicTier.Models.Employee)Session["UserInfo"];
            MenuBL bzMenu = new MenuBL();
            List<LogicTier.Models.Menu> _per = bzMenu.getPermission(userInfo.Position);
            if (_per != null && _per.Count > 0)
            {
                var map = new Dictionary<string, DevExpress.Web.MenuItem>();
                for (var i = 0; i < _per.Count; i++)
                {
                    DevExpress.Web.MenuItem child = CreateMenuItem(_per[i]);
                    string Node = _per[i].MenuId.ToString();
                    string Parent = _per[i].ParentId.ToString();

                    // A parent is found only if its row came earlier in the list. A row whose
                    // parent comes later, or is missing, is still added to the map but is shown
                    // nowhere.
                    if (map.ContainsKey(Parent))
                    {
                        map[Parent].Items.Add(child);
                    }
                    else if (Parent == "")
                    {
                        menu.Items.Add(child);
                    }
                    // Dictionary.Add throws on a repeated MenuId.
                    map.Add(Node, child);
                }
            }
        }
        private DevExpress.Web.MenuItem CreateMenuItem(LogicTier.Models.Menu row)
        {
            DevExpress.Web.MenuItem node = new DevExpress.Web.MenuItem();
            node.Text = row.MenuName;
            node.NavigateUrl = row.Url;
            return node;
        }
        protected void btLogOut_Click(object sender, EventArgs e)
        {
            // The session is cleared before the redirect, so the login page starts without user
            // info.
            Session.Abandon();
            Response.Redirect("~/Pages/Account/Login.aspx");
        }
    }
}
