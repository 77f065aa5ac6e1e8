using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class UserBL
    {
        /// <summary>The sign-in account of a user name, or null.</summary>
        public User Login(string userName)
        {
            return SqlHelper.First<User>("SELECT UserName, Password, EmployeeId FROM User WHERE UserName = @p0 COLLATE NOCASE", userName);
        }

        /// <summary>Creates the sign-in account of an employee (renaming the employee's old account OldUsername if there is one).</summary>
        public bool Insert(User user)
        {
            if (CodeHelper.Blank(user.UserName) == null || user.EmployeeId == null) return false;
            int n = 0;
            if (CodeHelper.Blank(user.OldUsername) != null)
                n = SqlHelper.Execute(@"UPDATE User SET UserName = @p0, Password = COALESCE(@p1, Password)
                    WHERE UserName = @p2 COLLATE NOCASE AND EmployeeId = @p3", user.UserName.Trim(), user.Password, user.OldUsername.Trim(), user.EmployeeId);
            if (n == 0)
            {
                if (user.Password == null) return false;
                n = SqlHelper.Execute("INSERT INTO User (UserName, Password, EmployeeId) VALUES (@p0, @p1, @p2)", user.UserName.Trim(), user.Password, user.EmployeeId);
            }
            SqlHelper.Execute("UPDATE Employee SET UserName = @p0 WHERE EmployeeId = @p1", user.UserName.Trim(), user.EmployeeId);
            return n > 0;
        }

        /// <summary>Updates the password of an existing account that is free or already the employee's, and links it to the employee.</summary>
        public bool Update(User user)
        {
            if (CodeHelper.Blank(user.UserName) == null || user.EmployeeId == null) return false;
            int n = SqlHelper.Execute(@"UPDATE User SET Password = COALESCE(@p1, Password), EmployeeId = @p2
                WHERE UserName = @p0 COLLATE NOCASE AND (EmployeeId IS NULL OR EmployeeId = @p2)", user.UserName.Trim(), user.Password, user.EmployeeId);
            if (n > 0)
                SqlHelper.Execute("UPDATE Employee SET UserName = (SELECT UserName FROM User WHERE UserName = @p0 COLLATE NOCASE) WHERE EmployeeId = @p1",
                    user.UserName.Trim(), user.EmployeeId);
            return n > 0;
        }
    }
}
