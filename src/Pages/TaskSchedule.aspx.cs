/*
 * Page with an empty load handler; it derives from Page, not Permission.
 */
using System;
using System.Web;

namespace WebApplication.Pages
{
    public partial class TaskSchedule : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
