using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class EmployeeBL
    {
        private const string select = @"SELECT e.*, a.AccountName, p.EmployeeName AS ParentName, p.Email AS ParentEmail
            FROM Employee e LEFT JOIN Account a ON a.AccountId = e.AccountId LEFT JOIN Employee p ON p.EmployeeId = e.ParentId ";

        public Employee getByUserName(string userName)
        {
            return SqlHelper.First<Employee>(select + "WHERE e.UserName = @p0 COLLATE NOCASE AND e.Deleted = 0", userName);
        }

        public bool Changepassword(string userName, byte[] password)
        {
            return SqlHelper.Execute("UPDATE User SET Password = @p1 WHERE UserName = @p0 COLLATE NOCASE", userName, password) > 0;
        }
    }
}
