/*
 * Manages a list of uploaded activity files tied to one hard-coded account. The first load fills
 * the grid, a callback panel handles filter and delete requests, and an upload control saves a
 * file to disk and records it through PriceActivityBL. hfId carries the record id into that save;
 * it starts at -1 on first load.
 */
using DevExpress.Utils;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class CustomerMarketATL : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                bind();
                hfId.Value = "-1";
            }
        }

        private void bind()
        {
            // The fourth argument is a fixed account name, so every visitor sees the same rows
            // regardless of who is signed in.
            List<LogicTier.Models.PriceActivityInfo> result = new PriceActivityBL().getDynamic(null, null, null, "Draviria", null, null);
            if (result == null)
            {
                grData.DataSource = null;
                grData.DataBind();
            }
            else
            {
                grData.DataSource = result;
                grData.DataBind();
            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            // Clear the previous alert
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            // Split the incoming string to catch the Param(1) and the Param(2) 
            string[] param = e.Parameter.Split(';');
            // Parameters arrive as action;value, for example delete;42. Anything without exactly
            // one semicolon is ignored and leaves the alert empty.
            if (param.Length == 2)
            {
                if (param[0] == "filter")
                {
                    bind();
                }
                else if (param[0] == "delete")
                {
                    // Calls Active(id, 0) rather than removing a row. param[1] must be an integer
                    // or Convert.ToInt32 throws. A null result compares false against 0 and
                    // reports failure.
                    int? result = new PriceActivityBL().Active(Convert.ToInt32(param[1]),0);
                    if (result > 0)
                    {
                        // successful 
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Xóa thành công!";
                    }
                    else
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Xóa KHÔNG thành công!";
                    }
                }
            }   
        }

        protected void upImages_FileUploadComplete(object sender, DevExpress.Web.FileUploadCompleteEventArgs e)
        {
            if (e.IsValid)
            {
                var todate = txFrom.Date;
                // Keeps the extension lower-case and without its dot, so Clip.MP4 yields mp4.
                string extension = System.IO.Path.GetExtension(e.UploadedFile.FileName).Replace(".", string.Empty).ToLower();

                var info = new LogicTier.Models.PriceActivityInfo();
                try
                {
                    // If hfId does not hold a number, the exception is swallowed and Id keeps its
                    // default value.
                    info.Id = Convert.ToInt32(hfId.Value);
                }
                catch { }
                string FolderPath = Server.MapPath("~/UploadFiles/PriceActivity/");
                if (!System.IO.Directory.Exists(FolderPath))
                {
                    System.IO.Directory.CreateDirectory(FolderPath);
                }
                var path = $"{FolderPath}/";
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                // Specify the upload file size limitation (300MB)
                long maxUploadFileSize = 314672800;
                if (e.UploadedFile.FileBytes.Length <= maxUploadFileSize)
                {
                    // The stored name is the result of UniqueId(10), an underscore, and the name
                    // returned by renamefile for the uploaded file.
                    string imageName = $"{WebApplication.Code.Permission.UniqueId(10)}_{WebApplication.Code.Permission.renamefile(e.UploadedFile.FileName)}";
                    e.UploadedFile.SaveAs(path + imageName);
                    info.FilePath = $"/UploadFiles/PriceActivity/{imageName}";
                    info.Active = 1;
                    // txtnamenew.Value must not be null, or ToString throws.
                    info.ActivityName = txtnamenew.Value.ToString();
                    info.FileType = extension;
                    info.ActivityDate = txFrom.Date;
                    new PriceActivityBL().Save(info);
                    e.CallbackData = "Lưu thành công!";
                }
                else
                {
                    e.CallbackData = "Dung lượng video quá lớn, tối đa 300MB";
                }
            }
            else
                e.CallbackData = "Chọn file";
        }
    }
}
