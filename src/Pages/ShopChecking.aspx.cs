/*
 * Lists shop-checking file records for the user's account, removes them by callback and uploads
 * new files tagged with a month and year. The callback parameter has the form "command;id".
 * Uploads read the hidden field hfId, which starts at "-1", as the record id. After a valid upload
 * the grid is rebound from ShopCheckingBL.getDynamic for the account.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class ShopChecking : Permission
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
            List<ShopCheckingInfo> listData = new ShopCheckingBL().getDynamic(null, userInfo.AccountId, null, null);
            // A null result from the data layer binds an empty grid, not the previous rows.
            if (listData != null)
            {
                grData.DataSource = listData;
                grData.DataBind();
            }
            else
            {
                grData.DataSource = null;
                grData.DataBind();
            }
        }
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            string[] param = e.Parameter.Split(';');
            // Only parameters with exactly two parts are handled, for example "filter;0" or
            // "delete;12".
            if (param.Length == 2)
            {
                if (param[0] == "filter")
                {
                    Session["filter"] = true;
                    bind();
                }
                else if(param[0] == "delete" && new ShopCheckingBL().getDynamic(Convert.ToInt32(param[1]), userInfo.AccountId, null, null).Count > 0)
                {
                    new ShopCheckingBL().Active(Convert.ToInt32(param[1]),0);
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Xóa thành công";
                }
            }
        }

        protected void upImages_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            if (e.IsValid)
            {
                // Month and year must be chosen before anything is saved; the client gets the
                // Vietnamese prompt "choose month" or "choose year".
                if (cbmonth.Value == null)
                {
                    e.CallbackData = "Chọn tháng";
                    return;
                }
                if (cbyear.Value == null)
                {
                    e.CallbackData = "Chọn năm";
                    return;
                }
                // Stores the extension in lower case without its dot, for example "Report.PDF"
                // gives "pdf".
                string fileType = Path.GetExtension(e.UploadedFile.FileName).Replace(".", string.Empty).ToLower();

                ShopCheckingInfo shopChecking = new ShopCheckingInfo();
                try
                {
                    // If hfId is not a number, the error is swallowed and Id keeps its default.
                    shopChecking.Id = Convert.ToInt32(hfId.Value);
                }
                catch
                {
 
                }
                            
                string folderPath = Server.MapPath("~/UploadFiles/ShopChecking/");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                string fileDir = string.Format("{0}/", folderPath);
                if (!Directory.Exists(fileDir))
                {
                    Directory.CreateDirectory(fileDir);
                }

                //300MB
                long limitFileSize = 314672800;

                // Files larger than limitFileSize bytes are rejected with a size message, and the
                // method returns without saving or rebinding.
                if (e.UploadedFile.FileBytes.Length <= limitFileSize)
                {

                    // The random UniqueId prefix keeps files with the same name from overwriting
                    // each other in the shared folder.
                    string fileName = string.Format("{0}_{1}", Code.Permission.UniqueId(10), Code.Permission.renamefile(e.UploadedFile.FileName));
                    e.UploadedFile.SaveAs(fileDir + fileName);

                    shopChecking.AccountId = userInfo.AccountId;
                    shopChecking.AccountName = userInfo.AccountName;
                    // The stored path is site-relative, so the file can be linked from the web
                    // root.
                    shopChecking.FilePath = string.Format("/UploadFiles/ShopChecking/{0}", fileName);
                    shopChecking.Active = 1;
                    shopChecking.FileName = txtnamenew.Value.ToString();
                    shopChecking.FileType = fileType;
                    shopChecking.Month = Convert.ToInt32(cbmonth.Value);
                    shopChecking.Year = Convert.ToInt32(cbyear.Value);
                    new ShopCheckingBL().Save(shopChecking);
                    e.CallbackData = "Lưu thành công!";
                } else
                {
                    e.CallbackData = "Dung lượng video quá lớn, tối đa 300MB";
                    return;
                }
            }
            // Rebinds the grid after a save or an invalid upload; the early returns above skip
            // this.
            bind();
        }
    }
}
