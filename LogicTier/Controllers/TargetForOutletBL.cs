using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>The product targets of the outlets (table ProductTarget).</summary>
    public class TargetForOutletBL
    {
        private const string select = @"SELECT t.ShopId, o.ShopCode, o.ShopName, t.ProductId, COALESCE(pm.Product, t.ProductName) AS Product,
                t.RangeSellout AS Range, SUM({0}) AS targetamount, DENSE_RANK() OVER (ORDER BY t.ProductId, t.RangeSellout) AS ColumnIndex,
                substr(t.ActiveDate, 1, 7) AS ActiveDate
            FROM ProductTarget t JOIN Outlet o ON o.ShopId = t.ShopId LEFT JOIN ProductMaster pm ON pm.Id = t.ProductId
            WHERE (@p2 IS NULL OR substr(t.ActiveDate, 1, 7) = @p2) AND (@p0 IS NULL OR o.AccountId = @p0)
              AND (@p1 IS NULL OR o.ShopCode LIKE '%' || @p1 || '%')
            GROUP BY t.ShopId, t.ProductId, t.RangeSellout, substr(t.ActiveDate, 1, 7)
            ORDER BY ColumnIndex, o.ShopCode";

        private static List<TargetForOutlet> Targets(string amount, int? AccountId, string shopCode, int? ActiveMonth, int? ActiveYear)
        {
            string key = ActiveMonth.HasValue && ActiveYear.HasValue ? CodeHelper.MonthKey(ActiveYear.Value, ActiveMonth.Value) : null;
            return SqlHelper.Query<TargetForOutlet>(string.Format(select, amount), AccountId, CodeHelper.Blank(shopCode), key);
        }

        /// <summary>The quantity targets of a month (pivot gvtargetshop); each null argument is no filter.</summary>
        public List<TargetForOutlet> getList(int? AccountId, string shopCode, int? ActiveMonth, int? ActiveYear)
        {
            return Targets("t.TargetQty", AccountId, shopCode, ActiveMonth, ActiveYear);
        }

        /// <summary>The amount targets of a month (pivot gvtargetshopAmt); each null argument is no filter.</summary>
        public List<TargetForOutlet> getListAmt(int? AccountId, string shopCode, int? ActiveMonth, int? ActiveYear)
        {
            return Targets("t.TargetAmt", AccountId, shopCode, ActiveMonth, ActiveYear);
        }

        /// <summary>Removes the product targets of a month of an account (null: all accounts).</summary>
        public int DeleteProduct(int? accountId, int month, int year)
        {
            return SqlHelper.Execute(@"DELETE FROM ProductTarget WHERE substr(ActiveDate, 1, 7) = @p1
                AND (@p0 IS NULL OR ShopId IN (SELECT ShopId FROM Outlet WHERE AccountId = @p0))", accountId, CodeHelper.MonthKey(year, month));
        }
    }
}
