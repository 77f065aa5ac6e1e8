using System;
using System.Collections.Generic;
using System.Data;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class OutletBL
    {
        private const string select = @"SELECT o.*, a.AccountName, d.ObjectName, d.ObjectName AS Account
            FROM Outlet o LEFT JOIN Account a ON a.AccountId = o.AccountId LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId ";

        /// <summary>
        /// checkExists puts fieldName straight into the SQL, so only these column names are
        /// accepted.
        /// </summary>
        private static readonly string[] uniqueFields = { "ShopCode", "ShopName" };

        /// <summary>An outlet holding the next free shop code after the top existing one.</summary>
        public static Outlet TopCode()
        {
            // ShopCode is ordered as text, so "top" means the last code in string order. When the
            // table is empty, top is null and NextCode gets "SH0001" as its second argument.
            var top = SqlHelper.Scalar("SELECT ShopCode FROM Outlet ORDER BY ShopCode DESC LIMIT 1") as string;
            return new Outlet { ShopCode = CodeHelper.NextCode(top, "SH0001") };
        }

        /// <summary>Removes the dealer activity (OutletActivity) of a month, every account.</summary>
        public static int DeleteOutletActivity(int month, int year)
        {
            // ActiveDate is matched on its first seven characters. MonthKey takes (year, month),
            // the reverse of this method's parameters. It must give the same "yyyy-MM" text, e.g.
            // year 2024 and month 3 give "2024-03".
            return SqlHelper.Execute("DELETE FROM OutletActivity WHERE substr(ActiveDate, 1, 7) = @p0", CodeHelper.MonthKey(year, month));
        }

        /// <summary>Adds an outlet of the shop import; returns its ShopId.</summary>
        public static int InsertTem(int? shopId, int? accountId, string accountName, string shopCode, string shopName, string address,
            string district, string city, string region, int? objectId, double? latitude, double? longitude, int deleted,
            int? isDelete, string statusName, string shopNotice, DateTime? fromDate, DateTime? toDate)
        {
            return Add(new Outlet
            {
                ShopId = shopId, AccountId = accountId, AccountName = accountName, ShopCode = shopCode, ShopName = shopName,
                Address = address, District = district, City = city, Region = region, ObjectId = objectId, Latitude = latitude,
                Longitude = longitude, IsDelete = isDelete, StatusName = statusName, ShopNotice = shopNotice, FromDate = fromDate, ToDate = toDate
            }, deleted);
        }

        private static int Add(Outlet o, int deleted)
        {
            // The account is added only when both its id and its name are given. With INSERT OR
            // IGNORE, an account already stored keeps its name.
            if (o.AccountId != null && o.AccountName != null)
                SqlHelper.Execute("INSERT OR IGNORE INTO Account (AccountId, AccountName) VALUES (@p0, @p1)", o.AccountId, o.AccountName);
            // A ShopId of 0 is stored as NULL. A null IsDelete is stored as 0 (active). UpdateDate
            // is always the local time now. The insert id is narrowed to int.
            return (int)SqlHelper.Insert(@"INSERT INTO Outlet (ShopId, AccountId, ShopCode, ShopName, Address, District, City, Region, ObjectId,
                    Latitude, Longitude, Deleted, IsDelete, StatusName, ShopNotice, FromDate, ToDate, UpdateDate, Area, Pic)
                VALUES (NULLIF(@p0, 0), @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, COALESCE(@p12, 0), @p13, @p14, @p15, @p16, @p17, @p18, @p19)",
                o.ShopId, o.AccountId, o.ShopCode, o.ShopName, o.Address, o.District, o.City, o.Region, o.ObjectId,
                o.Latitude, o.Longitude, deleted, o.IsDelete, o.StatusName, o.ShopNotice, o.FromDate, o.ToDate, DateTime.Now, o.Area, o.Pic);
        }

        /// <summary>Updates an outlet from the shop import; an empty (null) value keeps the stored one.</summary>
        public static int UpdateTem(int? shopId, string shopCode, string shopName, string address, string district, string city,
            string region, int? objectId, double? latitude, double? longitude, int deleted, int? isDelete, string statusName,
            string shopNotice, DateTime? fromDate, DateTime? toDate)
        {
            // Each null argument keeps the stored value, so this method can never clear a field.
            // The exceptions are Deleted and UpdateDate, which are always overwritten.
            return SqlHelper.Execute(@"UPDATE Outlet SET ShopCode = COALESCE(@p1, ShopCode), ShopName = COALESCE(@p2, ShopName),
                    Address = COALESCE(@p3, Address), District = COALESCE(@p4, District), City = COALESCE(@p5, City),
                    Region = COALESCE(@p6, Region), ObjectId = COALESCE(@p7, ObjectId), Latitude = COALESCE(@p8, Latitude),
                    Longitude = COALESCE(@p9, Longitude), Deleted = @p10, IsDelete = COALESCE(@p11, IsDelete),
                    StatusName = COALESCE(@p12, StatusName), ShopNotice = COALESCE(@p13, ShopNotice),
                    FromDate = COALESCE(@p14, FromDate), ToDate = COALESCE(@p15, ToDate), UpdateDate = @p16
                WHERE ShopId = @p0",
                shopId, shopCode, shopName, address, district, city, region, objectId, latitude, longitude, deleted,
                isDelete, statusName, shopNotice, fromDate, toDate, DateTime.Now);
        }

        /// <summary>The outlet, other than shopId, whose fieldName equals fieldValue; null if none.</summary>
        public Outlet checkExists(string fieldName, string fieldValue, int? shopId)
        {
            // fieldName is spliced into the SQL, so any name outside uniqueFields throws.
            if (Array.IndexOf(uniqueFields, fieldName) < 0) throw new ArgumentException("Unknown field " + fieldName, "fieldName");
            // A blank value is never reported as a duplicate.
            if (CodeHelper.Blank(fieldValue) == null) return null;
            // The value is trimmed and compared case-insensitively. Outlets marked Deleted are
            // ignored. A null shopId (a new outlet) excludes none, while a given one excludes that
            // outlet itself.
            return SqlHelper.First<Outlet>(select + "WHERE o." + fieldName + " = @p0 COLLATE NOCASE AND o.Deleted = 0 AND (@p1 IS NULL OR o.ShopId <> @p1) LIMIT 1",
                fieldValue.Trim(), shopId);
        }

        /// <summary>Outlets with their account and dealer names; each null argument is no filter.
        /// Isdelete: 0 = active, 1 = stopped. Outlets removed with Delete are never listed.</summary>
        public List<Outlet> getOutletWithReference(int? AccountId = null, int? objectId = null, string region = null,
            string shopCode = null, string shopName = null, int? Isdelete = null)
        {
            // The code and name filters are "contains" matches. A % or _ typed by the user acts as
            // a wildcard.
            return SqlHelper.Query<Outlet>(select + @"WHERE o.Deleted = 0
                  AND (@p0 IS NULL OR o.AccountId = @p0)
                  AND (@p1 IS NULL OR o.ObjectId = @p1)
                  AND (@p2 IS NULL OR o.Region = @p2)
                  AND (@p3 IS NULL OR o.ShopCode LIKE '%' || @p3 || '%')
                  AND (@p4 IS NULL OR o.ShopName LIKE '%' || @p4 || '%')
                  AND (@p5 IS NULL OR o.IsDelete = @p5)
                ORDER BY o.ShopCode",
                AccountId, objectId, CodeHelper.Blank(region), CodeHelper.Blank(shopCode), CodeHelper.Blank(shopName), Isdelete);
        }

        /// <summary>Every outlet of every account.</summary>
        public List<Outlet> getFull()
        {
            return SqlHelper.Query<Outlet>(select + "WHERE o.Deleted = 0 ORDER BY o.ShopCode");
        }

        /// <summary>The active outlets of an account, a dealer and a city (null: no filter), for a combo.</summary>
        public List<Outlet> getOutlet(int? AccountId, int? objectId, string City)
        {
            return SqlHelper.Query<Outlet>(select + @"WHERE o.Deleted = 0 AND o.IsDelete = 0
                  AND (@p0 IS NULL OR o.AccountId = @p0) AND (@p1 IS NULL OR o.ObjectId = @p1) AND (@p2 IS NULL OR o.City = @p2)
                ORDER BY o.ShopName", AccountId, objectId, CodeHelper.Blank(City));
        }

        /// <summary>Adds an outlet of the grid; returns its ShopId.</summary>
        public int Insert(Outlet o)
        {
            return Add(o, 0);
        }

        /// <summary>Updates an outlet of the grid; a missing account, picture or area keeps the stored one.</summary>
        public int Update(Outlet o)
        {
            // Unlike UpdateTem, only ShopCode (null or empty), AccountId, Area, Pic and IsDelete
            // keep their stored values. Every other column is overwritten, even with null.
            return SqlHelper.Execute(@"UPDATE Outlet SET ShopCode = COALESCE(NULLIF(@p1, ''), ShopCode), ShopName = @p2, AccountId = COALESCE(@p3, AccountId),
                    ObjectId = @p4, Area = COALESCE(@p5, Area), Region = @p6, City = @p7, District = @p8, Address = @p9, Latitude = @p10,
                    Longitude = @p11, Pic = COALESCE(@p12, Pic), IsDelete = COALESCE(@p13, IsDelete), StatusName = @p14, ShopNotice = @p15,
                    FromDate = @p16, ToDate = @p17, UpdateDate = @p18
                WHERE ShopId = @p0",
                o.ShopId, o.ShopCode, o.ShopName, o.AccountId, o.ObjectId, o.Area, o.Region, o.City, o.District, o.Address, o.Latitude,
                o.Longitude, o.Pic, o.IsDelete, o.StatusName, o.ShopNotice, o.FromDate, o.ToDate, DateTime.Now);
        }

        /// <summary>Removes an outlet from the lists (its history stays).</summary>
        public int Delete(int id)
        {
            // This is a soft delete. The lists filter on Deleted = 0, but GetById still returns
            // the outlet.
            return SqlHelper.Execute("UPDATE Outlet SET Deleted = 1, UpdateDate = @p1 WHERE ShopId = @p0", id, DateTime.Now);
        }

        /// <summary>Removes the outlets of a month (OutletByMonth) of an account (null: all accounts).</summary>
        public int DeleteTargetMonth(int? accountId, int month, int year)
        {
            // The account is matched through the outlet's current AccountId. A null account
            // removes the month for every outlet.
            return SqlHelper.Execute(@"DELETE FROM OutletByMonth WHERE substr(ActiveDate, 1, 7) = @p1
                AND (@p0 IS NULL OR ShopId IN (SELECT ShopId FROM Outlet WHERE AccountId = @p0))", accountId, CodeHelper.MonthKey(year, month));
        }

        /// <summary>The target template of a month: [0] the outlets of the month (No, ShopCode, ShopName, Region, City; all active
        /// outlets when the month has none), [1] the product targets (No, ShopCode, ShopName, Product, RangeSellout, TargetQty, TargetAmt, Region, City).</summary>
        public DataSet Target_Export(int year, int month, int? accountId)
        {
            string key = CodeHelper.MonthKey(year, month);
            // mon holds the outlets of the month. When it is empty, every active outlet of the
            // account is listed instead. No restarts at 1 in ShopCode order.
            DataTable shops = SqlHelper.Table(@"WITH mon AS (SELECT m.ShopId FROM OutletByMonth m JOIN Outlet x ON x.ShopId = m.ShopId
                    WHERE substr(m.ActiveDate, 1, 7) = @p1 AND (@p0 IS NULL OR x.AccountId = @p0))
                SELECT ROW_NUMBER() OVER (ORDER BY o.ShopCode) AS No, o.ShopCode, o.ShopName, o.Region, o.City
                FROM Outlet o
                WHERE o.Deleted = 0 AND (@p0 IS NULL OR o.AccountId = @p0)
                  AND (o.ShopId IN (SELECT ShopId FROM mon) OR (NOT EXISTS (SELECT 1 FROM mon) AND o.IsDelete = 0))
                ORDER BY o.ShopCode", accountId, key);
            shops.TableName = "Shop";
            // Target rows are not filtered on Deleted, so the targets of a removed outlet are
            // still exported. The product name comes from ProductMaster when the id is found
            // there, otherwise from the stored ProductName.
            DataTable targets = SqlHelper.Table(@"SELECT ROW_NUMBER() OVER (ORDER BY o.ShopCode, t.ProductId, t.RangeSellout) AS No,
                    o.ShopCode, o.ShopName, COALESCE(pm.Product, t.ProductName) AS Product, t.RangeSellout, t.TargetQty, t.TargetAmt, o.Region, o.City
                FROM ProductTarget t JOIN Outlet o ON o.ShopId = t.ShopId LEFT JOIN ProductMaster pm ON pm.Id = t.ProductId
                WHERE substr(t.ActiveDate, 1, 7) = @p1 AND (@p0 IS NULL OR o.AccountId = @p0)
                ORDER BY o.ShopCode, t.ProductId, t.RangeSellout", accountId, key);
            targets.TableName = "Product";
            var ds = new DataSet();
            ds.Tables.Add(shops);
            ds.Tables.Add(targets);
            return ds;
        }

        /// <summary>The outlet information of an account in the columns of the shop import (Region, ObjectId, ObjectName, City,
        /// District, ShopCode, ShopName, Address, Latitude, Longitude, Status 1 = active / 0 = stopped, FromDate, ToDate, ShopNotice, StatusName).</summary>
        public DataTable getByAccount(int? accountId)
        {
            // Status inverts IsDelete: 1 gives 0, and anything else (0 or null) gives 1. The dates
            // are cut to "yyyy-MM-dd".
            return SqlHelper.Table(@"SELECT o.Region, o.ObjectId, d.ObjectName, o.City, o.District, o.ShopCode, o.ShopName, o.Address,
                    o.Latitude, o.Longitude, CASE o.IsDelete WHEN 1 THEN 0 ELSE 1 END AS Status, date(o.FromDate) AS FromDate,
                    date(o.ToDate) AS ToDate, o.ShopNotice, o.StatusName
                FROM Outlet o LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId
                WHERE o.Deleted = 0 AND (@p0 IS NULL OR o.AccountId = @p0)
                ORDER BY o.Region, o.City, o.ShopCode", accountId);
        }

        /// <summary>Removes the dealer quantities (OutletSumTemp) of a month.</summary>
        public static int DeleteOuletSumTemp(int month, int year)
        {
            return SqlHelper.Execute("DELETE FROM OutletSumTemp WHERE substr(ActiveDate, 1, 7) = @p0", CodeHelper.MonthKey(year, month));
        }

        /// <summary>Adds the dealer quantities of the import; the number added.</summary>
        public static int ImportTemp(List<OutletSumTemp> items)
        {
            // Each item is a separate INSERT, so the count is the sum of rows affected: 1 per
            // item, and 0 for an empty list.
            int count = 0;
            foreach (OutletSumTemp t in items)
                count += SqlHelper.Execute("INSERT INTO OutletSumTemp (Region, ObjectId, ActiveDate, qty) VALUES (@p0, @p1, @p2, @p3)",
                    t.Region, t.ObjectId, t.ActiveDate, t.qty);
            return count;
        }
    
        /// <summary>CTE "viewer"/"scope" plus the condition: outlets of the viewer's account when an admin or PM, otherwise the
        /// outlets of the employees the viewer sees (EmployeeByShop from a date, null: any); no viewer: every outlet.</summary>
        private static string UserShops(string idParam, string nameParam, string dateParam)
        {
            // This only works inside a statement that starts with EmployeeBL.ScopeCte, which
            // defines viewer and scope. An admin or PM with a null AccountId sees every account.
            // Passing "NULL" as dateParam ignores the assignment date.
            return "((" + idParam + " IS NULL AND " + nameParam + " IS NULL)"
                + " OR EXISTS (SELECT 1 FROM viewer v WHERE lower(v.Position) IN ('admin', 'pm') AND (v.AccountId IS NULL OR v.AccountId = o.AccountId))"
                + " OR o.ShopId IN (SELECT es.ShopId FROM EmployeeByShop es WHERE es.EmployeeId IN (SELECT Id FROM scope)"
                + " AND (" + dateParam + " IS NULL OR date(es.ActiveDate) <= " + dateParam + ")))";
        }

        /// <summary>The active outlets a user (by id or user name) sees, by region, city and dealer (null: no filter).</summary>
        public List<Outlet> getOutletByUser(int? EmployeeId, string region, string city, int? objectId, string userName)
        {
            // The scope is found by employee id (@p0) or by user name (@p4). When both are null,
            // every active outlet is returned.
            return SqlHelper.Query<Outlet>(EmployeeBL.ScopeCte("@p0", "@p4") + select + @"WHERE o.Deleted = 0 AND o.IsDelete = 0
                  AND (@p1 IS NULL OR o.Region = @p1) AND (@p2 IS NULL OR o.City = @p2) AND (@p3 IS NULL OR o.ObjectId = @p3)
                  AND " + UserShops("@p0", "@p4", "NULL") + " ORDER BY o.ShopName",
                EmployeeId, CodeHelper.Blank(region), CodeHelper.Blank(city), objectId, CodeHelper.Blank(userName));
        }

        /// <summary>The active outlets of an employee on a date (those assigned to him or to those under him by then;
        /// an admin or PM: his account's). A null date is today.</summary>
        public List<Outlet> getOutletByEmployee(int? empId, string activeDate)
        {
            // A blank date means today's local date. "@p0 IS NOT NULL" is needed because UserShops
            // accepts every outlet when both id and name are null. With it, a null employee gets
            // an empty list.
            string day = CodeHelper.Blank(activeDate) == null ? DateTime.Now.ToString("yyyy-MM-dd") : CodeHelper.DateKey(activeDate);
            return SqlHelper.Query<Outlet>(EmployeeBL.ScopeCte("@p0", "NULL") + select + "WHERE o.Deleted = 0 AND o.IsDelete = 0 AND @p0 IS NOT NULL AND "
                + UserShops("@p0", "NULL", "@p1") + " ORDER BY o.ShopName", empId, day);
        }

        /// <summary>Today's outlets of the signed-in employee (the session's user).</summary>
        public List<Outlet> getOutletOfUser(Employee user)
        {
            return getOutletByEmployee(user == null ? null : user.EmployeeId, null);
        }

        /// <summary>The active outlets of an account by region, city and dealer (null: no filter) that userName may see:
        /// all of them for admin and PM, otherwise those assigned to the user or to the employees under them.</summary>
        public List<Outlet> getOutletByAccount(int? AccountId, string region, string city, int? objectId, string userName)
        {
            // Unlike UserShops, an admin or PM here is not limited to his own account, and
            // assignments are not limited by date.
            return SqlHelper.Query<Outlet>(EmployeeBL.ScopeCte("NULL", "@p4") + select + @"WHERE o.Deleted = 0 AND o.IsDelete = 0
                  AND (@p0 IS NULL OR o.AccountId = @p0) AND (@p1 IS NULL OR o.Region = @p1) AND (@p2 IS NULL OR o.City = @p2)
                  AND (@p3 IS NULL OR o.ObjectId = @p3)
                  AND (@p4 IS NULL OR EXISTS (SELECT 1 FROM viewer v WHERE lower(v.Position) IN ('admin', 'pm'))
                    OR o.ShopId IN (SELECT es.ShopId FROM EmployeeByShop es WHERE es.EmployeeId IN (SELECT Id FROM scope)))
                ORDER BY o.ShopName", AccountId, CodeHelper.Blank(region), CodeHelper.Blank(city), objectId, CodeHelper.Blank(userName));
        }

        /// <summary>The outlets an employee is assigned to on a date ("yyyy-MM-dd"; null: today).</summary>
        public List<Outlet> getByEmployee(int? empId, string activeDate)
        {
            // Any assignment that started on or before the day counts. A null employee matches
            // nothing, and outlets with IsDelete = 1 are still listed.
            return SqlHelper.Query<Outlet>(select + @"WHERE o.Deleted = 0 AND o.ShopId IN (SELECT es.ShopId FROM EmployeeByShop es
                    WHERE es.EmployeeId = @p0 AND date(es.ActiveDate) <= date(@p1))
                ORDER BY o.ShopName", empId, CodeHelper.Blank(activeDate) == null ? DateTime.Now.ToString("yyyy-MM-dd") : CodeHelper.DateKey(activeDate));
        }

        /// <summary>The outlets of the signed-in employee today.</summary>
        public List<Outlet> getByEmployee(Employee employee)
        {
            return getByEmployee(employee == null ? null : employee.EmployeeId, null);
        }

        /// <summary>The areas of the current outlets, for a combo (Area).</summary>
        public List<Outlet> getArea()
        {
            // Null and empty areas are both left out.
            return SqlHelper.Query<Outlet>("SELECT DISTINCT Area FROM Outlet WHERE Deleted = 0 AND COALESCE(Area, '') <> '' ORDER BY Area");
        }

        /// <summary>The outlets an employee works at on a day (wkDate "yyyy-MM-dd"; null: today), as getByEmployee.</summary>
        public List<Outlet> getByWorkingDate(int? empId, string wkDate)
        {
            return getByEmployee(empId, wkDate);
        }

        /// <summary>The outlets active in a month (their FromDate / ToDate, when set, around it) of a list of regions ("North,South";
        /// null: all).</summary>
        public List<Outlet> getByMonth(int? Year, int? Month, string Region)
        {
            // A null Year or Month is taken from the current date. For 2024 and 2, @p0 is
            // "2024-02-01" and the last day becomes "2024-02-29". An outlet is listed when its
            // dates overlap the month.
            string first = CodeHelper.MonthKey(Year ?? DateTime.Now.Year, Month ?? DateTime.Now.Month) + "-01";
            // Commas are put around both the list and the region so only whole items match.
            // "North,South" matches North but not "Nor", and a space after a comma makes an item
            // miss.
            return SqlHelper.Query<Outlet>(select + @"WHERE o.Deleted = 0 AND o.IsDelete = 0
                  AND (o.FromDate IS NULL OR date(o.FromDate) <= date(@p0, '+1 month', '-1 day')) AND (o.ToDate IS NULL OR date(o.ToDate) >= @p0)
                  AND (@p1 IS NULL OR instr(',' || @p1 || ',', ',' || o.Region || ',') > 0)
                ORDER BY o.ShopName", first, CodeHelper.Blank(Region));
        }

        /// <summary>The outlet of that id (null if none).</summary>
        public Outlet GetById(int id)
        {
            // Deleted is not filtered, so a soft-deleted outlet is still found.
            return SqlHelper.First<Outlet>(select + "WHERE o.ShopId = @p0", id);
        }
    }
}
