/*
 * Code-behind for the sell-out quantity chart page, whose server-side Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;
using LogicTier.Controllers;
namespace WebApplication.Pages.App
{
    public partial class SelloutChartQty : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
