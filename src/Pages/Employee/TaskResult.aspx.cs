/*
 * Shows one survey's questions to the current employee, saves each answer as it is chosen and, on
 * finish, writes a report once every required answer is present. The survey id comes from the "Id"
 * query value and is also stored in Session["TaskId"]. The Tasks page later reads that value to
 * remove answers the employee left unfinished.
 */
using System;
using System.Data;
using System.Collections.Generic;
using DevExpress.Web;
using WebApplication.Code;
using WebApplication.Common;
using LogicTier.Controllers;
using LogicTier.Models;

namespace WebApplication.Pages.Employee
{

    public partial class TaskResult : Permission
    {
        /// <summary>
        /// The same 150-second value is set in both branches of load().
        /// </summary>
        public int timeInterval = 150;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                load();
            }
        }
        /// <summary>
        /// Xử lý kết quả khảo sát
        /// </summary>
        private void load()
        {
            var listtask = TaskBL.getByEmployee(userInfo.EmployeeId, Convert.ToInt32(Request.QueryString["Id"]));
            if (listtask != null && listtask.Count > 0)
            {
                // Recorded for the Tasks page, which checks and then clears it.
                Session["TaskId"] = Request.QueryString["Id"];
                rpTask.DataSource = listtask;
                rpTask.DataBind();
                Panel1.Visible = true;
                timeInterval = 150;
            }
            else
            {
                rpTask.DataSource = null;
                rpTask.DataBind();
                Panel1.Visible = false;
                timeInterval = 150;

                // With no survey, the panel is hidden and a message with a link back to the
                // support page is shown.
                ltrname.Text = "Hiện tại không có khảo sát nào.<a href='/Pages/Employee/Support.aspx'> Trở lại</a>";
            }
        }

        /// <summary>
        /// Fetches the stored answer content for one question bank entry and the current employee.
        /// </summary>
        public List<TaskInfo> getAnswer(int? bankId)
        {
            return TaskBL.getAnsContent(bankId, userInfo.EmployeeId);
        }

        protected void aspxCallback_Callback(object sender, CallbackEventArgsBase e)
        {
            aspxCallback.JSProperties["cpAlert"] = "";
            // The checks use Contains, so a parameter holding "updateAns" is handled here even if
            // it also holds "finish". The three ids to save are read from the ';'-separated parts
            // 1 to 3.
            if (e.Parameter.Contains("updateAns"))
            {
                var item = e.Parameter.Split('_');
                TaskBL.updateAns(Convert.ToInt32(e.Parameter.ToString().Split(';')[1]), Convert.ToInt32(e.Parameter.ToString().Split(';')[2]), Convert.ToInt32(e.Parameter.ToString().Split(';')[3]), userInfo.EmployeeId);
                // Rebinding after the save refreshes the repeater with the answer just stored.
                load();
            }
            else if (e.Parameter.Contains("finish"))
            {
                var count = TaskBL.CountAns(Convert.ToInt32(Request.QueryString["Id"]), userInfo.EmployeeId);
                // A survey with no counted questions, or a null count, gets the same "incomplete"
                // alert as one with unanswered items.
                if (count != null && count.Total > 0)
                {
                    if (count.TotalFinish < count.Total)
                    {
                        aspxCallback.JSProperties["cpAlert"] = "Bạn chưa nhập đầy đủ câu trả lời bắt buộc!";
                    }
                    else
                    {
                        //Goi ham luu DB
                        var resultReport = TaskBL.getAnsPC(Convert.ToInt32(Request.QueryString["Id"]), userInfo.EmployeeId);
                        if (resultReport != null && resultReport.Count > 0)
                        {
                            var table = createTable();
                            for (int i = 0; i < resultReport.Count; i++)
                            {
                                DataRow newRow = table.NewRow();

                                newRow["TaskId"] = resultReport[i].TaskId;
                                newRow["EmployeeId"] = userInfo.EmployeeId;
                                newRow["BankId"] = resultReport[i].BankId;
                                newRow["AnsId"] = resultReport[i].AnsId;
                                newRow["AnsMark"] = 1;
                                newRow["ResultTime"] = 1;
                                table.Rows.Add(newRow);
                            }
                            //kich thuoc table k khop nhau
                            //TaskId, EmployeeId, BankId, AnsId, AnsMark, AnsText, ResultTime
                            DataTable dt = table;
                            // Removing by index shifts the later columns. Removing index 1 drops
                            // EmployeeId, then index 3 drops AnsMark, then index 3 again drops
                            // AnsText, leaving TaskId, BankId, AnsId, ResultTime.
                            dt.Columns.RemoveAt(1);
                            dt.Columns.RemoveAt(3);
                            dt.Columns.RemoveAt(3);
                            TaskBL.InsertReport(dt);
                            // A cpAlert of "1" tells the client that the report was saved.
                            aspxCallback.JSProperties["cpAlert"] = "1";
                        }
                    }
                }
                else
                {
                    aspxCallback.JSProperties["cpAlert"] = "Bạn chưa nhập đầy đủ câu trả lời bắt buộc!";
                }
            }
        }

        /// <summary>
        /// The seven columns are TaskId (string), EmployeeId, BankId, AnsId, AnsMark (decimal),
        /// AnsText (string) and ResultTime. The finish handler fills them and then removes some by
        /// index.
        /// </summary>
        private DataTable createTable()
        {
            var table = new DataTable
            {
                Columns = {
                    { "TaskId", typeof (string) },
                    { "EmployeeId", typeof (int) },
                    { "BankId", typeof (int) },
                    { "AnsId", typeof (int) },
                    { "AnsMark", typeof (decimal) },
                    { "AnsText", typeof (string) },
                    { "ResultTime", typeof (int) }
                }
            };
            return table;

        }
    }
}
