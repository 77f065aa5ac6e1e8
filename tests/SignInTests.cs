using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;
using Xunit;

namespace Tests
{
    /// <summary>Part A on the started site: sign in, the Permission redirect, change password, the PC desktop.</summary>
    public class SignInTests
    {
        /// <summary>Creates an employee of the position with a sign-in account; returns its user name.</summary>
        public static string CreateUser(string position, string password, string name = "Nguyễn Văn A")
        {
            // CreateUser writes through SqlHelper, so the connection must point at the started
            // site's database before the insert.
            Site.UseSiteDatabase();
            // The user name is the lower-cased position plus 8 hex characters of a new Guid, so
            // each call makes a distinct user, e.g. "pc" + "3f2a9c01" gives "pc3f2a9c01".
            string userName = position.ToLower() + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The employee code is the upper-cased user name and the phone is fixed;
            // PCProfileShowsTheEmployeeAndMenuAndLogsOut looks for both on the profile page.
            long id = SqlHelper.Insert("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, UserName, AccountId, Phone) VALUES (@p0, @p1, @p2, @p3, 1, '0901234567')",
                userName.ToUpper(), name, position, userName);
            // The password is stored as User.HashPassword gives it, so signing in with the plain
            // text must reach the same hash.
            SqlHelper.Execute("INSERT INTO User (UserName, Password, EmployeeId) VALUES (@p0, @p1, @p2)", userName, User.HashPassword(password), id);
            return userName;
        }

        [Theory]
        [InlineData("Admin", "/Pages/ReportDashboard.aspx")]
        [InlineData("PC", "/Pages/Employee/Support.aspx")]
        [InlineData("Sup", "/Pages/Suppervisor/Attendance.aspx")]
        [InlineData("CUSTOMER", "/Pages/CustomerMain.aspx")]
        public void EachPositionGoesToItsStartPage(string position, string startPage)
        {
            // Admin signs in with the existing "admin" account; every other position gets a fresh
            // user with password "secret1".
            string userName = position == "Admin" ? "admin" : CreateUser(position, "secret1");
            using (var site = new Site())
            {
                site.SignIn(userName, position == "Admin" ? "Admin@123" : "secret1");
                Assert.Equal(startPage, site.Location);
            }
        }

        [Fact]
        public void EmptyFieldOrWrongPasswordIsRefused()
        {
            using (var site = new Site())
            {
                site.Get("/Pages/Account/Login.aspx");
                // An empty password must be refused with the incomplete-input message.
                site.Post(new Dictionary<string, string> { { "UserName", "admin" }, { "Password", "" }, { "btSignIn", "x" } });
                Assert.Contains("Bạn chưa nhập đủ thông tin.", site.Html);
                // A wrong password and an unknown user name must show the same message.
                site.Post(new Dictionary<string, string> { { "UserName", "admin" }, { "Password", "wrong" }, { "btSignIn", "x" } });
                Assert.Contains("Sai Tên đăng nhập hoặc Mật khẩu", site.Html);
                site.Post(new Dictionary<string, string> { { "UserName", "nobody" }, { "Password", "wrong" }, { "btSignIn", "x" } });
                Assert.Contains("Sai Tên đăng nhập hoặc Mật khẩu", site.Html);
            }
        }

        [Fact]
        public void PermissionPageWithoutSignInGoesToSignIn()
        {
            using (var site = new Site())
            {
                site.Get("/Pages/Setting.aspx");
                // Contains rather than Equal, so the redirect may carry more than the sign-in
                // path.
                Assert.Contains("/Pages/Account/Login.aspx", site.Location);
            }
        }

        [Fact]
        public void ChangePasswordReplacesTheOldOne()
        {
            string userName = CreateUser("PC", "old-pass");
            using (var site = new Site())
            {
                site.SignIn(userName, "old-pass");
                site.Get("/Pages/Changepassword.aspx");
                // The mismatched confirmation is posted first; it must be refused and leave the
                // page open for the second post.
                site.Post(new Dictionary<string, string> { { "txtNewpassword", "new-pass" }, { "txtconfirmpassword", "other" }, { "ASPxButtonEdit2", "Lưu" } });
                Assert.Contains("Passwords do not match", site.Html);
                site.Post(new Dictionary<string, string> { { "txtNewpassword", "new-pass" }, { "txtconfirmpassword", "new-pass" }, { "ASPxButtonEdit2", "Lưu" } });
                // A successful change redirects to the sign-in page.
                Assert.Equal("/Pages/Account/Login.aspx", site.Location);
            }
            // A new Site has an empty cookie container, so this session starts signed out.
            using (var site = new Site())
            {
                site.SignIn(userName, "new-pass");
                Assert.Equal("/Pages/Employee/Support.aspx", site.Location);
                // The old password must now be refused.
                site.Get("/Pages/Account/Login.aspx");
                site.Post(new Dictionary<string, string> { { "UserName", userName }, { "Password", "old-pass" }, { "btSignIn", "x" } });
                Assert.Contains("Sai Tên đăng nhập hoặc Mật khẩu", site.Html);
            }
        }

        [Fact]
        public void PCProfileShowsTheEmployeeAndMenuAndLogsOut()
        {
            string userName = CreateUser("PC", "secret1", "Trần Thị Bình");
            using (var site = new Site())
            {
                site.SignIn(userName, "secret1");
                site.Get("/Pages/PCDesktop/PCProfile.aspx");
                Assert.Contains("Trần Thị Bình", site.Html);
                Assert.Contains(userName.ToUpper(), site.Html);
                Assert.Contains("0901234567", site.Html);
                // The HTML is decoded first, so an entity-encoded menu link still matches.
                Assert.Contains("/Pages/PCDesktop/PCSaleOut.aspx\">Bán hàng</a>", System.Net.WebUtility.HtmlDecode(site.Html));
                // Logging out is a postback whose event target is the master page's button, with
                // no extra fields.
                site.Post(new Dictionary<string, string>(), "ctl00$btLogOut");
                Assert.Equal("/Pages/Account/Login.aspx", site.Location);
                // After logging out, the same cookies must no longer open the profile.
                site.Get("/Pages/PCDesktop/PCProfile.aspx");
                Assert.Contains("/Pages/Account/Login.aspx", site.Location);
            }
        }

        [Theory]
        [InlineData("/Pages/HtmlMail.aspx")]
        [InlineData("/Pages/Employee/GPSHelper.aspx")]
        [InlineData("/Pages/TaskSchedule.aspx")]
        [InlineData("/Pages/Suppervisor/PGEvaluate.aspx")]
        public void PlainPagesOpen(string url)
        {
            using (var site = new Site())
            {
                site.Get(url);
                // Redirects are not followed, so OK means the page answered itself without sending
                // the browser to sign in.
                Assert.Equal(System.Net.HttpStatusCode.OK, site.Response.StatusCode);
            }
        }

        [Fact]
        public void SettingOpensBehindSignIn()
        {
            using (var site = new Site())
            {
                site.SignIn("admin", "Admin@123");
                site.Get("/Pages/Setting.aspx");
                // Once signed in, Setting answers OK instead of redirecting to sign-in.
                Assert.Equal(System.Net.HttpStatusCode.OK, site.Response.StatusCode);
            }
        }
    }
}
