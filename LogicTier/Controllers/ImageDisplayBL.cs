using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class ImageDisplayBL
    {
        private const string select = @"SELECT i.Id, i.EmployeeId, e.EmployeeName, i.ShopId, o.ShopCode, o.ShopName, d.ObjectName AS Account,
                i.ReportDate, i.Product, i.Model, i.PhotoUrl, i.BinaryImg, i.Comment, i.isExport, i.Deleted
            FROM ImageDisplay i LEFT JOIN Employee e ON e.EmployeeId = i.EmployeeId LEFT JOIN Outlet o ON o.ShopId = i.ShopId
            LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId ";

        /// <summary>The photos the user (userName) sees; each null argument is no filter. account is the dealer (ObjectId);
        /// fromDate / toDate bound ReportDate; blockStatus: the viewer's level, who sees the photos not confirmed above it;
        /// isExport true: only the photos chosen for the export.</summary>
        public List<ImageDisplay> dataRaw(string area, string region, int? account, int? shopId, string shopCode, string shopName, string city,
            string fromDate, string toDate, int? parentId, int? employeeId, string model, string product, int? blockStatus, string userName,
            bool? isExport = null)
        {
            return SqlHelper.Query<ImageDisplay>(EmployeeBL.ScopeCte("NULL", "@p14") + select + @"WHERE i.Deleted = 0
                  AND (@p0 IS NULL OR o.Area = @p0) AND (@p1 IS NULL OR o.Region = @p1) AND (@p2 IS NULL OR o.ObjectId = @p2)
                  AND (@p3 IS NULL OR i.ShopId = @p3) AND (@p4 IS NULL OR o.ShopCode = @p4) AND (@p5 IS NULL OR o.ShopName LIKE '%' || @p5 || '%')
                  AND (@p6 IS NULL OR o.City = @p6) AND (@p7 IS NULL OR i.ReportDate >= @p7) AND (@p8 IS NULL OR i.ReportDate <= @p8)
                  AND (@p9 IS NULL OR e.ParentId = @p9) AND (@p10 IS NULL OR i.EmployeeId = @p10) AND (@p11 IS NULL OR i.Model = @p11)
                  AND (@p12 IS NULL OR i.Product = @p12 COLLATE NOCASE) AND (@p13 IS NULL OR i.BlockStatus <= @p13)
                  AND (@p15 IS NULL OR i.isExport = @p15)
                  AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p14") + @"
                ORDER BY i.ReportDate, o.ShopName, i.Product, i.Model, i.Id",
                CodeHelper.Blank(area), CodeHelper.Blank(region), account, shopId, CodeHelper.Blank(shopCode), CodeHelper.Blank(shopName),
                CodeHelper.Blank(city), StockBL.Day(fromDate), StockBL.Day(toDate), parentId, employeeId, CodeHelper.Blank(model),
                CodeHelper.Blank(product), blockStatus, CodeHelper.Blank(userName), isExport);
        }

        /// <summary>Today's photos of the signed-in employee (the session's user).</summary>
        public List<ImageDisplay> getToday(Employee user)
        {
            if (user == null) return new List<ImageDisplay>();
            return SqlHelper.Query<ImageDisplay>(select + "WHERE i.Deleted = 0 AND i.EmployeeId = @p0 AND i.ReportDate = @p1 ORDER BY o.ShopName, i.Product, i.Id",
                user.EmployeeId, DateTime.Now.ToString("yyyy-MM-dd"));
        }
    }
}
