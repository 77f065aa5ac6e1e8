/*
 * Builds an image slider for the product, shop and report date given in the query string. It
 * renders each photo URL as a list item inside the sliders element.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebApplication.Code;
using LogicTier.Controllers;
using LogicTier.Models;
namespace WebApplication.Pages
{
    public partial class Silder : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            
            if (!IsPostBack)
            {
                string slider = "";
                // A missing shopId converts to 0, because Convert.ToInt32 returns 0 for a null
                // string.
                List<ImageDisplay> listImage = bindImge(Request.QueryString["product"], Convert.ToInt32(Request.QueryString["shopId"]), Request.QueryString["rpDate"]);
                if (listImage != null && listImage.Count>0)
                {
                    for (int i = 0; i < listImage.Count; i++)
                    {
                        // Each photo is added as "<li><img src=...></li>"; an empty or null list
                        // leaves the slider empty.
                        slider = slider + "<li><img src=\"" + listImage[i].PhotoUrl + "\" /></li>";
                    }
                }
                sliders.InnerHtml = slider;
            }
        }
        private List<ImageDisplay> bindImge(string product, int? shopId, string rpDate)
        {
            // The report date is passed as both the start and end of the range, and the results
            // are limited to the current user name.
            return new ImageDisplayBL().dataRaw(null, null, null, shopId, null, null, null, rpDate, rpDate, null, null, null, product, null, userInfo.UserName, null);

        }
    }
}
