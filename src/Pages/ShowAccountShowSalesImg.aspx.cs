/*
 * Shows the answer image of the task whose Id is given in the query string. Uploading through
 * btnAdd records a path under /UploadFiles/Answer/Images for that task. It also keeps the posted
 * file and its bytes in Session and points the image at a preview page by file name.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebApplication.Code;
using LogicTier.Models;
using LogicTier.Controllers;
using System.IO;

namespace WebApplication.Pages
{
    public partial class ImageAnswerUpload : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!string.IsNullOrWhiteSpace(Request.QueryString["Id"]))
            {
                // A non-numeric Id throws in Convert.ToInt32; the image is set only when the
                // stored answer path is not null.
                TaskInfo data = TaskBL.getAnswerInfo(Convert.ToInt32(Request.QueryString["Id"]));
               
                if (data.AnsPath != null)
                {
                    Image1.ImageUrl = data.AnsPath;
                }
            }
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (upFile.PostedFile != null)
            {
                string fileName = upFile.PostedFile.FileName;
                if (fileName.Length > 0)
                {
                    string fileDir = System.IO.Path.Combine(MapPath("~/UploadFiles/Answer/"), "Images");
                    if (!System.IO.Directory.Exists(fileDir))
                    {
                        System.IO.Directory.CreateDirectory(fileDir);
                    }
                
                    int id = Convert.ToInt32(Request.QueryString["Id"]);                    
                    string filePath = "/UploadFiles/Answer/Images/"+fileName;

                    // Saves the site-relative path built from the client's file name against the
                    // task id.
                    TaskBL.SaveAnswerImage(id,filePath);

                    // The posted file and its bytes are kept in Session, and the preview URL
                    // passes only the file name with a width of 250.
                    Session["ImageAttach"] = upFile.PostedFile;
                    Session["ImageUploaded"] = upFile.FileBytes;
                    Image1.ImageUrl = "~/Pages/ImageAnswerUploaded.aspx?width=250&fileName=" + fileName;

                }
            }
        }
    }
}
