using DevExpress.Utils;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using OfficeOpenXml;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;
using Newtonsoft.Json;

namespace WebApplication.Pages
{
    public partial class TestingDetail : Permission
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
            // A missing id converts to 0, not null, so the lookup runs with 0; a non-numeric id
            // throws.
            int? id = Convert.ToInt32(Request.QueryString["id"]);
            var lst = new TrainingQuestionBL().getAdmin(null, id);
            if (lst != null && lst.Count > 0)
            {
                lbname.Text = lst[0].CourseName;
                gvQuestion.DataSource = lst;
                gvQuestion.DataBind();
            }
            else
            {
                lbname.Text = "Không tìm thấy dữ liệu";
                gvQuestion.DataSource = null;
                gvQuestion.DataBind();
            }
        }
        protected void upQuestion_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            e.CallbackData = "";
            if (e.UploadedFile.IsValid)
            {
                UploadedFile file = e.UploadedFile;
                var thisExtension = Path.GetExtension(file.FileName).Replace(".", string.Empty).ToLower();
                if (thisExtension != "xlsx")
                {
                    e.CallbackData = "Định dạng file phải là .xlsx";
                    return;
                }
                string path = Server.MapPath("~/Uploads/");
                // Every earlier file in the shared Uploads folder is removed before saving, so the
                // folder only ever holds recent uploads.
                if (Directory.Exists(path))
                {
                    string[] files = Directory.GetFiles(path);
                    foreach (string f in files)
                    {
                        // A file that cannot be deleted, for instance one still open, is skipped
                        // so the upload still goes ahead.
                        try
                        {
                            File.Delete(f);
                        }
                        catch
                        {

                        }
                    }
                }
                else
                {
                    Directory.CreateDirectory(path);
                }

                // The 15-character timestamp is joined straight onto the original name with no
                // separator.
                string fileName = string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + Path.GetFileName(file.FileName);
                file.SaveAs(path + fileName);
                using (ExcelPackage package = new ExcelPackage(new FileInfo(path + fileName)))
                {
                    var ws = package.Workbook.Worksheets[1];
                    var dt = CreateTable();
                    // An empty worksheet has no Dimension, so this line throws instead of
                    // importing zero rows.
                    int rowCount = ws.Dimension.End.Row;
                    for (int row = 5; row <= rowCount; row++)
                    {
                        string quesPart = ws.Cells[row, 2].Value != null ? ws.Cells[row, 2].Value.ToString() : string.Empty;
                        string ansA = ws.Cells[row, 4].Value != null ? ws.Cells[row, 4].Value.ToString() : string.Empty;
                        string ansB = ws.Cells[row, 5].Value != null ? ws.Cells[row, 5].Value.ToString() : string.Empty;
                        string ansC = ws.Cells[row, 6].Value != null ? ws.Cells[row, 6].Value.ToString() : string.Empty;
                        string ansD = ws.Cells[row, 7].Value != null ? ws.Cells[row, 7].Value.ToString() : string.Empty;
                        string ansE = ws.Cells[row, 8].Value != null ? ws.Cells[row, 8].Value.ToString() : string.Empty;
                        string ansF = ws.Cells[row, 9].Value != null ? ws.Cells[row, 9].Value.ToString() : string.Empty;
                        string correct = ws.Cells[row, 3].Value != null ? ws.Cells[row, 3].Value.ToString() : string.Empty;
                        // A row needs a question, answers A and B, and a correct answer. Missing
                        // answers C to F are stored as empty strings, not NULL.
                        if (!string.IsNullOrEmpty(quesPart) && !string.IsNullOrEmpty(ansA) && !string.IsNullOrEmpty(ansB) && !string.IsNullOrEmpty(correct))
                        {
                            var dr = dt.NewRow();
                            dr["QuestionId"] = 0;
                            dr["CourseId"] = Convert.ToInt32(Request.QueryString["id"]);
                            dr["QuestionName"] = quesPart;
                            // Every imported question is a single-choice "radio" question;
                            // QuestionId 0 is left for the database.
                            dr["KindOfType"] = "radio";
                            dr["ansA"] = ansA;
                            dr["ansB"] = ansB;
                            dr["ansC"] = ansC;
                            dr["ansD"] = ansD;
                            dr["ansE"] = ansE;
                            dr["ansF"] = ansF;
                            dr["ansTrue"] = correct;
                            dr["numHeight"] = 0;
                            dt.Rows.Add(dr);
                        }
                    }

                    // If no row is valid, nothing is written and the callback stays empty.
                    if (dt.Rows.Count > 0)
                    {
                        string connectionStr = ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                        using (var sqlBulkCopy = new SqlBulkCopy(connectionStr, SqlBulkCopyOptions.Default))
                        {
                            // The whole table goes to the server as a single batch.
                            sqlBulkCopy.BatchSize = dt.Rows.Count;
                            sqlBulkCopy.DestinationTableName = "TrainingQuestions";
                            sqlBulkCopy.BulkCopyTimeout = 600;
                            // Columns are mapped by name, so CreateTable names must match
                            // TrainingQuestions columns.
                            foreach (DataColumn tableColumn in dt.Columns)
                            {
                                sqlBulkCopy.ColumnMappings.Add(tableColumn.ColumnName, tableColumn.ColumnName);
                            }
                            sqlBulkCopy.WriteToServer(dt);
                            sqlBulkCopy.Close();
                            dt.Dispose();
                        }
                        e.CallbackData = "Lưu thành công!";
                    }
                }
            }

        }
        private DataTable CreateTable()
        {
            DataTable tbl = new DataTable()
            {
                Columns = { { "QuestionId", typeof(int) },
                    { "CourseId",typeof(int)} ,
            { "QuestionName",typeof(string) },
            { "KindOfType",typeof(string) } ,
            { "ansA" ,typeof(string)},
            { "ansB" ,typeof(string)},
            { "ansC" ,typeof(string)},
            { "ansD" ,typeof(string)},
            { "ansE" ,typeof(string)},
            { "ansF" ,typeof(string)},
            { "ansTrue" ,typeof(string)},
            { "numHeight" ,typeof(int)}
                }
            };
            return tbl;
        }
    }
}
