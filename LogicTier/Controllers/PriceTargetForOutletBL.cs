using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>The amount targets of a month summed over the outlets (table ProductTarget), by category and sell-out range.</summary>
    public class PriceTargetForOutletBL
    {
        /// <summary>Product (the category), Range (RangeSellout) and targetamount (the month's TargetAmt summed), by category and range.</summary>
        public List<TargetForOutlet> getList(int year, int month)
        {
            return SqlHelper.Query<TargetForOutlet>(@"SELECT COALESCE(pm.Product, t.ProductName) AS Product, t.RangeSellout AS Range,
                    SUM(t.TargetAmt) AS targetamount
                FROM ProductTarget t LEFT JOIN ProductMaster pm ON pm.Id = t.ProductId
                WHERE substr(t.ActiveDate, 1, 7) = @p0 AND COALESCE(t.RangeSellout, '') <> ''
                GROUP BY COALESCE(pm.Product, t.ProductName), t.RangeSellout
                ORDER BY MIN(t.ProductId), COALESCE(pm.Product, t.ProductName), t.RangeSellout", CodeHelper.MonthKey(year, month));
        }
    }
}
