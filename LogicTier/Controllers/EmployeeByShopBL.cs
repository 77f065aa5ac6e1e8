using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class EmployeeByShopBL
    {
        private const string select = @"SELECT es.*, e.EmployeeCode, e.EmployeeName, e.Position, o.ShopCode, o.ShopName,
                e.EmployeeCode || ';' || COALESCE(e.EmployeeName, '') || ';' || date(es.ActiveDate) AS DisplayText
            FROM EmployeeByShop es JOIN Employee e ON e.EmployeeId = es.EmployeeId LEFT JOIN Outlet o ON o.ShopId = es.ShopId ";

        /// <summary>The shops of an employee, latest first; none for a null id.</summary>
        public List<EmployeeByShop> getList(int? employeeId)
        {
            return SqlHelper.Query<EmployeeByShop>(select + "WHERE es.EmployeeId = @p0 ORDER BY es.ActiveDate DESC, o.ShopCode", employeeId);
        }

        /// <summary>The employees (PCs) of a shop, latest first; none for a null id.</summary>
        public List<EmployeeByShop> getByShop(int? shopId)
        {
            return SqlHelper.Query<EmployeeByShop>(select + "WHERE es.ShopId = @p0 AND e.Deleted = 0 ORDER BY es.ActiveDate DESC, e.EmployeeCode", shopId);
        }

        /// <summary>The latest assignment of each employee of a shop, for the list box (Value EmployeeId, Text DisplayText).</summary>
        public List<EmployeeByShop> getChosen(int? shopId)
        {
            return SqlHelper.Query<EmployeeByShop>(select + @"WHERE es.ShopId = @p0 AND e.Deleted = 0
                AND es.ActiveDate = (SELECT MAX(x.ActiveDate) FROM EmployeeByShop x WHERE x.ShopId = es.ShopId AND x.EmployeeId = es.EmployeeId)
                ORDER BY e.EmployeeCode", shopId);
        }

        public int Insert(EmployeeByShop es)
        {
            return SqlHelper.Execute("INSERT INTO EmployeeByShop (EmployeeId, ShopId, ActiveDate, CatId, CatName) VALUES (@p0, @p1, @p2, @p3, @p4)",
                es.EmployeeId, es.ShopId, es.ActiveDate.HasValue ? (object)es.ActiveDate.Value.Date : null, es.CatId, es.CatName);
        }

        /// <summary>Removes the assignment of an employee to a shop from a date (a date text such as "yyyy-MM-dd").</summary>
        public int Delete(int? shopId, int? employeeId, string activeDate)
        {
            if (shopId == null || employeeId == null || CodeHelper.Blank(activeDate) == null) return 0;
            return SqlHelper.Execute("DELETE FROM EmployeeByShop WHERE ShopId = @p0 AND EmployeeId = @p1 AND date(ActiveDate) = @p2",
                shopId, employeeId, CodeHelper.DateKey(activeDate));
        }
    }
}
