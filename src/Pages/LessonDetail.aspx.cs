/*
 * Shows one lesson's name, slide gallery and question grid for the lesson id in the query string,
 * and lets the page add, reorder and delete slides and import questions. Page_Load binds
 * everything once on the first request. Later requests go through the callback panel, which
 * dispatches on a parameter prefix; sort and filter call load again to rebind. Uploaded mp4 files
 * are written to a video folder, other uploads are decoded as images through UploadImage, and each
 * becomes a Lesson_bank row saved by Lesson_bankBL. Question import reads an .xlsx sheet into a
 * DataTable shaped by CreateTable and bulk-copies it straight into the TrainingQuestions table.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;
namespace WebApplication.Pages
{
    public partial class LessonDetail : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding only on the first request keeps postbacks from overwriting control state;
            // callbacks rebind explicitly through load.
            if (!IsPostBack)
            {
                load();
            }
        }
        private void load()
        {
            // Convert.ToInt32 turns a missing id (null) into 0, and throws FormatException on
            // non-numeric text.
            int id = Convert.ToInt32(Request.QueryString["id"]);
            var ls = new LessonsBL().getDynamic(id: id);
            // Only the first matching lesson's name is shown, and an empty result falls back to a
            // fixed message.
            lbname.Text = ls.Count > 0 ? ls[0].CourseName : "Không tìm thấy dữ liệu";

            // The same slide list feeds both repeaters, so the display gallery and the delete
            // gallery show identical items after this bind.
            var slides = new Lesson_bankBL().GetDynamic(id);
            rptGallery.DataSource = slides;
            rptGallery.DataBind();
            rptGalleryDel.DataSource = slides;
            rptGalleryDel.DataBind();

            // The lesson id goes in as the second argument of getAdmin, with the first left null.
            gvQuestion.DataSource = new TrainingQuestionBL().getAdmin(null, id);
            gvQuestion.DataBind();
        }
        protected void rptGallery_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no slide literal, so only data rows are
            // converted.
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem) return;

            Literal ltr = e.Item.FindControl("ltrSlide") as Literal;
            if (ltr != null)
            {
                // The bound text is treated as 'flag;content':
                // 'False;/UploadFiles/image_contents/a.jpg' splits into ['False',
                // '/UploadFiles/image_contents/a.jpg'] and produces an img tag pointing at that
                // path.
                string[] arrResult = ltr.Text.Split(';');
                if (arrResult.Length > 0)
                {
                    // An empty flag counts as not a video; any other flag text must parse as a
                    // boolean, or Convert.ToBoolean throws.
                    bool IsVideo = !string.IsNullOrEmpty(arrResult[0]) ? Convert.ToBoolean(arrResult[0]) : false;
                    string SlideContent = Convert.ToString(arrResult[1]);

                    if (!IsVideo)
                    {
                        ltr.Text = "<img class=\"img-responsive\" src='" + SlideContent + "' valign=\"top\"/>";
                    }
                    else
                    {
                        // Videos get a fixed placeholder icon instead of their own content.
                        ltr.Text = "<img class=\"img-responsive\" src='/Content/Images/icon_video.jpg' valign=\"top\"/>";
                    }
                }
            }
        }

        /// <summary>
        /// Does the same conversion as rptGallery_ItemDataBound, for the gallery used for deletion,
        /// so any change to the literal's format has to be made in both handlers.
        /// </summary>
        protected void rptGalleryDel_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem) return;

            Literal ltr = e.Item.FindControl("ltrSlide") as Literal;
            if (ltr != null)
            {
                string[] arrResult = ltr.Text.Split(';');
                if (arrResult.Length > 0)
                {
                    bool IsVideo = !string.IsNullOrEmpty(arrResult[0]) ? Convert.ToBoolean(arrResult[0]) : false;
                    string SlideContent = Convert.ToString(arrResult[1]);

                    if (!IsVideo)
                    {
                        ltr.Text = "<img class=\"img-responsive\" src='" + SlideContent + "' valign=\"top\"/>";
                    }
                    else
                    {
                        ltr.Text = "<img class=\"img-responsive\" src='/Content/Images/icon_video.jpg' valign=\"top\"/>";
                    }
                }
            }
        }

        /// <summary>
        /// The parameter is an underscore-separated command followed by its arguments, for example
        /// 'sort_12_7_9' or 'delSlide_12'. cpAlert is reset first, so the client sees '1' only when
        /// a delete in this callback reported affected rows.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            string[] param = e.Parameter.Split('_');
            if (param[0] == "filter")
            {
                load();
            }
            else if (param[0] == "sort")
            {
                // Each id after the command gets its 1-based position as its sort value, so
                // 'sort_12_7_9' yields rows (12,1), (7,2), (9,3).
                DataTable xDT = new DataTable();
                xDT.Columns.Add("Id", typeof(int));
                xDT.Columns.Add("Sort", typeof(int));
                for (int i = 1; i < param.Length; i++)
                {
                    int Id = Convert.ToInt32(param[i]);
                    xDT.Rows.Add(Id, i);
                }

                // A bare 'sort' with no ids adds no rows, which skips both the database call and
                // the reload.
                if (xDT.Rows.Count > 0)
                {
                    Lesson_bankBL bl = new Lesson_bankBL();
                    bl.SortImages(xDT);
                    load();
                }
            }
            else if (param[0] == "delSlide")
            {
                // A null or non-positive result leaves cpAlert empty, because a lifted comparison
                // with null is false. Neither delete branch rebinds the page.
                int? kq = new Lesson_bankBL().delete(Convert.ToInt32(param[1]));
                if (kq > 0)
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "1";

            }
            else if (param[0] == "delQuestion")
            {
                int? kq = new TrainingQuestionBL().Delete(Convert.ToInt32(param[1]));
                if (kq > 0)
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "1";
            }

        }
        /// <summary>
        /// indexfile supplies the SlideIndex of each slide saved here. indexfileImg counts the
        /// image files handled in this page instance and is compared with
        /// upImages.UploadedFiles.Length.
        /// </summary>
        private int indexfile = 0;
        private int indexfileImg = 0;
        protected void upImages_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            if (e.IsValid)
            {
                // The extension is taken without its dot and lower-cased, so 'Clip.MP4' gives
                // 'mp4'.
                string ext = Path.GetExtension(e.UploadedFile.FileName).Replace(".", string.Empty).ToLower();
                Lesson_bank mc = new Lesson_bank();
                mc.Id = 0;
                // The owning lesson is the query-string id, the same one load uses.
                mc.LessonId = Convert.ToInt32(Request.QueryString["id"]);

                if (ext == "mp4")
                {
                    //--create folder 
                    string folerPathMain = Server.MapPath("~/UploadFiles/Videos/");
                    if (!Directory.Exists(folerPathMain))
                        Directory.CreateDirectory(folerPathMain);

                    // Videos go into a fixed subfolder named 1. The stored SlideContent URL uses
                    // the same segment, so the two must change together.
                    string folderPath = string.Format("{0}{1}/", folerPathMain, 1);
                    if (!Directory.Exists(folderPath))
                        Directory.CreateDirectory(folderPath);

                    //--save
                    var maxFileSize = 314672800;
                    // FileBytes holds the whole upload in memory. A file larger than maxFileSize
                    // bytes gets a message and nothing is saved.
                    if (e.UploadedFile.FileBytes.Length <= maxFileSize)
                    {
                        // The yyyyMMdd_HHmmss prefix separates uploads of the same name made in
                        // different seconds; the rest of the name comes from Permission.renamefile
                        // applied to the client file name.
                        string newfileName = string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + "_" + Permission.renamefile(e.UploadedFile.FileName);

                        e.UploadedFile.SaveAs(folderPath + newfileName);

                        mc.IsVideo = true;
                        mc.IsDocument = false;
                        // The row stores the site-relative URL, not the physical path that SaveAs
                        // used.
                        mc.SlideContent = string.Format("/UploadFiles/Videos/{0}/{1}", 1, newfileName);
                        mc.SlideIndex = indexfile;
                        new Lesson_bankBL().save(mc);
                        e.CallbackData = "Lưu thành công!";
                    }
                    else
                        e.CallbackData = "Dung lượng video quá lớn, tối đa 300MB";

                }
                else
                {
                    // Every non-mp4 upload is handled as an image. UploadImage decodes the bytes
                    // with System.Drawing, so non-image data throws, and a null resource makes it
                    // write a new file.
                    mc.SlideContent = UploadImage(e.UploadedFile.FileBytes, e.UploadedFile.FileName, null);
                    mc.IsVideo = false;
                    mc.IsDocument = false;
                    mc.SlideIndex = indexfile;
                    new Lesson_bankBL().save(mc);

                    indexfileImg++;
                    // The success text is set only when the count reaches the number of files in
                    // the upload, and the counter then resets for the next batch.
                    if (indexfileImg == upImages.UploadedFiles.Length)
                    {
                        indexfileImg = 0;
                        e.CallbackData = "Lưu thành công!";
                    }
                }
            }
        }
        /// <summary>
        /// Decodes the bytes as an image, saves it under /UploadFiles/image_contents/ with a
        /// timestamped name and returns its site-relative URL. When resource names an existing file
        /// with identical bytes, resource is returned and nothing is written; different bytes write
        /// a new file and delete the old one. Null bytes return null.
        /// </summary>
        public static string UploadImage(byte[] ContentBytes, string fileName, string resource)
        {
            if (ContentBytes == null) return null;
            fileName = string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + "_" + Permission.renamefile(fileName);
            string resourceUrl = null;
            // Decoding happens before the resource comparison, so undecodable bytes throw even
            // when a resource is given.
            using (System.Drawing.Image Image = System.Drawing.Image.FromStream(new MemoryStream(ContentBytes)))
            {
                if (Image == null) return null;
                bool blCreate = true;
                if (string.IsNullOrEmpty(resource))
                {
                    blCreate = true;
                }
                else
                {
                    try
                    {
                        UTF8Encoding utf = new UTF8Encoding();
                        // The stored file and the new bytes are compared as UTF-8 text. Any read
                        // failure, such as a missing resource file, lands in the catch and forces
                        // a new image.
                        string text1 = utf.GetString(File.ReadAllBytes(HttpContext.Current.Server.MapPath("~") + resource));
                        string text2 = utf.GetString(ContentBytes);
                        if (text1 != text2)
                        {
                            blCreate = true;
                        }
                        else
                        {
                            blCreate = false;
                            resourceUrl = resource;
                        }
                    }
                    catch
                    {
                        blCreate = true;
                    }
                }

                if (blCreate)
                {
                    string resourcePartialPath = "/UploadFiles/image_contents/";
                    string resourcePhysicPath = HttpContext.Current.Server.MapPath("~" + resourcePartialPath);

                    // If a file with the timestamped name already exists, six characters of a new
                    // Guid go before the extension, so 'pic.jpg' becomes 'pic-1a2b3c.jpg'. The
                    // extension starts at the first dot, so 'a.b.jpg' keeps '.b.jpg' as its tail.
                    if (ExistsImage(resourcePhysicPath + fileName))
                    {
                        string strExtension = fileName.Substring(fileName.IndexOf("."));
                        fileName = fileName.Replace(strExtension, "") + "-" + Guid.NewGuid().ToString().Substring(0, 6) + strExtension;
                    }

                    Image.Save(resourcePhysicPath + fileName);

                    //-update, then delete old image
                    if (!string.IsNullOrEmpty(resource))
                    {
                        // The old file is removed only after the new one has been saved. A failed
                        // delete is ignored, and the new URL is still returned.
                        try
                        {
                            FileInfo fileInfo = new FileInfo(HttpContext.Current.Server.MapPath("~") + resource);
                            fileInfo.Delete();
                        }
                        catch { }
                    }

                    //--send resource 
                    resourceUrl = resourcePartialPath + fileName;
                }
            }
            return resourceUrl;
        }
        /// <summary>
        /// Returns false both when the file is absent and when the path is invalid, because any
        /// exception from FileInfo is swallowed.
        /// </summary>
        private static bool ExistsImage(string filePath)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);

                if (fileInfo.Exists)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Imports single-answer questions from worksheet index 1 of an .xlsx file. Data starts at
        /// row 5: column 2 holds the question, column 3 the correct answer, and columns 4 to 9
        /// answers A to F. Rows missing the question, A, B or the correct answer are skipped.
        /// </summary>
        protected void upQuestion_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            // An empty CallbackData means nothing was imported; only the format error or the
            // success message replaces it.
            e.CallbackData = "";
            if (e.UploadedFile.IsValid)
            {
                var mappedPathAndFile = e.UploadedFile;
                string ext = Path.GetExtension(mappedPathAndFile.FileName).Replace(".", string.Empty).ToLower();
                if (ext != "xlsx")
                {
                    e.CallbackData = "Định dạng file phải là .xlsx";
                    return;
                }

                // Every file already in Uploads is deleted before saving, so the folder holds
                // little beyond the current import; files that cannot be deleted are left in
                // place.
                String dirPathSer = Server.MapPath("~/Uploads/");
                if (Directory.Exists(dirPathSer))
                {
                    string[] filePaths = Directory.GetFiles(dirPathSer);
                    foreach (string filePath in filePaths)
                    {
                        try
                        {
                            File.Delete(filePath);
                        }
                        catch { }
                    }
                }
                else
                {
                    Directory.CreateDirectory(dirPathSer);
                }

                // The timestamp is prefixed directly to the client file name, with no separator.
                String filePathIsSave = String.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + mappedPathAndFile.FileName;
                mappedPathAndFile.SaveAs(dirPathSer + filePathIsSave);

                using (var excelPackage = new OfficeOpenXml.ExcelPackage(new FileInfo(dirPathSer + filePathIsSave)))
                {
                    OfficeOpenXml.ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets[1];

                    DataTable xDT = CreateTable();
                    // Dimension.End.Row is the last used row, and rows before per_lines_start are
                    // treated as headers.
                    int row = worksheet.Dimension.End.Row;
                    int per_lines_start = 5;
                    for (int rowIterator = per_lines_start; rowIterator <= row; rowIterator++)
                    {
                        string QuestionName = worksheet.Cells[rowIterator, 2].Value == null ? string.Empty : worksheet.Cells[rowIterator, 2].Value.ToString();
                        string ansA = worksheet.Cells[rowIterator, 4].Value == null ? string.Empty : worksheet.Cells[rowIterator, 4].Value.ToString();
                        string ansB = worksheet.Cells[rowIterator, 5].Value == null ? string.Empty : worksheet.Cells[rowIterator, 5].Value.ToString();
                        string ansC = worksheet.Cells[rowIterator, 6].Value == null ? string.Empty : worksheet.Cells[rowIterator, 6].Value.ToString();
                        string ansD = worksheet.Cells[rowIterator, 7].Value == null ? string.Empty : worksheet.Cells[rowIterator, 7].Value.ToString();
                        string ansE = worksheet.Cells[rowIterator, 8].Value == null ? string.Empty : worksheet.Cells[rowIterator, 8].Value.ToString();
                        string ansF = worksheet.Cells[rowIterator, 9].Value == null ? string.Empty : worksheet.Cells[rowIterator, 9].Value.ToString();
                        string ansTrue = worksheet.Cells[rowIterator, 3].Value == null ? string.Empty : worksheet.Cells[rowIterator, 3].Value.ToString();

                        // Answers C to F may be blank; they are stored as empty strings, not
                        // nulls.
                        if (!string.IsNullOrEmpty(QuestionName) && !string.IsNullOrEmpty(ansA) && !string.IsNullOrEmpty(ansB) && !string.IsNullOrEmpty(ansTrue))
                        {
                            DataRow dr = xDT.NewRow();
                            dr["QuestionId"] = 0;
                            // The lesson id from the query string goes into the CourseId column.
                            dr["CourseId"] = Convert.ToInt32(Request.QueryString["id"]);
                            dr["QuestionName"] = QuestionName;
                            // Each imported question gets type 'radio', numHeight 0 and QuestionId
                            // 0.
                            dr["KindOfType"] = "radio";
                            dr["ansA"] = ansA;
                            dr["ansB"] = ansB;
                            dr["ansC"] = ansC;
                            dr["ansD"] = ansD;
                            dr["ansE"] = ansE;
                            dr["ansF"] = ansF;
                            dr["ansTrue"] = ansTrue;
                            dr["numHeight"] = 0;
                            xDT.Rows.Add(dr);
                        }
                    }

                    if (xDT.Rows.Count > 0)
                    {
                        // SqlBulkCopy writes straight to the table, bypassing TrainingQuestionBL.
                        // The mapping below pairs each DataTable column with a table column of the
                        // same name, so CreateTable's names must match the database schema.
                        using (SqlBulkCopy bulkCopySQL = new SqlBulkCopy(ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString, SqlBulkCopyOptions.Default))
                        {
                            // A batch size equal to the row count sends all rows in one batch;
                            // BulkCopyTimeout is in seconds.
                            bulkCopySQL.BatchSize = xDT.Rows.Count;
                            bulkCopySQL.DestinationTableName = "TrainingQuestions";
                            bulkCopySQL.BulkCopyTimeout = 600;

                            foreach (DataColumn c in xDT.Columns)
                            {
                                bulkCopySQL.ColumnMappings.Add(c.ColumnName, c.ColumnName);
                            }

                            bulkCopySQL.WriteToServer(xDT);
                            bulkCopySQL.Close();
                            xDT.Dispose();
                        }
                        // The success message is set only when at least one row was copied, so a
                        // sheet with no valid rows returns an empty message.
                        e.CallbackData = "Lưu thành công!";
                    }
                }
            }
        }

        /// <summary>
        /// Defines the column names and types that the bulk copy maps by name onto
        /// TrainingQuestions; adding or renaming a column here changes that mapping.
        /// </summary>
        private DataTable CreateTable()
        {
            DataTable objDataTable = new DataTable
            {
                Columns =
                {
                    {"QuestionId",typeof(int)},
                    {"CourseId",typeof(int)},
                    {"QuestionName",typeof(string)},
                    {"KindOfType",typeof(string)},
                    {"ansA",typeof(string)},
                    {"ansB",typeof(string)},
                    {"ansC",typeof(string)},
                    {"ansD",typeof(string)},
                    {"ansE",typeof(string)},
                    {"ansF",typeof(string)},
                    {"ansTrue",typeof(string)},
                    {"numHeight",typeof(int)}
                }
            };
            return objDataTable;
        }
    }
}
