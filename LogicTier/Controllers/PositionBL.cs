/*
 * Lists the positions ordered by Level, with positions that have no Level last and ties broken by
 * name.
 */
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class PositionBL
    {
        /// <summary>The positions, highest rank first.</summary>
        public List<EmployeePosition> getList()
        {
            return SqlHelper.Query<EmployeePosition>("SELECT * FROM Position ORDER BY Level IS NULL, Level, Position");
        }
    }
}
