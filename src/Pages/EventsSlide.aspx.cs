/*
 * Manages the image slides of one article, chosen by the Id query value. Two repeaters show the
 * same gallery list, a callback panel handles reload, reorder and delete commands, and an upload
 * control saves files to disk and records each one as a gallery row. Each data change that
 * succeeds ends with load, so both repeaters show the stored list, and the item-bound handlers
 * turn each bound image path into an img tag.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;

namespace WebApplication.Pages
{
    public partial class EventsSlide : Code.Permission
    {
        int indexfile = 0;
        /// <summary>
        /// Counts upload-complete events handled by this page instance, so the success message is
        /// set only after the last file of the batch.
        /// </summary>
        int indexfileImg = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                load();
            }
        }
        /// <summary>
        /// Parses the Id query value; a missing, empty, non-numeric or out-of-range value yields 0
        /// instead of throwing (e.g. ?Id=abc gives 0), so the property never returns null.
        /// </summary>
        private int? _ArticleId
        {
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["Id"]))
                    {
                        return Convert.ToInt32(Request.QueryString["Id"]);
                    }
                }
                catch
                {
                }
                return 0;
            }
        }
        private void load()
        {
            var list = ArticlesBL.GetGalleries(ArticlesGalleryId: null, ArticleId: _ArticleId);
            var list1 = ArticlesBL.GetGalleries(ArticlesGalleryId: null, ArticleId: _ArticleId);
            rptGallery.DataSource = list;
            rptGallery.DataBind();
            rplistGallery.DataSource = list1;
            rplistGallery.DataBind();
        }
        protected void aspxCallback_Callback(object sender, CallbackEventArgsBase e)
        {
            TabPage.JSProperties["cpAlert"] = string.Empty;
            // Commands are underscore-separated: 'filter', 'sort' followed by slide ids in display
            // order, or any other verb followed by the gallery id to delete, e.g. 'del_15'.
            string[] p = e.Parameter.Split('_');
            if (p[0] == "filter")
            {
                load();
            }
            else if (p[0] == "sort")
            {
                DataTable dtSort = new DataTable();
                dtSort.Columns.Add("Id", typeof(int));
                dtSort.Columns.Add("Sort", typeof(int));
                // Position in the parameter becomes the sort value from 1, e.g. 'sort_12_7_9'
                // gives rows (12,1), (7,2), (9,3); a bare 'sort' adds no rows and skips the store
                // call.
                for (int i = 1; i < p.Length; i++)
                {
                    int slideId = Convert.ToInt32(p[i]);
                    dtSort.Rows.Add(slideId, i);
                }
                if (dtSort.Rows.Count > 0)
                {
                    ArticlesBL.SortImages(dtSort);
                }
                load();
            }
            else
            {
                // A null result compared with 0 is false, so null and non-positive results both
                // take the failure branch, which does not reload.
                int? id = ArticlesBL.DeleteGallery(Convert.ToInt32(p[1]));
                if (id > 0)
                {
                    TabPage.JSProperties["cpAlert"] = "Xóa thành công!";
                    load();
                }
                else
                {
                    TabPage.JSProperties["cpAlert"] = "Xóa KHÔNG thành công!";
                }
            }
        }
        protected void upImages_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            if (e.IsValid)
            {
                ArticlesGallery g = new ArticlesGallery
                {
                    Id = 0,
                    ArticleId = _ArticleId
                };
                string uploadFolder = Server.MapPath("~/UploadFiles/Events/Slide/");
                // One folder per article, created on first use; e.g. article 42 and photo.jpg are
                // stored with path /UploadFiles/Events/Slide/42/photo.jpg.
                string path = string.Format("{0}{1}/", uploadFolder, _ArticleId);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                e.UploadedFile.SaveAs(path + e.UploadedFile.FileName);
                g.ImagePath = string.Format("/UploadFiles/Events/Slide/{0}/{1}", _ArticleId, e.UploadedFile.FileName);
                g.Index = indexfile;
                ArticlesBL.SaveGallery(g);
                indexfileImg++;
                // Once the counter reaches the number of files in the control, it resets and the
                // success text is returned as callback data.
                if (indexfileImg == upImages.UploadedFiles.Length)
                {
                    indexfileImg = 0;
                    e.CallbackData = "Lưu thành công!";
                }
            }
            // Runs even when the file failed validation, so the repeaters are rebound either way.
            load();
        }
        protected void rptGallery_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
            {
                return;
            }
            var ltrSlide = e.Item.FindControl("ltrSlide") as Literal;
            if (ltrSlide != null)
            {
                // The literal is bound to the image path, which becomes the src of the img tag;
                // header and footer rows were skipped above.
                string cap = ltrSlide.Text;
                ltrSlide.Text = string.Format("<img class=\"img-slide\" style=\"float: none\" src='{0}' valign=\"top\"/>", cap);
            }
        }
        protected void rplistGallery_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
            {
                return;
            }
            var ltrSlide = e.Item.FindControl("ltrSlide") as Literal;
            if (ltrSlide != null)
            {
                // Same transformation as rptGallery_ItemDataBound, applied to the second repeater.
                string cap = ltrSlide.Text;
                ltrSlide.Text = string.Format("<img class=\"img-slide\" style=\"float: none\" src='{0}' valign=\"top\"/>", cap);
            }
        }
    }
}
