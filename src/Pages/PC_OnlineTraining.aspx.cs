/*
 * Lists online-training lessons for the chosen product, and in each lesson's detail row shows a
 * gallery of that lesson's bank items as linked thumbnails. On first load the product radio list
 * is bound, the item labelled "REF" is preselected and the lessons are bound. Later, a callback
 * with the "filter" command rebinds the lessons for the newly chosen product. The gallery repeater
 * loads items by the detail row's key, and ItemDataBound turns each item's packed text into a
 * link.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using DevExpress.Web;
using DevExpress.Web.Data;

using System.Web.UI.WebControls.WebParts;
using LogicTier.Controllers;
using LogicTier.Models;
using LogicTier.Configuration;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public class PC_OnlineTraining : Permission
    {
        protected ASPxCallbackPanel ASPxCallbackPanel1;
        protected ASPxFormLayout AddCommentFormLayout;
        protected ASPxRadioButtonList rdProduct;
        protected ObjectDataSource odsProduct;
        protected ASPxButton btFilter;
        protected ASPxGridView gvLessions;
        protected HiddenField hfLessionId;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {

                odsProduct.DataBind();
                rdProduct.DataBind();

                // Every item whose text is "REF" is marked selected; bind reads SelectedItem, so
                // it expects one item to be selected.
                for (int i = 0; i < rdProduct.Items.Count; i++)
                {
                    if (rdProduct.Items[i].Text == "REF") {
                        rdProduct.Items[i].Selected = true;
                    }
                }
                bind();

            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            // The parameter is a ';'-separated command whose first part names the action; only
            // "filter" rebinds, and other commands just clear cpAlert.
            var inputs = e.Parameter.Split(';');
            if (inputs[0] == "filter" )
            {
                bind();
            }

        }

        void bind()
        {
            
            string product = null;
            product = rdProduct.SelectedItem.Value.ToString();

            // Lessons are fetched for the user's account and the selected product's value, with
            // "Other" as the last argument; a null result binds an empty grid.
            List<LogicTier.Models.Lessons> rs = new LessonsBL().getDynamic(null, userInfo.AccountId, product, "Other");
            if (rs != null)
            {
                gvLessions.DataSource = rs;
                gvLessions.DataBind();
            }
            else
            {
                gvLessions.DataSource = null;
                gvLessions.DataBind();
            }
        }

        protected void rptGallery_Init(object sender, EventArgs e)
        {

            Repeater _repeater = sender as Repeater;
            // The repeater is two naming containers below the detail row container; that
            // container's KeyValue is the lesson id used to load the lesson's bank items.
            GridViewDetailRowTemplateContainer templateContainer = _repeater.NamingContainer.NamingContainer as GridViewDetailRowTemplateContainer;
            var itemKey = templateContainer.KeyValue;
            if (itemKey != null)
            {
                int LessonID = Convert.ToInt32(itemKey);

                List<Lesson_bank> ps = new Lesson_bankBL().GetDynamic(LessonID);
                _repeater.DataSource = ps;
                _repeater.DataBind();
            }
        }

        protected void rptGallery_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no data, so only item and alternating item
            // rows are rewritten.
            if ((e.Item.ItemType != ListItemType.Item) && (e.Item.ItemType != ListItemType.AlternatingItem))
            {
                return;
            }
            else
            {
                Literal ltrSlide = e.Item.FindControl("ltrSlide") as Literal;
                if (ltrSlide != null)
                {
                    var splitItems = ltrSlide.Text.Split(';');
                    //0: Ispdf, 1: imageUrl, 2: LessonID, 3:ID
                    if (splitItems.Length > 0)
                    {
                        // An empty first part counts as not a PDF; any other value must parse as a
                        // Boolean. Parts 1 to 3 are read directly, so the packed text needs at
                        // least four parts.
                        var isPdf = !string.IsNullOrEmpty(splitItems[0]) ? Convert.ToBoolean(splitItems[0]) : false;
                        var imageUrl = Convert.ToString(splitItems[1]);

                        // Both branches link to the same view path built from the lesson id and
                        // item id. A non-PDF item shows its own image and a PDF item shows the
                        // fixed video icon; e.g. "False;a.png;7;12" links to lesson 7, item 12,
                        // showing a.png.
                        if (!isPdf)
                        {
                            ltrSlide.Text = String.Format("<a target='_blank' href='/online-training/view/" + splitItems[2] + "/" + splitItems[3] + "'><img class=\"img-responsive\" src='{0}' valign=\"top\"/></a>", imageUrl);
                        }
                        else {
                            ltrSlide.Text = "<a target='_blank' href='/online-training/view/" + splitItems[2] + "/" + splitItems[3] + "'><img class=\"img-responsive\" src='../Content/Images/icon_video.jpg' valign=\"top\"/></a>";
                        }

                    }
                }
            }
        }


    }
}
