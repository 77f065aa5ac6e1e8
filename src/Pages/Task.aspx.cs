using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using OfficeOpenXml;
using System;
using System.IO;
using WebApplication.Code;

namespace WebApplication.Pages
{
    /// <summary>
    /// Lists the current account's tasks and imports survey tasks with their questions and answers
    /// from an .xlsx template.
    /// </summary>
    public class Task : Permission
    {
        protected ASPxCallbackPanel ASPxCallbackPanel3;
        protected ASPxGridView gvTasks;
        protected ASPxPopupControl pcQuestion;
        protected PopupControlContentControl PopupControlContentControl1;
        protected ASPxFormLayout ASPxFormLayout2;
        protected ASPxUploadControl upQuestion;
        protected ASPxButton btOKQ;
        protected ASPxButton btCancelQ;
        protected ASPxHiddenField hdfKey;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                bind();
                hdfKey.Set("region", "");
                hdfKey.Set("position", "");
            }
        }
        private void bind()
        {
            // Only tasks of the logged-in account are fetched. A null result binds an empty grid.
            var List = LogicTier.Controllers.TaskBL.getTask(null, null, userInfo.AccountId, null, null, null);
            if (List != null)
            {
                gvTasks.DataSource = List;
                gvTasks.DataBind();
            }
            else
            {
                gvTasks.DataSource = null;
                gvTasks.DataBind();
            }
        }
        protected void ASPxCallbackPanel3_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel3.JSProperties["cpAlert"] = "";
            string[] param = e.Parameter.Split(';');
            // "delete;id" removes a task and "filter" rebinds the grid. The two checks are
            // independent.
            if (param[0] == "delete")
            {
                if (LogicTier.Controllers.TaskBL.Delete(Convert.ToInt32(param[1])) > 0)
                {
                    ASPxCallbackPanel3.JSProperties["cpAlert"] = "Thành công";
                }
                else
                {
                    ASPxCallbackPanel3.JSProperties["cpAlert"] = "KHÔNG thành công";
                }
            }
            if (param[0] == "filter")
                bind();
        }

        protected void upQuestion_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            // Every imported answer gets the mark 1.
            var AnsMark = 1;
            e.CallbackData = "";
            if (e.UploadedFile.IsValid)
            {
                var uf = e.UploadedFile;
                // Only the extension is checked, case-insensitively, so "Report.XLSX" passes.
                if (Path.GetExtension(uf.FileName).Replace(".", string.Empty).ToLower() != "xlsx")
                {
                    e.CallbackData = "Định dạng file phải là .xlsx"; 
                    return;
                }
                string dirpath = Server.MapPath("~/Uploads/");
                #region remove all file in folder
                // The upload folder is emptied before each import. Files that cannot be deleted
                // are skipped silently.
                if (Directory.Exists(dirpath))
                {
                    string[] filePaths = Directory.GetFiles(dirpath);
                    foreach (string filePath in filePaths)
                    {
                        try
                        {
                            File.Delete(filePath);
                        }
                        catch
                        {

                        }
                    }
                }
                else
                {
                    Directory.CreateDirectory(dirpath);
                }
                #endregion

                //Save file
                var filenamepolicy = string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + uf.FileName;
                // The yyyyMMdd_HHmmss prefix keeps repeated uploads of the same file name from
                // colliding.
                uf.SaveAs(dirpath + filenamepolicy);

                using (var excelPkg = new ExcelPackage(new FileInfo(dirpath + filenamepolicy)))
                {
                    // get the first worksheet
                    ExcelWorksheet nSheet = excelPkg.Workbook.Worksheets[1];

                    // Header layout: C2 company, C3 task name, C4 from date, E4 to date, C5
                    // region, F5 position.
                    var CompanyName = nSheet.Cells["C2"].Value != null ? nSheet.Cells["C2"].Value.ToString() : string.Empty;
                    var TaskName = nSheet.Cells["C3"].Value != null ? nSheet.Cells["C3"].Value.ToString() : string.Empty;
                    var fromdate = nSheet.Cells["C4"].Value != null ? nSheet.Cells["C4"].Value.ToString() : string.Empty;
                    var todate = nSheet.Cells["E4"].Value != null ? nSheet.Cells["E4"].Value.ToString() : string.Empty;
                    var Region = nSheet.Cells["C5"].Value != null ? nSheet.Cells["C5"].Value.ToString() : string.Empty;
                    var Position = nSheet.Cells["F5"].Value != null ? nSheet.Cells["F5"].Value.ToString() : string.Empty;

                    // All header cells are required and both dates must parse. Otherwise the
                    // import returns before anything is created. An empty sheet also stops here.
                    if (string.IsNullOrEmpty(CompanyName) || string.IsNullOrEmpty(TaskName) || string.IsNullOrEmpty(fromdate) || string.IsNullOrEmpty(todate) || string.IsNullOrEmpty(Region) || string.IsNullOrEmpty(Position) || !DateTime.TryParse(fromdate, out _) || !DateTime.TryParse(todate, out _))
                    {
                        e.CallbackData = "Import KHÔNG thành công. Vui lòng xem lại hướng dẫn trên template";
                        return;
                    }
                    // Question rows start at row 12 and run to the last used row.
                    var End = nSheet.Dimension.End.Row;
                    int? TaskId = 0 , BankTaskId = 0 , BankIndex = 1 ;
                    for (int rowIterator = 12; rowIterator <= End; rowIterator++)
                    {
                        // Column B is the control style, C the required flag (an integer), D the
                        // question text, and E and F the first two answers, which are mandatory.
                        string FuntionStyle = nSheet.Cells[rowIterator, 2].Value != null ? nSheet.Cells[rowIterator, 2].Value.ToString() : string.Empty;
                        string Required = nSheet.Cells[rowIterator, 3].Value != null ? nSheet.Cells[rowIterator, 3].Value.ToString() : string.Empty;
                        string BankContent = nSheet.Cells[rowIterator, 4].Value != null ? nSheet.Cells[rowIterator, 4].Value.ToString() : string.Empty;
                        string Proposition1 = nSheet.Cells[rowIterator, 5].Value != null ? nSheet.Cells[rowIterator, 5].Value.ToString() : string.Empty;
                        string Proposition2 = nSheet.Cells[rowIterator, 6].Value != null ? nSheet.Cells[rowIterator, 6].Value.ToString() : string.Empty;
                        if (string.IsNullOrEmpty(FuntionStyle) || string.IsNullOrEmpty(Required) || string.IsNullOrEmpty(BankContent) || string.IsNullOrEmpty(Proposition1) || string.IsNullOrEmpty(Proposition2) || !int.TryParse(Required, out _))
                        {
                            e.CallbackData = "Import KHÔNG thành công [dòng "+ rowIterator +"]. Vui lòng xem lại hướng dẫn trên template";
                            // A bad row after row 12 deletes the task already created for this
                            // import. A bad row 12 returns before any task exists.
                            if (TaskId > 0) TaskBL.Delete(TaskId.Value);
                            return;
                        }
                        #region insert task
                        // The task is created once, from the first question row.
                        if (rowIterator == 12)
                        {
                            TaskInfo taskinfo = new TaskInfo(); 
                            // The comparison is case-insensitive. A matching name assigns the task
                            // to a fixed account instead of the current user.
                            if (CompanyName.ToLower() != "draviria") 
                            {
                                taskinfo.AccountId = userInfo.AccountId;
                                taskinfo.AccountName = userInfo.AccountName;
                            }
                            else
                            {
                                taskinfo.AccountId = 3;
                                taskinfo.AccountName = "Draviria";
                            }                                
                            taskinfo.Id = -1; //new task
                            taskinfo.Region = Region;
                            taskinfo.Position = Position;
                            taskinfo.Category = "ALL";
                            taskinfo.TaskName = TaskName;
                            taskinfo.TaskType = "survey";
                            taskinfo.FromDate = Convert.ToDateTime(fromdate);
                            taskinfo.ToDate = Convert.ToDateTime(todate);
                            taskinfo.Active = 1;
                            TaskId = new TaskBL().Save(taskinfo);
                        }
                        // If the task save returned no positive id, the rows are still validated
                        // but nothing is inserted, and the final message reports failure.
                        if (TaskId > 0)
                        {
                            TaskInfo bankinfo = new TaskInfo();
                            bankinfo.TaskId = TaskId;
                            bankinfo.BankContent = BankContent;
                            bankinfo.BankType = "TN";
                            // "1" maps to "cklist" and any other value to "ckbox".
                            bankinfo.ControllType = FuntionStyle == "1" ? "cklist" : "ckbox";
                            bankinfo.Required = Convert.ToInt32(Required);
                            // Questions are numbered from 1 in sheet order. The counter advances
                            // only after a successful save, so a failed save leaves no gap.
                            bankinfo.BankIndex = BankIndex;
                            BankTaskId = new TaskBL().SaveTaskBank(bankinfo);
                            if (BankTaskId > 0)
                            {
                                BankIndex = BankIndex + 1;
                                // Columns E to N hold up to ten answers. Empty cells are skipped,
                                // so G to N are optional.
                                for (int ansIterator = 5; ansIterator <= 14; ansIterator++)
                                {
                                    string AnsContent = nSheet.Cells[rowIterator, ansIterator].Value != null ? nSheet.Cells[rowIterator, ansIterator].Value.ToString() : string.Empty;
                                    if (!string.IsNullOrEmpty(AnsContent))
                                    {
                                        TaskBL.InsertTaskAnswer(new TaskInfo() { BankId = BankTaskId, AnsContent = AnsContent, AnsMark = AnsMark });
                                    }
                                }
                            }

                        }
                        #endregion
                    }
                    if (TaskId > 0)
                    {
                        e.CallbackData = "Import thành công!";
                    }
                    else
                    {
                        e.CallbackData = "Import KHÔNG thành công!";
                    }
                }
            }
        }
    }
}
