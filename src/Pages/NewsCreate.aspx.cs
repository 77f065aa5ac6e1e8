/*
 * Creates or edits a news article with the same flow as the event page. The first load reads the
 * Id from the query string into Session["Id"] and fills the form from ArticlesBL. A "save;<id>"
 * callback validates the form, stores any new image under UploadFiles/News/Images and saves the
 * article with type "News". The separate upload handler then attaches a file to the article whose
 * id is in the session. Here the stored image is read inside a try block, and the upload handler
 * decides by e.IsValid rather than by file name.
 */
using DevExpress.Data;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class NewsCreate : Permission
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Loading only on the first request keeps callback edits from being replaced by stored
            // values.
            if (!IsPostBack)
            {
                var Id = Request.QueryString["Id"];
                // This session entry is shared with the upload handler, which uses it as the
                // target article id.
                Session["Id"] = Id;

                // The Save link carries the id in its callback text; for example, Id=7 becomes
                // "save;7".
                ltrbSave.Text = "<a onclick=\"javascript: FormCallback.PerformCallback('save;" + Id + "');\"  title='' class='btn btn-danger'>Save</a> ";
                // A missing Id converts to 0. ReloadPage does nothing when no row comes back.
                ReloadPage(Convert.ToInt32(Id));
            }
        }

        public void ReloadPage(int Id)
        {
            // Only the first row of the result is used.
            var dt = ArticlesBL.GetList(Id,null,null,null).FirstOrDefault();

            if(dt != null)
            {
                txtNewsName.Value = dt.ArticleName;
                editorContent.Html = dt.ArticleContent;
                deDatePost.Value = dt.DatePost;
               
                Session["file"] = dt.FilePath;
                // Selects the status item whose numeric Value equals StatusId and clears every
                // other item.
                for (int i = 0; i < rdStatus.Items.Count; i++)
                {
                    rdStatus.Items[i].Selected = (dt.StatusId == Convert.ToInt32(rdStatus.Items[i].Value));
                }

                if (!string.IsNullOrWhiteSpace(dt.ImagePath))
                {
                    // If the image file cannot be read, the control is cleared instead of the load
                    // failing.
                    try
                    {
                    byte[] img = System.IO.File.ReadAllBytes(Server.MapPath("~") + dt.ImagePath);
                    ImageControl.Value = img;
                    }
                    catch
                    {
                        ImageControl.Value = null;
                    }
                   
                }

                // The attachment link and the delete box are shown only when a file path is
                // stored.
                if(!string.IsNullOrWhiteSpace(dt.FilePath))
                {
                    hpAttach.NavigateUrl = dt.FilePath;
                    hpAttach.Visible = true;
                    ckDelete.Visible = true;
                }
                else
                {
                    hpAttach.NavigateUrl = "";
                    hpAttach.Visible = false;
                    ckDelete.Visible = false;
                }
            }
        }

        protected void FormCallback_Callback(object sender, CallbackEventArgsBase e)
        {
            FormCallback.JSProperties["cpAlert"] = "";
            // Exactly two ';'-separated parts are required; otherwise nothing is validated or
            // saved.
            String[] param = e.Parameter.Split(';');

            if (param.Length == 2)
            {
                // The ImagePath value is "" when no image bytes are present, null when bytes exist
                // without a new upload name, or else the new URL.
                string path = "";

                // Each failed check returns its own message through cpAlert and stops before any
                // file or data is written.
                if (string.IsNullOrEmpty(txtNewsName.Text))
                {
                    FormCallback.JSProperties["cpAlert"] = "Nhập tiêu đề tin tức";
                    return;
                }
                if (string.IsNullOrEmpty(editorContent.Html))
                {
                    FormCallback.JSProperties["cpAlert"] = "Nhập nội dung tin tức";
                    return;
                }
                if (string.IsNullOrEmpty(Util.ToString(deDatePost.Value)))
                {
                    FormCallback.JSProperties["cpAlert"] = "Chưa chọn ngày post tin tức";
                    return;
                }
                if (rdStatus.SelectedIndex == -1)
                {
                    FormCallback.JSProperties["cpAlert"] = "Chưa chọn trạng thái post tin tức";
                    return;
                }

                if (ImageControl.ContentBytes != null)
                {
                    // The News/Images folder is created if it does not exist.
                    var foldersPath = Path.Combine(MapPath("~/UploadFiles/News/"), "Images");
                    if (!Directory.Exists(foldersPath))
                    {
                        Directory.CreateDirectory(foldersPath);
                    }
                    if (!string.IsNullOrWhiteSpace(ImageControl.GetUploadedFileName()))
                    {
                        // The renamed file is written to disk, and only the site-relative URL is
                        // kept for the article.
                        var filename = Permission.renamefile(ImageControl.GetUploadedFileName());
                        Utils.WriteImage(ImageControl.ContentBytes, foldersPath, filename);
                        path = "/UploadFiles/News/Images/" + filename;
                    }
                    else
                    {
                        path = null;
                    }
                }


                // Validation and image writing have already happened; only "save" builds and
                // stores the article.
                if (param[0] == "save")
                {
                    // Position and Region are always "ALL" for news.
                    var obj = new Articles
                    {
                        Id = ToInt(param[1]),
                        ArticleName = txtNewsName.Text,
                        ArticleType = "News",
                        ArticleContent = editorContent.Html,
                        DatePost = Convert.ToDateTime(deDatePost.Value),
                        Position = "ALL",
                        Region = "ALL",
                        StatusId = Convert.ToInt32(rdStatus.SelectedItem.Value),
                        StatusName = rdStatus.SelectedItem.Text.ToString(),
                        ImagePath = path
                    };

                    if (obj != null)
                    {
                        int? result;
                        // The checked delete box clears FilePath to "" and replies
                        // "LoadData_<id>". Otherwise FilePath is null and the reply is
                        // "UploadFile_<id>", using the id sent in the parameter.
                        if (ckDelete.Checked)
                        {
                            obj.FilePath = "";
                            FormCallback.JSProperties["cpAlert"] = "LoadData_" + obj.Id.ToString();
                        }
                        else
                        {
                            obj.FilePath = null;
                            FormCallback.JSProperties["cpAlert"] = "UploadFile_" + obj.Id.ToString();
                        }

                        // A result of null or 0 or less falls into the failure branch and replaces
                        // cpAlert.
                        result = ArticlesBL.Save(obj);

                        if (result > 0)
                        {
                            // The saved id replaces the session value and the Save link, so a new
                            // article is not created twice.
                            Session["Id"] = result;
                            ltrbSave.Text = "<a onclick=\"javascript: FormCallback.PerformCallback('save;" + result + "');\"  title='' class='btn btn-danger'>Save</a> ";
                        }
                        else
                        {
                            FormCallback.JSProperties["cpAlert"] = "KHÔNG thành công";
                        }
                    }
                }
            }


        }

        

        /// <summary>
        /// The uploaded file is saved to News/Files under a renamed name, overwriting any existing
        /// file. The article in Session["Id"] is then updated with only its FilePath.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            
            UploadedFile file = e.UploadedFile;
            var foldersPath = Path.Combine(MapPath("~/UploadFiles/News/"), "Files");
            if (!Directory.Exists(foldersPath))
            {
                Directory.CreateDirectory(foldersPath);
            }
            // An invalid upload stores nothing and answers "NoUpload_<id>" from the session.
            if (e.IsValid)
            {
                var filename = Permission.renamefile(file.FileName);
                var path = "/UploadFiles/News/Files/" + filename;

                file.SaveAs(Path.Combine(foldersPath, filename),true);
                int? result = ArticlesBL.Save(new LogicTier.Models.Articles
                {
                    Id = Convert.ToInt32(Session["Id"]),
                    FilePath = path
                });

                if (result > 0)
                {
                    // The client receives "Sucess_<id>" on a positive result and "Fail" otherwise.
                    e.CallbackData = "Sucess_" + result.ToString();
                }
                else
                {
                    e.CallbackData = "Fail";
                }

            }
            else
            {
                e.CallbackData = "NoUpload_" + Session["Id"].ToString();
            }
        }

        /// <summary>
        /// Today's date is the default until a stored article supplies its own date.
        /// </summary>
        protected void deDatePost_Init(object sender, EventArgs e)
        {
            deDatePost.Value = DateTime.Now;
        }
    }
}
