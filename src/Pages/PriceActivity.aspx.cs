/*
 * Lists price activities filtered by year and month, deletes one by id on request, and saves an
 * uploaded file as a new activity record along with the form's brand, dealer, date and name. The
 * filter callback and the upload handler both finish by rebinding grData. The delete path and an
 * oversized upload do not rebind.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication.Pages
{
    public partial class PriceActivity : WebApplication.Code.Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                bind();
                // hfId starts at "-1", and the upload handler copies it into the record's Id.
                hfId.Value = "-1";
            }
        }

        private void bind()
        {
            int? year = null;
            int? month = null;
            // Index 0 of either combo leaves that filter null, so getAdmin receives no year or
            // month for it.
            if (cbYear.SelectedIndex > 0) year = Convert.ToInt32(cbYear.SelectedItem.Value);
            if (cbMonth.SelectedIndex > 0) month = Convert.ToInt32(cbMonth.SelectedItem.Value);
            List<PriceActivityInfo> lstActivity = new PriceActivityBL().getAdmin(null,year, month,null);
            if (lstActivity != null)
            {
                grData.DataSource = lstActivity;
                grData.DataBind();
            }
            else
            {
                grData.DataSource = null;
                grData.DataBind();
            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            // The parameter is a ';'-separated command: "filter" sets Session["filter"] and
            // rebinds, and "del;<id>" deletes that id without rebinding the grid.
            string[] param = e.Parameter.Split(';');
            if (param[0] == "filter")
            {
                Session["filter"] = true;
                bind();
            }
            else if (param[0] == "del")
            {
                new PriceActivityBL().Delete(Convert.ToInt32(param[1]));
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Xóa thành công!";
            }
        }

        protected void upImages_FileUploadComplete(object sender, DevExpress.Web.FileUploadCompleteEventArgs e)
        {
            if (e.IsValid)
            {
                // The extension is stored in lower case without its dot, so "Clip.MP4" gives
                // "mp4".
                string fileExtension = Path.GetExtension(e.UploadedFile.FileName).Replace(".", string.Empty).ToLower();

                PriceActivityInfo ifor = new PriceActivityInfo() { };
                // A value that cannot be converted leaves Id at its default.
                try { ifor.Id = Convert.ToInt32(hfId.Value); } catch { }
                /*tạo thư mục*/
                string webPath2 = Server.MapPath("~/UploadFiles/PriceActivity/");
                if (!Directory.Exists(webPath2))
                {
                    Directory.CreateDirectory(webPath2);
                }
                // wForder is the same folder as webPath2 with '/' appended, and it serves as the
                // prefix of the saved file's path.
                string wForder = string.Format("{0}/", webPath2);
                if (!Directory.Exists(wForder))
                {
                    Directory.CreateDirectory(wForder);
                }

                long maxBytes = 314672800L;

                // Files larger than maxBytes are rejected with a message and return before bind,
                // so nothing is saved or rebound.
                if (e.UploadedFile.FileBytes.Length <= maxBytes)
                {
                    // The stored name is a UniqueId(10) value, an underscore and the renamefile
                    // result.
                    string pathFile = string.Format("{0}_{1}", Code.Permission.UniqueId(10), Code.Permission.renamefile(e.UploadedFile.FileName));

                    e.UploadedFile.SaveAs(wForder + pathFile);

                    /*Lưu CSDL*/
                    try
                    {
                        // Selection or conversion failures for brand and dealer are swallowed,
                        // leaving those fields at their defaults.
                        ifor.BrandName = cbBrand.SelectedItem.Text;
                        ifor.BrandId = Convert.ToInt32(cbBrand.Value);
                    }
                    catch
                    {

                    }

                    try
                    {
                        ifor.DealerName = cbAccount.SelectedItem.Text;
                        ifor.DealerId = Convert.ToInt32(cbAccount.Value);
                    }
                    catch
                    {

                    }
                    // FilePath is a site-relative URL under /UploadFiles/PriceActivity, matching
                    // the folder the file was saved to.
                    ifor.FilePath = string.Format("/UploadFiles/PriceActivity/{0}", pathFile);
                    ifor.Active = 1;
                    ifor.ActivityDate = Convert.ToDateTime(deDatePost.Value);
                    ifor.ActivityName = txtnamenew.Value.ToString();
                    ifor.FileType = fileExtension;
                    /*lưu CSDL*/
                    new PriceActivityBL().Save(ifor);
                    e.CallbackData = "Lưu thành công!";
                }
                else
                {
                    e.CallbackData = "Dung lượng video quá lớn, tối đa 300MB";
                    return;
                }
            }

            bind();
        }

        protected void deDatePost_Init(object sender, EventArgs e)
        {
            // The post date defaults to the server's current time when the editor is initialised.
            deDatePost.Value = System.DateTime.Now;
        }
    }
}
