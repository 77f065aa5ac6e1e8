using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class SaleOutBL
    {
        /// <summary>The dealers (ObjectId, Account = its name) that have outlets, by name.</summary>
        public List<SaleOut> getAccountGroup()
        {
            return SqlHelper.Query<SaleOut>(@"SELECT d.ObjectId, d.ObjectName AS Account FROM ObjectData d
                WHERE EXISTS (SELECT 1 FROM Outlet o WHERE o.ObjectId = d.ObjectId AND o.Deleted = 0)
                ORDER BY d.ObjectName");
        }
    }
}
