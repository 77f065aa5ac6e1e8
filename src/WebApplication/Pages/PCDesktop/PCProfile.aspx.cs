using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LogicTier.Controllers;
using LogicTier.Models;
using DevExpress.Web;
using WebApplication.Code;
namespace WebApplication.Pages.PCDesktop
{
    public partial class PCProfile : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                load();
            }
        }
    }
}
