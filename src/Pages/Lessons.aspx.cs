/*
 * Lists the current account's lessons of type Other in a grid and a sortable gallery, and handles
 * creating, editing, saving, deleting and reordering them through three callback panels.
 * ASPxCallbackPanel1 takes 'command;id': edit fills the popup form and emits a Save link whose
 * script sends 'save;id' back to the same panel, and new emits one for id -1. Saving an existing
 * lesson and deleting both first look the lesson up under the current account through
 * LessonsBL.getDynamic. ASPxCallbackPanel2 writes a new order from an underscore-separated id
 * list, ASPxCallbackPanel3 only rebinds, and UploadLession turns a .pptx into one JPEG per slide
 * or stores an mp4 or flv file as Lesson_bank rows.
 */
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using WebApplication.Code;
using DevExpress.Web;
using Microsoft.Office.Core;

namespace WebApplication.Pages
{
    public partial class Lessons : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // cpAlert is cleared on the first load, so client script reads an empty value
                // until a callback sets one.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                bind();
            }
        }
        /// <summary>
        /// The target lesson id comes from the hfLessionId hidden field, not the query string; an
        /// empty field stops the upload with an alert message.
        /// </summary>
        private void UploadLession(UploadedFile file)
        {
            String LessionId = null;
            if (string.IsNullOrEmpty(hfLessionId.Value))
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Không lấy được dữ liệu, hãy đăng nhập lại.";
                return;
            }
            LessionId = hfLessionId.Value;

            String ext = Path.GetExtension(file.FileName).Replace(".", string.Empty).ToLower();
            // Only pptx, flv and mp4 pass, compared on the lower-cased extension without its dot.
            if (ext != "pptx" && ext != "flv" && ext != "mp4")
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "File phải định dạng *.pptx, *.mp4";
                return;
            }

            if (ext == "pptx")
            {
                // Define the folder path
                String dirPath = Server.MapPath("~/Pages/Uploads/Lessions/");
                if (!Directory.Exists(dirPath))
                    Directory.CreateDirectory(dirPath);

                String dirPathNew = string.Format("{0}{1}/", dirPath, LessionId);
                if (!Directory.Exists(dirPathNew))
                    Directory.CreateDirectory(dirPathNew);

                // The tmp folder is emptied before each pptx upload, so only the current upload's
                // working files remain there.
                string dirPathSer = Server.MapPath("~/Pages/Uploads/tmp/");
                if (Directory.Exists(dirPathSer))
                {
                    string[] filePaths = Directory.GetFiles(dirPathSer);
                    foreach (string filePath in filePaths)
                        File.Delete(filePath);
                }
                else
                {
                    Directory.CreateDirectory(dirPathSer);
                }

                file.SaveAs(dirPathSer + file.FileName);

                // The upload is copied under a name built from the current second and millisecond:
                // second 7 and millisecond 45 give '745tmpSlide.pptx'. PowerPoint opens this copy
                // while Open XML reads the original, so the two readers work on separate files.
                string fileName = string.Format("{0}{1}tmpSlide.pptx", DateTime.Now.Second, DateTime.Now.Millisecond);
                string source = dirPathSer + fileName;
                System.IO.File.Copy(dirPathSer + file.FileName, source, true);

                List<Lesson_bank> modelList = new List<Lesson_bank>();

                // The finally block closes the presentation and quits PowerPoint, so the
                // application is released even when a slide export throws.
                Microsoft.Office.Interop.PowerPoint.Application objPPT = new Microsoft.Office.Interop.PowerPoint.Application();
                // ReadOnly, Untitled and WithWindow are all msoFalse, so the copy opens without a
                // window.
                Microsoft.Office.Interop.PowerPoint.Presentation objPresentation = objPPT.Presentations.Open(source, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoFalse);

                try
                {
                using (DocumentFormat.OpenXml.Packaging.PresentationDocument presentationDocument = DocumentFormat.OpenXml.Packaging.PresentationDocument.Open(dirPathSer + file.FileName, true))
                {
                    // Open XML's slide id list drives the loop, while images come from the interop
                    // Slides collection, which is 1-based; starting index at 1 pairs the n-th id
                    // with Slides[n].
                    int index = 1;
                    string nameNewSlide = string.Empty;

                    foreach (var slideId in presentationDocument.PresentationPart.Presentation.SlideIdList)
                    {
                        var id = (DocumentFormat.OpenXml.Presentation.SlideId)slideId;

                        string picName = "{0}_{1}.jpg";
                        // The picture name joins a renamefile'd clock string with the slide
                        // number, so slide 3 gives '<stamp>_3.jpg'. Slides handled in the same
                        // millisecond share a stamp and differ only by number.
                        nameNewSlide = string.Format(picName, Permission.renamefile(DateTime.Now.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString()), objPresentation.Slides[index].SlideNumber.ToString());

                        // Each slide row carries Id -1 and, as SlideContent, the site-relative URL
                        // of the JPEG exported just below into the per-lesson folder.
                        Lesson_bank mc = new Lesson_bank()
                        {
                            Id = -1,
                            LessonId = Convert.ToInt64(LessionId),
                            SlideContent = string.Format("/Pages/Uploads/Lessions/{0}/{1}", LessionId, nameNewSlide),
                            IsVideo = false,
                            IsDocument = false,
                            SlideIndex = objPresentation.Slides[index].SlideNumber
                        };
                        modelList.Add(mc);

                        string picPath = string.Format("{0}/{1}", dirPathNew, nameNewSlide);
                        try
                        {
                            // Each slide is exported as JPEG at the slide master's width and
                            // height converted to int. A failure is rethrown, which ends the loop
                            // before any row is saved.
                            objPresentation.Slides[index].Export(picPath, "jpg", Convert.ToInt32(objPresentation.SlideMaster.Width), Convert.ToInt32(objPresentation.SlideMaster.Height));
                        }
                        catch { throw; }
                        index++;
                    }
                }

                }
                finally
                {
                objPresentation.Close();
                objPPT.Quit();
                }

                // All rows are saved in one savelist call after every slide has been exported, so
                // a failed export stores no rows, although JPEGs already written stay on disk.
                if (modelList.Count > 0)
                {
                    new LogicTier.Controllers.Lesson_bankBL().savelist(modelList);
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Thêm slide thành công.";
                }
            }
            else //mp4,flv
            {
                string dirPath = Server.MapPath("~/Pages/Uploads/Lessions/Videos/");
                if (!Directory.Exists(dirPath))
                    Directory.CreateDirectory(dirPath);

                string dirPathNew = string.Format("{0}{1}/", dirPath, LessionId);
                if (!Directory.Exists(dirPathNew))
                    Directory.CreateDirectory(dirPathNew);

                //--save
                var maxFileSize = 314672800;
                // FileBytes holds the whole upload. A file over maxFileSize bytes is refused with
                // a message and nothing is written.
                if (file.FileBytes.Length <= maxFileSize)
                {
                    // Unlike slide names, the client file name is kept after the renamefile'd
                    // clock string, for example '<stamp>_clip.mp4'.
                    string newfileName = string.Format("{0}_{1}", Permission.renamefile(DateTime.Now.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString()), file.FileName);
                    file.SaveAs(dirPathNew + newfileName);

                    // A video is stored as a single Lesson_bank row with SlideIndex 1 and status
                    // 1.
                    Lesson_bank mc = new Lesson_bank()
                    {
                        LessonId = !string.IsNullOrEmpty(hfLessionId.Value) ? Convert.ToInt64(hfLessionId.Value) : -1,
                        SlideContent = string.Format("/Pages/Uploads/Lessions/Videos/{0}/{1}", LessionId, newfileName),
                        IsVideo = true,
                        IsDocument = false,
                        SlideIndex = 1,
                        status = 1
                    };

                    if (new LogicTier.Controllers.Lesson_bankBL().save(mc))
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Thêm slide thành công.";
                }
                else
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Video <= 300MB";
                    return;
                }

            }
        }
        private void bind()
        {
            string txtSearch = null;

            // Only lessons of the current account with type 'Other' are requested, and txtSearch
            // is always null here.
            List<LogicTier.Models.Lessons> ds = new LessonsBL().getDynamic(null, userInfo.AccountId, txtSearch, "Other");

            // A null result binds both controls to null, so they render empty.
            if (ds != null)
            {
                gvLessions.DataSource = ds;
                gvLessions.DataBind();

                rptGallery.DataSource = ds;
                rptGallery.DataBind();
            }
            else
            {
                gvLessions.DataSource = null;
                gvLessions.DataBind();
                rptGallery.DataSource = null;
                rptGallery.DataBind();
            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            // Parameters have the form 'command;id'; anything that does not split into exactly two
            // parts is ignored.
            string[] param = e.Parameter.Split(';');
            if (param.Length == 2)
            {
                if (param[0] == "edit")
                {
                    // The lookup passes the current account id along with the lesson id.
                    List<LogicTier.Models.Lessons> ds = new LessonsBL().getDynamic(Convert.ToInt32(param[1]), userInfo.AccountId, null, null);
                    if (ds != null && ds.Count > 0)
                    {
                        txtnameedit.Text = ds[0].CourseName;
                        // Selects the first combo item whose value equals the lesson's ProductId.
                        // Each item value must be numeric, or Convert.ToInt32 throws.
                        for (int i = 0; i < cbCategoriesedit.Items.Count; i++)
                        {
                            if (Convert.ToInt32(cbCategoriesedit.Items[i].Value) == ds[0].ProductId)
                            {
                                cbCategoriesedit.Items[i].Selected = true;
                                break;
                            }
                        }

                        if (ds[0].AccountName == "Draviria")
                            ckDraviria.Checked = true;
                    }
                    // The link's script sends 'save;<id>' through the client-side panel named cp
                    // and hides the popup, so the id round-trips through markup rather than server
                    // state.
                    ltrbSave.Text = "<a onclick=\"javascript: cp.PerformCallback('save;" + param[1] + "');pcImport.Hide();\"  title='' class='btn btn-danger'>Save</a> ";
                }
                else if (param[0] == "new")
                {
                    ltrbSave.Text = "<a onclick=\"javascript: cp.PerformCallback('save;-1');pcImport.Hide();\"  title='' class='btn btn-danger'>Save</a> ";
                }
                else if (param[0] == "save")
                {
                    int? AccountId = null;
                    string AccountName = null;

                    if (string.IsNullOrEmpty(txtnameedit.Text))
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Nhập tên bài học";
                        return;
                    }
                    var name = txtnameedit.Text;
                    if (cbCategoriesedit.Value == null)
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Chọn Product";
                        return;
                    }
                    var idProduct = cbCategoriesedit.Value.ToString();

                    if (ckDraviria.Checked)
                    {
                        // When the checkbox is ticked, the lesson is saved under a fixed account
                        // id and name instead of the current user's.
                        AccountId = 3;//id DraviRia
                        AccountName = "Draviria";
                    }
                    else
                    {
                        AccountId = userInfo.AccountId;
                        AccountName = userInfo.AccountName;
                    }

                    // Id -1, the value the 'new' link sends, marks a new lesson.
                    LogicTier.Models.Lessons mc = new LogicTier.Models.Lessons()
                    {
                        Id = Convert.ToInt32(param[1]),
                        CourseType = "Other",
                        AccountId = AccountId,
                        AccountName = AccountName,
                        CourseName = name,
                        ProductId = Convert.ToInt32(idProduct),
                        ProductName = cbCategoriesedit.Text
                    };
                    if (mc != null)
                    {
                        // For an existing id, Save runs only if the lesson is found under the
                        // current account, while id -1 skips that lookup. Short-circuiting means a
                        // failed lookup never reaches Save.
                        if ((mc.Id == -1 || new LessonsBL().getDynamic(mc.Id, userInfo.AccountId, null, null).Count > 0) && new LogicTier.Controllers.LessonsBL().Save(mc))
                        {
                            bind();
                            ASPxCallbackPanel1.JSProperties["cpAlert"] = "Thành công";
                        }
                        else
                            ASPxCallbackPanel1.JSProperties["cpAlert"] = "KHÔNG thành công";
                    }

                }
                else if (param[0] == "delete")
                {
                    // Delete runs only when the lookup under the current account finds the lesson.
                    // Otherwise kq is 0 and the failure message is set; the grid is not rebound
                    // here.
                    int? kq = new LessonsBL().getDynamic(Convert.ToInt32(param[1]), userInfo.AccountId, null, null).Count > 0 ? new LogicTier.Controllers.LessonsBL().delete(Convert.ToInt32(param[1])) : 0;
                    if (kq > 0)
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Thành công";
                    }
                    else
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "KHÔNG thành công";
                }
            }
        }

        protected void ASPxCallbackPanel2_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            ASPxCallbackPanel2.JSProperties["cpAlert"] = "";
            // Uses the same encoding as the detail page's sort: the first token is ignored and
            // each id gets its 1-based position, so 'x_4_2' yields (4,1), (2,2).
            string[] param = e.Parameter.Split('_');
            DataTable xDT = new DataTable();
            xDT.Columns.Add("Id", typeof(int));
            xDT.Columns.Add("Sort", typeof(int));
            for (int i = 1; i < param.Length; i++)
            {
                int Id = Convert.ToInt32(param[i]);
                xDT.Rows.Add(Id, i);
            }

            if (xDT.Rows.Count > 0)
            {
                new LogicTier.Controllers.LessonsBL().Sort(xDT);
                // cpAlert becomes '1' only when at least one id was sent; this panel does not
                // rebind the grid.
                ASPxCallbackPanel2.JSProperties["cpAlert"] = "1";
            }
        }

        /// <summary>
        /// Rebinds the grid and gallery without changing any data.
        /// </summary>
        protected void ASPxCallbackPanel3_Callback(object sender, CallbackEventArgsBase e)
        {
            bind();
        }
    }
}
