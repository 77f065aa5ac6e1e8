/*
 * Lists the current employee's surveys on the first request. When Session["TaskId"], left by the
 * survey page, names a survey with unanswered items, it deletes that survey's partial answers and
 * then clears the session value, so the check runs once.
 */
using System;
using System.Web.UI;
using LogicTier.Controllers;
using LogicTier.Models;
using WebApplication.Code;

namespace WebApplication.Pages.Employee
{

    public partial class Tasks : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                load();
               
            }
        }

        private void load()
        {
            // Every filter except the employee is null.
            var listtask = TaskBL.getTask(null, userInfo.EmployeeId, null, null, null, null);
            if (listtask != null && listtask.Count > 0)
            {
                rpTask.DataSource = listtask;
                rpTask.DataBind();
                // This check runs only when the employee has at least one survey; otherwise
                // Session["TaskId"] stays in place.
                if (Session["TaskId"] != null)
                {
                    var count = TaskBL.CountAns( Convert.ToInt32(Session["TaskId"]), userInfo.EmployeeId);
                    if (count != null && count.Total > 0)
                    {
                        if (count.TotalFinish < count.Total)
                        {
                            // Partial answers are deleted only when fewer items are finished than
                            // the total, e.g. 3 of 5.
                            TaskBL.DeleteNoFish(Convert.ToInt32(Session["TaskId"]), userInfo.EmployeeId);
                        }
                    }
                    Session.Remove("TaskId");
                }
               
            }
            else
            {
                rpTask.DataSource = null;
                rpTask.DataBind();
                // With no survey, the repeater is cleared and a message links back to the support
                // page.
                ltrname.Text = "Hiện tại không có khảo sát nào.<a href='/Pages/Employee/Support.aspx'> Trở lại</a>";
            }
        }
    }
}
