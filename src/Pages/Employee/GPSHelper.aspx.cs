/*
 * Code-behind whose Page_Load is empty; it derives from Page rather than Permission.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LogicTier.Controllers;
using LogicTier.Models;

namespace WebApplication.Pages.Employee
{
    public partial class GPSHelper : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
  
        }
    }
}
