/*
 * Reads every Account row, sorted by AccountName, into a list of Account through SqlHelper.Query.
 */
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class AccountBL
    {
        public List<Account> getList()
        {
            return SqlHelper.Query<Account>("SELECT * FROM Account ORDER BY AccountName");
        }
    }
}
