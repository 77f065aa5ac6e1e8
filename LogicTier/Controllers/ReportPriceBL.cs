using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using LogicTier.Helper;

namespace LogicTier.Controllers
{
    /// <summary>The price reports: the survey by brand (PriceByBrand) and the prices found at the shops (PriceReport).</summary>
    public class ReportPriceBL
    {
        /// <summary>The listed and reference price of a model (Products) in a month: the latest ListedPrice up to that month.</summary>
        private const string listed = @"(SELECT l.{0} FROM ListedPrice l JOIN Products lp ON lp.ProductId = l.ProductId
                WHERE lp.Model = {1} COLLATE NOCASE AND substr(l.ActiveDate, 1, 7) <= @p0 ORDER BY l.ActiveDate DESC, l.ListedPriceId DESC LIMIT 1)";

        private static string Listed(string column, string model)
        {
            return string.Format(listed, column, model);
        }

        /// <summary>The survey of a month: a row per model with Brand, Product, Range, Model, Cap, a price column per dealer
        /// (named by its AccountId), Min, Max (of the dealers' prices), RefePrice and Price (the listed prices of the model).
        /// gfk: only the models of that Cat (null: all). Every customer sees every brand.</summary>
        public DataTable customer_getPrice_Brand(string userName, int year, int month, string gfk)
        {
            string key = CodeHelper.MonthKey(year, month);
            DataTable prices = SqlHelper.Table(@"SELECT b.ProductId, b.AccountId, b.Price FROM PriceByBrand b JOIN ProductByBrand p ON p.Id = b.ProductId
                WHERE substr(b.ReportDate, 1, 7) = @p0 AND (@p1 IS NULL OR p.Cat = @p1)", key, CodeHelper.Blank(gfk));
            DataTable models = SqlHelper.Table(@"SELECT p.Id, p.BrandName AS Brand, p.Product, p.Range, p.Model, p.Cap,
                    " + Listed("RefePrice", "p.Model") + " AS RefePrice, " + Listed("Price", "p.Model") + @" AS Price
                FROM ProductByBrand p
                WHERE p.Id IN (SELECT b.ProductId FROM PriceByBrand b WHERE substr(b.ReportDate, 1, 7) = @p0) AND (@p1 IS NULL OR p.Cat = @p1)
                ORDER BY p.BrandId, p.Product, p.Range, p.Model", key, CodeHelper.Blank(gfk));
            List<long> dealers = prices.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["AccountId"])).Distinct().OrderBy(a => a).ToList();

            DataTable dt = new DataTable();
            foreach (string name in new[] { "Brand", "Product", "Range", "Model", "Cap" }) dt.Columns.Add(name, typeof(string));
            foreach (long dealer in dealers) dt.Columns.Add(dealer.ToString(CultureInfo.InvariantCulture), typeof(decimal));
            foreach (string name in new[] { "Min", "Max", "RefePrice", "Price" }) dt.Columns.Add(name, typeof(decimal));
            foreach (DataRow m in models.Rows)
            {
                DataRow row = dt.NewRow();
                foreach (string name in new[] { "Brand", "Product", "Range", "Model", "Cap" }) row[name] = Convert.ToString(m[name]);
                List<decimal> values = new List<decimal>();
                foreach (DataRow p in prices.Rows)
                {
                    if (Convert.ToInt64(p["ProductId"]) != Convert.ToInt64(m["Id"]) || p["Price"] is DBNull) continue;
                    decimal price = Convert.ToDecimal(p["Price"], CultureInfo.InvariantCulture);
                    row[Convert.ToInt64(p["AccountId"]).ToString(CultureInfo.InvariantCulture)] = price;
                    values.Add(price);
                }
                if (values.Count > 0) { row["Min"] = values.Min(); row["Max"] = values.Max(); }
                if (!(m["RefePrice"] is DBNull)) row["RefePrice"] = Convert.ToDecimal(m["RefePrice"], CultureInfo.InvariantCulture);
                if (!(m["Price"] is DBNull)) row["Price"] = Convert.ToDecimal(m["Price"], CultureInfo.InvariantCulture);
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>The survey's report date of a month ("yyyy-MM-dd", the latest), "" when the month has none.</summary>
        public string GetReportDate(int month, int year)
        {
            object date = SqlHelper.Scalar("SELECT MAX(date(ReportDate)) FROM PriceByBrand WHERE substr(ReportDate, 1, 7) = @p0", CodeHelper.MonthKey(year, month));
            return Convert.ToString(date, CultureInfo.InvariantCulture);
        }

        private const string shopPrices = @"FROM PriceReport r JOIN Outlet o ON o.ShopId = r.ShopId JOIN Products p ON p.ProductId = r.ProductId
                LEFT JOIN ObjectData d ON d.ObjectId = o.ObjectId LEFT JOIN Employee e ON e.EmployeeId = r.EmployeeId
            WHERE substr(r.ReportDate, 1, 7) = @p0 ";

        /// <summary>A dealer's shop prices of a month (null dealer: all): ShopCode, ShopName, Product, Model, Price, FromDate, ToDate, ReportDate, PC.</summary>
        public DataTable customer_getPrice_Shop(string userName, int year, int month, int? objectId)
        {
            return SqlHelper.Table(@"SELECT o.ShopCode, o.ShopName, p.Product, p.Model, r.Price, date(r.FromDate) AS FromDate, date(r.ToDate) AS ToDate,
                    date(r.ReportDate) AS ReportDate, e.EmployeeName AS PC " + shopPrices + @"AND (@p1 IS NULL OR o.ObjectId = @p1)
                ORDER BY o.ShopName, p.Product, p.Model, r.FromDate", CodeHelper.MonthKey(year, month), objectId);
        }

        /// <summary>The shop prices of a month by model (null dealer: all): Product, Range, Model, Capacity, ListedPrice, RefePrice,
        /// MinPrice, MaxPrice (of the model's shop prices), Price, FromDate, ToDate, and Mercell = the model's row count.</summary>
        public DataTable customer_getPrice_Model(string userName, int year, int month, int? objectId)
        {
            string key = CodeHelper.MonthKey(year, month);
            return SqlHelper.Table(@"SELECT p.Product, p.Range, p.Model, p.Capacity,
                    " + Listed("Price", "p.Model") + " AS ListedPrice, " + Listed("RefePrice", "p.Model") + @" AS RefePrice,
                    MIN(r.Price) OVER (PARTITION BY r.ProductId) AS MinPrice, MAX(r.Price) OVER (PARTITION BY r.ProductId) AS MaxPrice,
                    r.Price, date(r.FromDate) AS FromDate, date(r.ToDate) AS ToDate,
                    COUNT(*) OVER (PARTITION BY r.ProductId) AS Mercell " + shopPrices + @"AND (@p1 IS NULL OR o.ObjectId = @p1)
                ORDER BY p.Product, p.Range, p.Model, r.ProductId, r.FromDate, r.Id", key, objectId);
        }

        /// <summary>The shop prices of a month by dealer and model (null dealer: all): ObjectId, Dealer, Product, Range, Model,
        /// Shops, Records, MinPrice, MaxPrice, AvgPrice, ListedPrice, RefePrice, Gap (AvgPrice - ListedPrice).</summary>
        public DataTable GetPriceReportByDealer(int month, int year, int? objectId)
        {
            return SqlHelper.Table(@"SELECT x.*, x.AvgPrice - x.ListedPrice AS Gap FROM (
                    SELECT o.ObjectId, d.ObjectName AS Dealer, p.Product, p.Range, p.Model, COUNT(DISTINCT r.ShopId) AS Shops, COUNT(*) AS Records,
                        MIN(r.Price) AS MinPrice, MAX(r.Price) AS MaxPrice, ROUND(AVG(r.Price)) AS AvgPrice,
                        " + Listed("Price", "p.Model") + " AS ListedPrice, " + Listed("RefePrice", "p.Model") + @" AS RefePrice
                    " + shopPrices + @"AND (@p1 IS NULL OR o.ObjectId = @p1)
                    GROUP BY o.ObjectId, d.ObjectName, p.ProductId) x
                ORDER BY x.Dealer, x.Product, x.Range, x.Model", CodeHelper.MonthKey(year, month), objectId);
        }

        /// <summary>The report grid: the month's shop prices by model and dealer (ProductId, Product, Model, ObjectName, Shops, MinPrice, MaxPrice, ListedPrice).</summary>
        public DataTable getReportPrice(int Month, int Year)
        {
            return SqlHelper.Table(@"SELECT r.ProductId, p.Product, p.Model, COALESCE(d.ObjectName, '') AS ObjectName, COUNT(DISTINCT r.ShopId) AS Shops,
                    MIN(r.Price) AS MinPrice, MAX(r.Price) AS MaxPrice, " + Listed("Price", "p.Model") + @" AS ListedPrice
                " + shopPrices + @"GROUP BY r.ProductId, d.ObjectName ORDER BY p.Product, p.Model, d.ObjectName", CodeHelper.MonthKey(Year, Month));
        }

        /// <summary>A report row's detail: the month's prices of the model at the dealer's shops.</summary>
        public DataTable getReportPriceDetail(int Month, int Year, int ProductId, string ObjectName)
        {
            return SqlHelper.Table(@"SELECT r.Id, o.ShopName, r.Price, date(r.FromDate) AS FromDate, date(r.ToDate) AS ToDate,
                    date(r.ReportDate) AS ReportDate, e.EmployeeName " + shopPrices + @"AND r.ProductId = @p1 AND COALESCE(d.ObjectName, '') = COALESCE(@p2, '')
                ORDER BY o.ShopName, r.FromDate", CodeHelper.MonthKey(Year, Month), ProductId, ObjectName);
        }

        /// <summary>The month's price records of a model at a shop, for deleting.</summary>
        public DataTable getPriceReportDelete(int ProductId, int ShopId, int Month, int Year)
        {
            return SqlHelper.Table(@"SELECT r.Id, o.ShopName, p.Model, r.Price, date(r.FromDate) AS FromDate, date(r.ToDate) AS ToDate,
                    date(r.ReportDate) AS ReportDate " + shopPrices + @"AND r.ProductId = @p1 AND r.ShopId = @p2
                ORDER BY r.ReportDate, r.Id", CodeHelper.MonthKey(Year, Month), ProductId, ShopId);
        }

        public int DeletePriceById(int id)
        {
            return SqlHelper.Execute("DELETE FROM PriceReport WHERE Id = @p0", id);
        }
    }
}
