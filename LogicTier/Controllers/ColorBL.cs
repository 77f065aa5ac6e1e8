using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class ColorBL
    {
        /// <summary>The colours of a product (objType) and those of every product; null: all colours.</summary>
        public List<ProductColor> getList(string objType)
        {
            return SqlHelper.Query<ProductColor>(@"SELECT * FROM Color WHERE @p0 IS NULL OR ObjType = @p0 COLLATE NOCASE OR COALESCE(ObjType, '') = ''
                ORDER BY ColorName", CodeHelper.Blank(objType));
        }
    }
}
