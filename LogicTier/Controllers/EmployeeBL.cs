using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class EmployeeBL
    {
        private const string select = @"SELECT e.*, a.AccountName, p.EmployeeName AS ParentName, p.Email AS ParentEmail
            FROM Employee e LEFT JOIN Account a ON a.AccountId = e.AccountId LEFT JOIN Employee p ON p.EmployeeId = e.ParentId ";

        private static readonly string[] uniqueFields = { "EmployeeCode", "IdNumber", "UserName", "Email", "Phone" };

        /// <summary>CTE "viewer" (the user given by id or user name) and "scope" (the viewer and everyone under them).</summary>
        internal static string ScopeCte(string idParam, string nameParam)
        {
            return @"WITH RECURSIVE viewer(Id, Position, AccountId) AS (
                SELECT EmployeeId, Position, AccountId FROM Employee
                WHERE Deleted = 0 AND (EmployeeId = " + idParam + " OR UserName = " + nameParam + @" COLLATE NOCASE)),
              scope(Id) AS (SELECT Id FROM viewer UNION SELECT c.EmployeeId FROM Employee c JOIN scope s ON c.ParentId = s.Id) ";
        }

        /// <summary>The employees a viewer sees: admin, PM and customer their whole account, the others themselves and those under them.</summary>
        internal static string ScopeWhere(string alias, string idParam, string nameParam)
        {
            return "((" + idParam + " IS NULL AND " + nameParam + " IS NULL) OR " + alias + ".EmployeeId IN (SELECT Id FROM scope)"
                + " OR EXISTS (SELECT 1 FROM viewer v WHERE lower(v.Position) IN ('admin', 'pm', 'customer') AND (v.AccountId IS NULL OR v.AccountId = " + alias + ".AccountId)))";
        }

        public Employee getByUserName(string userName)
        {
            return SqlHelper.First<Employee>(select + "WHERE e.UserName = @p0 COLLATE NOCASE AND e.Deleted = 0", userName);
        }

        public bool Changepassword(string userName, byte[] password)
        {
            return SqlHelper.Execute("UPDATE User SET Password = @p1 WHERE UserName = @p0 COLLATE NOCASE", userName, password) > 0;
        }

        /// <summary>The employee list of the Employees page (ObjectDataSource odsEmployee).</summary>
        public List<Employee> getList(int? AccountId, string empCode, string pos, int? parentId, string emplName, int? userId)
        {
            return getList(AccountId, empCode, pos, parentId, emplName, userId, null, null);
        }

        /// <summary>Employees; each null argument is no filter. deleted: null or 0 = current employees, 1 = deleted ones.
        /// userId / userName: only the employees that user sees.</summary>
        public List<Employee> getList(int? AccountId, string empCode, string pos, int? parentId, string emplName, int? userId, int? deleted = null, string userName = null)
        {
            return SqlHelper.Query<Employee>(ScopeCte("@p5", "@p7") + select
                + @"WHERE e.Deleted = COALESCE(@p6, 0)
                  AND (@p0 IS NULL OR e.AccountId = @p0)
                  AND (@p1 IS NULL OR e.EmployeeCode LIKE '%' || @p1 || '%')
                  AND (@p2 IS NULL OR e.Position = @p2 COLLATE NOCASE)
                  AND (@p3 IS NULL OR e.ParentId = @p3)
                  AND (@p4 IS NULL OR e.EmployeeName LIKE '%' || @p4 || '%')
                  AND " + ScopeWhere("e", "@p5", "@p7") + " ORDER BY e.EmployeeCode",
                AccountId, CodeHelper.Blank(empCode), CodeHelper.Blank(pos), parentId, CodeHelper.Blank(emplName), userId, deleted, CodeHelper.Blank(userName));
        }

        /// <summary>The possible parents of a position: current employees of a higher rank, nearest rank first.</summary>
        public List<Employee> getParentByPosition(string position)
        {
            return SqlHelper.Query<Employee>(select + @"JOIN Position r ON r.Position = e.Position
                WHERE e.Deleted = 0 AND r.Level IS NOT NULL
                  AND (@p0 IS NULL OR r.Level < (SELECT Level FROM Position WHERE Position = @p0))
                ORDER BY r.Level DESC, e.EmployeeName", CodeHelper.Blank(position));
        }

        /// <summary>The current employee, other than empId, whose fieldName equals fieldValue; null if none.</summary>
        public Employee checkExists(string fieldName, string fieldValue, int? empId)
        {
            if (Array.IndexOf(uniqueFields, fieldName) < 0) throw new ArgumentException("Unknown field " + fieldName, "fieldName");
            if (CodeHelper.Blank(fieldValue) == null) return null;
            return SqlHelper.First<Employee>(select + "WHERE e." + fieldName + " = @p0 COLLATE NOCASE AND e.Deleted = 0 AND (@p1 IS NULL OR e.EmployeeId <> @p1) LIMIT 1",
                fieldValue.Trim(), empId);
        }

        /// <summary>An employee holding the next free code after the top existing one.</summary>
        public Employee getTopCode()
        {
            var top = SqlHelper.Scalar("SELECT EmployeeCode FROM Employee ORDER BY EmployeeCode DESC LIMIT 1") as string;
            return new Employee { EmployeeCode = CodeHelper.NextCode(top, "NV0001") };
        }

        public int Insert(Employee e)
        {
            if (e.AccountId != null && e.AccountName != null)
                SqlHelper.Execute("INSERT OR IGNORE INTO Account (AccountId, AccountName) VALUES (@p0, @p1)", e.AccountId, e.AccountName);
            return (int)SqlHelper.Insert(@"INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId, ShopId,
                    IdNumber, Sex, Birthday, Phone, Email, Address, Pic, ShiftType)
                VALUES (@p0, @p1, @p2, @p3, NULLIF(@p4, ''), @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)",
                e.EmployeeCode, e.EmployeeName, e.Position, e.ParentId, e.UserName, e.AccountId, e.ShopId,
                e.IdNumber, e.Sex, e.Birthday, e.Phone, e.Email, e.Address, e.Pic, e.ShiftType);
        }

        /// <summary>Updates an employee; a missing code, user name, account, shop or picture keeps the stored one.</summary>
        public int Update(Employee e)
        {
            return SqlHelper.Execute(@"UPDATE Employee SET EmployeeCode = COALESCE(NULLIF(@p1, ''), EmployeeCode), EmployeeName = @p2,
                    Position = @p3, ParentId = @p4, UserName = COALESCE(NULLIF(@p5, ''), UserName), AccountId = COALESCE(@p6, AccountId),
                    ShopId = COALESCE(@p7, ShopId), IdNumber = @p8, Sex = @p9, Birthday = @p10, Phone = @p11, Email = @p12,
                    Address = @p13, Pic = COALESCE(@p14, Pic), ShiftType = @p15
                WHERE EmployeeId = @p0",
                e.EmployeeId, e.EmployeeCode, e.EmployeeName, e.Position, e.ParentId, e.UserName, e.AccountId, e.ShopId,
                e.IdNumber, e.Sex, e.Birthday, e.Phone, e.Email, e.Address, e.Pic, e.ShiftType);
        }

        /// <summary>Marks the employee deleted and removes their sign-in account.</summary>
        public int Delete(int id)
        {
            return SqlHelper.Execute("UPDATE Employee SET Deleted = 1 WHERE EmployeeId = @p0; DELETE FROM User WHERE EmployeeId = @p0", id);
        }

        /// <summary>The current employees the user userName (or userId) sees, filtered as getList.</summary>
        public List<Employee> getListAdmin(int? AccountId, string empCode, string pos, int? parentId, string userName, int? userId)
        {
            return getList(AccountId, empCode, pos, parentId, null, userId, null, userName);
        }
    }
}
