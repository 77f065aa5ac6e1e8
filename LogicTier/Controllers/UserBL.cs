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
    }
}
