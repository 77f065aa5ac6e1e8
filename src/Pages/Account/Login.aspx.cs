/*
 * Signs users in. It looks up the account by user name, hashes the typed password and compares it
 * with the stored hash. It then loads the matching Employee into session under UserInfo and
 * redirects according to that employee's Position.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LogicTier.Controllers;
using LogicTier.Models;

namespace WebApplication.Pages.Account
{
    public class Login : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected TextBox UserName;
        protected TextBox Password;
        protected Literal StatusText;

        protected void Page_Load(object sender, EventArgs e)
        {
            // On a postback Page_Load runs before the button's click handler, so the old session
            // is wiped first and SignIn then stores a fresh UserInfo.
            Session.RemoveAll();
        }

        protected void SignIn(Object sender, EventArgs e)
        {
            // Empty fields get a message and no lookup is made. The input is not trimmed here, so
            // a password made only of spaces passes this check.
            if (string.IsNullOrEmpty(UserName.Text) || string.IsNullOrEmpty(Password.Text))
            {
                StatusText.Text = "Bạn chưa nhập đủ thông tin.";
            }
            else
            {
                // Validate the user password
                User user = new UserBL().Login(UserName.Text);
                // The password is trimmed before hashing, so spaces typed around it do not affect
                // the match.
                byte[] hashedPassword = LogicTier.Models.User.HashPassword(Password.Text.Trim());

                // User logon status 
                if (user != null)
                {
                    // The hashes are compared through their Base64 forms, which are equal exactly
                    // when the byte arrays are equal.
                    if (Convert.ToBase64String(hashedPassword).Equals(Convert.ToBase64String(user.Password)))
                    {
                        //Set session
                        LogicTier.Models.Employee em = getUserInfo(user.UserName);
                        // A correct password with no Employee record gets the same message as a
                        // wrong password, and no UserInfo is left in session.
                        if (em != null)
                        {
                            Session["UserInfo"] = em; // User infomation                    
                        }
                        else
                        {
                            StatusText.Text = "Sai Tên đăng nhập hoặc Mật khẩu";
                            return;
                        }

                        //Check position
                        string pos = ((LogicTier.Models.Employee)Session["UserInfo"]).Position;

                        // Position is compared after upper-casing. PC, SUP and CUSTOMER each have
                        // their own landing page, and any other position goes to the report
                        // dashboard.
                        if (pos.ToUpper() == "PC")
                        {
                            Response.Redirect("~/Pages/Employee/Support.aspx");
                            return;
                        }
                        if (pos.ToUpper() == "SUP")
                        {
                            Response.Redirect("~/Pages/Suppervisor/Attendance.aspx");
                            return;
                        }
                        if (pos.ToUpper() == "CUSTOMER")
                        {
                            Response.Redirect("~/Pages/CustomerMain.aspx");
                            return;
                        }

                        Response.Redirect("~/Pages/ReportDashboard.aspx");
                    }
                    else
                    {
                        StatusText.Text = "Sai Tên đăng nhập hoặc Mật khẩu";
                    }
                }
                else
                {
                    StatusText.Text = "Sai Tên đăng nhập hoặc Mật khẩu";
                }
            }
        }

        /// <summary>
        /// GET EMPLOYEE BY USERNAME
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private LogicTier.Models.Employee getUserInfo(string userName)
        {
            try
            {
                EmployeeBL em = new EmployeeBL();
                return em.getByUserName(userName);
            }
            catch
            {
                throw;
            }
        }
    }
}
