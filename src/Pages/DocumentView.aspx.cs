/*
 * Shows a price-activity attachment inline by writing HTML into the ltrview literal. The Id
 * query-string value selects rows through PriceActivityBL.getDynamic. Only the first row's
 * FileType and FilePath are used. If no row comes back, the literal is left as it is.
 */
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public class DocumentView : Permission
    {
        protected Literal ltrview;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing Id reaches Convert.ToInt32 as a null string, which yields 0 rather than
            // throwing, so getDynamic is called with id 0.
            List<PriceActivityInfo> lstCAT = new PriceActivityBL().getDynamic(Convert.ToInt32(Request.QueryString["Id"]), null, null, null, null, null);
            if (lstCAT != null && lstCAT.Count > 0)
            {
                // The checks are substring tests made in this order, so "pptx" and "xlsx" also
                // take the Office web viewer branch. The PDF and video branches only run for types
                // with none of those substrings. Any type not matched, images included, falls
                // through to a plain img tag.
                if (lstCAT[0].FileType.Contains("ppt") || lstCAT[0].FileType.Contains("xls"))
                {
                    // Office files can't be shown by the browser itself, so the stored FilePath is
                    // appended to a fixed file-host base and handed to the Office web viewer
                    // inside an iframe.
                    ltrview.Text = "<iframe frameborder=\"0\" src=\"https://view.officeapps.live.com/op/embed.aspx?src=https://files.example/" + lstCAT[0].FilePath + "\" width=\"1000\" height=\"600\"></iframe>";
                }
                else if (lstCAT[0].FileType.Contains("mp4"))
                {
                    ltrview.Text = "<video controls='controls' style=\"width: 100%\" autoplay=\"autoplay\"><source src='" + lstCAT[0].FilePath + "' type='video/mp4' /> </video>";
                }
                else if (lstCAT[0].FileType.Contains("pdf"))
                {
                    ltrview.Text = "<embed src='" + lstCAT[0].FilePath + "' type='application/pdf' width='100%' height='600px' />";
                }
                else
                {
                    ltrview.Text = "<img src='" + lstCAT[0].FilePath + "' style='width:100%' alt=\"\" />";
                }
            }
        }
    }
}
