using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class StockBL
    {
        private const string select = @"SELECT s.StockId, s.EmployeeId, e.EmployeeCode, e.EmployeeName, sp.EmployeeName AS SupName, s.ShopId,
                o.ShopCode, o.ShopName, d.ObjectName AS Account, o.Region, o.City, s.ProductId, p.Product, p.Model,
                s.StockDate AS ""date"", s.Quantity, s.BlockStatus, s.ConfirmDate
            FROM Stock s JOIN Employee e ON e.EmployeeId = s.EmployeeId LEFT JOIN Employee sp ON sp.EmployeeId = e.ParentId
            LEFT JOIN Outlet o ON o.ShopId = s.ShopId LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId
            LEFT JOIN Products p ON p.ProductId = s.ProductId ";

        /// <summary>"yyyy-MM-dd" of a date text; null for an empty one.</summary>
        internal static string Day(string value)
        {
            return CodeHelper.Blank(value) == null ? null : CodeHelper.DateKey(value);
        }

        /// <summary>The stock rows of a PC for a day, a shop and a product category (null shop or product: all).</summary>
        public List<Stock> getByEmployee(int? empId, int? shopId, string rpDate, string product)
        {
            return SqlHelper.Query<Stock>(select + @"WHERE s.Deleted = 0 AND s.EmployeeId = @p0 AND (@p1 IS NULL OR s.ShopId = @p1)
                  AND s.StockDate = @p2 AND (@p3 IS NULL OR p.Product = @p3)
                ORDER BY o.ShopName, p.Model", empId, shopId, Day(rpDate), CodeHelper.Blank(product));
        }

        /// <summary>The stock rows the user sees; each null argument is no filter. BlockStatus: the viewer's level
        /// (PC 0, Sup 1, PM 2, Admin 3), who sees the rows not confirmed above it.</summary>
        public List<Stock> getList(string Region, int? ObjectId, int? ShopId, string city, string FromDate, string ToDate, int? ParentId,
            int? EmployeeId, string product, string model, int? BlockStatus, string userName)
        {
            return SqlHelper.Query<Stock>(EmployeeBL.ScopeCte("NULL", "@p11") + select + @"WHERE s.Deleted = 0
                  AND (@p0 IS NULL OR o.Region = @p0) AND (@p1 IS NULL OR o.ObjectId = @p1) AND (@p2 IS NULL OR s.ShopId = @p2)
                  AND (@p3 IS NULL OR o.City = @p3) AND (@p4 IS NULL OR s.StockDate >= @p4) AND (@p5 IS NULL OR s.StockDate <= @p5)
                  AND (@p6 IS NULL OR e.ParentId = @p6) AND (@p7 IS NULL OR s.EmployeeId = @p7)
                  AND (@p8 IS NULL OR p.Product = @p8) AND (@p9 IS NULL OR p.Model = @p9) AND (@p10 IS NULL OR s.BlockStatus <= @p10)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p11") + @"
                ORDER BY s.StockDate DESC, o.ShopName, p.Model",
                CodeHelper.Blank(Region), ObjectId, ShopId, CodeHelper.Blank(city), Day(FromDate), Day(ToDate), ParentId, EmployeeId,
                CodeHelper.Blank(product), CodeHelper.Blank(model), BlockStatus, CodeHelper.Blank(userName));
        }

        /// <summary>Confirms a row at a level (PC 0, Sup 1, PM 2, Admin 3): its BlockStatus becomes the level, so only
        /// the levels above may change it. False when the row is already confirmed at that level or above.</summary>
        public bool Confirm(long stockId, int? level)
        {
            if (level == null) return false;
            return SqlHelper.Execute("UPDATE Stock SET BlockStatus = @p1, ConfirmDate = @p2 WHERE StockId = @p0 AND Deleted = 0 AND BlockStatus < @p1",
                stockId, level, DateTime.Now) > 0;
        }

        public int Delete(long stockId)
        {
            return SqlHelper.Execute("UPDATE Stock SET Deleted = 1 WHERE StockId = @p0", stockId);
        }
    }
}
