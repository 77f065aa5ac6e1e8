using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class MenuBL
    {
        /// <summary>The PC desktop menu, each parent before its children.</summary>
        public List<Menu> getPCDesktop()
        {
            return SqlHelper.Query<Menu>("SELECT * FROM Menu WHERE Position = 'PCDesktop' ORDER BY ParentId IS NOT NULL, ParentId, SortOrder, MenuId");
        }

        /// <summary>The menu of a position, each parent before its children.</summary>
        public List<Menu> getPermission(string position)
        {
            return SqlHelper.Query<Menu>("SELECT * FROM Menu WHERE Position = @p0 COLLATE NOCASE ORDER BY ParentId IS NOT NULL, ParentId, SortOrder, MenuId", position);
        }
    }
}
