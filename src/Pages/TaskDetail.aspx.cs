/*
 * Shows the question bank of the task named by the "id" query string and edits one question and
 * its answers in a popup through callbacks. load fetches the banks, binds gvTaskBank and shows the
 * first bank's TaskName or a not-found message. cpedit_Callback reads "command_id": "editTask"
 * fills the question text, control type, required flag, image preview and answer grid from TaskBL,
 * and renders a Save link that carries the id. "save" stores any uploaded image under
 * UploadFiles/Tasks/{id}, checks the question text, gathers the non-empty answers into a table
 * built by CreateTable, and saves the answers and then the question.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public class TaskDetail : Permission
    {
        protected ASPxCallbackPanel ASPxCallbackPanel1;
        protected Label lbname;
        protected ASPxFormLayout formLayout;
        protected ASPxGridView gvTaskBank;
        protected ASPxPopupControl pcEdit;
        protected PopupControlContentControl PopupControlContentControl2;
        protected ASPxCallbackPanel ASPxCallbackPanel2;
        protected ASPxFormLayout ASPxFormLayout2;
        protected ASPxBinaryImage ImageControl;
        protected ASPxButtonEdit txtname;
        protected ASPxRadioButtonList rdck;
        protected ASPxRadioButtonList rdforce;
        protected ASPxGridView gvTaskAnswer;
        protected Literal ltrbSave;
        protected ASPxButton ASPxButton2;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Loading only on the first request keeps the grid and label from being rebound on
                // every postback.
                load();
            }
        }
        private void load()
        {
            // A missing "id" gives a null string, which Convert.ToInt32 turns into 0.
            var banks = LogicTier.Controllers.TaskBL.getTaskBanks(Convert.ToInt32(Request.QueryString["id"]));
            if (banks != null && banks.Count > 0)
            {
                lbname.Text = banks[0].TaskName;
                gvTaskBank.DataSource = banks;
                gvTaskBank.DataBind();
            }
            else
            {
                lbname.Text = "Không tìm thấy dữ liệu"; 
                gvTaskBank.DataSource = null;
                gvTaskBank.DataBind();                
            }
        }
        protected void cpedit_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel2.JSProperties["cpAlert"] = "";
            // The parameter uses '_' as separator, such as "editTask_7" or "save_7", and param[1]
            // is read as the question id.
            string[] param = e.Parameter.Split('_');
            if (param[0] == "editTask")
            {
                ltrbSave.Text = "<a onclick=\"javascript: cpedit.PerformCallback('save_"+ param[1] +"');\"  title='' class='btn btn-danger'>Save</a> ";
                // The first answer row also carries the question's own fields (content, control
                // type, required flag, image path), and the whole list feeds the answer grid.
                var answers = LogicTier.Controllers.TaskBL.getTaskAnswers(Convert.ToInt32(param[1]));
                if (answers != null)
                {
                    txtname.Text = answers[0].BankContent;
                    // Only the first radio item whose value matches is selected, and the loop
                    // stops there; items selected earlier are not cleared.
                    for (int i = 0; i < rdck.Items.Count; i++)
                    {
                        if (Convert.ToString(rdck.Items[i].Value) == answers[0].ControllType)
                        {
                            rdck.Items[i].Selected = true;
                            break;
                        }
                    }                    
                    for (int i = 0; i < rdforce.Items.Count; i++)
                    {
                        if (Convert.ToInt32(rdforce.Items[i].Value) == answers[0].Required)
                        {
                            rdforce.Items[i].Selected = true;
                            break;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(answers[0].BankPath))
                    {
                        // BankPath is site-relative, such as "/UploadFiles/Tasks/7/a.png", and is
                        // appended to the application root's physical path so the file can be read
                        // into the image preview.
                        byte[] bytes = File.ReadAllBytes(Server.MapPath("~") + answers[0].BankPath);
                        ImageControl.Value = bytes;
                    }

                    gvTaskAnswer.DataSource = answers;
                    gvTaskAnswer.DataBind();
                }
            }
            if (param[0] == "save")
            {
                // Path stays "" when the image control holds no bytes, becomes null when it holds
                // bytes but no uploaded file name, and otherwise becomes the stored file's
                // relative path.
                string Path = "";
                #region Image
                if (ImageControl.ContentBytes != null)
                {
                    // Each question gets its own folder named after its id, created on first use.
                    string dirpath = System.IO.Path.Combine(MapPath("~/UploadFiles/Tasks/"), Convert.ToInt32(param[1]).ToString());
                    if (!Directory.Exists(dirpath))
                    {
                        Directory.CreateDirectory(dirpath);
                    }
                    if (!string.IsNullOrWhiteSpace(ImageControl.GetUploadedFileName()))
                    {
                        var filename = renamefile(ImageControl.GetUploadedFileName());
                        Code.Utils.WriteImage(ImageControl.ContentBytes, dirpath, filename);
                        // For question 7 this gives "/UploadFiles/Tasks/7/" followed by the
                        // renamed file name, matching the folder written just above.
                        Path = string.Format("/UploadFiles/Tasks/{0}/{1}", Convert.ToInt32(param[1]), filename);
                    }
                    else
                    {
                        Path = null;
                    }
                }
                #endregion
                // Empty question text stops the save with a message in cpAlert; this check runs
                // after the image step.
                if (string.IsNullOrEmpty(txtname.Text))
                {
                    ASPxCallbackPanel2.JSProperties["cpAlert"] = "Nhập nội dung câu hỏi";
                    return;
                }

                TaskInfo bank = new TaskInfo()
                {
                    Id = Convert.ToInt32(param[1]),
                    BankContent = txtname.Value.ToString(),

                    ControllType = rdck.SelectedItem.Value.ToString(),
                    Required = Convert.ToInt32(rdforce.SelectedItem.Value),

                    BankPath = Path
                };

                var dt = CreateTable();

                if (gvTaskAnswer.VisibleRowCount > 0)
                {
                    for (int i = 0; i < gvTaskAnswer.VisibleRowCount; i++)
                    {
                        // Each visible row holds a template with the hidden field "hdfID", which
                        // holds the answer id, and the editor "txans", which holds the answer
                        // text, both inside the "Content" column.
                        string Id = ((HiddenField)gvTaskAnswer.FindRowCellTemplateControl(i, gvTaskAnswer.Columns["Content"] as GridViewDataColumn, "hdfID")).Value;
                        string Content = ((ASPxButtonEdit)gvTaskAnswer.FindRowCellTemplateControl(i, gvTaskAnswer.Columns["Content"] as GridViewDataColumn, "txans")).Text;
                        // Rows with empty text are skipped; every kept row gets AnsMark 1 and the
                        // current question's id as BankId.
                        if (!String.IsNullOrEmpty(Content.ToString()))
                        {
                            DataRow row = dt.NewRow();
                            row["Id"] = Convert.ToInt32(Id);
                            row["BankId"]= Convert.ToInt32(param[1]);
                            row["AnsContent"] = Content.ToString();
                            row["AnsMark"] = 1;
                            dt.Rows.Add(row);
                        }
                    }
                }


                // Answers are saved first if any rows were collected, then the question; either
                // step sets cpAlert to the success message, and neither step's result is read.
                if ((dt != null && dt.Rows.Count > 0) || (bank != null))
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        TaskBL.SaveTaskAnswer(dt);
                        ASPxCallbackPanel2.JSProperties["cpAlert"] = "Thành công";
                    }
                    if (bank != null)
                    {
                        new TaskBL().SaveTaskBank(bank);
                        ASPxCallbackPanel2.JSProperties["cpAlert"] = "Thành công";
                    }
                }

            }
        }
        /// <summary>
        /// Creates an empty table with the five columns the save step fills; AnsPath is declared
        /// but no row sets it, so it stays DBNull.
        /// </summary>
        private DataTable CreateTable()
        {
            DataTable dtResult = new DataTable
            {
                Columns = { { "Id", typeof(int) },
                            { "BankId", typeof(int) },
                            { "AnsContent", typeof(string) },
                            { "AnsMark", typeof(int) },
                            {"AnsPath" ,typeof(string) }
                }
            };
            return dtResult;
        }
    }
}
