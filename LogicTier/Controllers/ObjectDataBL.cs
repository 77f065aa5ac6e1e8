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
    
        /// <summary>The objects of a type of an account (null: all accounts); type "Account": the dealers.</summary>
        public List<ObjectData> getlist(int? AccountId, string type)
        {
            return SqlHelper.Query<ObjectData>("SELECT * FROM ObjectData WHERE @p1 = 'Account' AND (@p0 IS NULL OR AccountId = @p0) ORDER BY ObjectName",
                AccountId, type);
        }
    }
}
