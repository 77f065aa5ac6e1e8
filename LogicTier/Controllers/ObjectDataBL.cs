using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class ObjectDataBL
    {
        /// <summary>The dealers of an account (null: all).</summary>
        public List<ObjectData> getList(int? AccountId)
        {
            return SqlHelper.Query<ObjectData>("SELECT * FROM ObjectData WHERE @p0 IS NULL OR AccountId = @p0 ORDER BY ObjectName", AccountId);
        }
    }
}
