/*
 * Code-behind whose Page_Load is empty; it derives from Page, not Permission.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication.Pages.Suppervisor
{
    public partial class PGEvaluate : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
