/*
 * Serves the image bytes held in Session["ImageUploaded"] as a JPEG, scaled down to the
 * query-string width, and writes the same scaled bytes to UploadFiles/Answer/Images under the
 * file-name part of the fileName parameter.
 */
using DevExpress.Data.Filtering;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Linq;
using System.Web.UI;
using DevExpress.Web;
using System.IO;
using System.Web;
using System.Drawing;
using WebApplication.Code;
using DevExpress.Spreadsheet;

namespace WebApplication.Pages
{
    public partial class ImageAnswerUploaded : System.Web.UI.Page
    {
    
        protected void Page_Load(object sender, EventArgs e)
        {
            int width = int.Parse(Request.QueryString["width"].ToString());
            string fileName = Request.QueryString["fileName"].ToString();
            Response.ContentType = "image/jpg";
            Image img = Utils.byteArrayToImage((byte[])Session["ImageUploaded"]);

            byte[] data = (byte[])Session["ImageUploaded"];
            // With width 200, an 800-pixel-wide image is cut to 200 and a 150-pixel-wide one is
            // redrawn at 150, so the image is never enlarged.
            if (img.Width > width)
                data = Utils.CreateThumbnail(data, "", width);
            else
                data = Utils.CreateThumbnail(data, "", img.Width);


            img = Utils.byteArrayToImage(data);
            img.Save(Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
            string path = Path.Combine(MapPath("~/UploadFiles/Answer/"), "Images");

            Utils.WriteImage(data, path, Path.GetFileName(fileName));

        }
    }
}
