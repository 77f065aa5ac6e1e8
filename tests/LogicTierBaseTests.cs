using System;
using System.IO;
using System.Linq;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using Xunit;

namespace Tests
{
    /// <summary>The business rules under sign-in, on a fresh database.</summary>
    public class LogicTierBaseTests
    {
        internal static void FreshDatabase()
        {
            // A new temp file each call, so each test starts from a database holding only the
            // seeded rows, such as the admin.
            SqlHelper.ConnectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), "talravo-test-" + Guid.NewGuid().ToString("N") + ".db");
        }

        [Fact]
        public void PasswordHashIsSha256AndLoginMatchesTheSeededAdmin()
        {
            FreshDatabase();
            // 32 bytes is the length of a SHA-256 digest.
            Assert.Equal(32, User.HashPassword("x").Length);
            Assert.NotEqual(User.HashPassword("a"), User.HashPassword("b"));
            // Login matches the user name regardless of case.
            User admin = new UserBL().Login("ADMIN");
            Assert.Equal(User.HashPassword("Admin@123"), admin.Password);
            Assert.Null(new UserBL().Login("nobody"));
            Assert.Equal("Admin", new EmployeeBL().getByUserName("admin").Position);
        }

        [Fact]
        public void ChangepasswordOnlyForAnExistingUser()
        {
            FreshDatabase();
            Assert.True(new EmployeeBL().Changepassword("admin", User.HashPassword("n3w")));
            Assert.Equal(User.HashPassword("n3w"), new UserBL().Login("admin").Password);
            Assert.False(new EmployeeBL().Changepassword("nobody", User.HashPassword("n3w")));
        }

        [Fact]
        public void PCDesktopMenuListsParentsBeforeChildren()
        {
            FreshDatabase();
            // The child has the lower id and sort order, so parent-first ordering cannot come from
            // either.
            SqlHelper.Execute("INSERT INTO Menu (MenuId, ParentId, MenuName, Url, Position, SortOrder) VALUES (10, 20, 'child', 'c', 'PCDesktop', 1), (20, NULL, 'parent', 'p', 'PCDesktop', 9)");
            var menu = new MenuBL().getPCDesktop();
            Assert.True(menu.FindIndex(m => m.MenuId == 20) < menu.FindIndex(m => m.MenuId == 10));
            Assert.All(menu.TakeWhile(m => m.ParentId == null), m => Assert.Null(m.ParentId));
            // This entry comes from the seeded menu, not from the insert above.
            Assert.Contains(menu, m => m.Url == "~/Pages/PCDesktop/PCProfile.aspx");
        }
    }
}
