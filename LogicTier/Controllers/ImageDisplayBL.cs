using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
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

        /// <summary>The photo filters of the lists: @p0 area, @p1 region, @p2 dealer (ObjectId), @p3 ShopId, @p4 year, @p5 month, @p6 from,
        /// @p7 to, @p8 user name (only what that user sees), @p9 product, @p10 isExport (each null: no filter).</summary>
        private const string filter = @"WHERE i.Deleted = 0 AND (@p0 IS NULL OR o.Area = @p0) AND (@p1 IS NULL OR o.Region = @p1)
                  AND (@p2 IS NULL OR o.ObjectId = @p2) AND (@p3 IS NULL OR i.ShopId = @p3)
                  AND (@p4 IS NULL OR CAST(strftime('%Y', i.ReportDate) AS INTEGER) = @p4) AND (@p5 IS NULL OR CAST(strftime('%m', i.ReportDate) AS INTEGER) = @p5)
                  AND (@p6 IS NULL OR i.ReportDate >= @p6) AND (@p7 IS NULL OR i.ReportDate <= @p7)
                  AND (@p9 IS NULL OR i.Product = @p9 COLLATE NOCASE) AND (@p10 IS NULL OR i.isExport = @p10) AND ";

        private static object[] Args(string area, string region, int? account, int? shopId, int? year, int? month, string fromDate, string toDate,
            string userName, string product, bool? isExport, params object[] more)
        {
            var args = new List<object> { CodeHelper.Blank(area), CodeHelper.Blank(region), account, shopId, year, month, StockBL.Day(fromDate),
                StockBL.Day(toDate), CodeHelper.Blank(userName), CodeHelper.Blank(product), isExport };
            args.AddRange(more);
            return args.ToArray();
        }

        /// <summary>One row per shop and report date (ShopId, ShopCode, ShopName, Account, ReportDate, EmployeeName) of the photos the
        /// filter keeps (the grids' master rows, newest first).</summary>
        private static List<ImageDisplay> Master(string more, object[] args)
        {
            return SqlHelper.Query<ImageDisplay>(EmployeeBL.ScopeCte("NULL", "@p8") + @"SELECT i.ShopId, o.ShopCode, o.ShopName, d.ObjectName AS Account,
                    i.ReportDate, group_concat(DISTINCT e.EmployeeName) AS EmployeeName
                FROM ImageDisplay i LEFT JOIN Employee e ON e.EmployeeId = i.EmployeeId LEFT JOIN Outlet o ON o.ShopId = i.ShopId
                LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId " + filter + EmployeeBL.ScopeWhere("e", "NULL", "@p8") + more + @"
                GROUP BY i.ShopId, i.ReportDate ORDER BY i.ReportDate DESC, o.ShopName", args);
        }

        /// <summary>The shops and dates of the photos (DisplayImage's odsSale); BlockStatus: the viewer's level, who sees the photos not
        /// confirmed above it.</summary>
        public List<ImageDisplay> getMaster(string Region, int? ObjectId, int? ShopId, string city, string FromDate, string ToDate, int? ParentId,
            int? EmployeeId, string product, int? BlockStatus, string userName)
        {
            return Master(@" AND (@p11 IS NULL OR o.City = @p11) AND (@p12 IS NULL OR e.ParentId = @p12) AND (@p13 IS NULL OR i.EmployeeId = @p13)
                  AND (@p14 IS NULL OR i.BlockStatus <= @p14)",
                Args(null, Region, ObjectId, ShopId, null, null, FromDate, ToDate, userName, product, null, CodeHelper.Blank(city), ParentId, EmployeeId, BlockStatus));
        }

        /// <summary>The shops and dates of the photos of a month (DisplayImageControlNew's odsSale).</summary>
        public List<ImageDisplay> getMasterMonth(string userName, int? Year, int? Month, string FromDate, string ToDate, string Area, string Region,
            int? ShopId, string Product, int? ObjectId)
        {
            return Master("", Args(Area, Region, ObjectId, ShopId, Year, Month, FromDate, ToDate, userName, Product, null));
        }

        /// <summary>The photos of a month the user sees (every product, chosen for the export or not).</summary>
        public List<ImageDisplay> dataRawNew(string region, int? account, int? shopId, int? year, int? month, string fromDate, string toDate, string userName)
        {
            return SqlHelper.Query<ImageDisplay>(EmployeeBL.ScopeCte("NULL", "@p8") + select + filter + EmployeeBL.ScopeWhere("e", "NULL", "@p8")
                + " ORDER BY i.ReportDate, o.ShopName, i.Product, i.Model, i.Id",
                Args(null, region, account, shopId, year, month, fromDate, toDate, userName, null, null));
        }

        /// <summary>Per dealer, the month's photos the user sees: "Dealer", "No. of shop", then the number of photos of each product
        /// (REF, WM, RAC, VC, RC, AP) and "Total".</summary>
        public DataTable getSummary(string userName, int year, int month, string region)
        {
            string sql = EmployeeBL.ScopeCte("NULL", "@p8") + "SELECT COALESCE(d.ObjectName, '') AS \"Dealer\", COUNT(DISTINCT i.ShopId) AS \"No. of shop\"";
            foreach (string product in new[] { "REF", "WM", "RAC", "VC", "RC", "AP" })
                sql += ", SUM(CASE WHEN upper(i.Product) = '" + product + "' THEN 1 ELSE 0 END) AS \"" + product + "\"";
            return SqlHelper.Table(sql + @", COUNT(*) AS ""Total""
                FROM ImageDisplay i LEFT JOIN Employee e ON e.EmployeeId = i.EmployeeId LEFT JOIN Outlet o ON o.ShopId = i.ShopId
                LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId " + filter + EmployeeBL.ScopeWhere("e", "NULL", "@p8") + @"
                GROUP BY d.ObjectName ORDER BY d.ObjectName", Args(null, region, null, null, year, month, null, null, userName, null, null));
        }

        /// <summary>The shops and dates of a month's photos; isExport 1: those having photos chosen for the export.</summary>
        public List<ImageDisplay> getImageExport(string area, string region, int? account, int? shopId, string shopCode, string shopName, int? year, int? month,
            int? parentId, int? employeeId, string model, string product, int? isExport, string userName)
        {
            return Master(@" AND (@p11 IS NULL OR o.ShopCode = @p11) AND (@p12 IS NULL OR o.ShopName LIKE '%' || @p12 || '%')
                  AND (@p13 IS NULL OR e.ParentId = @p13) AND (@p14 IS NULL OR i.EmployeeId = @p14) AND (@p15 IS NULL OR i.Model = @p15)",
                Args(area, region, account, shopId, year, month, null, null, userName, product, isExport == null ? (bool?)null : isExport == 1,
                    CodeHelper.Blank(shopCode), CodeHelper.Blank(shopName), parentId, employeeId, CodeHelper.Blank(model)));
        }

        /// <summary>The photos of a shop and a day chosen for the export.</summary>
        public List<ImageDisplay> getGetImagepptx(int shopId, string date)
        {
            return SqlHelper.Query<ImageDisplay>(select + "WHERE i.Deleted = 0 AND i.isExport = 1 AND i.ShopId = @p0 AND i.ReportDate = @p1 ORDER BY i.Product, i.Model, i.Id",
                shopId, StockBL.Day(date));
        }

        /// <summary>The ids of a comma list ("1,2," or "1, 2"); what is not a number is left out.</summary>
        private static string IdList(string ids)
        {
            var list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id)) list.Add(id.ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(",", list);
        }

        /// <summary>Of the photos of a shop and a day, exactly those listed (comma list of ids) are chosen for the export.</summary>
        public int isExportUpdate(string ids, int? shopId, string rpDate)
        {
            return SqlHelper.Execute("UPDATE ImageDisplay SET isExport = CASE WHEN Id IN (" + IdList(ids) + @") THEN 1 ELSE 0 END
                WHERE Deleted = 0 AND ShopId = @p0 AND ReportDate = @p1", shopId, StockBL.Day(rpDate));
        }

        /// <summary>Deletes the photos of a comma list of ids (a trailing comma is allowed; an empty list deletes nothing).</summary>
        public int DeleteMultiId(string ids)
        {
            string list = IdList(ids);
            if (list == "") return 0;
            return SqlHelper.Execute("UPDATE ImageDisplay SET Deleted = 1 WHERE Id IN (" + list + ")");
        }
    }
}
