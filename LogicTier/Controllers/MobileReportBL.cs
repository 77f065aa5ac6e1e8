using System;
using System.Data;
using System.Globalization;
using LogicTier.Helper;

namespace LogicTier.Controllers
{
    /// <summary>The figures of the mobile app's charts.</summary>
    public class MobileReportBL
    {
        /// <summary>A date text of the app ("yyyy-MM-dd", ...); null when empty.</summary>
        private static DateTime? Date(string value)
        {
            if (CodeHelper.Blank(value) == null) return null;
            return DateTime.ParseExact(CodeHelper.DateKey(value), "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>The sell-out of the outlets of employee userId's account from fromdate to todate (empty: this month), per product
        /// category: Product, Quantity, Amount (quantity x price). Each null filter is no filter.</summary>
        public static DataTable Mobile_Sellout_Chart_Qty(int? userId, string fromdate, string todate, string region, int? objectId, string product, int? shopId)
        {
            return SqlHelper.Table(SaleOutBL.Scope + @"SELECT Product, SUM(Qty) AS Quantity, CAST(ROUND(SUM(Amt)) AS INTEGER) AS Amount
                FROM sale WHERE LastYear = 0 GROUP BY Product ORDER BY Product",
                SaleOutBL.Args(null, userId, null, null, Date(fromdate), Date(todate), null, region, product, objectId, shopId));
        }

        /// <summary>As Mobile_Sellout_Chart_Qty, per range (RangeSellout) of the products: Range, Quantity, Amount.</summary>
        public static DataTable Mobile_Sellout_Chart_Range(int? userId, string fromdate, string todate, string region, int? objectId, string product, int? shopId)
        {
            return SqlHelper.Table(SaleOutBL.Scope + @"SELECT Range, SUM(Qty) AS Quantity, CAST(ROUND(SUM(Amt)) AS INTEGER) AS Amount
                FROM sale WHERE LastYear = 0 AND COALESCE(Range, '') <> '' GROUP BY Range ORDER BY Range",
                SaleOutBL.Args(null, userId, null, null, Date(fromdate), Date(todate), null, region, product, objectId, shopId));
        }
    }
}
