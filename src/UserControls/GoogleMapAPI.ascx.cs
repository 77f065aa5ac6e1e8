using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Web.UI.WebControls;

namespace WebApplication.UserControls
{
    public partial class GoogleMapAPI : System.Web.UI.UserControl
    {
        /// <summary>
        /// Runs on every request, postbacks included; no setup happens here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
