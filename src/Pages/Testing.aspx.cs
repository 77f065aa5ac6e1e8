/*
 * Lists lessons of course type Manner for the current account and handles edit, new, save and
 * delete through one callback panel that takes 'verb;id' parameters. edit and new fill a literal
 * with a Save link whose client call sends 'save;id' back to the same panel, with -1 for a new
 * lesson. save and delete act only on a new lesson or on one found for the current account. The
 * other panel's callback just rebinds the grid.
 */
using System;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;

namespace WebApplication.Pages
{
    public partial class Testing : WebApplication.Code.Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                bind();
            }
        }

        private void bind()
        {
            var list = new LessonsBL().getDynamic(accountid: userInfo.AccountId, coursetype: "Manner");
            if (list != null)
            {
                gvLessions.DataSource = list;
                gvLessions.DataBind();
            }
            else
            {
                gvLessions.DataSource = null;
                gvLessions.DataBind();

            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";

            // Only parameters with exactly two parts are handled, e.g. 'edit;12'; anything else
            // only clears the alert.
            string[] tmp = e.Parameter.Split(';');
            if (tmp.Length == 2)
            {
                if (tmp[0] == "edit")
                {
                    var tp = new LessonsBL().getDynamic(id: Convert.ToInt32(tmp[1]), accountid: userInfo.AccountId);
                    if (tp != null && tp.Count > 0)
                    {

                        txtnameedit.Text = tp[0].CourseName;
                    }
                    // The Save link carries the lesson id, so the next callback saves under the
                    // same id and hides the popup.
                    ltrbSave.Text = "<a onclick=\"javascript: cp.PerformCallback('save;" + tmp[1] + "');pcImport.Hide();\"  title='' class='btn btn-danger'>Save</a> ";
                }
                else if (tmp[0] == "new")
                {
                    ltrbSave.Text = "<a onclick=\"javascript: cp.PerformCallback('save;-1');pcImport.Hide();\"  title='' class='btn btn-danger'>Save</a> ";
                }
                else if (tmp[0] == "save")
                {
                    int? accountId = null;

                    string nameedit = null;
                    string accountName = null;

                    // An empty name stops the save with an alert before any store call.
                    if (string.IsNullOrEmpty(txtnameedit.Text))
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Nhập tên bài học";
                        return;
                    }
                    nameedit = txtnameedit.Text;
                    accountId = userInfo.AccountId;
                    accountName = userInfo.AccountName;
                    var item = new LogicTier.Models.Lessons
                    {
                        Id = Convert.ToInt32(tmp[1]),
                        CourseType = "Manner",
                        AccountId = accountId,
                        AccountName = accountName,
                        CourseName = nameedit
                    };
                    if (item != null)
                    {
                        // Id -1 skips the ownership lookup; otherwise the lesson must be found for
                        // this account, and Save runs only after that check passes; the grid
                        // rebinds only on success.
                        if ((item.Id == -1 || new LessonsBL().getDynamic(id: item.Id, accountid: userInfo.AccountId).Count > 0) && new LessonsBL().Save(item))
                        {
                            bind();
                            ASPxCallbackPanel1.JSProperties["cpAlert"] = "Thành công";
                        }
                        else { ASPxCallbackPanel1.JSProperties["cpAlert"] = "KHÔNG thành công"; }
                    }

                }
                else if (tmp[0] == "delete")
                {

                    // delete runs only when the lesson is found for the current account; otherwise
                    // count is 0 and the failure alert is set.
                    int? count = new LessonsBL().getDynamic(id: Convert.ToInt32(tmp[1]), accountid: userInfo.AccountId).Count > 0 ? new LessonsBL().delete(Id: Convert.ToInt32(tmp[1])) : 0;
                    if (count > 0)
                    {

                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Thành công";
                    }
                    else { ASPxCallbackPanel1.JSProperties["cpAlert"] = "KHÔNG thành công"; }
                }
            }
        }

        /// <summary>
        /// Rebinds the grid whatever the callback parameter is.
        /// </summary>
        protected void ASPxCallbackPanel3_Callback(object sender, CallbackEventArgsBase e)
        {
            bind();
        }
    }
}
