/*
 * Settings page code-behind; its load handler is empty, leaving its behaviour to the Permission
 * base class.
 */
using WebApplication.Code;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication.Pages
{
    public partial class Setting : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
