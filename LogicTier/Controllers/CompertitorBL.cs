/*
 * Reads and writes competitor records in the Compertitor table through SqlHelper, whose numbered
 * parameters @p0, @p1 and so on bind in argument order. The readers share one select that adds the
 * employee name, the shop, its region and city, and the ObjectData name as Account. They hide
 * soft-deleted rows. getCompertitor also limits rows to the user's scope through EmployeeBL's
 * ScopeCte and ScopeWhere, both given the user name as @p9. The writers raise BlockStatus, set
 * Deleted, or overwrite or add a row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class CompertitorBL
    {
        /// <summary>
        /// The left joins keep a record whose employee, shop or dealer is missing, with nulls in
        /// the added columns. Callers append their WHERE clause right after the trailing space.
        /// </summary>
        private const string select = @"SELECT c.*, e.EmployeeName, o.ShopName, d.ObjectName AS Account, o.Region, o.City
            FROM Compertitor c LEFT JOIN Employee e ON e.EmployeeId = c.EmployeeId LEFT JOIN Outlet o ON o.ShopId = c.ShopId
                LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId ";

        /// <summary>
        /// Turns a blank date text into null, so the query's IS NULL test drops that bound. Any
        /// other text becomes DateKey's key, which is compared against date(ReportDate).
        /// </summary>
        private static string Day(string value)
        {
            return CodeHelper.Blank(value) == null ? null : CodeHelper.DateKey(value);
        }

        /// <summary>A PC's records (the user's own when EmployeeId is null) between two dates; each null argument is no filter.</summary>
        public List<Compertitor> getList(string userName, int? EmployeeId, int? shopId, string reporttype, string brand, string fromDate, string toDate)
        {
            // When both EmployeeId and userName are null, no row matches, since neither side of
            // the OR can be true.
            return SqlHelper.Query<Compertitor>(select + @"WHERE c.Deleted = 0
                  AND (c.EmployeeId = @p1 OR (@p1 IS NULL AND e.UserName = @p0 COLLATE NOCASE))
                  AND (@p2 IS NULL OR c.ShopId = @p2) AND (@p3 IS NULL OR c.reporttype = @p3) AND (@p4 IS NULL OR c.Brand = @p4)
                  AND (@p5 IS NULL OR date(c.ReportDate) >= @p5) AND (@p6 IS NULL OR date(c.ReportDate) <= @p6)
                ORDER BY c.ReportDate DESC, c.CompertitorId DESC",
                CodeHelper.Blank(userName), EmployeeId, shopId, CodeHelper.Blank(reporttype), CodeHelper.Blank(brand), Day(fromDate), Day(toDate));
        }

        /// <summary>The records the user sees (his people's; admin and PM: the account's), each null argument no filter.
        /// No user: none. BlockStatus: the rows up to that level. reporttype: 0 prices, 1 displays, otherwise both.</summary>
        public List<Compertitor> getCompertitor(string Region, int? ObjectId, int? ShopId, string city, string FromDate, string ToDate,
            int? ParentId, int? EmployeeId, int? BlockStatus, string userName, int? reporttype)
        {
            // Maps the numeric type to the stored text: 0 gives "Price" and 1 gives "Display". Any
            // other value or null gives null, which the @p10 test treats as no filter.
            string type = reporttype == 0 ? "Price" : reporttype == 1 ? "Display" : null;
            // The arguments bind by position, so userName must stay tenth (@p9) to match the scope
            // strings. The @p9 IS NOT NULL test returns no rows without a user.
            return SqlHelper.Query<Compertitor>(EmployeeBL.ScopeCte("NULL", "@p9") + select + @"WHERE c.Deleted = 0
                  AND (@p0 IS NULL OR o.Region = @p0) AND (@p1 IS NULL OR o.ObjectId = @p1) AND (@p2 IS NULL OR c.ShopId = @p2)
                  AND (@p3 IS NULL OR o.City = @p3) AND (@p4 IS NULL OR date(c.ReportDate) >= @p4) AND (@p5 IS NULL OR date(c.ReportDate) <= @p5)
                  AND (@p6 IS NULL OR e.ParentId = @p6) AND (@p7 IS NULL OR c.EmployeeId = @p7) AND (@p8 IS NULL OR c.BlockStatus <= @p8)
                  AND (@p10 IS NULL OR c.reporttype = @p10) AND @p9 IS NOT NULL AND " + EmployeeBL.ScopeWhere("e", "NULL", "@p9") + @"
                ORDER BY c.ReportDate DESC, c.CompertitorId DESC",
                CodeHelper.Blank(Region), ObjectId, ShopId, CodeHelper.Blank(city), Day(FromDate), Day(ToDate), ParentId, EmployeeId,
                BlockStatus, CodeHelper.Blank(userName), type);
        }

        /// <summary>The display records between two dates (null: no limit) for the pivot: Product, ShopName, Account, Region, ReportDate, Quantity.</summary>
        public List<Compertitor> getDisplay(string FromDate, string ToDate)
        {
            return SqlHelper.Query<Compertitor>(select + @"WHERE c.Deleted = 0 AND c.reporttype = 'Display'
                  AND (@p0 IS NULL OR date(c.ReportDate) >= @p0) AND (@p1 IS NULL OR date(c.ReportDate) <= @p1)
                ORDER BY c.ReportDate", Day(FromDate), Day(ToDate));
        }

        /// <summary>The brands a competitor record names (Brand).</summary>
        public List<Compertitor> getBrand()
        {
            return SqlHelper.Query<Compertitor>("SELECT BrandName AS Brand FROM Brand ORDER BY BrandName");
        }

        /// <summary>Raises a record's BlockStatus to blockSt; false when it is already there or above (or not found).</summary>
        public bool Confirm(long id, int? blockSt)
        {
            if (blockSt == null) return false;
            // The BlockStatus < @p1 test lets the status only move forward: with a stored 2,
            // Confirm(id, 1) and Confirm(id, 2) change nothing and return false. Deleted records
            // are skipped too.
            return SqlHelper.Execute("UPDATE Compertitor SET BlockStatus = @p1 WHERE CompertitorId = @p0 AND Deleted = 0 AND BlockStatus < @p1", id, blockSt) > 0;
        }

        public int Delete(long id)
        {
            // Soft delete: the row stays, and the readers, which require Deleted = 0, stop showing
            // it. Returns the number of rows changed, 0 for an unknown id.
            return SqlHelper.Execute("UPDATE Compertitor SET Deleted = 1 WHERE CompertitorId = @p0", id);
        }

        public int Update(Compertitor c)
        {
            // Every other listed field is overwritten, nulls included; only BlockStatus and
            // Deleted keep their stored value when given null. Model, Type and reporttype are left
            // as they are.
            return SqlHelper.Execute(@"UPDATE Compertitor SET EmployeeId = @p1, ShopId = @p2, ReportDate = @p3, Brand = @p4, BlockStatus = COALESCE(@p5, BlockStatus),
                    Deleted = COALESCE(@p6, Deleted), Product = @p7, Quantity = @p8 WHERE CompertitorId = @p0",
                c.CompertitorId, c.EmployeeId, c.ShopId, c.ReportDate, c.Brand, c.BlockStatus, c.Deleted, c.Product, c.Quantity);
        }

        /// <summary>Adds a record; returns its id.</summary>
        public int Insert(Compertitor c)
        {
            // A null BlockStatus is stored as -1 and a null Deleted as 0. The new key from
            // SqlHelper.Insert is cast to int.
            return (int)SqlHelper.Insert(@"INSERT INTO Compertitor (EmployeeId, ShopId, ReportDate, Brand, Product, Model, Type, Quantity, BlockStatus, Deleted, reporttype)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, COALESCE(@p8, -1), COALESCE(@p9, 0), @p10)",
                c.EmployeeId, c.ShopId, c.ReportDate, c.Brand, c.Product, c.Model, c.Type, c.Quantity, c.BlockStatus, c.Deleted, c.reporttype);
        }
    }
}
