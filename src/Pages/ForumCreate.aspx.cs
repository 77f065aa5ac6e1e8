/*
 * Edits or creates a forum article in three steps that share Session["Id"]. The first load stores
 * the query-string Id there, renders a Save link that sends "save;<id>" to the form callback, and
 * fills the form. The save callback validates the fields, writes any new image, saves the article,
 * stores the returned value back in the session and tells the client through cpAlert whether to
 * upload an attachment next. The upload handler then attaches its file to the session's article,
 * so it must run after the save.
 */
using DevExpress.Data;
using DevExpress.Security;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LogicTier.Controllers;
using WebApplication.Code;
using System.IO;
using LogicTier.Models;
using DevExpress.Web;
using DevExpress.Web.Data;

namespace WebApplication.Pages
{
    public partial class ForumCreate : Code.Permission
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string id = Request.QueryString["Id"];
                Session["Id"] = id;
                ltrbSave.Text = "<a onclick=\"javascript: FormCallback.PerformCallback('save;" + id + "');\"  title='' class='btn btn-danger'>Save</a> ";

                // Convert.ToInt32 turns a missing Id into 0, and a non-numeric Id throws here.
                ReloadPage(Convert.ToInt32(id));
            }
        }


        public void ReloadPage(int Id)
        {
            var item = ArticlesBL.GetList(Id, null, null, null).FirstOrDefault();
            if (item != null)
            {
                txtTitle.Value = item.ArticleName;
                editorContent.Html = item.ArticleContent;
                deDatePost.Value = item.DatePost;
                Session["file"] = item.FilePath;

                // Selects the radio item whose value equals StatusId and clears every other item.
                for (int i = 0; i < rdStatus.Items.Count; i++)
                {
                    rdStatus.Items[i].Selected = item.StatusId == Convert.ToInt32(rdStatus.Items[i].Value);
                }

                if (!string.IsNullOrWhiteSpace(item.ImagePath))
                {
                    try
                    {
                        // ImagePath is stored root-relative, starting with "/UploadFiles/", so
                        // appending it to the mapped site root gives the physical path; an
                        // unreadable file leaves the image empty.
                        byte[] oFileData = System.IO.File.ReadAllBytes(Server.MapPath("~") + item.ImagePath);
                        ImageControl.Value = oFileData;
                    }
                    catch
                    {
                        ImageControl.Value = null;
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.FilePath))
                {
                    hpAttach.NavigateUrl = item.FilePath;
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
            var p = e.Parameter.Split(';');
            // Only a two-part parameter such as "save;12" is handled; anything else returns with
            // an empty message.
            if (p.Length == 2)
            {
                string fileNameImg = "";

                if (string.IsNullOrEmpty(txtTitle.Text))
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
                // fileNameImg stays empty when the image control has no content, and becomes null
                // when there is content but no file was uploaded in this request; only an upload
                // writes a renamed file and sets a root-relative path.
                if (ImageControl.ContentBytes != null)
                {
                    string pathSave = Path.Combine(MapPath("~/UploadFiles/Forum/"), "Images");
                    if (!Directory.Exists(pathSave)) Directory.CreateDirectory(pathSave);
                    if (!string.IsNullOrWhiteSpace(ImageControl.GetUploadedFileName()))
                    {
                        string fileName = renamefile(ImageControl.GetUploadedFileName());
                        Utils.WriteImage(ImageControl.ContentBytes, pathSave, fileName);
                        fileNameImg = "/UploadFiles/Forum/Images/" + fileName;
                    }
                    else
                    {
                        fileNameImg = null;
                    }
                }

                if (p[0] == "save")
                {
                    // The id comes from the session rather than from p[1], so a second save sends
                    // the value that the first save returned.
                    Articles item = new Articles()
                    {
                        Id = Convert.ToInt32(Session["Id"]),
                        ArticleName = txtTitle.Text,
                        ArticleType = "Forum",
                        ArticleContent = editorContent.Html,
                        DatePost = Convert.ToDateTime(deDatePost.Value),
                        Position = "ALL",
                        Region = "ALL",
                        StatusId = Convert.ToInt32(rdStatus.SelectedItem.Value),
                        StatusName = rdStatus.SelectedItem.Text.ToString(),
                        ImagePath = fileNameImg
                    };
                    if (item != null)
                    {
                        // A checked delete box sends an empty FilePath and has the client reload;
                        // otherwise FilePath is null and the client is told to start the
                        // attachment upload.
                        if (ckDelete.Checked)
                        {
                            item.FilePath = "";
                           FormCallback.JSProperties["cpAlert"] ="LoadData_" + item.Id;
                        }
                        else
                        {
                            item.FilePath = null;
                            FormCallback.JSProperties["cpAlert"] = "UploadFile";
                        }

                        // A positive result replaces Session["Id"] so the following upload targets
                        // it; a null or non-positive result overwrites the earlier instruction
                        // with the failure message.
                        int? save = ArticlesBL.Save(item);
                        if (save > 0)
                        {
                            Session["Id"] = save;
                        }
                        else FormCallback.JSProperties["cpAlert"] = "KHÔNG thành công";
                    }
                }
            }
        }

        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            UploadedFile file = e.UploadedFile;
            string pathSave = Path.Combine(MapPath("~/UploadFiles/Forum/"), "Files");
            if (!Directory.Exists(pathSave)) Directory.CreateDirectory(pathSave);

            if (file.FileName != "")
            {
                // The file is saved under its renamed name, overwriting any file of that name,
                // before the article is updated with its path.
                string newFileName = renamefile(file.FileName);
                string fileNameDb = "/UploadFiles/Forum/Files/" + newFileName;
            
                file.SaveAs(Path.Combine(pathSave, newFileName), true);
                // Only Id and FilePath are set, and the id is whatever the save callback left in
                // the session.
                int? saveFile = ArticlesBL.Save(new Articles() { Id = Convert.ToInt32(Session["Id"]), FilePath = fileNameDb });
                if (saveFile > 0)
                {
                    e.CallbackData = "Sucess"+"_"+saveFile;
                }
                else
                    e.CallbackData = "Fail";
            }
            else e.CallbackData = "No Upload"+"_"+Session["Id"].ToString();
           

        }

        protected void deDatePost_Init(object sender, EventArgs e)
        {
            // Defaults the post date to now; ReloadPage later overwrites it for an existing
            // article.
            deDatePost.Value = DateTime.Now;
        }

    }
}
