using System;
using System.Web.UI;

namespace WebApplication.Code
{
    /// <summary>
    /// Base page of the signed-in users: the employee of the session is userInfo;
    /// a request without one goes to the sign-in page.
    /// </summary>
    public class Permission : Page
    {
        protected LogicTier.Models.Employee userInfo
        {
            get { return Session["UserInfo"] as LogicTier.Models.Employee; }
        }

        protected override void OnPreInit(EventArgs e)
        {
            if (userInfo == null)
            {
                Response.Redirect("~/Pages/Account/Login.aspx");
                return;
            }
            base.OnPreInit(e);
        }
    }
}
