/*
 * Lets the user held in userInfo set a new password. A DevExpress validation handler rejects the
 * confirmation box when it differs from the new password. The button handler then hashes the
 * trimmed new password, passes it to EmployeeBL.Changepassword under that user name, and redirects
 * to the login page when the call reports success.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages
{
    public partial class Changepassword : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void txtconfirmpassword_Validation(object sender, ValidationEventArgs e)
        {
            // Checks the match only when earlier validation passed, so an error already set on
            // this box is not overwritten.
            if (e.IsValid)
            {
                if (txtNewpassword.Text != txtconfirmpassword.Text)
                {
                    e.ErrorText = "Passwords do not match";
                    e.IsValid = false;
                }
            }
        }

        protected void ASPxButtonEdit2_Click(object sender, EventArgs e)
        {
            EmployeeBL _employeeBL = new EmployeeBL();
            // The boxes are compared untrimmed but the stored hash uses the trimmed text, so
            // "pass1 " typed twice passes the match and stores the hash of "pass1".
            bool Status = _employeeBL.Changepassword(userInfo.UserName, LogicTier.Models.User.HashPassword(txtNewpassword.Text.Trim()));
            // A false result sets no message and does not redirect, so the page simply renders
            // again.
            if (Status)
            {
                Response.Redirect("Account/Login.aspx");
            }
        }
    }
}
